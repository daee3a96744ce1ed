/*
 * Tests the battle tutorial by driving the game through its main menu. StartTutorialFight boots a
 * fresh profile, clicks New Run and steps EngineLoop until the battle scene loads, then returns
 * the current BattleData. The stage tests fill BattleTutorialManager's private GameObject fields
 * by reflection with named objects. They then call the manager the way the battle states would,
 * through Trigger. That helper hides the box and fires the given trigger methods only while the
 * tutorial is unfinished. Progress is read from the tutorial data's stage, the info box's
 * visibility and which stage objects are active.
 */
using System;
using System.Linq;
using System.Reflection;
using CoreGame.Abilities;
using CoreGame.Data.Enumerations;
using CoreGame.Data.Game.Tactic;
using TMPro;
using Tools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The battle tutorial: a fresh profile's first run is a tutorial fight, the fights fought
    /// count in the profile, and BattleTutorialManager walks a tutorial's stages as the battle
    /// states call it (the battle scene itself is not written; see BattleFlowTests). After the
    /// tutorial the main menu's new run asks before it abandons a running one.
    /// </summary>
    public class TutorialTests
    {
        [Fact]
        public void AFreshProfilesFirstRunIsTheThreeTutorialFightsAndWinningTheLastEndsTheTutorial()
        {
            var battle = StartTutorialFight();

            Assert.Equal(CampaignMapNodeType.TutorialFight, GameData.CurrentNodeType);
            // A tutorial fight pairs the tutorial battle type with the enemy "Enemy" and the hero
            // "Hero".
            Assert.Equal((BattleType.Tutorial, "Enemy", "Hero"), (battle.BattleType, battle.CurrentEnemy.Id, battle.Hero.Id));

            // The tutorial enemy's Block (2 armour) soaks less than a Strike (5): it can be worn down.
            BattleSceneStandIn.AddBattleViews(battle);
            // The queue and piles are built by hand, so the abilities below have their battle
            // state.
            battle.RefreshEnemyQueue();
            battle.InitPiles();
            battle.Turn = 1;
            // The enemy's turn is set so that AIQueue[1]'s picked ability is performed as the
            // enemy's move.
            battle.CurrentFaction = Faction.Enemy;
            AbilityHelper.PerformAbility(battle.AIQueue[1].PickedAbility.Id, battle.CurrentEnemy);
            // Switching back to the player makes the following Strike the player's attack on the
            // enemy.
            battle.CurrentFaction = Faction.Player;
            AbilityHelper.PerformAbility("Strike", battle.CurrentEnemy);
            // The Strike's 5 takes the Block's 2 armour and 3 more from hp, leaving 0 armour and
            // 27 hp.
            Assert.Equal((0, 27), (battle.CurrentEnemy.CurrentArmor, battle.CurrentEnemy.CurrentHp));

            // Each won tutorial fight starts the next one (its tutorial index counts on) until the
            // shipped three are fought; the run then ends at the main base, saved.
            for (int tutorial = 0; tutorial < 3; tutorial++)
            {
                // Re-read on every pass: each won fight starts a new battle with new BattleData.
                battle = GameData.Current.BattleData;
                // Each new fight's tutorial index equals the loop count, and its stage starts at
                // 0, unfinished.
                Assert.Equal((tutorial, 0, false), (battle.TutorialData.CurrentTutorial, battle.TutorialData.CurrentTutorialStage, battle.TutorialData.IsTutorialFinished));
                Assert.Equal(CampaignMapNodeType.TutorialFight, GameData.CurrentNodeType);
                BattleSceneStandIn.AddBattleViews(battle);
                // With the enemy at 0 hp, DecideFight ends the fight as won.
                battle.CurrentEnemy.CurrentHp = 0;
                BattleSceneStandIn.DecideFight(new AbilityResult());
                // The scene is loaded anew: its views are gone.
                var view = battle.Hero.View;
                // The view captured before the load compares to null once its scene is unloaded.
                // Fights 0 and 1 lead to another battle; fight 2 leads to MainBase.
                Assert.True(EngineLoop.RunUntil(() => view == null && BattleSceneStandIn.SceneIs(tutorial < 2 ? SceneLoader.BattleScene : SceneLoader.MainBase), 600));
            }

            Assert.True(PlayerProfileHelper.TutorialsData.IsTutorialFinished);
            // Read back from the saved profile, so the count of 3 shows it was written to disk,
            // not only held in memory.
            Assert.Equal(3, SaveGamesHelper.LoadDefaultPlayerProfileData().PlayerMetaProgressionData.TutorialsData.TutorialBattlesFought);

            // A later fight is no tutorial fight.
            CampaignHelper.LaunchEncounter(new CampaignMapNodeData { NodeType = CampaignMapNodeType.BossFight, NodeSinType = SinType.Unspecified });
            // The boss fight's battle data carries the finished flag from the profile.
            Assert.True(GameData.Current.BattleData.TutorialData.IsTutorialFinished);
        }

        [Fact]
        public void TheFirstTutorialWalksItsStagesAsThePlayerPlays()
        {
            var tutorial = StartTutorialFight().TutorialData;
            var boxContainer = new GameObject();
            var closeButton = new GameObject().AddComponent<Button>();
            var (mainText, addText) = (new GameObject().AddComponent<TextMeshProUGUI>(), new GameObject().AddComponent<TextMeshProUGUI>());
            // The info box's private fields are filled by name, so the test can watch its
            // container and press its close button.
            var box = BattleSceneStandIn.Add<TutorialInfoBox>(("_container", boxContainer), ("_closeBtn", closeButton),
                ("_mainText", mainText), ("_addText", addText));
            // Every private GameObject instance field declared on BattleTutorialManager gets a
            // fresh object named after the field. now() then reports active stages by field name.
            var stages = typeof(BattleTutorialManager).GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                .Where(f => f.FieldType == typeof(GameObject))
                .ToDictionary(f => f.Name, f => new GameObject(f.Name));
            var manager = BattleSceneStandIn.Add<BattleTutorialManager>(stages.Select(s => (s.Key, (object)s.Value))
                .Append(("_tutorialInfoBox", (object)box)).ToArray());

            // PlayerStateIdle on each return to the player; its OnAbilityClicked on picking a card.
            Action idle = () => Trigger(manager, tutorial, m => m.TriggerPart1Tut1(), m => m.TriggerPart5Tut1(), m => m.TriggerPart8Tut1(),
                m => m.TriggerPart1Tut2(), m => m.TriggerPart5Tut2(), m => m.TriggerPart8Tut2(),
                m => m.TriggerPart1Tut3(), m => m.TriggerPart4Tut3(), m => m.TriggerPart6Tut3());
            // Triggers fired when a card is picked; only the current stage's trigger has an effect
            // in the sequence below.
            Action pick = () => Trigger(manager, tutorial, m => m.TriggerPart4Tut1(), m => m.TriggerPart7Tut1(),
                m => m.TriggerPart4Tut2(), m => m.TriggerPart7Tut2(), m => m.TriggerPart3Tut3());
            Action close = () => closeButton.OnPointerClick(new PointerEventData(EventSystem.current));
            // Stage number, whether the box shows, and the comma-joined names of the active stage
            // objects.
            Func<(int, bool, string)> now = () => (tutorial.CurrentTutorialStage, boxContainer.activeSelf,
                string.Join(",", stages.Where(s => s.Value.activeSelf).Select(s => s.Key)));

            idle();
            Assert.Equal((1, true, "_stage1Tut1"), now());
            // The box's texts are the translated strings for stage 1.
            Assert.Equal(("Your hand holds double cards: a red Profanum half and a blue Sacrum half.", "Close this box to go on."), (mainText.text, addText.text));
            close();
            Assert.Equal((2, true, "_stage2Tut1"), now());
            close();
            // Closing the box on stage 2 hides it: stage 3 waits for a card pick rather than a
            // close.
            Assert.Equal((3, false, "_stage3Tut1"), now());
            pick();
            Assert.Equal((4, false, "_stage4Tut1"), now());
            idle();
            Assert.Equal((5, true, "_stage5Tut1"), now());
            close();
            Assert.Equal((6, false, "_stage6Tut1"), now());
            pick();
            Assert.Equal((7, false, "_stage7Tut1"), now());
            // Stage 7 is still in progress.
            Assert.False(manager.IsTutorialFinished());

            // The last box finishes the tutorial: the states stop calling the triggers and a
            // picked card may be put back.
            idle();
            Assert.Equal((8, true, "_stage8Tut1"), now());
            // Reaching stage 8 finishes the tutorial before its box is closed.
            Assert.True(manager.IsTutorialFinished());
            close();
            // The last close hides the box and the stage 8 object, but the stage count stays at 8.
            Assert.Equal((8, false, ""), now());
        }

        [Fact]
        public void ATutorialBoxHiddenAndShownAgainStillClosesOnItsButton()
        {
            var tutorial = StartTutorialFight().TutorialData;
            var boxContainer = new GameObject();
            var closeButton = new GameObject().AddComponent<Button>();
            var box = BattleSceneStandIn.Add<TutorialInfoBox>(("_container", boxContainer), ("_closeBtn", closeButton),
                ("_mainText", new GameObject().AddComponent<TextMeshProUGUI>()), ("_addText", new GameObject().AddComponent<TextMeshProUGUI>()));
            var manager = BattleSceneStandIn.Add<BattleTutorialManager>(typeof(BattleTutorialManager)
                .GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                .Where(f => f.FieldType == typeof(GameObject)).Select(f => (f.Name, (object)new GameObject(f.Name)))
                .Append(("_tutorialInfoBox", (object)box)).ToArray());

            // Disabling and re-enabling the box's object runs its disable and enable handling. The
            // close click after that cycle must still move stage 1 to 2.
            box.gameObject.SetActive(false);
            box.gameObject.SetActive(true);
            manager.TriggerPart1Tut1();
            closeButton.OnPointerClick(new PointerEventData(EventSystem.current));

            Assert.Equal(2, tutorial.CurrentTutorialStage);
        }

        [Fact]
        public void TheTutorialsHeroIsHeardByTheAchievementsMonitor()
        {
            // Cleared first, so an award left by an earlier test cannot make the check pass.
            Achievements.AchievementsHelper.ClearAllAchievements();
            var battle = StartTutorialFight();

            // Adding the "Soul" damned to the tutorial hero must reach the achievements monitor
            // and set ACH_SOULR_REWARD.
            battle.Hero.AddDamned("Soul", false);

            Steamworks.SteamUserStats.GetAchievement(nameof(Achievements.AchievementType.ACH_SOULR_REWARD), out bool achieved);
            Assert.True(achieved);
        }

        [Fact]
        public void ANewRunOverARunningOneAsksFirstAndAbandonsItOnYes()
        {
            BattleSceneStandIn.BootWithProfile("Veteran");
            var profile = SaveGamesHelper.LoadDefaultPlayerProfileData();
            // The fought count is set to the number of configured tutorial heroes, so this profile
            // has the tutorial behind it.
            profile.PlayerMetaProgressionData.TutorialsData.TutorialBattlesFought = GameSettings.TutorialsSettings.ConsecutiveTutorialHeroesDataHolders.Length;
            // A started campaign is saved in the profile, which gives the menu a running run to
            // continue.
            profile.SetGameData(new GameData(CampaignHelper.CreateCampaign()) { CampaignStarted = true });
            profile.SaveToFile();
            TestScene.Popups();
            var menu = MainMenu();
            // Continue is offered because a run is saved.
            Assert.True(menu.ContinueButton.gameObject.activeSelf);

            menu.NewRunBt.OnPointerClick(new PointerEventData(EventSystem.current));

            // New Run over a running run opens a Yes/No confirmation instead of starting at once.
            Assert.Equal(("Abandon Run", "Abandon the current run and start a new one?"), TestScene.PopupTexts());
            Assert.Equal(new[] { "Yes", "No" }, TestScene.PopupButtons());
            TestScene.ChoosePopupButton("Yes");
            Assert.True(EngineLoop.RunUntil(() => BattleSceneStandIn.SceneIs(SceneLoader.MainBase), 600));
            // Choosing Yes removes the running campaign from the saved profile.
            Assert.False(SaveGamesHelper.LoadDefaultPlayerProfileData().HasCampaignRunning);
        }

        /// <summary>
        /// A fresh profile saved as the last used, and the main menu's new run.
        /// </summary>
        private static BattleData StartTutorialFight()
        {
            // A new profile has no run, so Continue must be hidden before New Run is clicked.
            BattleSceneStandIn.BootWithProfile("Novice");
            var menu = MainMenu();

            Assert.False(menu.ContinueButton.gameObject.activeSelf);
            menu.NewRunBt.OnPointerClick(new PointerEventData(EventSystem.current));
            // New Run on a fresh profile goes straight into a battle.
            Assert.True(EngineLoop.RunUntil(() => BattleSceneStandIn.SceneIs(SceneLoader.BattleScene), 600));
            return GameData.Current.BattleData;
        }

        /// <summary>
        /// The main menu scene's menu with its buttons, started.
        /// </summary>
        private static MainMenu MainMenu()
        {
            var menuObject = new GameObject("MainMenu");
            // The object starts inactive, so the menu's start-up code runs only after all its
            // buttons are assigned. Unity runs Awake on AddComponent when the object is active.
            menuObject.SetActive(false);
            var menu = menuObject.AddComponent<MainMenu>();
            menu.ContinueButton = new GameObject().AddComponent<Button>();
            menu.NewRunBt = new GameObject().AddComponent<Button>();
            menu.OptionsBt = new GameObject().AddComponent<Button>();
            menu.RemoveProfileButton = new GameObject().AddComponent<Button>();
            menu.ExitBtn = new GameObject().AddComponent<Button>();
            menuObject.SetActive(true);
            EngineLoop.Step();
            return menu;
        }

        /// <summary>
        /// Mirrors a battle state's call into the manager: the box is hidden on every call, and all
        /// of the state's triggers are fired. In the stage test each call moves at most one stage.
        /// </summary>
        private static void Trigger(BattleTutorialManager manager, Assets.Scripts.CoreGame.Data.Game.BattleTutorialData tutorial,
            params Action<BattleTutorialManager>[] triggers)
        {
            manager.HideTutorial();
            // Once the tutorial is finished, no trigger fires, matching the states that stop
            // calling them.
            if (!tutorial.IsTutorialFinished)
            {
                foreach (var trigger in triggers)
                {
                    trigger(manager);
                }
            }
        }
    }
}
