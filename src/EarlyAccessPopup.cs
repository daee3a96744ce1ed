/*
 * Links the serialized entries into one horizontal navigation row on start. While enabled, it
 * keeps a UI input context registered that starts on the first entry, and it removes that context
 * on disable.
 */
using UnityEngine;
using UnityEngine.UI;

public class EarlyAccessPopup : MonoBehaviour
{
    [SerializeField] private Selectable[] _entries;

    private UiInputContext _context;

    private void Start()
    {
        Tools.uGUI.ControlsNavigationHelper.SetupControlsHorizontalNavigation(_entries);
    }

    private void OnEnable()
    {
        if (_context == null)
            _context = new UiInputContext(true, _entries[0].gameObject, 7);

        UiInputListener.RegisterContext(_context);
    }

    private void OnDisable()
    {
        UiInputListener.UnregisterContext(_context);
    }
}
