/*
 * Whole fights are run through BattleStateMachine. Each test boots a profile, enters the battle
 * scene either directly or through a campaign map node, builds the scene's objects in BuildScene,
 * then steps the engine loop until the machine reaches a given state. Input is given as UI events
 * on hand cards, slabs, buttons and character views, so the states react as they would to a
 * player. Results are read from BattleData, the slab panel, the hand manager and the popups. The
 * constructor makes EngineLoop throw exceptions for the length of the test; Dispose turns that off
 * again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGame.Data.Characters;
using CoreGame.Data.Game.Tactic;
using Tools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Visuals.Characters;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The battle as the battle scene runs it: BattleStateMachine and its states from the scene's
    /// start, with only the scene's objects built here, on the shipped data.
    /// </summary>
    public class BattleStateMachineTests : IDisposable
    {
        /// <summary>
        /// Set by BuildScene. RunUntil and PlayCard read its current state.
        /// </summary>
        private BattleStateMachine _machine;

        public BattleStateMachineTests()
        {
            // A frame's exception then fails the test. xUnit calls Dispose after each test, which
            // sets the flag back.
            EngineLoop.ThrowExceptions = true;
        }

        public void Dispose() => EngineLoop.ThrowExceptions = false;

        private static BattleData Battle => GameData.Current.BattleData;

        /// <summary>
        /// Valid only after BuildScene has created the slab panel with its three slabs.
        /// </summary>
        private static List<SacrumProfanumLI> Slabs => SacrumProfanumActionPanel.Instance.ListItems;

        [Fact]
        public void OpenedOnItsOwnTheBattleFightsAbaddonOnARegularNode()
        {
            BattleSceneStandIn.BootWithProfile("Fighter");
            // Loaded with no encounter launched. SceneManager.LoadScene completes on the next
            // frame, hence the step before the scene is built.
            SceneManager.LoadScene(SceneLoader.BattleScene);
            EngineLoop.Step();
            BuildScene();
            RunUntil<PlayerStateIdle>();

            Assert.Equal("Abaddon", Battle.CurrentEnemy.Id);
            Assert.Equal(CampaignMapNodeType.RegularFight, GameData.CurrentNodeType);
            // The hand is full at the game's hand size once the first PlayerStateIdle is reached.
            Assert.Equal(GameSettings.MainGameSettings.HandSize, HandCardsManager.Instance.HandCardsDataList.Count);
        }

        [Fact]
        public void AMapFightIsDealtPlayedAnsweredByTheEnemysQueueAndWon()
        {
            StartFromMap(CampaignMapNodeType.RegularFight);
            var (hero, imp) = (Battle.Hero, Battle.CurrentEnemy);
            Assert.Equal("Imp", imp.Id);
            Assert.Equal(GameSettings.MainGameSettings.HandSize, HandCardsManager.Instance.HandCardsDataList.Count);
            // The Imp's three slabs, in order. Slabs 0 and 2 are red strikes, slab 1 a blue guard.
            Assert.Equal(new[] { "EnemyStrike", "EnemyGuard", "EnemyStrike" }, Slabs.Select(slab => slab.SelectAbility.Id));

            // A red slab takes the card's red half, Strike, at the Imp. The play spends the slab's
            // charge, so the enemy's turn casts that slab's strike at the hero and the slab turns.
            PlayCard(0, 0);
            RunUntil<PlayerStateIdle>();
            // The Imp goes from 20 to 15 after the 5-damage Strike, and the hero is hit by slab
            // 0's EnemyStrike.
            Assert.Equal((15, 47), (imp.CurrentHp, hero.CurrentHp));
            // Only slab 0, the one played on, has turned: Strike → Guard.
            Assert.Equal(new[] { "EnemyGuard", "EnemyGuard", "EnemyStrike" }, Slabs.Select(slab => slab.SelectAbility.Id));
            // The hand is refilled to the hand size for the next turn.
            Assert.Equal(GameSettings.MainGameSettings.HandSize, HandCardsManager.Instance.HandCardsDataList.Count);

            // Worn down to one strike: the fight is won and the Imp's rewards are shown.
            imp.CurrentHp = 5;
            PlayCard(0, 2);
            RunUntil<EndBattleState>();
            Assert.Equal(1, PlayerProfileHelper.GetEnemyKillsCount("Imp"));
            // Found with FindObjectOfType, because the popup is created by the scene build.
            Assert.True(TestScene.Field<GameObject>(UnityEngine.Object.FindObjectOfType<RewardsPopup>(), "_mainContainer").activeSelf);
        }

        [Fact]
        public void TheHerosBarsShowArmourJustGainedAndHealthAboveTheOldMaximum()
        {
            StartFromMap(CampaignMapNodeType.RegularFight);
            // The panels are named crosswise: the hero's is EnemyStatusPalnel.
            var panel = SacrumProfanumActionPanel.Instance.EnemyStatusPalnel;
            // Armour set and the maximum raised by 10, so the console's 60 HP can exceed the old
            // maximum.
            Battle.Hero.CurrentArmor = 7;
            Battle.Hero.MaxHp += 10;

            // The console refreshes the bars once.
            new ConsoleController().ForwardCommand("b_hp 60");

            // Both sliders must show the new values after the single refresh.
            Assert.Equal((7f, 60f), (TestScene.Field<Slider>(panel, "_armorSlider").value, TestScene.Field<Slider>(panel, "_hpSlider").value));
        }

        [Fact]
        public void ACardNoSlabCanPayIsRefusedThenPlayedWholeForASoulshard()
        {
            string speech = null;
            // Captures the hero's speech line, so the refusal message can be checked.
            EventCallbacks.EventSystem.Register<EventCallbacks.PlayerSpeechRequestedEventInfo>(e => speech = e.SpeechText);
            // SecondHero's deck holds HeavyStrikeHeavyGuard, found by id below.
            StartFromMap(CampaignMapNodeType.RegularFight, "SecondHero");
            var (hero, imp) = (Battle.Hero, Battle.CurrentEnemy);
            var campaign = GameData.Current.CampaignData;
            int soulshards = campaign.Soulshards;

            // Two red slabs and one blue: neither half of the heavy card (3 each) can be paid.
            int heavy = HandCardsManager.Instance.HandCardsDataList.FindIndex(card => card.DoubleCard.Id == "HeavyStrikeHeavyGuard");
            PlayCard(heavy, 0);
            // The card is refused: the machine stays in PlayerStateAbilitySelected and the Imp
            // keeps its 20 HP.
            Assert.Equal("Not enough Profanum.", speech);
            Assert.IsType<PlayerStateAbilitySelected>(_machine.CurrentGameState);
            Assert.Equal(20, imp.CurrentHp);

            // Pointed at the Imp, it is paid with a soulshard: its blue half, then its red half.
            imp.View.OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });
            Assert.Equal(soulshards - 1, campaign.Soulshards);
            RunUntil<PlayerStateIdle>();
            // Worked: both halves resolve, giving the hero 10 armour and the Imp 20 − 12 = 8 HP.
            Assert.Equal((10, 20 - 12), (hero.CurrentArmor, imp.CurrentHp));
            // The soulshard turn is over after the play, and the battle counts one soulshard
            // spent.
            Assert.False(Battle.SoulshardTurnData.IsSoulshardTurn);
            Assert.Equal(1, Battle.SpentSoulshards);
            // The played card is the only one in the discard pile.
            Assert.Equal(new[] { "HeavyStrikeHeavyGuard" }, Battle.HeroesDiscardPile.Select(card => card.Id));
            Assert.Equal(GameSettings.MainGameSettings.HandSize, HandCardsManager.Instance.HandCardsDataList.Count);
        }

        [Fact]
        public void ARedrawDealsANewHandAndTheEnemyCastsItsRedrawAbilityAndTurnsEverySlab()
        {
            StartFromMap(CampaignMapNodeType.RegularFight);
            // Six cards, five in hand: the sixth waits in the draw pile.
            var sixth = Assert.Single(Battle.HeroesDrawPile);
            // Read from the PlayerStateIdle child of the machine. It must be interactable at the
            // start of the turn.
            var redraw = TestScene.Field<Button>(_machine.GetComponentInChildren<PlayerStateIdle>(), "_redrawButton");
            Assert.True(redraw.interactable);

            redraw.OnPointerClick(new PointerEventData(EventSystem.current));
            RunUntil<PlayerStateIdle>();

            // Besides dealing a new hand, the redraw lets the enemy cast its redraw ability at the
            // hero.
            Assert.Equal(47, Battle.Hero.CurrentHp);
            // Every slab has turned: Strike, Guard, Strike became Guard, Strike, Guard.
            Assert.Equal(new[] { "EnemyGuard", "EnemyStrike", "EnemyGuard" }, Slabs.Select(slab => slab.SelectAbility.Id));
            Assert.Equal(GameSettings.MainGameSettings.HandSize, Battle.HeroesAbilityPool.Count);
            // The card that waited in the draw pile is now in the new hand.
            Assert.Contains(sixth, Battle.HeroesAbilityPool);
        }

        [Fact]
        public void ABossWonGrantsItsRewardsAndItsPopupEndsTheRun()
        {
            StartFromMap(CampaignMapNodeType.BossFight);
            var campaign = GameData.Current.CampaignData;
            int obols = campaign.Obols;
            Assert.Equal("Abaddon", Battle.CurrentEnemy.Id);

            // Abaddon at 5 HP dies to the first Strike played on slab 0.
            Battle.CurrentEnemy.CurrentHp = 5;
            PlayCard(0, 0);
            RunUntil<EndBattleState>();

            var bossPopup = UnityEngine.Object.FindObjectOfType<BossPopup>();
            Assert.True(TestScene.Field<GameObject>(bossPopup, "_mainContainer").activeSelf);
            // The boss adds 20 obols and 3 skulls to the campaign.
            Assert.Equal((obols + 20, 3), (campaign.Obols, campaign.MetaResourcesCollected.Skulls));
            Assert.True(Battle.BattleFinished);
            // The main menu button is expected to load the main base.
            TestScene.Field<Button>(bossPopup, "_goToMainMenuBtn").OnPointerClick(new PointerEventData(EventSystem.current));
            Assert.True(EngineLoop.RunUntil(() => BattleSceneStandIn.SceneIs(SceneLoader.MainBase), 600));
        }

        [Fact]
        public void BeatingTheLastOfTheFiveBossesGivesTheAllBossesAchievement()
        {
            StartFromMap(CampaignMapNodeType.BossFight);
            var parameters = GameSettings.AchievementsParameters;
            // The four boss ids are saved so the finally block can restore the shared settings for
            // other tests.
            var ids = (parameters.BelzebubEnemyId, parameters.MolochEnemyId, parameters.AsmodeusEnemyId, parameters.LuciferEnemyId);
            (parameters.BelzebubEnemyId, parameters.MolochEnemyId, parameters.AsmodeusEnemyId, parameters.LuciferEnemyId) = ("Belzebub", "Moloch", "Asmodeus", "Lucifer");
            try
            {
                // Achievements are cleared and the four other bosses recorded as defeated, so
                // beating Abaddon completes all five.
                Achievements.AchievementsHelper.ClearAllAchievements();
                foreach (var boss in new[] { "Belzebub", "Moloch", "Asmodeus", "Lucifer" })
                {
                    PlayerProfileHelper.AddDefeatedEnemy(boss);
                }

                Battle.CurrentEnemy.CurrentHp = 5;
                PlayCard(0, 0);
                RunUntil<EndBattleState>();

                Steamworks.SteamUserStats.GetAchievement(Achievements.AchievementType.ACH_BOSS_ALL.ToString(), out bool all);
                Assert.True(all);
            }
            finally
            {
                (parameters.BelzebubEnemyId, parameters.MolochEnemyId, parameters.AsmodeusEnemyId, parameters.LuciferEnemyId) = ids;
            }
        }

        [Fact]
        public void AFightLostEndsTheRunAtTheMainBase()
        {
            StartFromMap(CampaignMapNodeType.RegularFight);
            // At 1 HP the enemy's answer to the play takes the hero to 0 and loses the fight.
            Battle.Hero.CurrentHp = 1;

            PlayCard(0, 0);
            RunUntil<EndBattleState>();
            Assert.Equal(0, Battle.Hero.CurrentHp);

            // The game over popup's confirm button closes it (the scene wires its click to Close).
            var popup = UnityEngine.Object.FindObjectOfType<GameOverPopup>();
            var confirm = TestScene.Field<Button>(popup, "_looseConfirmButton");
            confirm.onClick.AddListener(popup.Close);
            confirm.OnPointerClick(new PointerEventData(EventSystem.current));
            Assert.True(EngineLoop.RunUntil(() => BattleSceneStandIn.SceneIs(SceneLoader.MainBase), 600));
            // The profile reloaded from disk no longer has a run in progress.
            Assert.False(SaveGamesHelper.LoadDefaultPlayerProfileData().HasCampaignRunning);
        }

        /// <summary>
        /// A profile past the tutorial fights starts a run and enters a map node's fight.
        /// </summary>
        private void StartFromMap(CampaignMapNodeType nodeType, string heroId = null)
        {
            BattleSceneStandIn.BootWithProfile("Fighter");
            // Marks every tutorial fight as fought, so the launched encounter is a normal map
            // fight.
            PlayerProfileHelper.TutorialsData.TutorialBattlesFought = GameSettings.TutorialsSettings.ConsecutiveTutorialHeroesDataHolders.Length;
            CampaignHelper.ResetCampaingData();
            if (heroId != null)
            {
                // An optional hero replaces the run's default before the encounter is launched.
                GameData.Current.CampaignData.SetHero(CharacterDatabase.GetNewHeroData(heroId));
            }
            CampaignHelper.LaunchEncounter(new CampaignMapNodeData { NodeType = nodeType, NodeSinType = SinType.Unspecified, FloorNumber = 1 });
            Assert.True(EngineLoop.RunUntil(() => BattleSceneStandIn.SceneIs(SceneLoader.BattleScene), 600));
            BuildScene();
            RunUntil<PlayerStateIdle>();
        }

        private void RunUntil<TState>() where TState : GameState
        {
            // A 3000-frame limit. On failure the message names the state the machine stopped in.
            Assert.True(EngineLoop.RunUntil(() => _machine.CurrentGameState is TState, 3000), "stopped in " + _machine.CurrentGameState?.GetType().Name);
        }

        /// <summary>
        /// A hand card picked and played on a slab with the pad: the card selected and submitted,
        /// then the slab submitted.
        /// </summary>
        private void PlayCard(int handIndex, int slabIndex)
        {
            // Select then Submit on the card's event propagator, as a gamepad does. This must put
            // the machine in PlayerStateAbilitySelected before the slab is submitted.
            var card = HandCardsManager.Instance.HandCardsDataList[handIndex].CardListItem;
            card.UiEventsPropagator.OnSelect(null);
            card.UiEventsPropagator.OnSubmit(null);
            Assert.IsType<PlayerStateAbilitySelected>(_machine.CurrentGameState);
            Slabs[slabIndex].OnSubmit(null);
        }

        /// <summary>
        /// The battle scene's objects: the state machine with its states, the panels and managers
        /// the states reach, the cameras and the canvas.
        /// </summary>
        private void BuildScene()
        {
            var scene = new SceneWiring();
            // Registers components that are added next to each of these types whenever one is
            // built.
            scene.Beside<HalfCardLi>(typeof(Button), typeof(UiEventsPropagator));
            scene.Beside<CardLI>(typeof(UiEventsPropagator));
            scene.Beside<SacrumProfanumLI>(typeof(Button));
            scene.Beside<StatEffectListItem>(typeof(Button));
            scene.Beside<DamnedListItem>(typeof(Button));
            scene.Beside<RewardResourceAmountIndicatorBehaviour>(typeof(Button));
            _machine = scene.Build<BattleStateMachine>();
            var canvas = scene.Build<Canvas>();
            // Tagged MainCamera, so Unity's Camera.main returns it. A second camera serves as the
            // canvas's world camera.
            scene.Build<Camera>().tag = "MainCamera";
            canvas.worldCamera = scene.Build<Camera>();

            // Three slabs whose _slabIndexPosition is 0, 1 and 2.
            var slabs = Enumerable.Range(0, 3).Select(i => scene.Build<SacrumProfanumLI>(("_slabIndexPosition", i))).ToList();
            foreach (var slab in slabs)
            {
                // Each slab gets a child stone with a MeshRenderer and an Outlinable, set as its
                // _slab.
                var stone = new GameObject("Slab", typeof(MeshRenderer), typeof(EPOOutline.Outlinable));
                stone.transform.SetParent(slab.transform, false);
                TestScene.Set(slab, "_slab", stone);
            }
            var slabPanel = scene.Build<SacrumProfanumActionPanel>(("_listItems", slabs));
            // One spawn point per side and one hero widget. The hero status panel comes from the
            // slab panel's HeroStatusPalnel.
            scene.Build<CharacterViewManager>(("_heroSpawnPoints", new List<Transform> { new GameObject("HeroSpawn").transform }),
                ("_enemySpawnPoints", new List<Transform> { new GameObject("EnemySpawn").transform }),
                ("_heroWidgets", new[] { scene.Build<Visuals.UI.BattleUI.HeroWidget>() }), ("_heroStatusPanel", slabPanel.HeroStatusPalnel));

            // HandCardsManager is added with a HandCardsInteractionManager built under the canvas.
            var hand = scene.Add<HandCardsManager>(scene.Build<HandCardsInteractionManager>(canvas.transform));
            foreach (string pile in new[] { "_drawPileTransform", "_discardPileTransform" })
            {
                // Each pile transform gets a TextMeshProUGUI child for its count.
                new GameObject("Count", typeof(TMPro.TextMeshProUGUI)).transform.SetParent(TestScene.Field<Transform>(hand, pile), false);
            }
            scene.Build<BGManager>();
            scene.Build<InputManager>();
            // Looked up by full name in the game's assembly, then built under the canvas.
            scene.Build(typeof(InitScene).Assembly.GetType("Assets.Scripts.CoreGame.Data.Souls.TemperedDamnedView"), canvas.transform);
            foreach (Type ui in new[]
            {
                typeof(CombatLog), typeof(BattleTutorialManager), typeof(DamnedView), typeof(PlayerSkillsPanel), typeof(GlobalSkillTooltip),
                typeof(CardTargetingArrowBehavior), typeof(RedrawPanel), typeof(CardTooltip), typeof(GlobalTooltip),
                typeof(EnemyAbilitiesQueuePanel), typeof(PopupManager), typeof(DrawPile), typeof(DiscardPile),
            })
            {
                scene.Build(ui, canvas.transform);
            }
            // Every concrete GameState type in the game's assembly, except those that are state
            // machines, becomes a child of the machine.
            foreach (Type state in typeof(GameState).Assembly.GetTypes().Where(t => typeof(GameState).IsAssignableFrom(t) && !t.IsAbstract && !typeof(GameStateMachine).IsAssignableFrom(t)))
            {
                scene.Build(state, _machine.transform);
            }
            // Called once everything is built, so start-up code that looks up the other panels,
            // managers and states finds them.
            scene.Wake();
        }
    }
}
