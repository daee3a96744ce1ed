/*
 * Exercises the campaign map end to end, from map generation and node states to battles,
 * descending, the camp, deck changes, encounter picks and starting the next run. The constructor
 * resets the engine loop, seeds Unity's random generator, loads the audio and character databases,
 * clears the static encounter-level cache and saves a fresh profile before each test; Dispose
 * undoes the static changes. OpenMap loads the map scene and wires a CircleMapManager by hand,
 * then steps the loop so it builds its floors from the current campaign data. Tests often open the
 * map again after changing the progress data, because the manager reads that data when it loads.
 * Helper enemies go into the CharacterDatabase tables through reflection and are removed again in
 * Dispose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Buildings;
using Cinemachine;
using CoreGame.Data.Characters;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The campaign map: a new run's map from the shipped generator settings, the map scene's
    /// CircleMapManager over it, nodes entered through the console's m_gotonode and the floors left
    /// by the descend button.
    /// </summary>
    public class CampaignMapTests : IDisposable
    {

        public CampaignMapTests()
        {
            // The loop is reset first, so each test starts without the scene or objects of an
            // earlier one.
            EngineLoop.Reset();
            EngineLoop.ThrowExceptions = true;
            // A fixed seed makes the generated maps in the tests that don't seed the generator
            // themselves repeat from run to run, so assertions about a chosen fight and its enemy
            // stay stable.
            UnityEngine.Random.InitState(7);
            AudioDatabase.InitAudioDatabase();
            CharacterDatabase.InitCharacterDatabase();
            // The encounter cache is static, so it is cleared after the character database loads;
            // the levels are then rebuilt from this test's enemies and not from an earlier test's.
            ResetEncounterCache();
            // The flag is static, and one test turns it on through the console, so it is switched
            // off here and again in Dispose.
            ConsoleController.IsMapAutoModeOn = false;
            PlayerProfileData.Instance = new PlayerProfileData("Mapper");
            // Saving here gives tests that load the profile from disk a save file to read.
            PlayerProfileData.Instance.SaveToFile();
        }

        /// <summary>
        /// Runs after each test and puts the shared static state back, whether or not the test
        /// changed it.
        /// </summary>
        public void Dispose()
        {
            EngineLoop.ThrowExceptions = false;
            ConsoleController.IsMapAutoModeOn = false;
            // Brute and Ogre are the enemies SetEnemy adds in the encounter test; they are removed
            // from both database tables so later tests see only the shipped enemies.
            foreach (string id in new[] { "Brute", "Ogre" })
            {
                EnemyTable("_enemiesIdsWithDataHolders").Remove(id);
                EnemyTable("_enemiesIdsWithData").Remove(id);
            }

            // The cache is cleared after the enemies are removed, so no level table that still
            // lists them is left behind.
            ResetEncounterCache();
            EngineLoop.Reset();
        }

        [Fact]
        public void NewRunTakesTheHeroThroughAFightAndDownAFloor()
        {
            // The new-run path of the main base: a fresh campaign, a map for the chosen sin.
            CampaignHelper.ResetCampaingData();
            CampaignData campaign = CampaignHelper.CampaignData;
            // One sin gives a single-sin map, the same kind the no-run test expects.
            campaign.CampaignMapData = CampaignMapDataGenerator.GenerateCampaignMapData(new[] { SinType.Gluttony });
            GameData.Current.CampaignStarted = true;

            var map = OpenMap();
            var floor = map.Floors[0].Nodes;
            // Before any fight is won, only the battle-type nodes of the first floor can be
            // entered.
            Assert.Equal(floor.Where(n => CampaignHelper.IsNodeTypeBattleType(n.NodeType)), map.GetAttainableNodes());
            Assert.False(map.CanDescend());

            var fight = floor.First(n => n.NodeType == CampaignMapNodeType.RegularFight);
            // The console enters a node by its map id, the same way a click on an open node would.
            Console().ForwardCommand("m_gotonode " + fight.NodeData.NodeMapId);
            // Entering a fight node loads the battle scene; RunUntil steps the loop until the
            // condition holds, with 300 as the limit.
            Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == SceneLoader.BattleScene, 300));
            // With seed 7 the chosen fight gets the shipped Imp.
            Assert.Equal("Imp", GameData.Current.BattleData.CurrentEnemy.Id);
            Assert.Same(fight.NodeData, campaign.MapProgressData.CurrentNodeData);

            // Back on the map after the battle the fight counts as done and the floor's other
            // nodes open; the hero may go down.
            map = OpenMap();
            floor = map.Floors[0].Nodes;
            Assert.Contains(fight.NodeData, campaign.MapProgressData.FinishedNodes);
            // Every node of the floor except the won fight is open now.
            Assert.Equal(floor.Where(n => n.NodeData != fight.NodeData), map.GetAttainableNodes());
            Assert.True(map.CanDescend());

            // Descend clicks the descend button, which is only acted on once a fight of the floor
            // has been won.
            Descend(map);

            Assert.Equal(1, campaign.MapProgressData.CurrentFloor);
            // After descending, the old floor's nodes are all locked, and only the new floor's
            // battle nodes are open.
            Assert.All(floor, n => Assert.Equal(Map.NodeStates.Locked, n.State));
            Assert.Equal(map.Floors[1].Nodes.Where(n => CampaignHelper.IsNodeTypeBattleType(n.NodeType)), map.GetAttainableNodes());
        }

        [Fact]
        public void TheMapOpenedWithNoRunStartsOneOnASingleSinMap()
        {
            // No run was set up before this, so opening the map starts one.
            var map = OpenMap();

            Assert.Equal(new[] { SinType.Gluttony }, CampaignHelper.CampaignData.CampaignMapData.SinTypes);
            Assert.NotEmpty(map.GetAttainableNodes());
        }

        [Fact]
        public void GeneratedMapsKeepTheSettingsRules()
        {
            // Shipped settings: 3..5 slots a floor; elites 1..2, not on the first floor, a floor
            // apart at least; two rests, the last just before the boss; shops stay locked.
            for (int seed = 0; seed < 40; seed++)
            {
                // Each seed gives a different layout, so the rules are checked over 40 maps.
                UnityEngine.Random.InitState(seed);
                var floors = CampaignMapDataGenerator.GenerateCampaignMapData(new[] { SinType.Greed, SinType.Lust }).FloorsWithNodes;
                // The last floor holds just the boss; it takes the first listed sin, Greed, and
                // its floor number is the last index.
                var boss = Assert.Single(floors.Last());
                Assert.Equal((CampaignMapNodeType.BossFight, SinType.Greed, floors.Length - 1), (boss.NodeType, boss.NodeSinType, boss.FloorNumber));

                // The boss floor is left out, so the per-floor rules apply only to the regular
                // floors.
                var regular = floors.Take(floors.Length - 1).ToArray();
                for (int i = 0; i < regular.Length; i++)
                {
                    var nodes = regular[i];
                    Assert.InRange(nodes.Length, 3, 5);
                    Assert.All(nodes, n => Assert.Equal(i, n.FloorNumber));
                    // No two nodes of a floor share a slot.
                    Assert.Equal(nodes.Length, nodes.Select(n => n.FloorCirclePositionIndex).Distinct().Count());
                    // Slots 0 to 7 match the eight node slots that Floor builds for each floor
                    // template.
                    Assert.All(nodes, n => Assert.InRange(n.FloorCirclePositionIndex, 0, 7));
                    Assert.All(nodes, n => Assert.Contains(n.NodeSinType, new[] { SinType.Greed, SinType.Lust }));
                    Assert.Contains(nodes, n => n.NodeType == CampaignMapNodeType.RegularFight);
                    Assert.DoesNotContain(nodes, n => n.NodeType == CampaignMapNodeType.Shop);
                    Assert.True(nodes.Count(n => n.NodeType == CampaignMapNodeType.EliteFight) <= 1);
                }

                // FloorsOf sorts its result, so elites[0] is the highest floor an elite can be on;
                // for example, elites on floors 1 and 3 pass, but elites on 1 and 2 fail.
                int[] elites = FloorsOf(regular, CampaignMapNodeType.EliteFight);
                Assert.InRange(elites.Length, 1, 2);
                Assert.True(elites[0] >= 1);
                Assert.True(elites.Length == 1 || elites[1] - elites[0] >= 2);
                int[] rests = FloorsOf(regular, CampaignMapNodeType.CharacterDevelopment);
                Assert.Equal(2, rests.Length);
                // rests[1] is the later rest; it must be on the last regular floor, which is the
                // one just before the boss.
                Assert.Equal(regular.Length - 1, rests[1]);
                // One of each other node that the map's actions handle: the soul reward, the
                // forge, the deck change and the camp, none on the first floor.
                foreach (var type in new[] { CampaignMapNodeType.SoulReward, CampaignMapNodeType.DamnedAnvil, CampaignMapNodeType.DeckChange, CampaignMapNodeType.ProperAscent })
                {
                    // Assert.Single checks there is exactly one node of the type, and the
                    // comparison keeps it off floor 0.
                    Assert.True(Assert.Single(FloorsOf(regular, type)) >= 1);
                }
            }
        }

        [Fact]
        public void ALockedNodeTypeComesOnlyWithTheBuildingThatUnlocksIt()
        {
            // Shops start locked with the fresh profile from the constructor; elite fights need no
            // building.
            Assert.True(CampaignMapGeneratorHelper.IsCampaignMapNodeTypeLocked(CampaignMapNodeType.Shop));
            Assert.False(CampaignMapGeneratorHelper.IsCampaignMapNodeTypeLocked(CampaignMapNodeType.EliteFight));

            // Construct adds the built Market to the profile's meta-progression data.
            Construct("Market");

            Assert.False(CampaignMapGeneratorHelper.IsCampaignMapNodeTypeLocked(CampaignMapNodeType.Shop));
            for (int seed = 0; seed < 10; seed++)
            {
                UnityEngine.Random.InitState(seed);
                var floors = CampaignMapDataGenerator.GenerateCampaignMapData(new[] { SinType.Gluttony }).FloorsWithNodes;
                // Once unlocked, every one of the ten seeded maps has exactly one shop.
                Assert.Single(floors.SelectMany(f => f), n => n.NodeType == CampaignMapNodeType.Shop);
            }
        }

        [Fact]
        public void FightsOpenAFloorAndOnlyConsumedNodesClose()
        {
            // HandMadeCampaign gives a fixed layout: floor 0 holds a fight, a rest and a
            // RandomEvent.
            var campaign = HandMadeCampaign();
            var map = OpenMap();
            Assert.Equal(new[] { Node(map, 0, CampaignMapNodeType.RegularFight) }, map.GetAttainableNodes());

            // A battle node left as current counts as won when the map loads again.
            campaign.MapProgressData.SetCurrentNodeData(Node(map, 0, CampaignMapNodeType.RegularFight).NodeData);
            map = OpenMap();
            var fight = Node(map, 0, CampaignMapNodeType.RegularFight);
            var rest = Node(map, 0, CampaignMapNodeType.CharacterDevelopment);
            var unknown = Node(map, 0, CampaignMapNodeType.RandomEvent);
            // A won fight is locked, so it can't be entered again.
            Assert.Equal(Map.NodeStates.Locked, fight.State);
            // Open nodes are listed in floor order: the rest, then the RandomEvent.
            Assert.Equal(new[] { rest, unknown }, map.GetAttainableNodes());

            // A type no view handles is left at once and used up; a rest is left but stays.
            Console().ForwardCommand("m_gotonode " + unknown.NodeData.NodeMapId);
            Assert.True(unknown.IsNodeFinished());
            // Auto mode is turned on through the console before the rest is entered; the
            // constructor and Dispose reset it.
            Console().ForwardCommand("m_auto true");
            Console().ForwardCommand("m_gotonode " + rest.NodeData.NodeMapId);

            Assert.False(rest.IsNodeFinished());
            Assert.Equal(new[] { rest }, map.GetAttainableNodes());
            // Only consumed nodes are in the finished list, in the order they were finished.
            Assert.Equal(new[] { fight.NodeData, unknown.NodeData }, campaign.MapProgressData.FinishedNodes);
        }

        [Fact]
        public void ALockedNodeTellsWhyItCannotBeEntered()
        {
            HandMadeCampaign();
            var map = OpenMap();
            // The rest of the map scene: the campaign screens, popups and the mini message.
            TestScene.Own(TestScene.Make<CampaignScreenManager>(null, ("_characterScreensManager", TestScene.Make<CharacterScreensManager>())), false);
            TestScene.Popups();
            var messages = TestScene.Make<GlobalMiniMessageManager>();
            // The text checked below is the _messageText field of a mini message placed under the
            // message manager.
            var message = TestScene.Field<TextMeshProUGUI>(TestScene.Make<MiniMessageBehaviour>(messages.transform), "_messageText");
            TestScene.Own(messages);
            // The floor header tells what the node under the pointer is.
            var header = TestScene.Make<UiFloorHeader>();
            // The header must be active to take the hover text.
            header.gameObject.SetActive(true);
            // Hovering over the floor-1 camp fills the header with that node type's name and
            // description.
            Node(map, 1, CampaignMapNodeType.ProperAscent).TriggerOnMouseEnterEvent();
            Assert.Equal(("Camp", "Rest, dismantle a card or retreat to the base."),
                (TestScene.Field<TextMeshProUGUI>(header, "_headerText").text, TestScene.Field<TextMeshProUGUI>(header, "_descriptionText").text));

            // A rest on the current floor can't be entered before a fight there is won.
            Node(map, 0, CampaignMapNodeType.CharacterDevelopment).TriggerOnPointerDownEvent();
            Assert.Equal("Win a fight on this circle first.", message.text);

            // Floor 1 has eight slots, but HandMadeCampaign fills only slots 5 and 2, so the
            // search skips the slots with no node data.
            map.Floors[1].Nodes.First(n => n.NodeData != null).TriggerOnPointerDownEvent();
            Assert.Equal("This node lies on another circle.", message.text);
        }

        [Fact]
        public void TheCampOffersARestForTheHealingItGivesAndHealsOnYes()
        {
            var hero = HandMadeCampaign().Hero;
            // At 30 HP the hero is below full, so the rest heals the whole 15.
            hero.CurrentHp = 30;
            var map = OpenMap();
            TestScene.Popups();
            var camp = TestScene.Make<CampMapNodeUiManager>(null, ("_dismantleCardScreenManager", TestScene.Make<CampMapNodeDismantleCardScreenManager>()));
            // Each of the camp's three options gets its own choice button, with an events
            // propagator and a Button, under the camp.
            foreach (var option in new[] { "_restOption", "_dismantleOption", "_ascendOption" })
            {
                var choice = TestScene.Make<ChoiceButtonWithSelectionIndicatorBehaviour>(camp.transform);
                TestScene.Set(choice, "_uiEventsPropagator", choice.gameObject.AddComponent<UiEventsPropagator>());
                choice.gameObject.AddComponent<Button>();
                TestScene.Set(camp, option, choice);
            }
            camp.gameObject.SetActive(true);
            // The camp panel replaces the placeholder that OpenMap put into the floor action view.
            TestScene.Set(FloorActionView.Instance, "_campMapNodeUiManager", camp);
            // The camp node is built directly and given to DoAction; it doesn't have to be on the
            // map.
            FloorActionView.Instance.DoAction(MapNode(CampaignMapNodeType.ProperAscent, 0, 2));

            // The first propagator found is the rest option's, since that option was created and
            // parented first.
            camp.GetComponentInChildren<UiEventsPropagator>().OnPointerClick(new PointerEventData(EventSystem.current));

            // 20% of 50 HP and 5 more.
            Assert.Equal(("Are you sure?", "Rest and regain 15 HP?"), TestScene.PopupTexts());
            // Rest asks for confirmation before it heals.
            Assert.Equal(new[] { "Yes", "No" }, TestScene.PopupButtons());
            TestScene.ChoosePopupButton("Yes");
            // 30 HP plus the 15 from the popup gives 45, and the camp closes after the rest.
            Assert.Equal(45, hero.CurrentHp);
            Assert.False(camp.IsActive);
        }

        [Fact]
        public void DescendingNeedsAWonFightAndTheLastFloorLeadsToTheBoss()
        {
            var campaign = HandMadeCampaign();
            // The descend button is hidden until a fight of the floor is won.
            var map = OpenMap();
            // No fight is won yet, so the descend click changes nothing.
            Descend(map);
            Assert.Equal(0, campaign.MapProgressData.CurrentFloor);

            // Setting the fight as current and reopening counts it as won, which unlocks
            // descending.
            campaign.MapProgressData.SetCurrentNodeData(Node(map, 0, CampaignMapNodeType.RegularFight).NodeData);
            map = OpenMap();
            Descend(map);
            // The second floor has no fight: every node opens and it may be left at once.
            Assert.Equal(1, campaign.MapProgressData.CurrentFloor);
            // Descending clears the current node.
            Assert.Null(campaign.MapProgressData.CurrentNodeData);
            // Floor 1 in HandMadeCampaign has no battle node, so all its nodes open straight away.
            Assert.Equal(map.Floors[1].Nodes, map.GetAttainableNodes());
            Assert.True(map.CanDescend());

            // Descending from the last regular floor starts the boss fight instead of opening a
            // floor.
            Descend(map);

            Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == SceneLoader.BattleScene, 300));
            // The shipped boss Abaddon is picked for the Gluttony boss node.
            Assert.Equal("Abaddon", GameData.Current.BattleData.CurrentEnemy.Id);
            Assert.Equal(CampaignMapNodeType.BossFight, campaign.MapProgressData.CurrentNodeType);
            // The boss node is current and already marked finished as soon as its battle starts.
            Assert.Contains(campaign.MapProgressData.CurrentNodeData, campaign.MapProgressData.FinishedNodes);
        }

        [Fact]
        public void AtTheCampTheHeroDismantlesACardWhileTheDeckIsAboveItsSmallestSize()
        {
            // The game started with its tables, a profile and a run on the map.
            BattleSceneStandIn.BootWithProfile("Camper");
            var campaign = HandMadeCampaign();
            // The first OpenMap only supplies the fight node's data; the second rereads the
            // progress with that fight won.
            campaign.MapProgressData.SetCurrentNodeData(Node(OpenMap(), 0, CampaignMapNodeType.RegularFight).NodeData);
            var map = OpenMap();
            // The camp is on floor 1, so the hero goes down first.
            Descend(map);
            var hero = campaign.Hero;
            TestScene.Popups();

            // The camp's panel as the map scene holds it: rest, dismantle and retreat, the
            // dismantle screen with its deck list item.
            var cardItem = TestScene.Make<DeckChangeLI>(null, ("_card", TestScene.Make<CardLI>()), ("_removeButton", Choice<ButtonInteractableHandler>()));
            var dismantle = TestScene.Make<CampMapNodeDismantleCardScreenManager>(null, ("_doubleCardListItemPrefab", cardItem));
            var camp = TestScene.Make<CampMapNodeUiManager>(null, ("_restOption", Choice<ChoiceButtonWithSelectionIndicatorBehaviour>()),
                ("_dismantleOption", Choice<ChoiceButtonWithSelectionIndicatorBehaviour>()), ("_ascendOption", Choice<ChoiceButtonWithSelectionIndicatorBehaviour>()),
                ("_dismantleCardScreenManager", dismantle));
            // Both panels are active before the node is entered, so the camp can open and show its
            // screen.
            dismantle.gameObject.SetActive(true);
            camp.gameObject.SetActive(true);
            TestScene.Set(FloorActionView.Instance, "_campMapNodeUiManager", camp);

            var node = Node(map, 1, CampaignMapNodeType.ProperAscent);
            Console().ForwardCommand("m_gotonode " + node.NodeData.NodeMapId);
            Assert.True(camp.IsActive);
            // Clicking the dismantle option's propagator opens the dismantle screen with the
            // hero's deck.
            TestScene.Field<UiEventsPropagator>(TestScene.Field<ChoiceButtonWithSelectionIndicatorBehaviour>(camp, "_dismantleOption"), "_uiEventsPropagator")
                .OnPointerClick(new PointerEventData(EventSystem.current));

            // Six cards above the smallest deck of five: each may go; the chosen one's halves
            // return to the hero's cards and the camp is used up.
            var items = dismantle.GetComponentsInChildren<DeckChangeLI>();
            Assert.Equal(6, items.Length);
            Assert.All(items, item => Assert.True(item.RemoveButton.interactable));
            // Removing a card asks for confirmation first.
            items[0].RemoveButton.onClick.Invoke();
            Assert.Equal(new[] { "Yes", "No" }, TestScene.PopupButtons());
            TestScene.ChoosePopupButton("Yes");

            // Six cards minus the dismantled one leaves five, the smallest allowed size.
            Assert.Equal(5, hero.DoubeCards.Count);
            Assert.Equal(new[] { "Strike", "Guard", "Strike", "Guard" }, hero.UnlockedAbilities);
            Assert.False(camp.IsActive);
            Assert.True(node.IsNodeFinished());

            // At five no card may go.
            dismantle.Show();
            Assert.All(dismantle.GetComponentsInChildren<DeckChangeLI>(), item => Assert.False(item.RemoveButton.interactable));
        }

        [Fact]
        public void ADeckChangeNodeIsUsedUpWhenItsViewIsLeft()
        {
            BattleSceneStandIn.BootWithProfile("Changer");
            var campaign = HandMadeCampaign();
            // Index 2 of floor 0 held the RandomEvent; it is replaced by a deck change in slot 3,
            // before the map is opened.
            campaign.CampaignMapData.FloorsWithNodes[0][2] = MapNode(CampaignMapNodeType.DeckChange, 0, 3);
            // The fight is marked as current here, so the reopened map opens the deck change node.
            campaign.MapProgressData.SetCurrentNodeData(Node(OpenMap(), 0, CampaignMapNodeType.RegularFight).NodeData);
            var map = OpenMap();
            // The map gets a floor input controller, which this test's flow uses.
            map.FloorInputController = TestScene.Make<FloorInputController>();
            TestScene.Popups();
            // The deck change view as the map scene holds it.
            var scene = new SceneWiring();
            scene.Beside<ObjectsFilterOptionBehaviour>(typeof(Toggle));
            var view = scene.Build<DeckChangeView>();
            // The view's scroll rect gets a vertical scrollbar.
            TestScene.Field<ScrollRect>(view, "_scrollRect").verticalScrollbar = scene.Build<Scrollbar>();
            scene.Wake();
            // The built view takes the place of the placeholder in the floor action view.
            TestScene.Set(FloorActionView.Instance, "_deckChangeView", view);

            var node = Node(map, 0, CampaignMapNodeType.DeckChange);
            Console().ForwardCommand("m_gotonode " + node.NodeData.NodeMapId);
            Assert.True(view.IsActive);
            // Removing the first card and confirming takes the deck from six to five.
            view.GetComponentsInChildren<DeckChangeLI>()[0].RemoveButton.onClick.Invoke();
            Assert.Equal(new[] { "Yes", "No" }, TestScene.PopupButtons());
            TestScene.ChoosePopupButton("Yes");
            Assert.Equal(5, campaign.Hero.DoubeCards.Count);

            // Back: the node is used up, the map moves on and the progress is saved.
            TestScene.Field<Button>(view, "_backBtn").onClick.Invoke();
            Assert.False(view.IsActive);
            Assert.True(node.IsNodeFinished());
            Assert.DoesNotContain(node, map.GetAttainableNodes());
            // The profile is read back from its save file, which shows the finished node was
            // written to disk and not only kept in memory.
            var saved = Tools.SaveGamesHelper.LoadPlayerProfileData(PlayerProfileData.Instance.SaveGameData.SaveFileFirstName);
            Assert.Contains(node.NodeData.NodeMapId, saved.GameData.CampaignData.MapProgressData.FinishedNodes.Select(n => n.NodeMapId));
        }

        [Fact]
        public void FightsFindTheClosestLevelOfTheirSinAndFallBackWhenNoneFits()
        {
            // A fresh campaign is started before any encounters are picked.
            CampaignHelper.ResetCampaingData();
            // Brute is level 1 and Ogre level 4, both Greed, which leaves level 3 empty.
            SetEnemy(Enemy("Brute", BattleType.Regular, 1, SinType.Greed));
            SetEnemy(Enemy("Ogre", BattleType.Regular, 4, SinType.Greed));
            // The cache is rebuilt after adding them, so their levels count.
            ResetEncounterCache();
            var none = new List<string>();

            // Level 3 has nobody: the nearest lower level is tried before a higher one.
            Assert.Equal("Brute", Pick(3, BattleType.Regular, SinType.Greed, none));
            // With Brute excluded, the search goes up to Ogre at level 4.
            Assert.Equal("Ogre", Pick(3, BattleType.Regular, SinType.Greed, new List<string> { "Brute" }));
            // A sinless enemy of the very level fits any sin; one met before in the run is not met
            // again.
            Assert.Equal("Imp", Pick(0, BattleType.Regular, SinType.Greed, none));
            // With Imp excluded, level 0 is empty, and Brute at level 1 is the next level that
            // fits.
            Assert.Equal("Brute", Pick(0, BattleType.Regular, SinType.Greed, new List<string> { "Imp" }));
            // No elite ships: an elite node gets a regular enemy; a boss of any sin is found.
            Assert.Equal(BattleType.Regular, CampaignHelper.GetEncounterEnemyData(2, BattleType.Elite, SinType.Lust, none).BattleType);
            // A Wrath boss at level 9 still gets Abaddon.
            Assert.Equal("Abaddon", Pick(9, BattleType.Boss, SinType.Wrath, none));
        }

        [Fact]
        public void AWonCampaignGoesOnAsTheNextRunWithTheSameSins()
        {
            // A run's duration counts from its own start: two seconds pass before it, one in it.
            EngineLoop.Run(120);
            CampaignHelper.ResetCampaingData();
            EngineLoop.Run(60);
            var won = CampaignHelper.CampaignData;
            // Two sins are given, so the next run can be checked for keeping both in order.
            won.CampaignMapData = CampaignMapDataGenerator.GenerateCampaignMapData(new[] { SinType.Lust, SinType.Wrath });
            won.AddObols(40);
            won.MetaResourcesCollected.Skulls = 6;
            // Descending on the won run sets its floor to 1, so the next run's floor 0 shows the
            // progress was reset.
            won.MapProgressData.DescentToNextFloor();

            // ReiterateCampaign builds the next run from the won one and makes it the current
            // campaign.
            var next = CampaignHelper.ReiterateCampaign(won);

            Assert.Same(next, GameData.Current.CampaignData);
            Assert.True(GameData.Current.CampaignStarted);
            Assert.Equal(1, next.NewRunPlusCount);
            Assert.Same(won.Hero, next.Hero);
            // Obols and skulls carry over unchanged.
            Assert.Equal((won.Obols, 6), (next.Obols, next.MetaResourcesCollected.Skulls));
            Assert.Equal(new[] { SinType.Lust, SinType.Wrath }, next.CampaignMapData.SinTypes);
            // The next run gets a newly generated map with the same sins.
            Assert.NotSame(won.CampaignMapData, next.CampaignMapData);
            Assert.Equal(0, next.MapProgressData.CurrentFloor);
            Assert.Equal((1, 1), (won.CampaignDuration, next.CampaignDuration));
        }

        private static CampaignData HandMadeCampaign()
        {
            // Floor 0: a fight, a rest and a type no view handles; floor 1: a rest and a camp; then the boss.
            CampaignHelper.ResetCampaingData();
            // The fresh campaign is filled in by hand here, with no generator involved.
            var campaign = CampaignHelper.CampaignData;
            campaign.CampaignMapData = new CampaignMapData(new[] { SinType.Gluttony })
            {
                // The slots are indices into the eight slots of each floor template; floor 1 uses
                // 5 and 2, so the other six slots stay empty.
                FloorsWithNodes = new[]
                {
                    new[] { MapNode(CampaignMapNodeType.RegularFight, 0, 0), MapNode(CampaignMapNodeType.CharacterDevelopment, 0, 1), MapNode(CampaignMapNodeType.RandomEvent, 0, 3) },
                    new[] { MapNode(CampaignMapNodeType.CharacterDevelopment, 1, 5), MapNode(CampaignMapNodeType.ProperAscent, 1, 2) },
                    new[] { MapNode(CampaignMapNodeType.BossFight, 2, 0) }
                }
            };
            // Marks the run as started, as the new-run path does.
            GameData.Current.CampaignStarted = true;
            return campaign;
        }

        /// <summary>
        /// Every node made here is Gluttony; the slot has to be 0 to 7 to fit the floor template.
        /// </summary>
        private static CampaignMapNodeData MapNode(CampaignMapNodeType type, int floor, int slot) =>
            new CampaignMapNodeData { NodeType = type, NodeSinType = SinType.Gluttony, FloorNumber = floor, FloorCirclePositionIndex = slot };

        /// <summary>
        /// Single throws unless the floor has exactly one node of the type, so the layouts keep
        /// each type once per floor.
        /// </summary>
        private static CircleMapNode Node(CircleMapManager map, int floor, CampaignMapNodeType type) =>
            map.Floors[floor].Nodes.Single(n => n.NodeType == type);

        /// <summary>
        /// Gives one floor number per matching node, sorted upward, so two nodes on one floor show
        /// up twice.
        /// </summary>
        private static int[] FloorsOf(CampaignMapNodeData[][] floors, CampaignMapNodeType type) =>
            floors.SelectMany(f => f).Where(n => n.NodeType == type).Select(n => n.FloorNumber).OrderBy(f => f).ToArray();

        /// <summary>
        /// The building is made from its shipped data holder and added to the profile as
        /// constructed.
        /// </summary>
        private static void Construct(string buildingId) =>
            PlayerProfileHelper.PlayerMetaProgressionData.AddConstructedBuilding(BuildingsHelper.GetBuildingDataHolder(buildingId).CreateBuildingData());

        /// <summary>
        /// Returns only the Id of the picked enemy, to keep the assertions short.
        /// </summary>
        private static string Pick(int level, BattleType type, SinType sin, List<string> excluded) =>
            CampaignHelper.GetEncounterEnemyData(level, type, sin, excluded).Id;

        /// <summary>A choice button of a panel: its button and events, inactive until the panel wakes it.</summary>
        private static T Choice<T>() where T : Component
        {
            var choice = TestScene.Make<T>();
            choice.gameObject.AddComponent<Button>();
            // Choice buttons receive input through an events propagator; other types, such as the
            // button interactable handler, get the Button in their Button field.
            if (choice is ChoiceButtonWithSelectionIndicatorBehaviour)
            {
                TestScene.Set(choice, "_uiEventsPropagator", choice.gameObject.AddComponent<UiEventsPropagator>());
            }
            else
            {
                TestScene.Set(choice, "Button", choice.GetComponent<Button>());
            }
            // The button is activated here because its panel doesn't activate it.
            choice.gameObject.SetActive(true);
            return choice;
        }

        /// <summary>
        /// Each command goes through a new controller; the auto mode it sets is kept in a static
        /// flag, so it outlasts the controller.
        /// </summary>
        private static ConsoleController Console() => new ConsoleController();

        /// <summary>
        /// The click goes straight to the button's pointer handler, so the test doesn't need an
        /// event system raycast.
        /// </summary>
        internal static void Descend(CircleMapManager map) =>
            TestScene.Field<Button>(map, "_descendButton").OnPointerClick(new PointerEventData(EventSystem.current));

        /// <summary>
        /// Loads the map scene and puts in it what the scene holds: the floor template of eight
        /// node slots, the boss floor, the descend button, the floor layout and the node actions.
        /// </summary>
        internal static CircleMapManager OpenMap()
        {
            // A scene load only takes effect on the next frame, so one step makes the map scene
            // active before the objects are added.
            SceneManager.LoadScene(SceneLoader.GeneratedMap);
            EngineLoop.Step();
            var templates = new GameObject("Templates");
            // The inactive template root keeps the floor template and rubble from waking; only the
            // copies made from them run.
            templates.SetActive(false);
            var rubble = new GameObject("Rubble");
            rubble.transform.SetParent(templates.transform);
            var indicators = rubble.AddComponent<SinTypesNodeIndicatorsProvider>();
            // An empty indicator array gives the rubble no sin marks to show.
            indicators.SinTypesIndicators = new SinTypeGameObjectIndicator[0];
            TestScene.Set(rubble.AddComponent<NodeVisualsController>(), "_sinTypesNodeIndicatorObjects", indicators);

            var actions = new GameObject("Actions").AddComponent<FloorActionView>();
            // DeclaredOnly restricts this to FloorActionView's own private fields, and each one is
            // filled with a new object of its type; tests later replace the camp and deck change
            // views.
            foreach (FieldInfo f in typeof(FloorActionView).GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                f.SetValue(actions, TestScene.Make(f.FieldType));
            }

            var root = new GameObject("Map");
            // The root stays inactive while the private fields are set, so the manager doesn't
            // wake up until it has all its parts.
            root.SetActive(false);
            var map = root.AddComponent<CircleMapManager>();
            map.FloorsHolder = new GameObject("Floors").transform;
            TestScene.Set(map, "_floorPrefab", Floor("Floor", templates.transform, rubble.GetComponent<NodeVisualsController>()));
            TestScene.Set(map, "_bossFloor", Floor("Boss", null, rubble.GetComponent<NodeVisualsController>()));
            TestScene.Set(map, "_descendButton", new GameObject("Descend").AddComponent<Button>());
            // One layout entry with a Y offset of -10 is given.
            TestScene.Set(map, "_floorTransformSettings", new List<FloorTransformSettings> { new FloorTransformSettings { YOffset = -10f } });
            root.SetActive(true);
            // The step lets the manager run its start-up and build the floors before it is
            // returned.
            EngineLoop.Step();
            return map;
        }

        private static FloorController Floor(string name, Transform parent, NodeVisualsController rubble)
        {
            // The floor parent is the inactive template root for regular floors and null for the
            // boss floor.
            var floor = new GameObject(name).AddComponent<FloorController>();
            floor.transform.SetParent(parent);
            var nodes = new List<CircleMapNode>();
            var containers = new List<NodeContainer>();
            // Eight node slots per floor, matching the slot range 0 to 7 that the generator test
            // checks.
            for (int i = 0; i < 8; i++)
            {
                var node = new GameObject("Node" + i).AddComponent<CircleMapNode>();
                node.transform.SetParent(floor.transform);
                node.BoxCollider = node.gameObject.AddComponent<BoxCollider>();
                node.LeftRoadHolder = new GameObject("Left");
                node.RightRoadHolder = new GameObject("Right");
                node.LeftRoadHolder.transform.SetParent(node.transform);
                node.RightRoadHolder.transform.SetParent(node.transform);
                // Each node also carries the container that places its piece, and the container
                // points back at the node.
                var container = node.gameObject.AddComponent<NodeContainer>();
                container.CircleMapNode = node;
                container.CirclePieceHolder = node.transform;
                // The rubble visuals serve as both the rubble and the camp prefabs.
                container.RubblePrefab = rubble;
                container.ProperAscentPrefab = rubble;
                TestScene.Set(container, "NodePrefabHolder", node.transform);
                nodes.Add(node);
                containers.Add(container);
            }

            TestScene.Set(floor, "_nodes", nodes);
            TestScene.Set(floor, "_nodeContainers", containers);
            // Each floor gets its own virtual camera.
            TestScene.Set(floor, "_virtualCamera", floor.gameObject.AddComponent<CinemachineVirtualCamera>());
            floor.NodesContainterHolder = floor.transform;
            return floor;
        }


        /// <summary>
        /// Regular enemies of other levels and sins than the shipped Imp, for the encounter rules.
        /// </summary>
        private static Enemy Enemy(string id, BattleType type, int level, SinType sin) =>
            new Enemy { Id = id, Name = id, MaxHp = 20, CurrentHp = 20, Attack = 3, Accuracy = 100, BattleType = type, EncounterLevel = level, SinTypes = new[] { sin } };

        private static void SetEnemy(Enemy enemy)
        {
            // The holder is a new ScriptableObject whose private enemy and damned set fields are
            // set directly.
            var holder = ScriptableObject.CreateInstance<EnemyDataHolder>();
            TestScene.Set(holder, "_enemy", enemy);
            TestScene.Set(holder, "_damnedSets", new EnemyDamnedSet[0]);
            // Both tables are keyed by enemy id, so setting the same id again replaces the earlier
            // entry.
            EnemyTable("_enemiesIdsWithDataHolders")[enemy.Id] = holder;
            EnemyTable("_enemiesIdsWithData")[enemy.Id] = holder.CreateEnemyData();
        }

        /// <summary>
        /// Reaches CharacterDatabase's private static tables, which SetEnemy fills and Dispose
        /// clears.
        /// </summary>
        private static IDictionary EnemyTable(string name) =>
            (IDictionary)typeof(CharacterDatabase).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        private static void ResetEncounterCache()
        {
            // Setting the level table to null clears it, so the next encounter lookup builds it
            // again.
            typeof(CampaignHelper).GetField("_encounterLevelsWithEnemies", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // The lowest level starts at int.MaxValue and the highest at int.MinValue, so any real
            // enemy level will replace both.
            CampaignHelper.LowestEncounterLevel = int.MaxValue;
            CampaignHelper.HighestEncounterLevel = int.MinValue;
        }
    }
}
