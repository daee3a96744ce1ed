/*
 * Drives the main base's new-run flow end to end against objects built in code, then checks the
 * run, meta progression and save it produces. The constructor resets the engine loop and profile,
 * puts a hall made here into BuildingsHelper's private building table through reflection, and
 * marks that hall and the Market as constructed; Dispose takes the hall out again. OpenMainBase
 * assembles a hero panel with a three-slot roster and a starting-card display, a sin panel with
 * five toggles, and a MainBaseManager wired to both, then steps the loop once. Each test clicks
 * through the private helper methods and asserts on panel visibility, the count of shown cards,
 * and GameData.Current. The building table and meta progression are static and shared, so the
 * constructor must finish before OpenMainBase or any scene load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Buildings;
using CoreGame.Data.Characters;
using Tools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// A new run from the main base: New Run opens the hero roster (the shipped Hero, six
    /// StrikeGuards, and SecondHero, four StrikeGuards and two HeavyStrikeHeavyGuards, each a deck of
    /// six, and Third made here with three), Continue takes the
    /// chosen hero to the sin choice, whose Continue starts the run. The Camp unlocks Hero, the
    /// Market (built here) SecondHero; a hall made here is built too: it adds a StrikeGuard to
    /// Hero's starting deck and a card of its own to SecondHero's.
    /// </summary>
    public class HeroSelectionTests : IDisposable
    {
        /// <summary>
        /// Reflection handle to BuildingsHelper's private static id-to-holder dictionary. Being
        /// static, whatever is added to it survives the test instance, which is why Dispose removes
        /// the hall.
        /// </summary>
        private static readonly FieldInfo BuildingsById = typeof(BuildingsHelper).GetField("_buildingsIdsWithDataHolders", BindingFlags.Static | BindingFlags.NonPublic);

        /// <summary>
        /// The first test continues without clicking any slot and gets this hero's id, "Hero", in
        /// the run.
        /// </summary>
        private readonly HeroDataHolder _hero = GameSettings.MainGameSettings.DefaultHeroDataHolder;
        /// <summary>
        /// Loaded by resource path; the hall's second module targets it, so its run deck ends with
        /// Tests.RivalCard.
        /// </summary>
        private readonly HeroDataHolder _rival = Resources.Load<HeroDataHolder>("Heroes/SecondHero");
        /// <summary>
        /// Roster slots keyed by hero id ("Hero", "SecondHero", "Third"), filled by OpenMainBase
        /// and read by ClickSlot and the lock assertions.
        /// </summary>
        private readonly Dictionary<string, CharacterSelectionPanelRosterPositionBehaviour> _slots = new Dictionary<string, CharacterSelectionPanelRosterPositionBehaviour>();
        private MainBaseManager _base;
        private CharacterSelectionPanelManager _heroPanel;
        private SinTypeSelectionPanelManager _sinPanel;
        private SinSelectionTogglesManager _sins;
        /// <summary>
        /// Container of the starting-card display, whose active children ShownCards counts.
        /// </summary>
        private Transform _shownCards;

        /// <summary>
        /// Read through PlayerProfileHelper on each access rather than kept in a field.
        /// </summary>
        private static PlayerMetaProgressionData Meta => PlayerProfileHelper.PlayerMetaProgressionData;

        public HeroSelectionTests()
        {
            EngineLoop.Reset();
            // Dispose sets this back to false before its own Reset.
            EngineLoop.ThrowExceptions = true;
            UiInputListener.ClearContexts();
            AudioDatabase.InitAudioDatabase();
            // A fresh profile, saved at once, so the first test can load the run back from the
            // save file it names.
            PlayerProfileData.Instance = new PlayerProfileData("Chooser");
            PlayerProfileData.Instance.SaveToFile();
            CampaignHelper.ResetCampaingData();

            // The hall holds two HeroStartingCards modules: one adds a StrikeGuard to _hero, the
            // other Tests.RivalCard to _rival.
            var hall = ScriptableObject.CreateInstance<BuildingDataHolder>();
            TestScene.Set(hall, "_buildingData", new BuildingData { Id = "Tests.Hall" });
            TestScene.Set(hall, "_buildingModuleDataHolders", new BaseBuildingModuleDataHolder[]
            {
                StartingCards(_hero, "StrikeGuard"), StartingCards(_rival, "Tests.RivalCard")
            });
            // The table of buildings is read once from the settings; the hall joins it as a shipped one.
            BuildingsHelper.GetBuildingDataHolder("Camp");
            ((Dictionary<string, BuildingDataHolder>)BuildingsById.GetValue(null))["Tests.Hall"] = hall;
            // Only constructed buildings feed the starting decks, so the hall is marked built
            // here; the Market is built so SecondHero starts unlocked, and the hover test removes
            // it again to see the lock.
            Meta.AddConstructedBuilding(hall.CreateBuildingData());
            Meta.AddConstructedBuilding(BuildingsHelper.GetBuildingDataHolder("Market").CreateBuildingData());
        }

        /// <summary>
        /// Leaves the static building table with only the entries it held before the constructor
        /// added the hall.
        /// </summary>
        public void Dispose()
        {
            ((Dictionary<string, BuildingDataHolder>)BuildingsById.GetValue(null)).Remove("Tests.Hall");
            EngineLoop.ThrowExceptions = false;
            EngineLoop.Reset();
        }

        /// <summary>
        /// A hero holder made in memory with the given id and name, 30 HP and `cards` StrikeGuards;
        /// with 3, the roster's third slot shows three cards. No building unlocks it, and the tests
        /// assert its slot is locked.
        /// </summary>
        private static HeroDataHolder MadeHero(string id, int cards)
        {
            var holder = ScriptableObject.CreateInstance<HeroDataHolder>();
            // TestScene.Set writes the holder's private "_hero" field.
            TestScene.Set(holder, "_hero", new Hero { Id = id, Name = id, MaxHp = 30, CurrentHp = 30, DoubeCards = Enumerable.Repeat("StrikeGuard", cards).ToList() });
            return holder;
        }

        /// <summary>
        /// Builds one module that gives `hero` a single extra starting card with the given id.
        /// </summary>
        private static HeroStartingCardsUnlockBuildingModuleDataHolder StartingCards(HeroDataHolder hero, string doubleCardId)
        {
            var card = ScriptableObject.CreateInstance<DoubleCardDataHolder>();
            card.DoubleCard = new DoubleCard { Id = doubleCardId };
            var module = ScriptableObject.CreateInstance<HeroStartingCardsUnlockBuildingModuleDataHolder>();
            module.TargetHeroDataHolder = hero;
            module.AdditionalStartingDoubleCardsDataHolders = new[] { card };
            return module;
        }

        /// <summary>The main base with its two selection panels, as the scene holds them.</summary>
        private void OpenMainBase()
        {
            // The three preview fields get bare SkeletonGraphic components, and the very-locked
            // list is empty, so no hero is hidden outright.
            _heroPanel = TestScene.Make<CharacterSelectionPanelManager>(null, ("_veryLockedHeroes", new HeroDataHolder[0]),
                ("_heroPreviewVlad", Part<Spine.Unity.SkeletonGraphic>()), ("_heroPreviewJoanna", Part<Spine.Unity.SkeletonGraphic>()),
                ("_heroPreviewCortez", Part<Spine.Unity.SkeletonGraphic>()));
            // The roster's three data-holder fields get _hero, _rival and the three-card hero made
            // above, in that order.
            var roster = TestScene.Make<CharacterSelectionPanelRosterManager>(_heroPanel.transform,
                ("_jeanneDataHolder", _hero), ("_hernanDataHolder", _rival), ("_oscarDataHolder", MadeHero("Third", 3)));
            // Each tuple pairs the suffix of a roster field with a hero id; the slot gets a Button
            // and is set into "_rosterPositionBehaviour" plus that suffix.
            foreach (var (field, id) in new[] { ("Jeanne", "Hero"), ("Hernan", "SecondHero"), ("Oscar", "Third") })
            {
                _slots[id] = TestScene.Make<CharacterSelectionPanelRosterPositionBehaviour>(roster.transform);
                _slots[id].gameObject.AddComponent<Button>();
                TestScene.Set(roster, "_rosterPositionBehaviour" + field, _slots[id]);
            }
            // Placed inside the hero panel's main container, the same object Shown checks.
            var cards = TestScene.Make<CharacterSelectionPanelStartingCardsDisplayManager>(TestScene.Field<GameObject>(_heroPanel, "_mainContainer").transform);
            var cardPrefab = TestScene.Field<Transform>(cards, "_cardContainerPrefab");
            // The card prefab is kept inactive and given a CardLI; ShownCards counts only active
            // children, so an inactive object in the container is not counted.
            cardPrefab.gameObject.SetActive(false);
            TestScene.Make<CardLI>(cardPrefab);
            _shownCards = TestScene.Field<Transform>(cards, "_cardsContainer");
            TestScene.Set(_heroPanel, "_characterSelectionPanelRosterManager", roster);
            TestScene.Set(_heroPanel, "_startingCardsDisplayManager", cards);

            // The additional-sins field gets a separate toggles manager that the tests never
            // click; only the primary one below gets toggles.
            _sinPanel = TestScene.Make<SinTypeSelectionPanelManager>(null, ("_additionalSinsSelectionManager", TestScene.Make<SinSelectionTogglesManager>()));
            _sins = TestScene.Make<SinSelectionTogglesManager>(TestScene.Field<GameObject>(_sinPanel, "_mainContainer").transform);
            // For each name a toggle is stored in the field "_" plus the name plus "Toggle", e.g.
            // "_greedToggle", with empty shown-state arrays and a UiEventsPropagator for hovers.
            foreach (string sin in new[] { "gluttony", "wrath", "greed", "lust", "heresy" })
            {
                var toggle = TestScene.Make<SinSelectionToggle>(_sins.transform, ("_shownWhenUnselected", new GameObject[0]),
                    ("_shownWhenSelected", new GameObject[0]), ("_shownWhenUnavailable", new GameObject[0]));
                TestScene.Set(toggle, "_uiEventsPropagator", toggle.gameObject.AddComponent<UiEventsPropagator>());
                TestScene.Set(_sins, "_" + sin + "Toggle", toggle);
            }
            TestScene.Set(_sinPanel, "_primarySinSelectionManager", _sins);

            // The base gets both panels and two plain resource indicators.
            _base = TestScene.Make<MainBaseManager>(null, ("_characterSelectionPanelManager", _heroPanel), ("_sinTypeSelectionPanelManager", _sinPanel),
                ("_obolsAmountIndicatorBehaviour", TestScene.Make<ResourceAmountIndicatorBehaviour>()), ("_soulshardsAmountIndicatorBehaviour", TestScene.Make<ResourceAmountIndicatorBehaviour>()));
            _heroPanel.gameObject.SetActive(true);
            _sinPanel.gameObject.SetActive(true);
            _base.gameObject.SetActive(true);
            // One step lets the activated components run their start-up before the first click.
            EngineLoop.Step();
        }

        /// <summary>
        /// A lone component on a new GameObject, enough to fill a required reference.
        /// </summary>
        private static T Part<T>() where T : Component => new GameObject(typeof(T).Name).AddComponent<T>();

        /// <summary>
        /// Goes through Button.OnPointerClick, which ignores the click when the button is inactive
        /// or not interactable.
        /// </summary>
        private static void Click(Button button) => button.OnPointerClick(new PointerEventData(EventSystem.current));

        /// <summary>
        /// Reads the named private Button field of the panel and clicks it.
        /// </summary>
        private void Click(object panel, string button) => Click(TestScene.Field<Button>(panel, button));

        private void ChooseSin(SinType sin) => Click(_sins.GetSinSelectionToggleFromSinType(sin).ToggleButton);

        /// <summary>
        /// Calls the slot's handler directly with no event data.
        /// </summary>
        private void ClickSlot(string heroId) => _slots[heroId].OnPointerClick(null);

        /// <summary>
        /// Visibility is the active state of the panel's main container, not of the panel's
        /// GameObject, which OpenMainBase leaves active.
        /// </summary>
        private bool Shown(object panel) => TestScene.Field<GameObject>(panel, "_mainContainer").activeSelf;

        private int ShownCards => Enumerable.Range(0, _shownCards.childCount).Count(i => _shownCards.GetChild(i).gameObject.activeSelf);

        [Fact]
        public void ChoosingAHeroAndASinStartsARunWithTheHerosStartingDeck()
        {
            OpenMainBase();
            Click(_base, "_newRunButton");
            Assert.True(Shown(_heroPanel));
            // Six cards are shown, yet the run's deck below has seven: the hall's card is not
            // among those displayed.
            Assert.Equal(6, ShownCards);
            Click(_heroPanel, "_continueButton");
            // Continue hides the hero panel and shows the sin panel.
            Assert.Equal((false, true), (Shown(_heroPanel), Shown(_sinPanel)));
            EngineLoop.Step();
            Click(_sinPanel, "_continueButton");

            CampaignData run = GameData.Current.CampaignData;
            // The new run's GameData becomes the current one.
            Assert.Same(_base.NewRunGameData, GameData.Current);
            Assert.True(GameData.Current.CampaignStarted);
            Assert.Equal("Hero", run.Hero.Id);
            // The shipped six StrikeGuards and the hall's one for Hero; SecondHero's card stays its own.
            Assert.Equal(Enumerable.Repeat("StrikeGuard", 7), run.Hero.DoubeCards);
            // With no sin clicked, the run's only sin is Gluttony.
            Assert.Equal(new[] { SinType.Gluttony }, run.CampaignMapData.SinTypes);
            Assert.Equal(1, Meta.CampaignsStarted);
            // Waits up to 300 steps for the generated map scene to become active.
            Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == SceneLoader.GeneratedMap, 300));

            // Leaving the base saved the run.
            var saved = SaveGamesHelper.LoadPlayerProfileData(PlayerProfileData.Instance.SaveGameData.SaveFileFirstName);
            Assert.True(saved.HasCampaignRunning);
            Assert.Equal(7, saved.GameData.CampaignData.Hero.DoubeCards.Count);
        }

        [Fact]
        public void TheRunsDeckIsTheHerosEquippedCardsApartFromItsUnlockedOnes()
        {
            OpenMainBase();
            Click(_base, "_newRunButton");
            Click(_heroPanel, "_continueButton");
            EngineLoop.Step();
            Click(_sinPanel, "_continueButton");

            // The shipped hero equips six cards of its two unlocked ones.
            Hero hero = GameData.Current.CampaignData.Hero;
            // Of the two unlocked abilities, the deck GetHeroDeck returns after the run starts
            // holds six cards.
            Assert.Equal((2, 6), (hero.UnlockedAbilities.Count, CoreGame.Abilities.AbilityHelper.GetHeroDeck().Count));
        }

        [Fact]
        public void ALockedHeroCanBeLookedAtButNotTakenAndTheLastLookedAtIsShownFirst()
        {
            OpenMainBase();
            Click(_base, "_newRunButton");
            // Clicking a locked slot still shows that hero's three cards.
            ClickSlot("Third");

            Assert.Equal(3, ShownCards);
            Assert.Equal((true, false), (_slots["Third"].IsLocked, _slots["SecondHero"].IsLocked));
            // Continue on a locked hero leaves the hero panel open and the sin panel hidden.
            Click(_heroPanel, "_continueButton");
            Assert.Equal((true, false), (Shown(_heroPanel), Shown(_sinPanel)));

            Click(_heroPanel, "_backButton");
            Assert.False(Shown(_heroPanel));
            // Reopening after Back still shows the three cards of the last hero looked at.
            Click(_base, "_newRunButton");
            Assert.Equal(3, ShownCards);

            ClickSlot("SecondHero");
            Assert.Equal(6, ShownCards);
            Click(_heroPanel, "_continueButton");
            EngineLoop.Step();
            Click(_sinPanel, "_continueButton");

            Hero hero = GameData.Current.CampaignData.Hero;
            // MaxHp 40 comes from SecondHero's asset, not from MadeHero's 30.
            Assert.Equal(("SecondHero", 40), (hero.Id, hero.MaxHp));
            // The hall's card is appended after SecondHero's own six.
            Assert.Equal(Enumerable.Repeat("StrikeGuard", 4).Concat(Enumerable.Repeat("HeavyStrikeHeavyGuard", 2)).Append("Tests.RivalCard"), hero.DoubeCards);
        }

        [Fact]
        public void TheBasesHoversShowTheirTermsAndALockedHeroOrSinNamesTheBuildingThatUnlocksIt()
        {
            // Without the Market, SecondHero is locked in this test.
            Meta.ConstructedBuildings.Remove("Market");
            CharacterDatabase.InitCharacterDatabase();
            SceneLoader.Instance.LoadScene(SceneLoader.MainBase);
            Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == SceneLoader.MainBase, 300));
            // Gives the loaded scene a GlobalTooltip, whose title and description fields the local
            // Shown reads.
            TestScene.Own(TestScene.Make<GlobalTooltip>());
            // A resource of the base's top bar.
            var skulls = TestScene.Make<ResourceAmountIndicatorBehaviour>(null, ("_connectToGlobalResourceType", ResourceType.Skulls));
            TestScene.Set(skulls.gameObject.AddComponent<TopBarResourceTooltipTrigger>(), "_isTopBarResource", true);
            skulls.gameObject.SetActive(true);
            OpenMainBase();
            (string, string) Shown(Action hover)
            {
                // The local Shown hovers, steps once, and returns the tooltip's title and
                // description, with carriage returns removed and trailing whitespace trimmed so
                // line endings don't affect the comparison.
                hover();
                EngineLoop.Step();
                return (TestScene.Field<TMPro.TextMeshProUGUI>(GlobalTooltip.Instance, "_titleText").text,
                    TestScene.Field<TMPro.TextMeshProUGUI>(GlobalTooltip.Instance, "_descriptionText").text.Replace("\r", "").TrimEnd());
            }

            Assert.Equal(("Skulls", "Spent on buildings at the base.\n\nKept between runs."), Shown(() => skulls.GetComponent<TopBarResourceTooltipTrigger>().OnPointerEnter(null)));
            Click(_base, "_newRunButton");
            Assert.True(_slots["SecondHero"].IsLocked);
            // Only the description is compared here.
            Assert.Equal("Build the Market to unlock this hero.", Shown(() => _slots["SecondHero"].OnPointerEnter(null)).Item2);

            // The sin's boss, the sin, the boss's description and what unlocks the sin.
            Click(_heroPanel, "_continueButton");
            EngineLoop.Step();
            var greed = _sins.GetSinSelectionToggleFromSinType(SinType.Greed);
            // No Temple is built in this test, so Greed is locked and its tooltip names the
            // Temple.
            Assert.Equal(("Abaddon", "Greed\nA boss.\nBuild the Temple to unlock this sin."),
                Shown(() => TestScene.Field<UiEventsPropagator>(greed, "_uiEventsPropagator").OnPointerEnter(null)));
        }

        [Fact]
        public void OnlyAnUnlockedSinCanBeChosenAndItLeadsTheRunAndTheNextVisit()
        {
            // With the Temple built, Greed can be chosen; Wrath stays locked.
            Meta.AddConstructedBuilding(BuildingsHelper.GetBuildingDataHolder("Temple").CreateBuildingData());
            OpenMainBase();
            Click(_base, "_newRunButton");
            Click(_heroPanel, "_continueButton");
            EngineLoop.Step();

            // Clicking the locked Wrath leaves the selection at Gluttony alone.
            ChooseSin(SinType.Wrath);
            Assert.Equal(new[] { SinType.Gluttony }, _sinPanel.SelectedSinTypes);
            // A second click on Greed does not deselect it, and choosing it drops Gluttony.
            ChooseSin(SinType.Greed);
            ChooseSin(SinType.Greed);
            Assert.True(_sins.GetSinSelectionToggleFromSinType(SinType.Greed).IsSelected);
            Assert.False(_sins.GetSinSelectionToggleFromSinType(SinType.Gluttony).IsSelected);

            // Back to the heroes and on again keeps the choice.
            Click(_sinPanel, "_backButton");
            Assert.Equal((true, false), (Shown(_heroPanel), Shown(_sinPanel)));
            Click(_heroPanel, "_continueButton");
            Click(_sinPanel, "_continueButton");

            // The chosen sin leads (its boss ends the run), the sins before it in the order follow.
            var map = GameData.Current.CampaignData.CampaignMapData;
            Assert.Equal(new[] { SinType.Greed, SinType.Gluttony, SinType.Wrath }, map.SinTypes);
            // The last floor holds a single node, of the chosen sin.
            Assert.Equal(SinType.Greed, map.FloorsWithNodes.Last().Single().NodeSinType);
            Assert.Equal(SinType.Greed, Meta.LastUsedSinType);

            Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == SceneLoader.GeneratedMap, 300));
            OpenMainBase();
            // New panels open with Greed selected again, matching LastUsedSinType.
            Assert.True(_sins.GetSinSelectionToggleFromSinType(SinType.Greed).IsSelected);
            Assert.Equal(SinType.Greed, _sinPanel.SelectedSinTypes[0]);
        }
    }
}
