using System;
using System.Collections.Generic;
using System.Linq;
using Achievements;
using CoreGame.Abilities;
using CoreGame.Data.Ability;
using CoreGame.Data.Ability.Effects;
using CoreGame.Data.Characters;
using CoreGame.Data.Enumerations;
using CoreGame.Data.Game.Tactic;
using Steamworks;
using TMPro;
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
    /// A fight as the campaign starts it. The battle scene is not written, so nothing runs
    /// BattleStateMachine; the fight goes through the rules its states call (InitBattleState's
    /// enemy queue, PickCardState's draw, PlayerStateAbilitySelected's play, EnemyTurnState's
    /// answer), then the real AbilityResultState hands a decided fight to EndBattleState.
    /// </summary>
    public class BattleFlowTests
    {
        private BattleData _battle;

        [Fact]
        public void ACampaignBossFightIsDealtPlayedAndWon()
        {
            AchievementsHelper.ClearAllAchievements();
            StartFight(() => CampaignHelper.LaunchEncounter(new CampaignMapNodeData
            {
                NodeType = CampaignMapNodeType.BossFight, NodeSinType = SinType.Unspecified, FloorNumber = 1
            }));
            var hero = _battle.Hero;
            var boss = _battle.CurrentEnemy;

            Assert.Same(GameData.Current.CampaignData.Hero, hero);
            Assert.Equal(("Abaddon", BattleType.Boss), (boss.Id, _battle.BattleType));
            // The boss's one slab shows its red strike, aimed at the hero.
            var slab = Assert.Single(_battle.AIQueue);
            Assert.Equal("EnemyStrike", slab.PickedAbility.Id);
            Assert.Same(hero, slab.PickedTarget);

            Deal();
            Assert.Equal(GameSettings.MainGameSettings.HandSize, _battle.HeroesAbilityPool.Count);
            Assert.Equal(hero.DoubeCards.Count - _battle.HeroesAbilityPool.Count, _battle.HeroesDrawPile.Count);

            // Worn down to one strike: the card's red half (100% of strength 5) ends the fight.
            boss.CurrentHp = 5;
            var blow = Play(0, boss);
            Assert.Equal(0, boss.CurrentHp);

            var popupContainer = new GameObject();
            var toMainBase = new GameObject().AddComponent<Button>();
            var bossPopup = BattleSceneStandIn.Add<BossPopup>(("_mainContainer", popupContainer), ("_goToMainMenuBtn", toMainBase),
                ("_wishlistButton", new GameObject().AddComponent<Button>()), ("_elementsToHide", new GameObject[0]));
            BattleSceneStandIn.DecideFight(blow, ("_bossPopup", bossPopup));

            Assert.True(popupContainer.activeSelf);
            Assert.Equal(1, PlayerProfileHelper.GetEnemyKillsCount("Abaddon"));
            Assert.True(IsUnlocked(AchievementType.ACH_ENEMY_ANY));
            Assert.True(IsUnlocked(AchievementType.ACH_BOSS_ABADDON));

            // The boss popup ends the run: back to the main base with a fresh campaign.
            toMainBase.OnPointerClick(new PointerEventData(EventSystem.current));
            Assert.True(EngineLoop.RunUntil(() => BattleSceneStandIn.SceneIs(SceneLoader.MainBase), 600));
            Assert.NotSame(hero, GameData.Current.CampaignData.Hero);
        }

        [Fact]
        public void TheSpentSlabAnswersAndTurnsToItsOtherColour()
        {
            StartBossFight();
            Deal();
            var strike = AbilityDatabase.GetAbilityById("Strike");
            var guard = AbilityDatabase.GetAbilityById("Guard");

            // One red slab: a red (Profanum) card of cost 1 can be paid, a blue (Sacrum) one cannot.
            Assert.True(AbilityHelper.HasEnoughManaToBePlayed(strike));
            Assert.False(AbilityHelper.HasEnoughManaToBePlayed(guard));

            Play(0, _battle.CurrentEnemy);
            Assert.Equal(55, _battle.CurrentEnemy.CurrentHp);
            // The play spends the slab's only charge, so the slab's ability answers.
            Assert.Equal(new[] { 0 }, AIHelper.PotentialSwapedEnemyAbility(_battle.AIQueue[0].PickedAbility, 0));
            _battle.SacrumProfanumData.UpdateAbilityCharges(0, AbilityManaType.Red);
            Assert.Equal(0, _battle.SacrumProfanumData.GetAbilityCHarges(0, AbilityManaType.Red));

            EnemyTurn(0);
            Assert.Equal(45, _battle.Hero.CurrentHp);
            Assert.Equal("EnemyGuard", _battle.AIQueue[0].PickedAbility.Id);
            Assert.Equal(1, _battle.SacrumProfanumData.GetAbilityCHarges(0, AbilityManaType.Red));
            Assert.False(AbilityHelper.HasEnoughManaToBePlayed(strike));
            Assert.True(AbilityHelper.HasEnoughManaToBePlayed(guard));

            // The same double card now plays its blue half: the hero's guard.
            Play(1, _battle.Hero);
            Assert.Equal(5, _battle.Hero.CurrentArmor);
            Assert.Equal(55, _battle.CurrentEnemy.CurrentHp);
        }

        [Fact]
        public void ACostlySlabFlipsTheSlabsWhoseChargesItsPlayPreviewed()
        {
            StartBossFight();
            var cleave = new Ability
            {
                Id = "Tests.Cleave", PossibleTarget = TargetType.Enemy, SuccessChance = 1f,
                AbilityManaType = AbilityManaType.Red, Cost = 2, SlabCharges = 2
            };
            AbilityDatabase.AddNewAbility(cleave);
            _battle.CurrentEnemy.AIAbilityQueue = Enumerable.Range(0, 3)
                .Select(_ => new AIAbilitySet { RedAbility = cleave.Id, BlueAbility = "EnemyGuard", IsFirstAbilityRed = true })
                .ToArray();
            _battle.RefreshEnemyQueue();
            Assert.Equal((3, 0), (AIHelper.GetRedMana(), AIHelper.GetBlueMana()));
            Assert.Equal((2, 1), (_battle.SacrumProfanumData.GetAbilityCHarges(0, AbilityManaType.Red),
                _battle.SacrumProfanumData.GetAbilityCHarges(0, AbilityManaType.Blue)));

            var previewed = AIHelper.PotentialSwapedEnemyAbility(cleave, 0);
            foreach (var index in previewed)
            {
                _battle.SacrumProfanumData.UpdateAbilityCharges(index, AbilityManaType.Red);
            }
            AIHelper.SwapEnemyManaAbility(cleave, 0);

            Assert.Equal(new[] { 0, 1 }, previewed);
            Assert.Equal(new[] { false, false, true }, _battle.AIQueue.Select(s => s.IsPickedRed));
            Assert.Equal(new[] { 2, 2, 2 }, Enumerable.Range(0, 3).Select(i => _battle.SacrumProfanumData.GetAbilityCHarges(i, AbilityManaType.Red)));
            // One red slab is left: a red card of cost 2 cannot be paid any more.
            Assert.Equal((1, 2), (AIHelper.GetRedMana(), AIHelper.GetBlueMana()));
            Assert.False(AbilityHelper.HasEnoughManaToBePlayed(cleave));
        }

        [Fact]
        public void TheDealAndThePlayAreLoggedAndAPointerOnASlabShowsItsTooltip()
        {
            StartBossFight();
            var log = TestScene.Make<CombatLog>();
            TestScene.Own(log);
            EngineLoop.Step();
            _battle.Hero.ActiveDamned.Add("Soul");

            // The boss's slab as the battle scene holds it: a tooltip on each side.
            var slab = TestScene.Make<SacrumProfanumLI>(null, ("_redChargesPref", TestScene.Make<TCListItem>()), ("_blueChargesPref", TestScene.Make<TCListItem>()),
                ("_dissolveMat", new Material((Shader)null)), ("_baseMat", new Material((Shader)null)), ("_grayotMat", new Material((Shader)null)));
            var item = TestScene.Make<SkillTooltipListItem>();
            item.gameObject.AddComponent<Image>();
            foreach (var side in new[] { "_redTooltip", "_blueTooltip" })
            {
                TestScene.Set(slab, side, TestScene.Make<SkillTooltip>(slab.transform,
                    ("_descriptionInfo", Resources.Load<EffectDescription>("Settings/EffectDescription")), ("_skillTooltipListItemPref", item)));
            }
            TestScene.Own(TestScene.Make<GlobalSkillTooltip>());
            slab.gameObject.SetActive(true);
            slab.Setup(_battle.AIQueue[0].RedAbility, _battle.AIQueue[0].BlueAbility, false, null);
            EngineLoop.Step();

            slab.OnPointerEnter(null);

            var tip = Assert.Single(TestScene.Field<SkillTooltip>(slab, "_redTooltip").GetComponentsInChildren<SkillTooltipListItem>());
            Assert.Equal(("5 Damage", "Deal", "Deal 5 damage to enemy."), (Plain(TestScene.Field<TextMeshProUGUI>(slab, "_redEffectsText").text).Trim(),
                TestScene.Field<TextMeshProUGUI>(tip, "_titleText").text, TestScene.Field<TextMeshProUGUI>(tip, "_descriptionText").text.Split('\n')[0]));

            Deal();
            log.ShowAbilityLog(Play(0, _battle.CurrentEnemy));

            Assert.Equal(6, _battle.HeroesAbilityPool.Count);
            Assert.Equal(new[] { "Soul raises the hand size to 6.", "Hero deals 5 damage to Abaddon." },
                TestScene.Field<Transform>(log, "_container").GetComponentsInChildren<TextMeshProUGUI>().Select(t => Plain(t.text)));
        }

        private static string Plain(string richText) => System.Text.RegularExpressions.Regex.Replace(richText, "<[^>]*>", "");

        [Fact]
        public void TheDeckCyclesThroughTheDiscardPileAndAMulliganTakesOneCopy()
        {
            StartBossFight();
            Deal();
            var deck = _battle.HeroesAbilityPool.Concat(_battle.HeroesDrawPile).ToList();
            Assert.Equal(_battle.Hero.DoubeCards.Count, deck.Count);
            Assert.All(deck, card => Assert.Same(_battle.Hero, card.Owner));

            // MulliganPanel: the chosen card goes to the discard pile, its twins stay in hand.
            _battle.RemovAbilityFromAbilityPool("StrikeGuard", _battle.Hero);
            Assert.Equal((4, 1), (_battle.HeroesAbilityPool.Count, _battle.HeroesDiscardPile.Count));

            // DiscardCardsState: the hand is discarded; the next deal takes the last card of the
            // draw pile, then the discard pile is shuffled back in.
            _battle.ClearAbilityPool();
            Assert.Equal((0, 1, 5), (_battle.HeroesAbilityPool.Count, _battle.HeroesDrawPile.Count, _battle.HeroesDiscardPile.Count));
            Deal();
            Assert.Equal((5, 1, 0), (_battle.HeroesAbilityPool.Count, _battle.HeroesDrawPile.Count, _battle.HeroesDiscardPile.Count));
            Assert.Equal(deck.ToHashSet(), _battle.HeroesAbilityPool.Concat(_battle.HeroesDrawPile).ToHashSet());
        }

        [Fact]
        public void WhenBothFallTheFightIsWonAndTheBattleLeavesNothingOnTheHero()
        {
            AchievementsHelper.ClearAllAchievements();
            // The console's fight: a regular node at the enemy's level, Abaddon without rewards.
            StartFight(() => CampaignHelper.LaunchEnemyEncounter(CharacterDatabase.GetNewEnemyData("Abaddon")));
            var hero = _battle.Hero;
            var ghost = new Ability { Id = "Tests.Ghost", AbilityManaType = AbilityManaType.Red };
            ghost.Effects.Add(new TemporaryCardEffect());
            AbilityDatabase.AddNewAbility(ghost);
            var ghostCard = DoubleCardHelper.AddNewDoubleCard(ghost.Id, "Guard");
            hero.DoubeCards.Add(ghostCard.Id);
            hero.AddStatusEffect(StatusEffectType.Rage, 3, 1);
            hero.CurrentArmor = 7;

            hero.CurrentHp = 0;
            _battle.CurrentEnemy.CurrentHp = 0;
            BattleSceneStandIn.DecideFight(new AbilityResult());

            Assert.Equal(1, PlayerProfileHelper.GetEnemyKillsCount("Abaddon"));
            Assert.True(IsUnlocked(AchievementType.ACH_ENEMY_ANY));
            Assert.True(_battle.BattleFinished);
            Assert.True(EngineLoop.RunUntil(() => BattleSceneStandIn.SceneIs(SceneLoader.GeneratedMap), 600));
            Assert.Empty(hero.StatusEffects);
            Assert.Equal(hero.ArmorCap, hero.CurrentArmor);
            Assert.Equal(Enumerable.Repeat("StrikeGuard", 6), hero.DoubeCards);
        }

        private static bool IsUnlocked(AchievementType type)
        {
            SteamUserStats.GetAchievement(type.ToString(), out bool achieved);
            return achieved;
        }

        private void StartBossFight() => StartFight(() => CampaignHelper.LaunchEncounter(new CampaignMapNodeData
        {
            NodeType = CampaignMapNodeType.BossFight, NodeSinType = SinType.Unspecified, FloorNumber = 1
        }));

        /// <summary>
        /// A new run's fight in the battle scene, with InitBattleState's enemy queue and slabs.
        /// </summary>
        private void StartFight(Action launch)
        {
            BattleSceneStandIn.BootWithProfile("Fighter");
            CampaignHelper.ResetCampaingData();
            launch();
            Assert.True(EngineLoop.RunUntil(() => BattleSceneStandIn.SceneIs(SceneLoader.BattleScene), 600));
            _battle = GameData.Current.BattleData;
            BattleSceneStandIn.AddBattleViews(_battle);
            _battle.RefreshEnemyQueue();
        }

        /// <summary>
        /// PickCardState fills the hand up to the hand size; PlayerStateIdle counts the turn.
        /// </summary>
        private void Deal()
        {
            _battle.RefreshHandSize();
            if (_battle.HeroesDrawPile == null)
            {
                _battle.InitPiles();
                AbilityHelper.CreateDrawPile();
            }
            while (_battle.HeroesAbilityPool.Count < _battle.AbilityPoolSize)
            {
                AbilityHelper.AddNewAbilityToAbilityPool();
            }
            _battle.Turn++;
        }

        /// <summary>
        /// PlayerStateIdle → PlayerStateAbilitySelected: the hero picks a hand card and plays the
        /// half of the slab's colour at the target.
        /// </summary>
        private AbilityResult Play(int handIndex, Character target)
        {
            AbilityHelper.SetAbilitySelected(_battle.HeroesAbilityPool[handIndex].Id, _battle.Hero);
            _battle.SelectedSlab = new Slab { Index = 0, SelectedAbility = _battle.AIQueue[0].PickedAbility.Id };
            Assert.True(DoubleCardHelper.CanUseDoubleCard());
            _battle.AbilityTarget = target;
            return AbilityHelper.PerformAbility();
        }

        /// <summary>
        /// EnemyTurnState: the slab's ability at the AI's target, then the slab's mana flips.
        /// </summary>
        private void EnemyTurn(int slab)
        {
            _battle.CurrentFaction = Faction.Enemy;
            var ability = _battle.AIQueue[slab].PickedAbility;
            AbilityHelper.PerformAbility(ability.Id, _battle.CurrentAiAction.PickedTarget);
            AIHelper.SwapEnemyManaAbility(ability, slab);
            _battle.CurrentFaction = Faction.Player;
        }
    }

    /// <summary>
    /// The game booted to the main menu, and the few battle scene objects the rules reach, wired
    /// as the unwritten scene would wire them.
    /// </summary>
    internal static class BattleSceneStandIn
    {
        public static bool SceneIs(string name) => SceneManager.GetActiveScene().name == name;

        /// <summary>
        /// The main menu's profile: a fresh one, saved and loaded as the last used.
        /// </summary>
        public static void BootWithProfile(string profileName)
        {
            Boot();
            new PlayerProfileData(profileName).SaveToFile();
            SaveGamesHelper.LoadDefaultPlayerProfileData();
        }

        /// <summary>
        /// The init scene's start: the tables load and the main menu scene opens.
        /// </summary>
        public static void Boot()
        {
            EngineLoop.Reset();
            new GameObject().AddComponent<InitScene>();
            Assert.True(EngineLoop.RunUntil(() => SceneIs(SceneLoader.MainMenu), 600));
        }

        /// <summary>
        /// A component whose serialized fields are set before it wakes.
        /// </summary>
        public static T Add<T>(params (string Field, object Value)[] fields) where T : Component
        {
            var gameObject = new GameObject(typeof(T).Name);
            gameObject.SetActive(false);
            var component = gameObject.AddComponent<T>();
            foreach (var (field, value) in fields)
            {
                TestScene.Set(component, field, value);
            }
            gameObject.SetActive(true);
            return component;
        }

        /// <summary>
        /// Applying a result hides the characters' aggro markers; flipping a slab refreshes the
        /// slab panel's charges.
        /// </summary>
        public static void AddBattleViews(BattleData battle)
        {
            battle.Hero.View = Add<CharacterView>(("_aggroIndicator", new GameObject()));
            battle.CurrentEnemy.View = Add<CharacterView>(("_aggroIndicator", new GameObject()));
            Add<SacrumProfanumActionPanel>(("_listItems", new List<SacrumProfanumLI>()));
        }

        /// <summary>
        /// AbilityResultState after the last card, with a side down: it goes to EndBattleState.
        /// </summary>
        public static void DecideFight(AbilityResult lastResult, params (string Field, object Value)[] endStateFields)
        {
            var machine = Add<GameStateMachine>();
            var endState = Add<EndBattleState>(endStateFields.Append(("_interactionBlocker", (object)new GameObject())).ToArray());
            endState.transform.SetParent(machine.transform);
            machine.GotoState<AbilityResultState, AbilityResultState.Data>(new AbilityResultState.Data { abilityResult = lastResult });
            Assert.IsType<EndBattleState>(machine.CurrentGameState);
        }
    }
}
