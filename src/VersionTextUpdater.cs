/*
 * On start, shows the game version from the global settings in the assigned text label, and logs
 * the version and build date wrapped in colored markup for the console.
 */
using Extensions;
using TMPro;
using UnityEngine;

public class VersionTextUpdater : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI _versionText;

    // Start is called before the first frame update
    private void Start()
    {
        var _version = GameSettings.VersionSettings.GameVersion;
        var _dateVersion = GameSettings.VersionSettings.GameDateVersion;

        _versionText.text = $"v. {_version}";
        Debug.Log($"Starting game with version: {_version.WrapInDebugColorTag(Color.green)}, built at: {_dateVersion.WrapInDebugColorTag(Color.cyan)}");
    }
}
