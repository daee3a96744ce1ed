// Stand-in for the UnityEngine core module (engine not here).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Clear = 12,
        Return = 13,
        Pause = 19,
        Escape = 27,
        Space = 32,
        Exclaim = 33,
        DoubleQuote = 34,
        Hash = 35,
        Dollar = 36,
        Percent = 37,
        Ampersand = 38,
        Quote = 39,
        LeftParen = 40,
        RightParen = 41,
        Asterisk = 42,
        Plus = 43,
        Comma = 44,
        Minus = 45,
        Period = 46,
        Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Colon = 58,
        Semicolon = 59,
        Less = 60,
        Equals = 61,
        Greater = 62,
        Question = 63,
        At = 64,
        LeftBracket = 91,
        Backslash = 92,
        RightBracket = 93,
        Caret = 94,
        Underscore = 95,
        BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        LeftCurlyBracket = 123,
        Pipe = 124,
        RightCurlyBracket = 125,
        Tilde = 126,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266,
        KeypadDivide = 267,
        KeypadMultiply = 268,
        KeypadMinus = 269,
        KeypadPlus = 270,
        KeypadEnter = 271,
        KeypadEquals = 272,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Insert = 277,
        Home = 278,
        End = 279,
        PageUp = 280,
        PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Numlock = 300,
        CapsLock = 301,
        ScrollLock = 302,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308,
        RightCommand = 309,
        LeftCommand = 310,
        LeftWindows = 311,
        RightWindows = 312,
        AltGr = 313,
        Help = 315,
        Print = 316,
        SysReq = 317,
        Break = 318,
        Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
        JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9
    }

    /// <summary>
    /// Nothing is pressed unless a caller feeds it: SetKey / SetMouseButton (a press shows as GetKeyDown
    /// in the next frame that EngineLoop.Step runs, a release as GetKeyUp), SetMousePosition, SetAxis,
    /// SetMouseScrollDelta; ResetInput clears all.
    /// </summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _up = new HashSet<KeyCode>();
        private static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; private set; }

        public static Vector2 mouseScrollDelta { get; private set; }

        public static bool GetKey(KeyCode key) => _held.Contains(key);

        public static bool GetKeyDown(KeyCode key) => _down.Contains(key);

        public static bool GetKeyUp(KeyCode key) => _up.Contains(key);

        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);

        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);

        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        public static float GetAxis(string axisName) => _axes.TryGetValue(axisName, out float v) ? v : 0f;

        /// <summary>Stand-in: presses (true) or releases (false) a key.</summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && _held.Add(key))
            {
                _down.Add(key);
            }
            else if (!pressed && _held.Remove(key))
            {
                _up.Add(key);
            }
        }

        /// <summary>Stand-in: presses or releases mouse button 0, 1 or 2.</summary>
        public static void SetMouseButton(int button, bool pressed) => SetKey(KeyCode.Mouse0 + button, pressed);

        /// <summary>Stand-in.</summary>
        public static void SetMousePosition(Vector3 position) => mousePosition = position;

        /// <summary>Stand-in: the value GetAxis returns for the axis until set again.</summary>
        public static void SetAxis(string axisName, float value) => _axes[axisName] = value;

        /// <summary>Stand-in: kept for one frame.</summary>
        public static void SetMouseScrollDelta(Vector2 delta) => mouseScrollDelta = delta;

        /// <summary>Stand-in: nothing pressed, mouse at the origin, axes at 0.</summary>
        public static void ResetInput()
        {
            _held.Clear();
            _down.Clear();
            _up.Clear();
            _axes.Clear();
            mousePosition = Vector3.zero;
            mouseScrollDelta = Vector2.zero;
        }

        /// <summary>Called at the end of each frame: a press or release is seen for one frame.</summary>
        internal static void EndFrame()
        {
            _down.Clear();
            _up.Clear();
            mouseScrollDelta = Vector2.zero;
        }
    }
}
