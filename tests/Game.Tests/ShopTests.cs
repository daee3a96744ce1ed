using System.Collections.Generic;
using System.Linq;
using Achievements;
using CoreGame.Data.Ability;
using CoreGame.Data.Characters;
using Steamworks;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The floor shop as a shop node opens it: the hero's shop cards are offered for soulshards,
    /// a bought card goes to the hero's cards and leaves the floor's offer.
    /// </summary>
    public class ShopTests
    {
        /// <summary>
        /// Nothing unlocked yet, and three shop cards for sale.
        /// </summary>
        private readonly Hero _hero = new Hero
        {
            Id = "Hero", Name = "Hero", UnlockedAbilities = new List<string>(),
            ShopAbilities = new List<string> { "Tests.Blade", "Tests.Shield", "Tests.Relic" },
        };
        private readonly ShopView _shop;

        public ShopTests()
        {
            // Prices 3, 3 and 6 against 5 soulshards: Blade or Shield alone is affordable but not
            // both, and Relic never is.
            AbilityDatabase.AddNewAbility(new Ability { Id = "Tests.Blade", Name = "Blade", CurrencyCost = 3 });
            AbilityDatabase.AddNewAbility(new Ability { Id = "Tests.Shield", Name = "Shield", CurrencyCost = 3 });
            AbilityDatabase.AddNewAbility(new Ability { Id = "Tests.Relic", Name = "Relic", CurrencyCost = 6 });
            BattleSceneStandIn.Boot();
            _shop = OpenShop(_hero, 5);
        }

        /// <summary>
        /// A campaign, and the map scene's shop: its card view and the map's floor input, which
        /// the shop hands its deck key to.
        /// </summary>
        private static ShopView OpenShop(Hero hero, int soulshards)
        {
            TestScene.StartCampaign(hero, soulshards);
            // Cleared so the shop-purchase achievement checked later can only come from this
            // test's purchase.
            AchievementsHelper.ClearAllAchievements();

            var map = TestScene.Make<CircleMapManager>();
            map.FloorInputController = TestScene.Make<FloorInputController>();
            TestScene.Own(map, false);

            var card = TestScene.Make<ShopListItem>();
            TestScene.Set(card, "_cardListItem", TestScene.HalfCard(card.transform));
            // Built under the scene root (null parent), with the card as the prefab the shop's
            // cards are made from.
            var shop = TestScene.Make<ShopView>(null, ("_shopCardPrefab", card), ("_dissolveSpeed", 2f),
                ("_dissolveMat", new Material((Shader)null)), ("_characterScreensManager", TestScene.Make<CharacterScreensManager>()));
            // Activated only after its fields are set.
            shop.gameObject.SetActive(true);
            return shop;
        }

        /// <summary>The cards shown (a bought one shows until it has dissolved).</summary>
        private ShopListItem[] Offered() => TestScene.Field<Transform>(_shop, "_cardsContainer").GetComponentsInChildren<ShopListItem>();

        /// <summary>
        /// Single fails the test if a card is shown twice or not at all.
        /// </summary>
        private ShopListItem Card(string id) => Offered().Single(c => c.Ability.Id == id);

        /// <summary>
        /// The offer lives in the campaign's map progress, not in the view, so it outlasts a closed
        /// shop.
        /// </summary>
        private static List<string> FloorOffer => GameData.Current.CampaignData.MapProgressData.FloorShopAbilityCards;

        [Fact]
        public void BuyingACardAddsItToTheHerosCardsForItsPrice()
        {
            _shop.Show();
            Assert.Equal(3, Offered().Length);

            Card("Tests.Blade").OnPointerClick(null);

            Assert.Equal(new[] { "Tests.Blade" }, _hero.UnlockedAbilities);
            // 5 - 3 = 2.
            Assert.Equal(2, GameData.Current.CampaignData.Soulshards);
            Assert.DoesNotContain("Tests.Blade", FloorOffer);
            SteamUserStats.GetAchievement(AchievementType.ACH_CARD_OBTAIN_SHOP_ANY.ToString(), out bool achieved);
            Assert.True(achieved);
            // The bought card goes once it has dissolved; 120 bounds the wait.
            Assert.True(EngineLoop.RunUntil(() => Offered().Length == 2, 120));
        }

        [Fact]
        public void ACardDearerThanTheSoulshardsHeldCannotBeBoughtAndOneCostingAllCan()
        {
            _shop.Show();
            Assert.Equal((true, true, false), (Card("Tests.Blade").CardListItem.Interactable,
                Card("Tests.Shield").CardListItem.Interactable, Card("Tests.Relic").CardListItem.Interactable));

            // A refused click changes nothing: no card gained, nothing spent, and the offer still
            // holds three.
            Card("Tests.Relic").OnPointerClick(null);
            Assert.Empty(_hero.UnlockedAbilities);
            Assert.Equal(5, GameData.Current.CampaignData.Soulshards);
            Assert.Equal(3, FloorOffer.Count);

            // After a purchase the rest are priced against what is left: 3 of 5 leaves 2.
            Card("Tests.Blade").OnPointerClick(null);
            Assert.False(Card("Tests.Shield").CardListItem.Interactable);

            // 2 + 1 = 3, exactly Shield's price. Show prices the cards again against it.
            GameData.Current.CampaignData.AddSoulshards(1);
            _shop.Show();
            Assert.True(Card("Tests.Shield").CardListItem.Interactable);
            Card("Tests.Shield").OnPointerClick(null);
            Assert.Equal(new[] { "Tests.Blade", "Tests.Shield" }, _hero.UnlockedAbilities);
            Assert.Equal(0, GameData.Current.CampaignData.Soulshards);
        }

        [Fact]
        public void TheShippedCardsShowTheirTextsAndPricesAndOneDearerThanTheSoulshardsHeldIsRefused()
        {
            BattleSceneStandIn.BootWithProfile("Buyer");
            var hero = GameSettings.MainGameSettings.DefaultHeroDataHolder.Hero;
            var shop = OpenShop(hero, 3);
            shop.Show();
            var offered = TestScene.Field<Transform>(shop, "_cardsContainer").GetComponentsInChildren<ShopListItem>().ToDictionary(c => c.Ability.Id);
            string Text(string id, string field) => TestScene.Field<TMPro.TextMeshProUGUI>(offered[id].CardListItem, field).text.Trim();
            Assert.Equal((("Strike", "Deal 5 Damage"), ("Guard", "5 Armor")), ((Text("Strike", "_nameText"), Text("Strike", "_descrText")),
                (Text("Guard", "_nameText"), Text("Guard", "_descrText"))));

            // Strike and Guard cost 2, the rare CriticalStrike 4.
            Assert.Equal((2, 2, 4), (offered["Strike"].Ability.CurrencyCost, offered["Guard"].Ability.CurrencyCost, offered["CriticalStrike"].Ability.CurrencyCost));
            // With 3 held, the 2-cost cards can be bought and the 4-cost one cannot.
            Assert.Equal((true, true, false), (offered["Strike"].CardListItem.Interactable, offered["Guard"].CardListItem.Interactable,
                offered["CriticalStrike"].CardListItem.Interactable));
            offered["CriticalStrike"].OnPointerClick(null);
            Assert.Equal(3, GameData.Current.CampaignData.Soulshards);
            Assert.DoesNotContain("CriticalStrike", hero.UnlockedAbilities);

            offered["Guard"].OnPointerClick(null);
            // 3 - 2 = 1, now below Strike's price of 2.
            Assert.Equal(1, GameData.Current.CampaignData.Soulshards);
            Assert.False(offered["Strike"].CardListItem.Interactable);
        }

        [Fact]
        public void ASubmitOnACardOfTheShopOpenedAgainBuysItOnce()
        {
            // Each opening sets the pooled cards up again; one submit is still one purchase.
            GameData.Current.CampaignData.AddSoulshards(5);
            _shop.Show();
            _shop.Show();

            Card("Tests.Blade").CardListItem.UiEventsPropagator.OnSubmit(null);

            Assert.Equal(new[] { "Tests.Blade" }, _hero.UnlockedAbilities);
            // 5 + 5 = 10, less Blade's 3, leaves 7. A second purchase from the same submit would
            // leave 4.
            Assert.Equal(7, GameData.Current.CampaignData.Soulshards);
        }

        [Fact]
        public void TheFloorKeepsItsOfferUntilTheHeroDescends()
        {
            _shop.Show();
            Card("Tests.Shield").OnPointerClick(null);
            // Lets the bought card dissolve, so the next Show does not count it.
            EngineLoop.Run(60);

            _shop.Show();
            // Sorted, since the order the cards are shown in is not part of the check.
            Assert.Equal(new[] { "Tests.Blade", "Tests.Relic" }, Offered().Select(c => c.Ability.Id).OrderBy(id => id));

            // Descending clears the floor's offer, so the next opening offers all three again.
            GameData.Current.CampaignData.MapProgressData.DescentToNextFloor();
            _shop.Show();
            Assert.Equal(3, Offered().Length);
        }
    }
}
