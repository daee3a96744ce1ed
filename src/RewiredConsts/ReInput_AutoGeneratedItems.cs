/*
 * Defines integer IDs for Rewired input actions, action categories, controller layouts, map
 * enabler rule sets and players, so code can refer to them by name rather than by number. The
 * attributes on action and player constants record a category and a friendly name alongside each
 * ID. Every class is partial, so further members may be declared elsewhere in the same namespace.
 * As const values, the IDs are copied into calling code at compile time.
 */
namespace RewiredConsts {
    public static partial class Action {
        /// <summary>
        /// Action IDs are not in declaration order and skip 18, 19 and 22, so never derive one ID
        /// from another by arithmetic.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Move right or left")]
        public const int Move_Horizontal = 0;
        /// <summary>
        /// Move_Horizontal (0) and this right-stick variant (3) share the friendly name "Move right
        /// or left", so only the ID or constant name tells them apart; the vertical pair, 1 and 4,
        /// works the same way.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Move right or left")]
        public const int Move_Horizontal_Right_Joystick = 3;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Move up or down")]
        public const int Move_Vertical = 1;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Move up or down")]
        public const int Move_Vertical_Right_Joystick = 4;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Accept")]
        public const int Accept = 2;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Options")]
        public const int Options = 5;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Escape")]
        public const int Escape = 6;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "DPadLeft")]
        public const int DPadLeft = 7;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "DPadRight")]
        public const int DPadRight = 8;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "DPadUp")]
        public const int DPadUp = 9;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "DPadDown")]
        public const int DPadDown = 10;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "PadX")]
        public const int PadX = 11;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "PadY")]
        public const int PadY = 12;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "PadB")]
        public const int PadB = 13;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "LeftBumper")]
        public const int LeftBumper = 14;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "RightBumper")]
        public const int RightBumper = 15;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "LeftStickButton")]
        public const int LeftStickButton = 16;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "RightStickButton")]
        public const int RightStickButton = 17;
        /// <summary>
        /// LeftTrigger is 21 while RightTrigger is 20, the reverse of their declaration order.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "LeftTrigger")]
        public const int LeftTrigger = 21;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "RightTrigger")]
        public const int RightTrigger = 20;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Start")]
        public const int Start = 23;
        /// <summary>
        /// The friendly name Action1 differs from the constant name Center3; both refer to ID 24.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Action1")]
        public const int Center3 = 24;
    }
    public static partial class Category {
        /// <summary>
        /// ID 0 of the category named Default, the name used in every action attribute above.
        /// </summary>
        public const int Default = 0;
    }
    public static partial class Layout {
        public static partial class CustomController {
            public const int Default = 0;
        }
        public static partial class Joystick {
            /// <summary>
            /// Joystick layout IDs are 0, 2, 3 and 6, not contiguous.
            /// </summary>
            public const int Default = 0;
            public const int ABXY_pad = 2;
            public const int PS_pad = 3;
            public const int Nintendo_Switch = 6;
        }
        public static partial class Keyboard {
            public const int Default = 0;
        }
        public static partial class Mouse {
            public const int Default = 0;
        }
    }
    public static partial class MapEnablerRuleSet {
        public const int gamepad = 0;
        public const int keyboard = 1;
    }
    public static partial class Player {
        [Rewired.Dev.PlayerIdFieldInfo(friendlyName = "System")]
        public const int System = 9999999;
        [Rewired.Dev.PlayerIdFieldInfo(friendlyName = "Player0")]
        public const int Player0 = 0;
    }
}
