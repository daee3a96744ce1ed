/*
 * Closes the gamepad layout window through its close button or the Escape action, and registers a
 * UI input context that selects the close button while the object is enabled.
 */
using Tools;
using UnityEngine;
using UnityEngine.UI;

public class UiGamePadButtonsLayout : MonoBehaviour
{
    [SerializeField]
    private Button _closeGamepadButtonsLayoutButton;

    private UiInputContext _inputContext;
    
    private void Awake()
    {
        _closeGamepadButtonsLayoutButton.onClick.AddListener(CloseWindow);
    }

    private void CloseWindow()
    {
        gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        RegisterInput();
    }

    private void OnDisable()
    {
        UnregisterInput();
    }
    
    private void RegisterInput()
    {
        // The context is built on the first enable and registered again on every enable; OnDisable
        // unregisters it, so closing the window through SetActive(false) removes it as well.
        if (_inputContext == null)
        {
            _inputContext = new UiInputContext(true, _closeGamepadButtonsLayoutButton.gameObject);
            _inputContext.RegisterAction(RewiredConsts.Action.Escape, CloseWindow);
        }
        UiInputListener.RegisterContext(_inputContext);
    }

    private void UnregisterInput()
    {
        UiInputListener.UnregisterContext(_inputContext);
    }
}
