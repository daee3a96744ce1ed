/*
 * Checks how UiInputListener picks its active UiInputContext and delivers actions to it, and two
 * behaviours that follow the last active controller: a raycast blocker's holder and input icons.
 * The constructor resets the engine loop, clears contexts and registered input actions, and steps
 * once so each test starts with no contexts. Presses last one step down and one step up. Any
 * register or unregister sets ContextChanged, and a press made before it clears is dropped, so
 * tests call SettleContext before pressing.
 */
using Rewired;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class InputContextTests
    {
        public InputContextTests()
        {
            EngineLoop.Reset();
            UiInputListener.ClearContexts();
            InputActions.ClearAllRegistered();
            EngineLoop.Step();
        }

        /// <summary>Lets the listener's gate after a context change pass, as the game waits a few frames.</summary>
        private static void SettleContext()
        {
            // Waits at most 10 steps for ContextChanged to clear, and fails the test otherwise.
            Assert.True(EngineLoop.RunUntil(() => !UiInputListener.ContextChanged, 10));
        }

        private static void PressKey(KeyCode key)
        {
            Input.SetKey(key, true);
            EngineLoop.Step();
            Input.SetKey(key, false);
            EngineLoop.Step();
        }

        [Fact]
        public void PopupTakesInputFromScreenUntilUnregistered()
        {
            int screenBacks = 0, popupBacks = 0;
            // Priority 9 ranks below the popup's 7, so the smaller number wins.
            var screen = new UiInputContext(true, null, 9);
            screen.RegisterInputAction(InputActions.Cancel, () => screenBacks++);
            var popup = new UiInputContext(true, null, 7);
            popup.RegisterInputAction(InputActions.Cancel, () => popupBacks++);
            UiInputListener.RegisterContext(popup);
            // A screen (lower priority) registered while the popup is open stays behind it.
            UiInputListener.RegisterContext(screen);
            SettleContext();

            PressKey(KeyCode.Escape);

            Assert.Same(popup, UiInputListener.ActiveContext);
            // Escape reaches only the active popup, once.
            Assert.Equal((1, 0), (popupBacks, screenBacks));

            UiInputListener.UnregisterContext(popup);
            // Unregistering is itself a context change, so the screen gets the next press only
            // after settling again.
            SettleContext();
            PressKey(KeyCode.Escape);

            Assert.Same(screen, UiInputListener.ActiveContext);
            Assert.Equal((1, 1), (popupBacks, screenBacks));
            UiInputListener.UnregisterContext(screen);
        }

        [Fact]
        public void OfEqualPrioritiesTheLastRegisteredGetsInput()
        {
            // A raw action id registered with RegisterAction and pressed through player 0's
            // button, not a key.
            const int actionId = 11;
            int firstPresses = 0, secondPresses = 0;
            var first = new UiInputContext(true, null, 9);
            first.RegisterAction(actionId, () => firstPresses++);
            var second = new UiInputContext(true, null, 9);
            second.RegisterAction(actionId, () => secondPresses++);
            UiInputListener.RegisterContext(first);
            UiInputListener.RegisterContext(second);
            SettleContext();

            Player player = ReInput.players.GetPlayer(0);
            player.SetButton(actionId, true);
            EngineLoop.Step();
            player.SetButton(actionId, false);
            EngineLoop.Step();

            // With equal priorities, the one registered second is active and alone receives the
            // press.
            Assert.Same(second, UiInputListener.ActiveContext);
            Assert.Equal((0, 1), (firstPresses, secondPresses));
            UiInputListener.UnregisterContext(second);
            UiInputListener.UnregisterContext(first);
        }

        [Fact]
        public void PressInFramesRightAfterContextChangeIsDropped()
        {
            int backs = 0;
            var popup = new UiInputContext(true, null, 7);
            popup.RegisterInputAction(InputActions.Cancel, () => backs++);
            UiInputListener.RegisterContext(popup);

            // No SettleContext here, so the press falls in the frames right after the change and
            // no back is counted.
            PressKey(KeyCode.Escape);

            Assert.Equal(0, backs);
            UiInputListener.UnregisterContext(popup);
        }

        [Fact]
        public void TheScreenBlockedForAPadTakesTheMouseAgainWhenItMoves()
        {
            // The pad is made the last active controller; finally sets the keyboard back so later
            // tests don't start with a pad.
            var pad = new Joystick("Xbox One Controller");
            ReInput.controllers.SetLastActiveController(pad);
            try
            {
                new GameObject("MapInputManager").AddComponent<MapInputManager>();
                // A scene's blocker, over its screen while the pad is in use.
                var blocker = new GameObject("MouseRaycastBlocker").AddComponent<MouseRaycastBlocker>();
                blocker.Holder = new GameObject("Holder");
                EngineLoop.Step();
                // While the pad is in use the blocker's holder is active.
                Assert.True(blocker.Holder.activeSelf);
                Assert.True(EngineLoop.RunUntil(() => Time.realtimeSinceStartup > 1f, 600));

                // A locked cursor stays put; the mouse reports only its movement.
                ReInput.controllers.SetLastActiveController(ReInput.controllers.Mouse);
                // Mouse movement is reported through the axis, with the mouse as the last active
                // controller.
                Input.SetAxis("Mouse X", 2f);
                Assert.True(EngineLoop.RunUntil(() => !blocker.Holder.activeSelf, 10));
                // Once the mouse moves, the holder hides within 10 steps and the cursor is
                // visible.
                Assert.True(Cursor.visible);
            }
            finally
            {
                ReInput.controllers.SetLastActiveController(ReInput.controllers.Keyboard);
            }
        }

        [Fact]
        public void TheIconOfAnActionsBindingFollowsTheLastUsedController()
        {
            // The game's settings hold the icons; the input plug-in's maps bind Accept to the
            // Return key and to a pad's element 6.
            Assert.NotNull(GameSettings.UiSettings);
            var pad = new Joystick("Xbox One Controller");
            var maps = ReInput.players.GetPlayer(0).controllers.maps;
            // Accept is bound to Return on the keyboard and to element 6 on the pad.
            maps.AddMap(new ControllerMap(ReInput.controllers.Keyboard, 0, new ActionElementMap(RewiredConsts.Action.Accept, 0, "Return")));
            maps.AddMap(new ControllerMap(pad, 0, new ActionElementMap(RewiredConsts.Action.Accept, 6, "Button 6")));
            try
            {
                ReInput.controllers.SetLastActiveController(pad);
                // The icon's name follows the pad binding while the pad is last active, and the
                // Return binding once the keyboard is.
                Assert.Equal("6", InputIcons.GetIconForAction(RewiredConsts.Action.Accept).name);
                ReInput.controllers.SetLastActiveController(ReInput.controllers.Keyboard);
                Assert.Equal("Return", InputIcons.GetIconForAction(RewiredConsts.Action.Accept).name);
            }
            finally
            {
                ReInput.controllers.SetLastActiveController(ReInput.controllers.Keyboard);
            }
        }
    }
}
