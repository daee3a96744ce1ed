/*
 * xUnit tests run the main base's buildings and resources against the shipped settings. Each test
 * starts from a reset engine loop, a newly saved profile and reset campaign data, and Dispose
 * resets the loop again. Buildings are built through BuildingsHelper, and the tests check what
 * building costs and gives: skulls and relics spent, sins unlocked, and obols, cards and souls for
 * new runs, along with the share of an ended run brought home. Other tests wire the base's views
 * with TestScene and SceneWiring, click their buttons and step EngineLoop frame by frame to check
 * tooltips, achievements, the construction menu's slide and resource change pop-ups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Achievements;
using Buildings;
using CoreGame.Data.Characters;
using Steamworks;
using TMPro;
using Tools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The main base: buildings from the shipped MainBaseSettings (Camp built from the start;
    /// Market: 5 skulls, after Camp, unlocks shops and 20 starting obols; Temple: 3 skulls and 2
    /// relics, after Market and one Abaddon kill, unlocks Greed and a bigger share after a lost
    /// run, and gives Hero's runs starting cards, random red and blue cards, a random soul and
    /// more healing on descent) and the resources of the base and of the run.
    /// </summary>
    public class MainBaseTests : IDisposable
    {
        /// <summary>
        /// The profile is made for each test and installed as the current instance. Meta is read
        /// through PlayerProfileHelper on every access rather than stored, so the first test's
        /// reload is read through it too.
        /// </summary>
        private readonly PlayerProfileData _profile;
        private PlayerMetaProgressionData Meta => PlayerProfileHelper.PlayerMetaProgressionData;

        public MainBaseTests()
        {
            // Each test gets a clean loop with ThrowExceptions on; Dispose turns it off and resets
            // again.
            EngineLoop.Reset();
            EngineLoop.ThrowExceptions = true;
            // Audio is loaded so the building sound can play; the first test checks that the
            // effects source starts playing.
            AudioDatabase.InitAudioDatabase();
            _profile = new PlayerProfileData("Builder");
            PlayerProfileData.Instance = _profile;
            // Saved at once so a save file exists for this profile; the first test later loads it
            // back with LoadPlayerProfileData.
            _profile.SaveToFile();
            // Campaign data is reset after the profile is installed, so each test starts from a
            // fresh run.
            CampaignHelper.ResetCampaingData();
        }

        public void Dispose()
        {
            EngineLoop.ThrowExceptions = false;
            EngineLoop.Reset();
        }

        [Fact]
        public void BuildingAtTheBasePaysItsCostAndTheNextRunGetsWhatItGives()
        {
            // The base's own parts as MainBaseManager sets them up: the next run's game data and
            // the monitor that keeps its shown starting resources in step with new buildings.
            var newRun = new GameData(CampaignHelper.CreateCampaign());
            // The monitor gets the meta data, the next run's game data and two indicators.
            // Building the Market later must update both the run's obols and the first indicator's
            // text.
            var obols = Indicator();
            var monitor = new BuildingConstructedMainBaseEffectsMonitor();
            monitor.Initialize(Meta, newRun, obols, Indicator());
            var market = BuildingsHelper.GetBuildingDataHolder("Market");
            Assert.True(BuildingsHelper.IsBuildingBuilt(BuildingsHelper.GetBuildingDataHolder("Camp")));
            // Before the Market, a new run starts with 100 obols, and the Market can't be built
            // without its 5 skulls.
            Assert.Equal(100, newRun.CampaignData.Obols);
            Assert.False(BuildingsHelper.CanBeBuilt(market));

            // 7 skulls cover the Market's cost of 5, and the 2 left over are checked after
            // construction.
            ResourcesHelper.ChangeResource(ResourceType.Skulls, 7);
            Assert.True(BuildingsHelper.CanBeBuilt(market));
            // The private effects AudioSource is read so the building sound can be seen to start.
            var effects = TestScene.Field<AudioSource>(AudioManager.Instance, "_sfxAS");
            Assert.False(effects.isPlaying);
            // The construct button of the building's details hands on its shown data; the
            // building-built sound plays.
            BuildingsHelper.ConstructBuilding(market.TemporaryBuildingData);
            Assert.True(effects.isPlaying);

            Assert.Equal(2, Meta.MetaResources.Skulls);
            Assert.True(BuildingsHelper.IsBuildingBuilt(market));
            Assert.False(BuildingsHelper.CanBeBuilt(market));
            // 100 plus the Market's 20 starting obols gives 120, both in the run data and in the
            // indicator's text.
            Assert.Equal(120, newRun.CampaignData.Obols);
            Assert.Equal("120", obols.GetComponent<TextMeshProUGUI>().text);

            // The save keeps the building, and its bonus still reaches new runs after a load.
            _profile.SaveToFile();
            // The loaded profile becomes the current instance, so the checks below read what was
            // saved; CreateCampaign still gives 100 + 20 = 120 obols.
            PlayerProfileData.Instance = SaveGamesHelper.LoadPlayerProfileData(_profile.SaveGameData.SaveFileFirstName);
            Assert.True(BuildingsHelper.IsBuildingBuilt(market));
            Assert.Equal(120, CampaignHelper.CreateCampaign().Obols);
            // The monitor is a plain object made with new, not a scene component, so it is closed
            // by calling OnDestroy directly.
            monitor.OnDestroy();
        }

        [Fact]
        public void EachRequirementOfABuildingHoldsItBackOnItsOwn()
        {
            var temple = BuildingsHelper.GetBuildingDataHolder("Temple");
            // The Temple's details as the base shows them; a pointer on the enemies requirement
            // tells who is still to be defeated.
            var requirements = TestScene.Make<BuildingConstructionRequirementsDisplayBehaviour>(null, ("_resourceAmountIndicatorBehaviourPrefab", Indicator()),
                ("_buildingsRequirementsUiEventsPropagator", TestScene.Make<UiEventsPropagator>()), ("_enemiesRequirementsUiEventsPropagator", TestScene.Make<UiEventsPropagator>()));
            var details = TestScene.Make<BuildingDetailsPanelBehaviour>(null, ("_buildingConstructionRequirementsDisplayBehaviour", requirements));
            requirements.gameObject.SetActive(true);
            details.gameObject.SetActive(true);
            TestScene.Own(TestScene.Make<GlobalTooltip>());
            // One frame lets the new objects start before the details are shown.
            EngineLoop.Step();
            details.ShowDetails(temple.TemporaryBuildingData, false);
            // A pointer entering the enemies requirement fills the global tooltip. Nothing has
            // been defeated yet, so Abaddon reads 0 / 1.
            TestScene.Field<UiEventsPropagator>(requirements, "_enemiesRequirementsUiEventsPropagator").OnPointerEnter(null);
            EngineLoop.Step();
            // Rich-text tags and carriage returns are stripped and the result is trimmed, so the
            // shown texts compare with plain strings.
            string Shown(object view, string field) => System.Text.RegularExpressions.Regex.Replace(TestScene.Field<TextMeshProUGUI>(view, field).text, "<[^>]*>|\r", "").Trim();
            Assert.Equal(("Temple", "Unlocks Greed, brings home more of a lost run and adds the Wisp to soul rewards and the forge. The Hero starts runs with Critical Strike, "
                + "a Heavy Strike / Heavy Guard card and a random red and blue card; each run starts with a random soul and each descent heals more.", "Defeat first:\nAbaddon - 0 / 1"),
                (Shown(details, "_headerText"), Shown(details, "_detailsText"), Shown(GlobalTooltip.Instance, "_descriptionText")));

            // These steps meet every Temple requirement: the Market is built, Abaddon is defeated
            // once, and 3 skulls and 2 relics, exactly the cost, are on hand.
            Meta.AddConstructedBuilding(BuildingsHelper.GetBuildingDataHolder("Market").CreateBuildingData());
            PlayerProfileHelper.AddDefeatedEnemy("Abaddon");
            ResourcesHelper.ChangeResource(ResourceType.Skulls, 3);
            ResourcesHelper.ChangeResource(ResourceType.Relics, 2);
            Assert.True(BuildingsHelper.CanBeBuilt(temple));

            // Removes one requirement and expects the Temple to be refused, then restores it and
            // expects it to be allowed again. This shows that each requirement blocks on its own
            // while the others hold.
            void HeldBackWithout(Action take, Action giveBack)
            {
                take();
                Assert.False(BuildingsHelper.CanBeBuilt(temple));
                giveBack();
                Assert.True(BuildingsHelper.CanBeBuilt(temple));
            }

            // Relics go from 2 to 1, one short of the cost.
            HeldBackWithout(() => ResourcesHelper.ChangeResource(ResourceType.Relics, -1), () => ResourcesHelper.ChangeResource(ResourceType.Relics, 1));
            // The Market is removed from ConstructedBuildings by its id, and a newly made Market
            // building is added back.
            HeldBackWithout(() => Meta.ConstructedBuildings.Remove("Market"), () => Meta.AddConstructedBuilding(BuildingsHelper.GetBuildingDataHolder("Market").CreateBuildingData()));
            // Clearing the defeated enemies drops the Abaddon kill, and AddDefeatedEnemy restores
            // it.
            HeldBackWithout(() => Meta.DefeatedEnemies.Clear(), () => PlayerProfileHelper.AddDefeatedEnemy("Abaddon"));
            // Greed is still locked before the Temple stands while Gluttony is already unlocked,
            // so the unlock check is per sin.
            Assert.False(PlayerProfileHelper.IsSinUnlocked(SinType.Greed));
            Assert.True(PlayerProfileHelper.IsSinUnlocked(SinType.Gluttony));

            BuildingsHelper.ConstructBuilding(temple.TemporaryBuildingData);

            // 3 - 3 skulls and 2 - 2 relics leave nothing.
            Assert.Equal((0, 0), (Meta.MetaResources.Skulls, Meta.MetaResources.Relics));
            Assert.True(PlayerProfileHelper.IsSinUnlocked(SinType.Greed));
            // Built once only, even with the means for a second.
            ResourcesHelper.ChangeResource(ResourceType.Skulls, 3);
            ResourcesHelper.ChangeResource(ResourceType.Relics, 2);
            // The Temple is refused as already built even though its full cost is on hand again.
            Assert.False(BuildingsHelper.CanBeBuilt(temple));
        }

        [Fact]
        public void RunCurrenciesStayInTheRunAndBaseResourcesGoToTheProfile()
        {
            var run = CampaignHelper.CampaignData;
            // Two runs after won ones means resources flagged for the bonus are raised by two
            // quarters.
            run.NewRunPlusCount = 2;

            // Taking 150 from the run's 100 obols leaves the run at 0, not below. The base's
            // figure for obols stays at 100.
            ResourcesHelper.ChangeResource(ResourceType.Obols, -150);
            // Skulls changed here go straight to the profile's meta resources, which then hold 4.
            ResourcesHelper.ChangeResource(ResourceType.Skulls, 4);
            // Gathered in the run: banked there, raised by a quarter for each run after a won one.
            ResourcesHelper.AddCampaignResource(new ResourceTypeAmount { Type = ResourceType.Skulls, Amount = 7 }, true);
            ResourcesHelper.AddCampaignResource(new ResourceTypeAmount { Type = ResourceType.Soulshards, Amount = 3 }, false);

            Assert.Equal(0, run.Obols);
            Assert.Equal(6, run.Soulshards);
            Assert.Equal(10, run.MetaResourcesCollected.Skulls);
            Assert.Equal(4, Meta.MetaResources.Skulls);
            Assert.Equal(100, ResourcesHelper.GetMainBaseCurrentResourceAmount(ResourceType.Obols));
        }

        [Fact]
        public void AnEndedRunBringsHomeTheShareItsEndingAllows()
        {
            // Before the run is lost, it has 10 gathered skulls and 50 obols added.
            CampaignHelper.CampaignData.MetaResourcesCollected.Skulls = 10;
            CampaignHelper.CampaignData.AddObols(50);

            // Without the Temple a lost run brings home a quarter: 10 × 0.25 = 2.5, of which the
            // profile gets 2. The run's data then goes back to 100 obols and no collected skulls.
            CampaignHelper.AscendToMainBase(CampaignEndType.Failure);

            Assert.Equal(2, Meta.MetaResources.Skulls);
            Assert.Equal((100, 0), (CampaignHelper.CampaignData.Obols, CampaignHelper.CampaignData.MetaResourcesCollected.Skulls));
            // Ascending loads the main base scene; the loop runs for up to 300 frames until that
            // scene is active.
            Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == SceneLoader.MainBase, 300));

            // The Temple adds 0.25 to a lost run's share and the vault's 0.1 to retreats; no
            // ending brings home more than all.
            Meta.AddConstructedBuilding(BuildingsHelper.GetBuildingDataHolder("Temple").CreateBuildingData());
            Assert.Equal(0.5f, ResourcesHelper.GetCampaignEndResourcesTransferRate(CampaignEndType.Failure));
            // 0.5 plus the vault's 0.1 is compared to four decimal places, since the float sum
            // need not be exactly 0.6.
            Assert.Equal(0.6f, ResourcesHelper.GetCampaignEndResourcesTransferRate(CampaignEndType.EarlyRetreat), 4);
            Assert.Equal(1f, ResourcesHelper.GetCampaignEndResourcesTransferRate(CampaignEndType.ProperRetreat));
            Assert.Equal(1f, ResourcesHelper.GetCampaignEndResourcesTransferRate(CampaignEndType.Success));
        }

        [Fact]
        public void TheMarketAndTheTempleAddTheirCardsAndSoulToTheRunsPools()
        {
            // The game's tables loaded as the game starts, and a new run.
            BattleSceneStandIn.BootWithProfile("Builder");
            CampaignHelper.ResetCampaingData();
            string[] Cards(IEnumerable<CoreGame.Data.Ability.Ability> cards) => cards.Select(card => card.Id).ToArray();
            // Before any building, the special cards are CriticalStrike and Guard, and the Wisp is
            // missing from soul rewards.
            Assert.Equal(new[] { "CriticalStrike", "Guard" }, Cards(CoreGame.Characters.CharacterStatHelper.GetSpecialCardsData()));
            Assert.DoesNotContain("Wisp", DamnedHelper.GetRewardableDamnedDataHolders().Select(soul => soul.SoulId));

            Meta.AddConstructedBuilding(BuildingsHelper.GetBuildingDataHolder("Market").CreateBuildingData());
            Meta.AddConstructedBuilding(BuildingsHelper.GetBuildingDataHolder("Temple").CreateBuildingData());

            // Reward cards, shop cards, and the soul reward's and the forge's souls.
            Assert.Equal(new[] { "CriticalStrike", "Guard", "Summon" }, Cards(CoreGame.Characters.CharacterStatHelper.GetSpecialCardsData()));
            Assert.Equal(new[] { "Strike", "Guard", "CriticalStrike", "Summon" }, Cards(CoreGame.Characters.CharacterStatHelper.GetShopCardsData()));
            Assert.Equal("Wisp", DamnedHelper.GetRewardableDamnedDataHolders().Last().SoulId);
            Assert.Equal("Wisp", DamnedHelper.GetForgeableDamnedDataHolders().Last().SoulId);
        }

        [Fact]
        public void TheBaseGivesNoBuildingAchievementForTheCampAloneAndTheMarketsOnceItStands()
        {
            // Achievements are cleared first so none given earlier count here.
            AchievementsHelper.ClearAllAchievements();
            AchievementType[] buildingAchievements =
            {
                AchievementType.ACH_CHAR_HERNAN, AchievementType.ACH_CHAR_VLAD, AchievementType.ACH_BUILDINGS_JEANNE,
                AchievementType.ACH_BUILDINGS_HERNAN, AchievementType.ACH_BUILDINGS_VLAD
            };
            // Each achievement's state is read from Steam user stats by its enum name, in the
            // array's order.
            bool[] Given() => buildingAchievements.Select(type =>
            {
                SteamUserStats.GetAchievement(type.ToString(), out bool achieved);
                return achieved;
            }).ToArray();

            // The base's buildings view checks the achievements as it starts.
            void OpenBuildingsView()
            {
                var view = TestScene.Make<BuildingsViewManager>(null, ("_constructionMenuManager", TestScene.Make<ConstructionMenuManager>()),
                    ("_nadirBuildingViewManager", TestScene.Make<NadirBuildingViewManager>()));
                view.gameObject.SetActive(true);
                EngineLoop.Step();
                UnityEngine.Object.Destroy(view.gameObject);
                EngineLoop.Step();
            }

            OpenBuildingsView();
            // With only the Camp built, none of the five is given.
            Assert.Equal(new[] { false, false, false, false, false }, Given());

            Meta.AddConstructedBuilding(BuildingsHelper.GetBuildingDataHolder("Market").CreateBuildingData());
            OpenBuildingsView();
            // After the Market, the first, third and fourth of the five are given.
            Assert.Equal(new[] { true, false, true, true, false }, Given());
        }

        [Fact]
        public void TheTemplesModulesGiveTheHerosRunsStartingCardsAndASoulAndHealItsDescents()
        {
            // These steps meet the Temple's requirements, as in the requirements test, so the
            // Temple can be built through the UI.
            Meta.AddConstructedBuilding(BuildingsHelper.GetBuildingDataHolder("Market").CreateBuildingData());
            PlayerProfileHelper.AddDefeatedEnemy("Abaddon");
            ResourcesHelper.ChangeResource(ResourceType.Skulls, 3);
            ResourcesHelper.ChangeResource(ResourceType.Relics, 2);
            // The base's scene: the buildings view with the Temple's node and marker, and the new
            // run's panels, each roster slot holding the Hero.
            var temple = BuildingsHelper.GetBuildingDataHolder("Temple");
            // One hero data holder fills all three roster slots.
            var hero = Resources.Load<HeroDataHolder>("Heroes/Hero");
            var scene = new SceneWiring();
            scene.Beside<UiEventsPropagator>(typeof(Button));
            scene.Beside<CharacterSelectionPanelRosterPositionBehaviour>(typeof(Button));
            var menu = scene.Build<ConstructionMenuManager>();
            scene.Build<BuildingsViewManager>(("_constructionMenuManager", menu));
            // The Temple's node is built under the menu's nodes container so submitting it opens
            // the Temple's details.
            var node = scene.Build<BuildingNodeBehaviour>(TestScene.Field<GameObject>(menu, "_buildingsNodesContainer").transform, ("BuildingDataHolder", temple));
            scene.Build<NadirBuildingManager>(("ConnectedBuildingDataHolder", temple));
            var roster = scene.Build<CharacterSelectionPanelRosterManager>(("_jeanneDataHolder", hero), ("_hernanDataHolder", hero), ("_oscarDataHolder", hero));
            var heroes = scene.Build<CharacterSelectionPanelManager>(("_characterSelectionPanelRosterManager", roster));
            // The starting cards display is moved under the panel's main container, and a CardLI
            // is placed under its card container prefab.
            var cards = TestScene.Field<Component>(heroes, "_startingCardsDisplayManager");
            cards.transform.SetParent(TestScene.Field<GameObject>(heroes, "_mainContainer").transform, false);
            TestScene.Make<CardLI>(TestScene.Field<Transform>(cards, "_cardContainerPrefab"));
            var mainBase = scene.Build<MainBaseManager>(("_characterSelectionPanelManager", heroes));
            scene.Wake();
            EngineLoop.Step();
            void Click(object view, string button) => TestScene.Field<Button>(view, button).OnPointerClick(new PointerEventData(EventSystem.current));

            // Submitting the node opens the details, and construct builds the Temple. New run, the
            // hero panel's continue, one frame and the sin panel's continue then start the run.
            node.EventsPropagator.OnSubmit(null);
            Click(UnityEngine.Object.FindObjectOfType<BuildingDetailsPanelBehaviour>(), "_constructButton");
            Click(mainBase, "_newRunButton");
            Click(heroes, "_continueButton");
            EngineLoop.Step();
            Click(TestScene.Field<SinTypeSelectionPanelManager>(mainBase, "_sinTypeSelectionPanelManager"), "_continueButton");

            Hero runHero = GameData.Current.CampaignData.Hero;
            // The Temple's Heavy Strike / Heavy Guard card is the last double card the run's hero
            // holds.
            Assert.Equal("HeavyStrikeHeavyGuard", runHero.DoubeCards.Last());
            // Critical Strike, Heavy Strike and Heavy Guard follow the hero's own Strike and
            // Guard.
            Assert.Equal(new[] { "Strike", "Guard", "CriticalStrike", "HeavyStrike", "HeavyGuard" }, runHero.UnlockedAbilities);
            // After the first six equipped entries come the Temple's three abilities.
            Assert.Equal(new[] { "CriticalStrike", "HeavyStrike", "HeavyGuard" }, runHero.EquippedAbilities.Skip(6));
            // The Hero has no room for a soul yet: the starting one is kept, not worn.
            Assert.Equal(new[] { "Soul" }, runHero.AvailableDamned);

            // Down a floor after a won fight: 10% of 50 HP, and the Temple's 10% and 5 more.
            var run = GameData.Current.CampaignData;
            // The current node is set to a regular fight on the first floor, so descending counts
            // as leaving a won fight.
            run.MapProgressData.SetCurrentNodeData(run.CampaignMapData.FloorsWithNodes[0].First(n => n.NodeType == CampaignMapNodeType.RegularFight));
            var map = CampaignMapTests.OpenMap();
            var mapScene = new SceneWiring();
            mapScene.Build<CampaignScreenManager>();
            mapScene.Wake();
            runHero.CurrentHp = 20;
            CampaignMapTests.Descend(map);
            // From 20 HP, 5 + 5 + 5 = 15 is healed, giving 35.
            Assert.Equal(35, runHero.CurrentHp);
        }

        [Fact]
        public void TheConstructionMenusToggleSlidesTheMenuOffScreenAndBackIn()
        {
            var scene = new SceneWiring();
            scene.Beside<UiEventsPropagator>(typeof(Button));
            // The off-screen x is set to 500 and the slide time to 0.2 seconds; the Market node
            // gives the menu one entry.
            var menu = scene.Build<ConstructionMenuManager>(("_targetMenuOffScreenPositionX", 500f), ("_visibilityToggleTime", 0.2f));
            scene.Build<BuildingNodeBehaviour>(TestScene.Field<GameObject>(menu, "_buildingsNodesContainer").transform, ("BuildingDataHolder", BuildingsHelper.GetBuildingDataHolder("Market")));
            scene.Wake();
            EngineLoop.Step();
            var shown = TestScene.Field<GameObject>(menu, "_mainContainer").transform;
            var toggle = TestScene.Field<Button>(menu, "_menuToggleButton");

            // The menu starts on screen: the first click slides it out, the next one brings it back.
            toggle.OnPointerClick(new PointerEventData(EventSystem.current));
            // Up to 60 frames are allowed for the 0.2-second slide to reach x = 500.
            Assert.True(EngineLoop.RunUntil(() => shown.localPosition.x == 500f, 60));
            toggle.OnPointerClick(new PointerEventData(EventSystem.current));
            // The second click brings the container back to x = -450.
            Assert.True(EngineLoop.RunUntil(() => shown.localPosition.x == -450f, 60));
        }

        [Fact]
        public void TwoChangesOfAResourceInOneFramePopUpOneAfterTheOther()
        {
            // The top bar's skulls indicator with its change pop-up, which the animation's events
            // start and finish.
            var bar = TestScene.Make<ResourcesAmountIndicatorsChangeManager>();
            var indicator = Indicator();
            // The indicator starts at 0 skulls and sits under the bar.
            indicator.InitializeWithLocalResource(ResourceType.Skulls, 0);
            indicator.transform.SetParent(bar.transform, false);
            // The pop-up uses the indicator's image, a new text object for the change and an
            // animator on the same object.
            var popup = indicator.gameObject.AddComponent<ResourceAmountIndicatorChangeBehaviour>();
            var change = new GameObject("Change").AddComponent<TextMeshProUGUI>();
            TestScene.Set(popup, "_resourceImage", indicator.GetComponent<Image>());
            TestScene.Set(popup, "_resourceChangeText", change);
            TestScene.Set(popup, "_animator", indicator.gameObject.AddComponent<Animator>());
            bar.gameObject.SetActive(true);
            EngineLoop.Step();

            // The two changes come in one frame: after the step only +2 shows, and +3 waits.
            Meta.ChangeResourceAmount(ResourceType.Skulls, 2);
            Meta.ChangeResourceAmount(ResourceType.Skulls, 3);
            EngineLoop.Step();
            Assert.Contains("+2", change.text);

            // Finishing the animation by hand, as its event would, lets the waiting +3 show on the
            // next frame.
            popup.AnimationCompleted();
            EngineLoop.Step();
            Assert.Contains("+3", change.text);
        }

        /// <summary>
        /// The indicator is built on an inactive object so its icon and text fields are set before
        /// Unity runs its Awake and OnEnable, which happen when the object is activated.
        /// </summary>
        private static ResourceAmountIndicatorBehaviour Indicator()
        {
            var go = new GameObject("Indicator");
            go.SetActive(false);
            var indicator = go.AddComponent<ResourceAmountIndicatorBehaviour>();
            TestScene.Set(indicator, "_resourceIcon", go.AddComponent<Image>());
            TestScene.Set(indicator, "_resourceAmountText", go.AddComponent<TextMeshProUGUI>());
            go.SetActive(true);
            return indicator;
        }

    }
}
