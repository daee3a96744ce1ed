using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.CoreGame.Data.Souls;
using CoreGame.Data.Characters;
using TMPro;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Damned souls from Resources/Souls: the pools the soul reward node and the Anvil of Souls
    /// offer from (Settings/RewardSettings, Settings/AnvilOfSoulsSettings), the hero taking the
    /// chosen soul, and the souls' effects as the battle states call them. Souls (value, will):
    /// Soul (1, 1), Warden (3, 2, upgrades to GreaterWarden (6, 2)), Leech (5, 1), Wisp (2, 1,
    /// tempered). Warden and GreaterWarden give armor after a redraw below 5 / 10 armor (4 / 8),
    /// Leech heals 2 after the hero deals damage.
    /// </summary>
    public class DamnedSoulsTests
    {
        private readonly Hero _hero = new Hero { Id = "Hero", Name = "Hero", MaxHp = 50, CurrentHp = 50, Domination = 3, Will = 3 };

        public DamnedSoulsTests() => TestScene.StartCampaign(_hero, 0);

        private static string[] Ids(IEnumerable<SoulDataHolder> souls) => souls.Select(s => s.SoulId).OrderBy(id => id).ToArray();

        private void StartBattle()
        {
            GameData.Current.BattleData.InitializeNewBattle(_hero, new Enemy { Id = "Enemy", Name = "Enemy", MaxHp = 10, CurrentHp = 10 });
        }

        [Fact]
        public void ASoulRewardOffersSoulsOfAllowedValueAndTheChosenOneServesTheHeroInBattle()
        {
            _hero.AddDamned("Soul", false);

            // The soul reward node's pool: rewardable souls up to the reward value, owned ones left out.
            var offer = DamnedHelper.GetDamnedWithinValueRangeFromCollection(SoulValue.Pure, GameSettings.RewardSettings.MaxAllowedDamnedValueForReward,
                DamnedHelper.GetRewardableDamnedDataHolders(), DamnedHelper.GetHeroOwnedDamnedDataHolders());
            Assert.Equal(new[] { "Leech", "Warden" }, Ids(offer));

            Assert.True(DamnedHelper.AddDefaultCharactersActiveDamnedIfPossible("Warden"));
            Assert.Equal(new[] { "Soul", "Warden" }, _hero.ActiveDamned);

            StartBattle();
            _hero.CurrentArmor = 2;
            DamnedEffectHelper.ApplyRegenArmorAfterReadrawSoulEffect();
            Assert.Equal(6, _hero.CurrentArmor);
        }

        [Fact]
        public void TheSoulRewardShowsEachOfferedSoulsNameAndDescription()
        {
            var entry = TestScene.Make<ForgedDamnedSummaryBehaviour>();
            TestScene.Set(entry, "_uiEventsPropagator", entry.gameObject.AddComponent<UiEventsPropagator>());
            var popup = TestScene.Make<DamnedChoicePopupManager>(null, ("_forgedDamnedSummaryManagerPrefab", entry));
            TestScene.Popups(popup);

            TestScene.Make<FloorActionView>().DoAction(new CampaignMapNodeData { NodeType = CampaignMapNodeType.SoulReward });

            string Text(ForgedDamnedSummaryBehaviour e, string field) => TestScene.Field<TextMeshProUGUI>(e, field).text;
            Assert.Equal(("Soul Reward", "Choose a soul to keep."),
                (TestScene.Field<TextMeshProUGUI>(popup, "_titleText").text, TestScene.Field<TextMeshProUGUI>(popup, "_descriptionText").text));
            Assert.Equal(new[] { ("Leech", "After dealing damage, heal 2 HP.\n"), ("Soul", "Your hand holds 6 cards.\n"), ("Warden", "After a redraw below 5 armor, gain 4 armor.\n") },
                popup.GetComponentsInChildren<ForgedDamnedSummaryBehaviour>().Select(e => (Text(e, "_damnedNameText"), Text(e, "_damnedDescriptionText"))).OrderBy(e => e.Item1));
        }

        [Fact]
        public void ASoulBeyondTheFreeSlotsOrTheWillLeftIsKeptButNotEquipped()
        {
            Assert.True(DamnedHelper.AddCharactersActiveDamnedIfPossible(_hero, "Soul"));
            // Will 3 - 1 leaves 2, just enough for the Warden.
            Assert.True(DamnedHelper.AddCharactersActiveDamnedIfPossible(_hero, "Warden"));
            Assert.False(DamnedHelper.AddCharactersActiveDamnedIfPossible(_hero, "Leech"));

            _hero.Will = 10;
            _hero.Domination = 2;
            Assert.False(DamnedHelper.AddCharactersActiveDamnedIfPossible(_hero, "Wisp"));

            Assert.Equal(new[] { "Soul", "Warden" }, _hero.ActiveDamned);
            Assert.Equal(new[] { "Leech", "Wisp" }, _hero.AvailableDamned);
        }

        [Fact]
        public void TheForgeOffersSoulsAroundTheShardTotalButNoStageOfAnOwnedSoul()
        {
            // 5 shards with margins 1 and 1: values 4 to 6, filled up to three from below.
            Assert.Equal(new[] { "GreaterWarden", "Leech", "Warden" }, Ids(DamnedHelper.GetFilteredForgeableDamned(5)));

            _hero.AddDamned("Warden", true);
            Assert.Equal(new[] { "Leech", "Soul" }, Ids(DamnedHelper.GetFilteredForgeableDamned(5)));

            _hero.RemoveDamned("Warden");
            _hero.AddDamned("GreaterWarden", false);
            Assert.Equal(new[] { "Leech", "Soul" }, Ids(DamnedHelper.GetFilteredForgeableDamned(5)));
        }

        [Fact]
        public void InBattleABlockedSoulIsSilentAndABanishedOneActsAsItsReplacement()
        {
            _hero.ActiveDamned.AddRange(new[] { "Warden", "Leech" });
            StartBattle();
            var battle = GameData.Current.BattleData;
            _hero.CurrentArmor = 1;

            Assert.Equal(2, DamnedEffectHelper.GetHealAfterCastDmg());
            battle.BlockDamned("Leech");
            Assert.Equal(0, DamnedEffectHelper.GetHealAfterCastDmg());

            // Below 5 armor the Warden gives 4; at 5 it gives nothing.
            DamnedEffectHelper.ApplyRegenArmorAfterReadrawSoulEffect();
            DamnedEffectHelper.ApplyRegenArmorAfterReadrawSoulEffect();
            Assert.Equal(5, _hero.CurrentArmor);

            battle.AddBanishDamnedPair(new BanishDamnedPairs { baseDamnedId = "Warden", newDamnedId = "GreaterWarden" });
            DamnedEffectHelper.ApplyRegenArmorAfterReadrawSoulEffect();
            Assert.Equal(13, _hero.CurrentArmor);
        }

        [Fact]
        public void TemperedSoulsLeaveTheHeroWhenTheBattleEnds()
        {
            _hero.ActiveDamned.AddRange(new[] { "Wisp", "Soul", "Wisp" });

            // What the end of a battle does with the hero's souls.
            DamnedHelper.RemoveTemperedDamneds(_hero);

            Assert.Equal(new[] { "Soul" }, _hero.ActiveDamned);
        }
    }
}
