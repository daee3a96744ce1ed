/*
 * Static catalogue of input actions. Each action binds optional keyboard keys to a Rewired action
 * id read for player 0, and a shared registry decides whether the action reports input. An action
 * answers queries only while it is in the registered set, so UI contexts switch actions on and off
 * by registering them. Button queries and GetAxisValue also stay silent while
 * UiInputListener.ContextChanged is set. The string table filled in the static constructor allows
 * lookup by id. Registering or unregistering raises an action's events only when its state
 * actually changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Rewired;

public static class InputActions
{
        /// <summary>
        /// The keys are the ids written in the static constructor, separate from each action's
        /// ActionName; the key "Cancel", for instance, holds an action whose ActionName is "Pause".
        /// </summary>
        private static Dictionary<string, InputActions.InputAction> _actions = new Dictionary<string, InputActions.InputAction>();
        /// <summary>
        /// Actions that are live at the moment. InputAction does not override Equals or
        /// GetHashCode, so membership is by reference and two actions with equal names are separate
        /// entries.
        /// </summary>
        private static HashSet<InputActions.InputAction> _registeredActions = new HashSet<InputActions.InputAction>();
        
        /// <summary>
        /// Null Keys makes this gamepad-only, so only the Rewired Start action is read. It is not
        /// added to _actions, so GetAction cannot return it.
        /// </summary>
        public static readonly InputActions.InputAction PauseGamepad = new InputActions.InputAction("PauseGamepad", null, RewiredConsts.Action.Start, new int[0]);
        /// <summary>
        /// Pause reacts to either the Escape key or the Rewired Start action.
        /// </summary>
        public static readonly InputActions.InputAction Pause = new InputActions.InputAction("Pause", new KeyCode[1]
        {
                KeyCode.Escape
        }, RewiredConsts.Action.Start, new int[0]);
        /// <summary>
        /// Cancel shares the ActionName "Pause" and the Escape key with Pause, so Escape triggers
        /// both when both are registered; only the Rewired id (Escape vs Start) differs.
        /// </summary>
        public static readonly InputActions.InputAction Cancel = new InputActions.InputAction("Pause", new KeyCode[1]
        {
                KeyCode.Escape
        }, RewiredConsts.Action.Escape, new int[0]);
        /// <summary>
        /// Submit reacts to the Return key or the Rewired Accept action.
        /// </summary>
        public static readonly InputActions.InputAction Submit = new InputActions.InputAction("Submit", new KeyCode[1]
        {
                KeyCode.Return
        }, RewiredConsts.Action.Accept, new int[0]);
        /// <summary>
        /// Many of these actions share the PadX Rewired id and have no keys, so they see the same
        /// button. The registered set decides which of them react, and if two are registered at
        /// once, both report the press.
        /// </summary>
        public static readonly InputActions.InputAction UIGoToCharacterSelectAction = new InputActions.InputAction("UI/GoToCharacterSelect", null, RewiredConsts.Action.PadX, new int[0]);
        public static readonly InputActions.InputAction UISelectCharacter = new InputActions.InputAction("UI/SelectCharacter", null, RewiredConsts.Action.PadX, new int[0]);
        public static readonly InputActions.InputAction UIConfirmSinSelection = new InputActions.InputAction("UI/ConfirmSinSelection", null, RewiredConsts.Action.PadX, new int[0]);
        public static readonly InputActions.InputAction UIDescend = new InputActions.InputAction("UI/Descend", null, RewiredConsts.Action.PadX, new int[0]);
        public static readonly InputActions.InputAction UIOpenDeck = new InputActions.InputAction("UI/OpenDeck", null, RewiredConsts.Action.Options, new int[0]);
        public static readonly InputActions.InputAction UINextTab = new InputActions.InputAction("UI/Descend", null, RewiredConsts.Action.RightBumper, new int[0]);
        public static readonly InputActions.InputAction UIPreviousTab = new InputActions.InputAction("UI/Descend", null, RewiredConsts.Action.LeftBumper, new int[0]);
        public static readonly InputActions.InputAction BattleRedraw = new InputActions.InputAction("Battle/Redraw", null, RewiredConsts.Action.PadX, new int[0]);
        public static readonly InputActions.InputAction BattleOpenDraw = new InputActions.InputAction("Battle/OpenDraw", null, RewiredConsts.Action.LeftStickButton, new int[0]);
        public static readonly InputActions.InputAction BattleOpenDiscard = new InputActions.InputAction("Battle/OpenDiscard", null, RewiredConsts.Action.RightStickButton, new int[0]);
        public static readonly InputActions.InputAction BattleSneakPeak = new InputActions.InputAction("Battle/SneakPeak", null, RewiredConsts.Action.Options, new int[0]);
        public static readonly InputActions.InputAction UIReturnToNadir = new InputActions.InputAction("UI/ReturnToNadir", null, RewiredConsts.Action.PadY, new int[0]);
        public static readonly InputActions.InputAction CraftingViewCraft = new InputActions.InputAction("CraftingView/Craft", null, RewiredConsts.Action.PadX, new int[0]);
        
        /// <summary>
        /// These read analogue axes and are meant for GetAxisValue. Like the map actions below
        /// them, they are not entered in _actions.
        /// </summary>
        public static readonly InputActions.InputAction RotateCamera = new InputActions.InputAction("RotateCamera", null, RewiredConsts.Action.Move_Horizontal_Right_Joystick, new int[0]);
        public static readonly InputActions.InputAction MoveFloors = new InputActions.InputAction("MoveFloors", null, RewiredConsts.Action.Move_Vertical_Right_Joystick, new int[0]);

        public static readonly InputActions.InputAction SelectMapElement = new InputActions.InputAction("SelectMapElementLeft", null, RewiredConsts.Action.Move_Horizontal, new int[0]);
        public static readonly InputActions.InputAction SubmitMapElement = new InputActions.InputAction("SubmitElement", null, RewiredConsts.Action.Accept, new int[0]);

        public static readonly InputActions.InputAction AnvilConfirmChoice = new InputActions.InputAction("Anvil/ConfirmChoice", null, RewiredConsts.Action.PadX, new int[0]);
        public static readonly InputActions.InputAction AnvilSkipChoice = new InputActions.InputAction("Anvil/SkipChoice", null, RewiredConsts.Action.PadB, new int[0]);
        public static readonly InputActions.InputAction AnvilHoldAction = new InputActions.InputAction("Anvil/HoldAction", null, RewiredConsts.Action.PadX, new int[0]);
        public static readonly InputActions.InputAction AnvilIncrease = new InputActions.InputAction("Anvil/Increase", null, RewiredConsts.Action.RightBumper, new int[0]);
        public static readonly InputActions.InputAction AnvilDecrease = new InputActions.InputAction("Anvil/Decrease", null, RewiredConsts.Action.LeftBumper, new int[0]);

        public static readonly InputActions.InputAction GameOverCollectCardsHold = new InputActions.InputAction("GameOverCollectCardsHold", null, RewiredConsts.Action.PadX, new int[0]);
        public static readonly InputActions.InputAction GameOverSkipCardsHold = new InputActions.InputAction("GameOverSkipCardsHold", null, RewiredConsts.Action.PadB, new int[0]);
        
        public static readonly InputActions.InputAction CharacterSelectDeckPreview = new InputActions.InputAction("CharacterSelectDeckPreview", null, RewiredConsts.Action.Options, new int[0]);
        
        public static readonly InputActions.InputAction MulliganConfirm = new InputActions.InputAction("MulliganConfirm", null, RewiredConsts.Action.PadX, new int[0]);
        
        /// <summary>
        /// C# runs the static field initializers before this body, so every field added here is
        /// already constructed. Dictionary.Add throws on a repeated key, so each id string here
        /// must be unique.
        /// </summary>
        static InputActions()
        {
                InputActions._actions.Add("UI/GoToCharacterSelect", InputActions.UIGoToCharacterSelectAction);
                InputActions._actions.Add("UI/SelectCharacter", InputActions.UISelectCharacter);
                InputActions._actions.Add("UI/ConfirmSinSelection", InputActions.UIConfirmSinSelection);
                InputActions._actions.Add("UI/Descend", InputActions.UIDescend);
                InputActions._actions.Add("UI/ReturnToNadir", InputActions.UIReturnToNadir);
                InputActions._actions.Add("UI/OpenDeck", InputActions.UIOpenDeck);
                InputActions._actions.Add("UI/NextTab", InputActions.UINextTab);
                InputActions._actions.Add("UI/PreviousTab", InputActions.UIPreviousTab);
                InputActions._actions.Add("CraftingView/Craft", InputActions.CraftingViewCraft);
                InputActions._actions.Add("Cancel", InputActions.Cancel);
                InputActions._actions.Add("Submit", InputActions.Submit);
                InputActions._actions.Add("Pause", InputActions.Pause);
                InputActions._actions.Add("Anvil/ConfirmChoice", InputActions.AnvilConfirmChoice);
                InputActions._actions.Add("Anvil/SkipChoice", InputActions.AnvilSkipChoice);
                InputActions._actions.Add("Anvil/HoldAction", InputActions.AnvilHoldAction);
                InputActions._actions.Add("Anvil/Increase", InputActions.AnvilIncrease);
                InputActions._actions.Add("Anvil/Decrease", InputActions.AnvilDecrease);
                InputActions._actions.Add("Battle/Redraw", InputActions.BattleRedraw);
                InputActions._actions.Add("Battle/OpenDraw", InputActions.BattleOpenDraw);
                InputActions._actions.Add("Battle/OpenDiscard", InputActions.BattleOpenDiscard);
                InputActions._actions.Add("Battle/SneakPeak", InputActions.BattleSneakPeak);
                InputActions._actions.Add("GameOverCollectCardsHold", InputActions.GameOverCollectCardsHold);
                InputActions._actions.Add("GameOverSkipCardsHold", InputActions.GameOverSkipCardsHold);
                InputActions._actions.Add("CharacterSelectDeckPreview", InputActions.CharacterSelectDeckPreview);
                InputActions._actions.Add("MulliganConfirm", InputActions.MulliganConfirm);
        }
        
        /// <summary>
        /// TryGetValue leaves the out value null for an unknown id, so callers get null rather than
        /// an exception.
        /// </summary>
        public static InputActions.InputAction GetAction(string id)
        {
                InputActions.InputAction action;
                InputActions._actions.TryGetValue(id, out action);
                return action;
        }
        
        /// <summary>
        /// Returns a new array, so callers may keep or modify it. The order follows Dictionary
        /// enumeration, which is not specified.
        /// </summary>
        public static string[] GetActionIds()
        {
                return Enumerable.ToArray<string>(InputActions._actions.Keys);
        }
        
        /// <summary>
        /// Idempotent: registering an action that is already live does nothing and raises no event.
        /// </summary>
        private static void RegisterAction(InputActions.InputAction action)
        {
                if (InputActions._registeredActions.Contains(action))
                        return;
                InputActions._registeredActions.Add(action);
                action.RaiseRegistered();
        }
        
        private static void UnregisterAction(InputActions.InputAction action)
        {
                // HashSet.Remove returns false when the action is absent, so ActionUnregistered
                // fires only for actions that were actually registered.
                if (!InputActions._registeredActions.Remove(action))
                        return;
                action.RaiseUnregistered();
        }
        
        /// <summary>
        /// Empties the set without raising ActionUnregistered, so subscribers are not told that
        /// their actions went quiet.
        /// </summary>
        public static void ClearAllRegistered()
        {
                InputActions._registeredActions.Clear();
        }


        
        public class InputAction
        {
                public readonly string ActionName;
                public readonly int MainControl;
                public readonly int[] AdditionalControls;
                public readonly KeyCode[] Keys;

                /// <summary>
                /// Raised by the static registry only when membership actually changes.
                /// </summary>
                public event Action ActionRegistered;
                public event Action ActionUnregistered;
                
                /// <summary>
                /// Checked against the shared set on every call, so Register or Unregister from
                /// anywhere takes effect immediately.
                /// </summary>
                public bool IsRegistered => InputActions._registeredActions.Contains(this);

                /// <summary>
                /// Keys may be null, which means gamepad only.
                /// </summary>
                public InputAction(string name, KeyCode[] keys, int mainControl, params int[] controls)
                {
                        this.ActionName = name;
                        this.Keys = keys;
                        this.MainControl = mainControl;
                        this.AdditionalControls = controls;
                }

                /// <summary>
                /// Edge trigger: true only in the frame a listed key or the Rewired button went
                /// down. Both sources are polled first and the registration and context-change gate
                /// is applied last. Example: Escape pressed while Pause is registered but
                /// ContextChanged is still true gives false.
                /// </summary>
                public bool WasPressed()
                {
                        bool flag1 = this.Keys != null && this.AnyKeyDown();
                        bool flag2 = ReInput.players.GetPlayer(0).GetButtonDown(this.MainControl);
                        return this.IsRegistered && !UiInputListener.ContextChanged && (flag1 || flag2);
                }

                /// <summary>
                /// Same gating as WasPressed, for the frame in which a key or the button was
                /// released.
                /// </summary>
                public bool WasReleased()
                {
                        bool flag1 = this.Keys != null && this.AnyKeyUp();
                        bool flag2 = ReInput.players.GetPlayer(0).GetButtonUp(this.MainControl);
                        return this.IsRegistered && !UiInputListener.ContextChanged && (flag1 || flag2);
                }

                /// <summary>
                /// Same gating as WasPressed, but the Rewired side checks the negative direction of
                /// MainControl; keys use the same key-down test.
                /// </summary>
                public bool WasPressedNegative()
                {
                        bool flag1 = this.Keys != null && this.AnyKeyDown();
                        bool flag2 = ReInput.players.GetPlayer(0).GetNegativeButtonDown(this.MainControl);
                        return this.IsRegistered && !UiInputListener.ContextChanged && (flag1 || flag2);
                }

                /// <summary>
                /// Returns 0 while gated, so a suppressed axis reads like a centred stick.
                /// </summary>
                public float GetAxisValue()
                {
                        if (!this.IsRegistered || UiInputListener.ContextChanged)
                                return 0.0f;
                        return ReInput.players.GetPlayer(0).GetAxis(this.MainControl);
                }
        
                /// <summary>
                /// Any one listed key suffices; null Keys gives false.
                /// </summary>
                private bool AnyKeyDown()
                {
                        if (this.Keys == null)
                                return false;
                        for (int index = 0; index < this.Keys.Length; ++index)
                        {
                                if (Input.GetKeyDown(this.Keys[index]))
                                        return true;
                        }
                        return false;
                }
                
                private bool AnyKeyPressed()
                {
                        if (this.Keys == null)
                                return false;
                        for (int index = 0; index < this.Keys.Length; ++index)
                        {
                                if (Input.GetKey(this.Keys[index]))
                                        return true;
                        }
                        return false;
                }
        
                private bool AnyKeyUp()
                {
                        if (this.Keys == null)
                                return false;
                        for (int index = 0; index < this.Keys.Length; ++index)
                        {
                                if (Input.GetKeyUp(this.Keys[index]))
                                        return true;
                        }
                        return false;
                }
        
                /// <summary>
                /// Level test for a held key or button. Unlike the other queries it ignores
                /// ContextChanged, so a button still held across a context switch keeps reporting
                /// as long as the action stays registered.
                /// </summary>
                public bool IsPressed()
                {
                        return this.IsRegistered && (ReInput.players.GetPlayer(0).GetButton(this.MainControl) || this.AnyKeyPressed());
                }

                /// <summary>
                /// Goes through the static registry so that all state lives in the one shared set.
                /// </summary>
                public void Register()
                {
                        InputActions.RegisterAction(this);
                }

                public void Unregister()
                {
                        InputActions.UnregisterAction(this);
                }

                /// <summary>
                /// For example, "Submit, Control: " followed by the Accept id.
                /// </summary>
                public override string ToString()
                {
                        return string.Format("{0}, Control: {1}", this.ActionName, this.MainControl);
                }

                /// <summary>
                /// Internal so only the registry raises the event; the null-conditional call skips
                /// it when nobody is subscribed.
                /// </summary>
                internal void RaiseRegistered()
                {
                        this.ActionRegistered?.Invoke();
                }

                internal void RaiseUnregistered()
                {
                        this.ActionUnregistered?.Invoke();
                }
        }
}
