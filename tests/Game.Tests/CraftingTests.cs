/*
 * Two xUnit tests drive the crafting view and the deck preview through scene objects built with
 * TestScene and SceneWiring, after BattleSceneStandIn boots the game's data and a campaign starts
 * for a hero. The first test lists the hero's two unlocked abilities, drops one into each creation
 * slot and clicks create. It then checks the new double card and that both abilities were used up.
 * The second test shows a hero's deck in the preview and checks that choosing the cost-3 filter
 * narrows the cards shown.
 */
using System.Collections.Generic;
using System.Linq;
using CoreGame.Data.Ability;
using CoreGame.Data.Characters;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The deck change screen's crafting view: the hero's unlocked abilities are listed by colour,
    /// one of each is put in the creation slots and the create button makes a double card of them.
    /// The deck preview lists the hero's cards as its cost filters choose.
    /// </summary>
    public class CraftingTests
    {
        [Fact]
        public void CraftingPairsARedAndABlueAbilityIntoANewCard()
        {
            // Strike ends up in the red list and Guard in the blue one. DoubeCards starts empty,
            // so the crafted card is its only entry.
            var hero = new Hero { Id = "Hero", Name = "Hero", Attack = 5, UnlockedAbilities = new List<string> { "Strike", "Guard" }, DoubeCards = new List<string>() };
            BattleSceneStandIn.Boot();
            TestScene.StartCampaign(hero, 0);
            var map = TestScene.Make<CircleMapManager>();
            map.FloorInputController = TestScene.Make<FloorInputController>();
            TestScene.Own(map, false);
            var section = TestScene.Make<CardCreationSection>(null, ("_redCardSlot", TestScene.Make<CardDropHandler>()), ("_blueCardSlot", TestScene.Make<CardDropHandler>()));
            TestScene.Set(section, "_createBtn", TestScene.Make<ButtonInteractableHandler>(section.transform));
            var card = TestScene.HalfCard(null);
            // The same half-card object serves as the list-entry prefab for both colours.
            var view = TestScene.Make<CraftingView>(null, ("_cardCreationSection", section), ("_abilityPrefRed", card), ("_abilityPrefBlue", card),
                ("_animPref", TestScene.Make<CardLI>()));
            section.transform.SetParent(view.transform);
            section.gameObject.SetActive(true);
            view.gameObject.SetActive(true);

            // Init with the hero fills both ability lists that the drops below pick from.
            view.Init(null, hero);

            Assert.Equal(("Drag a Profanum card here.", "Drag a Sacrum card here."),
                (TestScene.Field<TextMeshProUGUI>(section, "_redAbilityDragText").text, TestScene.Field<TextMeshProUGUI>(section, "_blueAbilityDragText").text));
            // Single throws unless the container holds exactly one listed card, so each call also
            // checks that its colour lists one ability.
            HalfCardLi Listed(string container) => TestScene.Field<Transform>(view, container).GetComponentsInChildren<HalfCardLi>().Single();
            section.DropCardToRedSlot(Listed("_redAbilityContainer"));
            section.DropCardToBlueSlot(Listed("_blueAbilityContainer"));
            section.CreateButton.OnPointerClick(new PointerEventData(EventSystem.current));

            var created = DoubleCardDatabase.GetDoubleCard(Assert.Single(hero.DoubeCards));
            Assert.Equal(("Strike", "Guard"), (created.RedAbilityId, created.BlueAbilityId));
            // Crafting spends both abilities, so the hero's unlocked list goes from two entries to
            // none.
            Assert.Empty(hero.UnlockedAbilities);
        }

        [Fact]
        public void ACostFilterChosenWhileTheDeckPreviewIsShownNarrowsItsCards()
        {
            BattleSceneStandIn.Boot();
            TestScene.StartCampaign(CharacterDatabase.GetNewHeroData("SecondHero"), 0);
            var scene = new SceneWiring();
            scene.Beside<CardLI>(typeof(UiEventsPropagator));
            scene.Beside<HalfCardLi>(typeof(UnityEngine.UI.Button), typeof(UiEventsPropagator));
            var preview = scene.Build<DeckPreviewManager>();
            var filters = TestScene.Field<DoubleCardFiltersManager>(preview, "_cardsFiltersManager");
            scene.Wake();
            EngineLoop.Step();
            // Distinct folds repeated list items of one double card into a single id, so the check
            // is on which cards show, not on how many copies.
            string[] Shown() => TestScene.Field<List<CardLI>>(preview, "_currentCardListItems").Select(card => card.DoubleCard.Id).Distinct().ToArray();

            // As CharacterScreensManager shows the deck.
            preview.Show("Deck", GameData.Current.CampaignData.Hero.DoubeCards.Select(DoubleCardDatabase.GetDoubleCard).ToList(), true);
            Assert.Equal(new[] { "HeavyStrikeHeavyGuard", "StrikeGuard" }, Shown());
            // Submitting the cost-3 option's event propagator chooses that filter while the
            // preview is already open.
            TestScene.Field<UiEventsPropagator>(TestScene.Field<ObjectsFilterOptionBehaviour>(filters, "FilterCost3"), "_uiEventsPropagator").OnSubmit(null);

            Assert.Equal(new[] { "HeavyStrikeHeavyGuard" }, Shown());
        }
    }
}
