/*
 * Reports whether the last active Rewired controller is a joystick, both on request and as
 * GamepadModeChanged, which is raised on every change of last active controller even when the mode
 * stays the same.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Rewired;
using Tools.uGUI;

public static class InputHelper
{
    public static event Action<bool> GamepadModeChanged;
    
    static InputHelper()
    {
        ReInput.controllers.AddLastActiveControllerChangedDelegate(new ActiveControllerChangedDelegate(OnDeviceChanged));
    }

    private static void OnDeviceChanged(Controller obj)
    {
        if (GamepadModeChanged != null)
            GamepadModeChanged(obj.type == ControllerType.Joystick);
    }

    public static bool IsGamepadMode()
    {
        return ReInput.controllers.GetLastActiveControllerType() == ControllerType.Joystick;
    }
}
