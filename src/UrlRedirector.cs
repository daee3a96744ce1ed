/*
 * On click, opens the configured address in the Steam overlay browser, or in the system browser
 * through Application.OpenURL when Steamworks is not initialized.
 */
using UnityEngine;
using UnityEngine.UI;
using Steamworks;

[RequireComponent (typeof(Button))]
public class UrlRedirector : MonoBehaviour
{
    private const string UrlPrefix = "https://";

    [SerializeField]
    private string _urlAddress;

    private void Start()
    {
        Button button = GetComponent<Button>();
        button.onClick.AddListener(ButtonOnClick);
    }


    private void ButtonOnClick()
    {
        // The prefix is added to the stored field itself, so it is added at most once, and an
        // address already containing it anywhere is left unchanged.
        if(!_urlAddress.Contains(UrlPrefix))
        {
            _urlAddress = UrlPrefix + _urlAddress;
        }

        if (!SteamManager.Initialized)
        {
            Debug.Log("Steamworks not initialized");
            Application.OpenURL(_urlAddress);
            return;
        }

        SteamFriends.ActivateGameOverlayToWebPage(_urlAddress);
    }
}
