/*
 * Drives ConsoleController.ForwardCommand in loaded scenes and checks both the answer strings and
 * the state each command changes. Command names match regardless of case, a command given no
 * argument reports the current state, and bad input, unknown commands and commands from another
 * scene each get their own answer.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class ConsoleTests
    {
        /// <summary>
        /// Resets the engine loop, loads the scene and steps once, so the console sees a loaded
        /// scene.
        /// </summary>
        private static ConsoleController ConsoleInScene(string scene)
        {
            EngineLoop.Reset();
            SceneManager.LoadScene(scene);
            EngineLoop.Step();
            return new ConsoleController();
        }

        [Fact]
        public void MapCommandRunsAndAnswers()
        {
            var console = ConsoleInScene("GeneratedMap");

            string answer = console.ForwardCommand("M_AUTO true");

            // IsMapAutoModeOn is static, so the test turns it back off at the end to avoid leaking
            // into other tests.
            Assert.True(ConsoleController.IsMapAutoModeOn);
            Assert.Equal("Auto mode changed to: True", answer);
            Assert.Equal("Current auto mode state: True", console.ForwardCommand("m_auto"));
            console.ForwardCommand("m_auto false");
            Assert.False(ConsoleController.IsMapAutoModeOn);
        }

        [Fact]
        public void BattleHealthCommandAnswersOnceThePanelsAreRefreshed()
        {
            // Boots with a profile, resets the campaign, launches an Imp encounter and steps up to
            // 600 times until the battle scene is active.
            BattleSceneStandIn.BootWithProfile("Cheater");
            CampaignHelper.ResetCampaingData();
            CampaignHelper.LaunchEnemyEncounter(CoreGame.Data.Characters.CharacterDatabase.GetNewEnemyData("Imp"));
            Assert.True(EngineLoop.RunUntil(() => BattleSceneStandIn.SceneIs(SceneLoader.BattleScene), 600));

            Assert.Equal("Hero health changed to 10", new ConsoleController().ForwardCommand("b_hp 10"));
            Assert.Equal(10, GameData.Current.BattleData.Hero.CurrentHp);
        }

        [Fact]
        public void BadInputIsReportedAndChangesNothing()
        {
            var console = ConsoleInScene("GeneratedMap");
            // The static flag is set to false first, so a value left by another test cannot hide a
            // change.
            ConsoleController.IsMapAutoModeOn = false;

            Assert.Equal("Format error", console.ForwardCommand("m_auto yes"));
            Assert.False(ConsoleController.IsMapAutoModeOn);
            Assert.Equal("Unknown command", console.ForwardCommand("fly away"));
            // A battle-only command typed on the map is known but refused.
            Assert.Equal("Wrong scene", console.ForwardCommand("b_god true"));
        }
    }
}
