// Stand-in for the Rewired input plug-in: a player's actions, read once a frame from what callers feed.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public class Player
    {
        private sealed class ActionState
        {
            public float Fed;
            public float Value;
            public float PreviousValue;
            public float PressTime;
            public float HeldTime;
            public float PreviousHeldTime;
        }

        private readonly Dictionary<int, ActionState> _actions = new Dictionary<int, ActionState>();
        private int _sampledFrame = -1;

        internal Player(int id)
        {
            this.id = id;
            controllers = new ControllerHelper();
        }

        public int id { get; }

        public ControllerHelper controllers { get; }

        /// <summary>Stand-in only: holds an action's value from the next frame on (positive is the button, negative the negative button).</summary>
        public void SetAxis(int actionId, float value)
        {
            GetState(actionId).Fed = value;
        }

        public void SetAxis(string actionName, float value)
        {
            SetAxis(ReInput.GetActionId(actionName), value);
        }

        /// <summary>Stand-in only: presses or releases an action's button.</summary>
        public void SetButton(int actionId, bool pressed)
        {
            SetAxis(actionId, pressed ? 1f : 0f);
        }

        public void SetButton(string actionName, bool pressed)
        {
            SetButton(ReInput.GetActionId(actionName), pressed);
        }

        /// <summary>
        /// Returns the fed value unchanged: this stub applies none of the sensitivity or dead zone
        /// handling that Rewired applies to an axis before a player reads it.
        /// </summary>
        public float GetAxis(int actionId) => Read(actionId).Value;

        public float GetAxis(string actionName) => GetAxis(ReInput.GetActionId(actionName));

        public bool GetButton(int actionId) => Read(actionId).Value > 0f;

        public bool GetButton(string actionName) => GetButton(ReInput.GetActionId(actionName));

        public bool GetButtonDown(int actionId)
        {
            ActionState state = Read(actionId);
            return state.Value > 0f && state.PreviousValue <= 0f;
        }

        public bool GetButtonDown(string actionName) => GetButtonDown(ReInput.GetActionId(actionName));

        public bool GetButtonUp(int actionId)
        {
            ActionState state = Read(actionId);
            return state.Value <= 0f && state.PreviousValue > 0f;
        }

        public bool GetButtonUp(string actionName) => GetButtonUp(ReInput.GetActionId(actionName));

        public bool GetNegativeButtonDown(int actionId)
        {
            ActionState state = Read(actionId);
            return state.Value < 0f && state.PreviousValue >= 0f;
        }

        public bool GetNegativeButtonDown(string actionName) => GetNegativeButtonDown(ReInput.GetActionId(actionName));

        /// <summary>True on the one frame the button has been held for the given seconds.</summary>
        public bool GetButtonTimedPressDown(int actionId, float time)
        {
            ActionState state = Read(actionId);
            return state.Value > 0f && state.HeldTime >= time && state.PreviousHeldTime < time;
        }

        public bool GetButtonTimedPressDown(string actionName, float time) => GetButtonTimedPressDown(ReInput.GetActionId(actionName), time);

        public bool GetAnyButtonDown()
        {
            Sample();
            foreach (ActionState state in _actions.Values)
            {
                if (state.Value > 0f && state.PreviousValue <= 0f)
                {
                    return true;
                }
            }
            return false;
        }

        public bool GetAnyNegativeButtonDown()
        {
            Sample();
            foreach (ActionState state in _actions.Values)
            {
                if (state.Value < 0f && state.PreviousValue >= 0f)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Forgets fed input and the sampled frame (the frame count starts again after EngineLoop.Reset).</summary>
        internal void ResetInput()
        {
            _actions.Clear();
            _sampledFrame = -1;
        }

        private ActionState GetState(int actionId)
        {
            if (!_actions.TryGetValue(actionId, out ActionState state))
            {
                state = new ActionState();
                _actions[actionId] = state;
            }
            return state;
        }

        private ActionState Read(int actionId)
        {
            Sample();
            return GetState(actionId);
        }

        /// <summary>Takes the fed values as this frame's input, once a frame, as the plug-in does at frame start.</summary>
        private void Sample()
        {
            if (_sampledFrame == Time.frameCount)
            {
                return;
            }
            _sampledFrame = Time.frameCount;
            float now = Time.unscaledTime;
            foreach (ActionState state in _actions.Values)
            {
                state.PreviousValue = state.Value;
                state.PreviousHeldTime = state.HeldTime;
                state.Value = state.Fed;
                if (state.Value > 0f && state.PreviousValue <= 0f)
                {
                    state.PressTime = now;
                }
                state.HeldTime = state.Value > 0f ? now - state.PressTime : 0f;
            }
        }

        public sealed class ControllerHelper
        {
            internal ControllerHelper()
            {
                maps = new MapHelper();
            }

            public MapHelper maps { get; }

            /// <summary>
            /// Gives the last active controller across all players from ReInput, not one tracked
            /// per player as Rewired's Player.controllers does, so every player reports the same
            /// controller here.
            /// </summary>
            public Controller GetLastActiveController()
            {
                return ReInput.controllers.GetLastActiveController();
            }

            public sealed class MapHelper
            {
                private readonly List<ControllerMap> _maps = new List<ControllerMap>();

                /// <summary>Stand-in only: gives the player a map (no input data is loaded here).</summary>
                public void AddMap(ControllerMap map)
                {
                    _maps.Add(map);
                }

                public IEnumerable<ControllerMap> GetAllMaps()
                {
                    return _maps;
                }

                public ActionElementMap GetFirstElementMapWithAction(Controller controller, int actionId, bool skipDisabledMaps)
                {
                    if (controller == null)
                    {
                        return null;
                    }
                    foreach (ControllerMap map in _maps)
                    {
                        if (map.controller != controller || (skipDisabledMaps && !map.enabled))
                        {
                            continue;
                        }
                        foreach (ActionElementMap element in map.AllMaps)
                        {
                            if (element.actionId == actionId)
                            {
                                return element;
                            }
                        }
                    }
                    return null;
                }

                public ActionElementMap GetFirstElementMapWithAction(Controller controller, string actionName, bool skipDisabledMaps)
                {
                    return GetFirstElementMapWithAction(controller, ReInput.GetActionId(actionName), skipDisabledMaps);
                }
            }
        }
    }
}
