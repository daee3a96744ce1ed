// Stand-in for the Rewired input plug-in (no device is here: nothing is pressed unless a caller feeds it).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Rewired
{
    public delegate void ActiveControllerChangedDelegate(Controller controller);

    public static class ReInput
    {
        private static readonly Dictionary<string, int> _actionIds = new Dictionary<string, int>();
        private static readonly Dictionary<int, string> _actionNames = new Dictionary<int, string>();
        private static bool _actionsRead;
        private static int _nextActionId = 10000;

        static ReInput()
        {
            UnityEngine.Engine.Resetting += players.ResetInput;
        }

        public static event Action InitializedEvent;

        /// <summary>The stand-in needs no set-up, so it is ready from the start.</summary>
        public static bool isReady => true;

        public static PlayerHelper players { get; } = new PlayerHelper();

        public static ControllerHelper controllers { get; } = new ControllerHelper();

        /// <summary>
        /// Action ids by name. The project's generated RewiredConsts.Action constants name the
        /// actions (Move_Horizontal is "Move Horizontal"); other names get ids of their own.
        /// </summary>
        internal static int GetActionId(string actionName)
        {
            ReadActions();
            if (!_actionIds.TryGetValue(actionName, out int id))
            {
                id = _nextActionId++;
                _actionIds[actionName] = id;
                _actionNames[id] = actionName;
            }
            return id;
        }

        private static void ReadActions()
        {
            if (_actionsRead)
            {
                return;
            }
            _actionsRead = true;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type consts = assembly.GetType("RewiredConsts.Action");
                if (consts == null)
                {
                    continue;
                }
                foreach (FieldInfo field in consts.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    if (field.IsLiteral && field.FieldType == typeof(int))
                    {
                        string name = field.Name.Replace('_', ' ');
                        int id = (int)field.GetRawConstantValue();
                        _actionIds[name] = id;
                        _actionNames[id] = name;
                    }
                }
            }
        }

        public sealed class PlayerHelper
        {
            private readonly Dictionary<int, Player> _players = new Dictionary<int, Player>();

            /// <summary>Every id answers with its own player; no input data limits them here.</summary>
            public Player GetPlayer(int playerId)
            {
                if (!_players.TryGetValue(playerId, out Player player))
                {
                    player = new Player(playerId);
                    _players[playerId] = player;
                }
                return player;
            }

            internal void ResetInput()
            {
                foreach (Player player in _players.Values)
                {
                    player.ResetInput();
                }
            }
        }

        public sealed class ControllerHelper
        {
            private ActiveControllerChangedDelegate _lastActiveChanged;
            private Controller _lastActive;

            public Keyboard Keyboard { get; } = new Keyboard();

            public Mouse Mouse { get; } = new Mouse();

            public void AddLastActiveControllerChangedDelegate(ActiveControllerChangedDelegate callback)
            {
                _lastActiveChanged += callback;
            }

            public void RemoveLastActiveControllerChangedDelegate(ActiveControllerChangedDelegate callback)
            {
                _lastActiveChanged -= callback;
            }

            /// <summary>The keyboard until another controller is reported active.</summary>
            public Controller GetLastActiveController()
            {
                return _lastActive ?? Keyboard;
            }

            public ControllerType GetLastActiveControllerType()
            {
                return GetLastActiveController().type;
            }

            /// <summary>Stand-in only: reports a controller as the last one used and raises the change.</summary>
            public void SetLastActiveController(Controller controller)
            {
                if (controller == GetLastActiveController())
                {
                    return;
                }
                _lastActive = controller;
                _lastActiveChanged?.Invoke(GetLastActiveController());
            }
        }
    }
}
