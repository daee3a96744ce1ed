using System;

/// <summary>
/// Each string must match an action name defined in the Rewired input setup exactly, including
/// spaces and case. A mismatch means the lookup finds no action. Only one player id is defined, 0,
/// so all reads here use that Rewired player. The lookup uses the string value, not the C# name:
/// renaming VeritcalRJoy leaves input unaffected, while editing its string does not. Being const,
/// these values are copied into calling code at compile time, so changing one needs those callers
/// rebuilt.
/// </summary>
public static class InputConstants
{
    /// <summary>
    /// Player id constant.
    /// </summary>
    public const int PlayerId = 0;

    /// <summary>
    /// The long button press time.
    /// </summary>
    public const float ButtonPressTime = 0.7f;

    /// <summary>
    /// Vertical movement axis name.
    /// </summary>
    public const string Vertical = "Move Vertical";

    /// <summary>
    /// Horizontal movement axis name.
    /// </summary>
    public const string Horizontal = "Move Horizontal";

    /// <summary>
    /// Confirmation action name.
    /// </summary>
    public const string Accept = "Accept";

    /// <summary>
    /// Single X button press axis name.
    /// </summary>
    public const string PadX = "PadX";

    /// <summary>
    /// Single Y button press axis name.
    /// </summary>
    public const string PadY = "PadY";

    /// <summary>
    /// Single B button press axis name.
    /// </summary>
    public const string PadB = "PadB";

    /// <summary>
    /// Horizontal movement button axis name, used for right external controller joystick.
    /// </summary>
    public const string HorizontalRJoy = "Move Horizontal Right Joystick";

    /// <summary>
    /// Vertical movement button axis name, used for right external controller joystick.
    /// </summary>
    public const string VeritcalRJoy = "Move Vertical Right Joystick";

    /// <summary>
    /// Options button axis name.
    /// </summary>
    public const string Options = "Options";

    /// <summary>
    /// Start button axis name.
    /// </summary>
    public const string Start = "Start";

    /// <summary>
    /// Center3 button axis name.
    /// </summary>
    public const string Center3 = "Center3";

    /// <summary>
    /// The esc.
    /// </summary>
    public const string Escape = "Escape";

    /// <summary>
    /// D-pad left action name.
    /// </summary>
    public const string DPadLeft = "DPadLeft";

    /// <summary>
    /// D-pad right action name.
    /// </summary>
    public const string DPadRight = "DPadRight";

    /// <summary>
    /// D-pad up action name.
    /// </summary>
    public const string DPadUp = "DPadUp";

    /// <summary>
    /// D-pad down action name.
    /// </summary>
    public const string DPadDown = "DPadDown";

    /// <summary>
    /// Left trigger top shoulder button action name.
    /// </summary>
    public const string LeftBumper = "LeftBumper";

    /// <summary>
    /// Right trigger top shoulder button axis name.
    /// </summary>
    public const string RightBumper = "RightBumper";

    /// <summary>
    /// Left analog stick button axis name.
    /// </summary>
    public const string LeftStick = "LeftStickButton";

    /// <summary>
    /// Right analog stick button axis name.
    /// </summary>
    public const string RightStick = "RightStickButton";

    /// <summary>
    /// Left underneath shoulder button axis name.
    /// </summary>
    public const string LeftTrigger = "LeftTrigger";

    /// <summary>
    /// Right underneath shoulder button axis name.
    /// </summary>
    public const string RightTrigger = "RightTrigger";
}
