/*
 * Builds explicit navigation between the listed Selectables as a horizontal or vertical chain
 * through ControlsNavigationHelper. With ClearNavigationWhenNotInGamepadMode set, it strips their
 * navigation whenever the last device is not a gamepad. While enabled it follows
 * InputHelper.GamepadModeChanged, rebuilding or clearing on each switch. After a rebuild it asks
 * UiInputListener to reapply the active context's selection.
 */
using UnityEngine;
using UnityEngine.UI;
using Tools.uGUI;


public class GamepadNavigationSetupHelper : MonoBehaviour
{
    public enum NavigationMode
    {
        Horizontal,
        Vertical
    }
    
    public NavigationMode Mode;
    public bool SetupOnStart = true;
    public bool ClearNavigationWhenNotInGamepadMode = true;
    public bool SkipNonInteractable = true;
    public bool SkipDisabled = true;
    [Space(10)]
    public Selectable[] Selectables;
    
    void Start()
    {
        if (!SetupOnStart)
            return;
        SetupNavigation();
    }
    
    void OnEnable()
    {
        // The subscription is decided when the component is enabled; changing the flag later takes
        // effect only at the next enable.
        if (!ClearNavigationWhenNotInGamepadMode)
            return;
        InputHelper.GamepadModeChanged += OnGamePadModeChanged;
    }

    void OnDisable()
    {
        InputHelper.GamepadModeChanged -= OnGamePadModeChanged;
    }

    void OnGamePadModeChanged(bool b)
    {
        if (ClearNavigationWhenNotInGamepadMode && !b)
            ClearNavigation();
        else
            SetupNavigation();
    }

    /// <summary>
    /// Public so callers can rebuild after changing Selectables. With the flag set and no gamepad
    /// active, it clears navigation and skips the listener refresh.
    /// </summary>
    public void SetupNavigation()
    {
        if (ClearNavigationWhenNotInGamepadMode && !InputHelper.IsGamepadMode())
        {
            ClearNavigation();
            return;
        }
            
        if (Mode == NavigationMode.Horizontal)
            ControlsNavigationHelper.SetupControlsHorizontalNavigation(Selectables, SkipNonInteractable, SkipDisabled);
        else
            ControlsNavigationHelper.SetupControlsVerticalNavigation(Selectables, SkipNonInteractable, SkipDisabled, null, false, false);
        
        UiInputListener.RefreshCurrent();
    }

    public void ClearNavigation()
    {
        foreach(var sel in Selectables)
        {
            // Navigation is a struct, so the modified copy must be assigned back or the change is
            // lost.
            var nav = sel.navigation;
            nav.mode = Navigation.Mode.None;
            sel.navigation = nav;
        }
    }
}
