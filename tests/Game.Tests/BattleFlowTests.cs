/*
 * Battle rules are exercised by calling the game's helpers directly (AIHelper, AbilityHelper,
 * BattleData, DoubleCardHelper) on a fight launched through the campaign, without running the
 * battle state machine. Each test first calls StartFight, usually through StartBossFight.
 * StartFight boots to the main menu with a fresh profile, launches an encounter, waits for the
 * battle scene, keeps its BattleData in _battle, attaches character views and rebuilds the enemy
 * queue. Most tests then call Deal to fill the hand before playing. BattleSceneStandIn provides
 * the boot sequence and the scene components the rules reach, setting their serialized fields by
 * name while the object is inactive. UI checks read private fields through TestScene and strip
 * rich-text tags with Plain before comparing.
 */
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
using Spine.Unity;
using TMPro;
using Steamworks;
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
    /// The rules a fight rests on, through the calls its states make (InitBattleState's enemy
    /// queue, PickCardState's draw, PlayerStateAbilitySelected's play, EnemyTurnState's answer);
    /// the real AbilityResultState hands a decided fight to EndBattleState. The whole fight through
    /// BattleStateMachine is in BattleStateMachineTests.
    /// </summary>
    public class BattleFlowTests
    {
        /// <summary>
        /// Assigned by StartFight from GameData.Current.BattleData once the battle scene is active;
        /// every test starts a fight first, so Deal and Play read it without checking for null.
        /// </summary>
        private BattleData _battle;

        [Fact]
        public void ACostlySlabFlipsTheSlabsWhoseChargesItsPlayPreviewed()
        {
            StartBossFight();
            // Cost 2 starting at slab 0 is what makes the preview below span two slabs;
            // SuccessChance 1 keeps the play from depending on a roll.
            var cleave = new Ability
            {
                Id = "Tests.Cleave", PossibleTarget = TargetType.Enemy, SuccessChance = 1f,
                AbilityManaType = AbilityManaType.Red, Cost = 2, SlabCharges = 2
            };
            AbilityDatabase.AddNewAbility(cleave);
            // Three identical sets all starting red, so RefreshEnemyQueue yields three red slabs
            // and no blue ones, which the mana assertion checks as (3, 0).
            _battle.CurrentEnemy.AIAbilityQueue = Enumerable.Range(0, 3)
                .Select(_ => new AIAbilitySet { RedAbility = cleave.Id, BlueAbility = "EnemyGuard", IsFirstAbilityRed = true })
                .ToArray();
            _battle.RefreshEnemyQueue();
            Assert.Equal((3, 0), (AIHelper.GetRedMana(), AIHelper.GetBlueMana()));
            // Slab 0 is expected to hold two red charges, as many as cleave's SlabCharges, and one
            // blue charge.
            Assert.Equal((2, 1), (_battle.SacrumProfanumData.GetAbilityCHarges(0, AbilityManaType.Red),
                _battle.SacrumProfanumData.GetAbilityCHarges(0, AbilityManaType.Blue)));

            // The order of a play is kept: preview the slabs the cost will flip, update their
            // charges, then swap. Trace: cost 2 from slab 0 with three red slabs gives indices 0
            // and 1.
            var previewed = AIHelper.PotentialSwapedEnemyAbility(cleave, 0);
            foreach (var index in previewed)
            {
                // Each previewed slab's red charges are updated before the swap. Afterwards all
                // three slabs are expected to read 2 red charges.
                _battle.SacrumProfanumData.UpdateAbilityCharges(index, AbilityManaType.Red);
            }
            // Slabs 0 and 1 turn blue, giving IsPickedRed false, false, true and mana (1 red, 2
            // blue).
            AIHelper.SwapEnemyManaAbility(cleave, 0);

            Assert.Equal(new[] { 0, 1 }, previewed);
            Assert.Equal(new[] { false, false, true }, _battle.AIQueue.Select(s => s.IsPickedRed));
            Assert.Equal(new[] { 2, 2, 2 }, Enumerable.Range(0, 3).Select(i => _battle.SacrumProfanumData.GetAbilityCHarges(i, AbilityManaType.Red)));
            // One red slab is left: a red card of cost 2 cannot be paid any more.
            Assert.Equal((1, 2), (AIHelper.GetRedMana(), AIHelper.GetBlueMana()));
            // With one red slab left and a cost of 2, the card cannot be paid.
            Assert.False(AbilityHelper.HasEnoughManaToBePlayed(cleave));
        }

        [Fact]
        public void ASlabCostingMoreThanTheSlabsOfItsColourFlipsThemAllAndTheTurnGoesOn()
        {
            StartBossFight();
            // Same cost of 2 as cleave, but the queue below gives only slab 0 a red pick.
            var sweep = new Ability { Id = "Tests.Sweep", PossibleTarget = TargetType.Enemy, AbilityManaType = AbilityManaType.Red, Cost = 2 };
            AbilityDatabase.AddNewAbility(sweep);
            _battle.CurrentEnemy.AIAbilityQueue = new[] { true, false, false }
                .Select(red => new AIAbilitySet { RedAbility = sweep.Id, BlueAbility = "EnemyGuard", IsFirstAbilityRed = red })
                .ToArray();
            _battle.RefreshEnemyQueue();

            // Only one red slab exists, so the preview stops at index 0 although the cost asks for
            // two.
            Assert.Equal(new[] { 0 }, AIHelper.PotentialSwapedEnemyAbility(sweep, 0));
            // The swap runs on a background thread joined with a 10-second limit, so a swap that
            // never returns fails the test instead of blocking it. IsBackground stops a stuck
            // thread from keeping the process alive.
            var flip = new System.Threading.Thread(() => AIHelper.SwapEnemyManaAbility(sweep, 0)) { IsBackground = true };
            flip.Start();
            Assert.True(flip.Join(TimeSpan.FromSeconds(10)));
            // The single red slab flipped: mana goes from (1, 2) to (0, 3).
            Assert.Equal((0, 3), (AIHelper.GetRedMana(), AIHelper.GetBlueMana()));
        }

        [Fact]
        public void ABrokenBodyPartGivesItsSlabNewAbilitiesOfTheSameColour()
        {
            StartBossFight();
            var smash = new Ability { Id = "Tests.Smash", PossibleTarget = TargetType.Enemy, AbilityManaType = AbilityManaType.Red };
            AbilityDatabase.AddNewAbility(smash);
            // A 5-HP part whose red ability is smash. It is not placed on the enemy here; only its
            // HP change is driven.
            var horn = new CoreGame.BodyParts.BodyPart { MaxHp = 5, CurrentHp = 5, SteelNumber = 1, RedAbilityId = smash.Id, BlueAbilityId = "EnemyGuard" };
            // Slab 0 is checked to be red first, so the same-colour ability expected after the
            // break is the red one, smash.
            Assert.True(_battle.AIQueue[0].IsPickedRed);

            // Removes all 5 HP, which leaves the part at 0.
            horn.ApplyHpChange(-5);

            Assert.Same(smash, _battle.AIQueue[0].PickedAbility);
        }

        [Fact]
        public void ACriticalStrikeCritsAndItsBlowIsShownInTheCloseUpBeforeTheFightEnds()
        {
            StartBossFight();
            // The log is created and owned before any ability runs. One engine step passes before
            // the deal, as in the logging test further down.
            var log = TestScene.Make<CombatLog>();
            TestScene.Own(log);
            EngineLoop.Step();
            Deal();
            var boss = _battle.CurrentEnemy;
            // HP 7 equals the 7 damage the log reports. The blow therefore leaves the boss at
            // exactly 0, which lets the close-up hand the fight on to EndBattleState.
            boss.CurrentHp = 7;

            // The rare reward card always crits: 150% of strength 5; the log tells the crit's share.
            var blow = AbilityHelper.PerformAbility("CriticalStrike", boss);
            Assert.True(blow.CharactersAbilityResult.Single().IsCrit);
            Assert.Equal(0, boss.CurrentHp);
            log.ShowAbilityLog(blow);
            // The crit line is logged before the damage line. Both are compared after Plain strips
            // the rich-text tags.
            Assert.Equal(new[] { "Critical hit: +3 damage.", "Hero deals 7 damage to Abaddon." },
                TestScene.Field<Transform>(log, "_container").GetComponentsInChildren<TextMeshProUGUI>().Select(t => Plain(t.text)));

            // AnimuCameraState moves both fighters into the close-up slots, then hands on.
            var monsterSlot = new GameObject("MonsterSlot").transform;
            // Only _singleTarget gets a slot for the hero. The duo and trio lists stay empty
            // because the blow has a single target.
            var heroSlot = new GameObject("HeroSlot").transform;
            var closeUp = BattleSceneStandIn.Add<AnimuCameraManager>(("_monsterSlot", monsterSlot), ("_singleTarget", heroSlot),
                ("_duoTarget", new Transform[0]), ("_trioTarget", new Transform[0]), ("_missAbilityObj", new GameObject()),
                ("_attackBgImage", new GameObject().AddComponent<Image>()), ("_animuCameraDuration", 0.5f), ("_transitionTime", 0.1f));
            // The states are parented under the machine's transform, the same wiring DecideFight
            // uses. EndBattleState is present because the close-up hands on once the boss is down.
            var machine = BattleSceneStandIn.Add<GameStateMachine>();
            BattleSceneStandIn.Add<AnimuCameraState>(("_animuCameraManager", closeUp)).transform.SetParent(machine.transform);
            var bossPopup = BattleSceneStandIn.Add<BossPopup>(("_mainContainer", new GameObject()), ("_goToMainMenuBtn", new GameObject().AddComponent<Button>()),
                ("_wishlistButton", new GameObject().AddComponent<Button>()), ("_elementsToHide", new GameObject[0]));
            // A boss fight ends with BossPopup, so EndBattleState receives one along with an
            // interaction blocker.
            BattleSceneStandIn.Add<EndBattleState>(("_bossPopup", bossPopup), ("_interactionBlocker", new GameObject())).transform.SetParent(machine.transform);
            machine.GotoState<AnimuCameraState, AnimuCameraState.Data>(new AnimuCameraState.Data { abilityResult = blow });

            // Both views must first reach the close-up slots, within 60 frames.
            Assert.True(EngineLoop.RunUntil(() => boss.View.transform.parent == monsterSlot && _battle.Hero.View.transform.parent == heroSlot, 60));
            Assert.True(EngineLoop.RunUntil(() => machine.CurrentGameState is EndBattleState, 120));
            // Once EndBattleState is reached, the boss view has left monsterSlot again.
            Assert.NotEqual(monsterSlot, boss.View.transform.parent);
        }

        [Fact]
        public void TheSummonCardCallsItsTemperedSoulToTheHero()
        {
            StartBossFight();
            Deal();

            // The Summon card is cast on the hero itself. Its effect is expected to add the soul
            // Wisp to ActiveDamned.
            AbilityHelper.PerformAbility("Summon", _battle.Hero);

            Assert.Equal(new[] { "Wisp" }, _battle.Hero.ActiveDamned);

            // The card's text and its tooltip: the summon, then the summoned soul.
            var summon = AbilityDatabase.GetAbilityById("Summon");
            // A half card built with no parent, set up below with the Summon ability and the hero
            // as owner.
            var card = TestScene.HalfCard(null);
            card.Setup(summon, _battle.Hero);
            Assert.Equal("Summon 1 Wisp", TestScene.Field<TextMeshProUGUI>(card, "_descrText").text.Trim());
            var item = TestScene.Make<SkillTooltipListItem>();
            item.gameObject.AddComponent<Image>();
            // The tooltip takes its effect texts from the game's description database and builds
            // one list item per entry from the item prefab.
            var tooltip = TestScene.Make<SkillTooltip>(null, ("_descriptionInfo", GameSettings.UiSettings.DescriptionDatabase), ("_skillTooltipListItemPref", item));
            tooltip.Show(summon, tooltip.transform, _battle.Hero, null, summon.PossibleTarget);
            // GetComponentsInChildren(true) also returns inactive items. Titles are stripped of
            // tags and descriptions trimmed before the two pairs are compared.
            Assert.Equal(new[] { ("Summon", "Hero summons Wisp for this battle."), ("Wisp", "Evoked: Hero heals 3 HP.") },
                tooltip.GetComponentsInChildren<SkillTooltipListItem>(true).Select(i => (Plain(TestScene.Field<TextMeshProUGUI>(i, "_titleText").text),
                    TestScene.Field<TextMeshProUGUI>(i, "_descriptionText").text.Trim())));
        }

        [Fact]
        public void ACardThatDrawsPutsTheDrawnCardInTheHandOnce()
        {
            StartBossFight();
            Deal();
            // Targets the caster, always succeeds, and its single effect draws one card.
            var draw = new Ability { Id = "Tests.Draw", PossibleTarget = TargetType.Caster, SuccessChance = 1f, AbilityManaType = AbilityManaType.Blue };
            draw.Effects.Add(new AddSkillsEffect { SkillsCount = 1 });
            AbilityDatabase.AddNewAbility(draw);
            // After the first deal exactly one card is left in the draw pile. That is the card the
            // draw effect should pull.
            var last = Assert.Single(_battle.HeroesDrawPile);

            AbilityHelper.PerformAbility(draw.Id, _battle.Hero);

            // A hand of 5 plus the drawn card gives 6.
            Assert.Equal(6, _battle.HeroesAbilityPool.Count);
            // Compares by reference, so the drawn card is in hand exactly once and not added
            // twice.
            Assert.Single(_battle.HeroesAbilityPool, card => card == last);
        }

        [Fact]
        public void AnEnemyQueueItemDissolvesAndIsHidden()
        {
            // Resets the engine loop without starting a fight, since the panel is tested on its
            // own.
            EngineLoop.Reset();
            // The dissolve material is built with a null shader; only the hide timing is checked.
            var panel = TestScene.Make<EnemyAbilitiesQueuePanel>(null, ("_dissolveMat", new Material((Shader)null)), ("_dissolveSpeed", 4f));
            // Unity does not start a coroutine on an inactive object, so the panel is activated
            // first.
            panel.gameObject.SetActive(true);
            var item = new GameObject("QueueItem", typeof(Image));

            panel.StartCoroutine(panel.HideAbilityLI(item));

            // The item must be deactivated within 60 frames.
            Assert.True(EngineLoop.RunUntil(() => !item.activeSelf, 60));
        }

        [Fact]
        public void TheDeckCyclesThroughTheDiscardPileAndAMulliganTakesOneCopy()
        {
            StartBossFight();
            Deal();
            // The whole deck is hand plus draw pile, with nothing discarded yet. It must have one
            // card per entry in the hero's DoubeCards, all owned by the hero.
            var deck = _battle.HeroesAbilityPool.Concat(_battle.HeroesDrawPile).ToList();
            Assert.Equal(_battle.Hero.DoubeCards.Count, deck.Count);
            Assert.All(deck, card => Assert.Same(_battle.Hero, card.Owner));

            // MulliganPanel: the chosen card goes to the discard pile, its twins stay in hand.
            _battle.RemovAbilityFromAbilityPool("StrikeGuard", _battle.Hero);
            // Removing one StrikeGuard copy gives hand 5 → 4 and discard 0 → 1.
            Assert.Equal((4, 1), (_battle.HeroesAbilityPool.Count, _battle.HeroesDiscardPile.Count));

            // DiscardCardsState: the hand is discarded; the next deal takes the last card of the
            // draw pile, then the discard pile is shuffled back in.
            _battle.ClearAbilityPool();
            // The 4 hand cards join the 1 already discarded: hand 0, draw 1, discard 5.
            Assert.Equal((0, 1, 5), (_battle.HeroesAbilityPool.Count, _battle.HeroesDrawPile.Count, _battle.HeroesDiscardPile.Count));
            // Worked: the deal takes the 1 draw card, then shuffles the 5 discards back in and
            // takes 4 of them. That gives hand 5, draw 1, discard 0.
            Deal();
            Assert.Equal((5, 1, 0), (_battle.HeroesAbilityPool.Count, _battle.HeroesDrawPile.Count, _battle.HeroesDiscardPile.Count));
            // The same set of cards as at the start, so the cycle neither loses nor duplicates a
            // card.
            Assert.Equal(deck.ToHashSet(), _battle.HeroesAbilityPool.Concat(_battle.HeroesDrawPile).ToHashSet());
        }

        [Fact]
        public void TheDealAndThePlayAreLoggedAndAPointerOnASlabShowsItsTooltip()
        {
            StartBossFight();
            var log = TestScene.Make<CombatLog>();
            TestScene.Own(log);
            EngineLoop.Step();
            // An active soul named Soul. The log later reports it raising the hand size to 6, and
            // Deal's RefreshHandSize picks that size up.
            _battle.Hero.ActiveDamned.Add("Soul");

            // The boss's slab as the battle scene holds it: a tooltip on each side.
            var slab = TestScene.Make<SacrumProfanumLI>(null, ("_redChargesPref", TestScene.Make<TCListItem>()), ("_blueChargesPref", TestScene.Make<TCListItem>()),
                ("_dissolveMat", new Material((Shader)null)), ("_baseMat", new Material((Shader)null)), ("_grayotMat", new Material((Shader)null)));
            // The list item prefab the slab's tooltips instantiate; it gets an Image component
            // before use.
            var item = TestScene.Make<SkillTooltipListItem>();
            item.gameObject.AddComponent<Image>();
            // Each side of the slab gets its own tooltip, a child of the slab, reading the effect
            // descriptions from the Resources asset.
            foreach (var side in new[] { "_redTooltip", "_blueTooltip" })
            {
                TestScene.Set(slab, side, TestScene.Make<SkillTooltip>(slab.transform,
                    ("_descriptionInfo", Resources.Load<EffectDescription>("Settings/EffectDescription")), ("_skillTooltipListItemPref", item)));
            }
            // A GlobalSkillTooltip is created and owned before the slab is activated and set up.
            TestScene.Own(TestScene.Make<GlobalSkillTooltip>());
            slab.gameObject.SetActive(true);
            // Shows slab 0's red and blue abilities as the enemy queue holds them.
            slab.Setup(_battle.AIQueue[0].RedAbility, _battle.AIQueue[0].BlueAbility, false, null);
            // One engine step runs between the setup and the pointer event.
            EngineLoop.Step();

            // The pointer enter fills the red tooltip. The checks below read its single item and
            // the slab's red effect text.
            slab.OnPointerEnter(null);

            var tip = Assert.Single(TestScene.Field<SkillTooltip>(slab, "_redTooltip").GetComponentsInChildren<SkillTooltipListItem>());
            Assert.Equal(("5 Damage", "Deal", "Deal 5 damage to enemy."), (Plain(TestScene.Field<TextMeshProUGUI>(slab, "_redEffectsText").text).Trim(),
                TestScene.Field<TextMeshProUGUI>(tip, "_titleText").text, TestScene.Field<TextMeshProUGUI>(tip, "_descriptionText").text.Split('\n')[0]));

            // The deal happens after the soul was added, so the refreshed hand size of 6 applies.
            Deal();
            // Plays hand card 0 on slab 0 at the boss, and the result goes straight to the log.
            log.ShowAbilityLog(Play(0, _battle.CurrentEnemy));

            Assert.Equal(6, _battle.HeroesAbilityPool.Count);
            // The soul's line is logged before the damage line.
            Assert.Equal(new[] { "Soul raises the hand size to 6.", "Hero deals 5 damage to Abaddon." },
                TestScene.Field<Transform>(log, "_container").GetComponentsInChildren<TextMeshProUGUI>().Select(t => Plain(t.text)));
        }

        /// <summary>
        /// Removes everything from a '&lt;' to the next '&gt;', i.e. TextMeshPro tags. For example,
        /// "&lt;b&gt;Wisp&lt;/b&gt;" becomes "Wisp"; a '&lt;' with no closing '&gt;' is kept.
        /// </summary>
        private static string Plain(string richText) => System.Text.RegularExpressions.Regex.Replace(richText, "<[^>]*>", "");

        [Fact]
        public void WhenBothFallTheFightIsWonItsRewardsAndCardsAreTakenAndTheKillPopupLeadsOn()
        {
            // Achievements are cleared first, so the unlock checks below reflect this fight only.
            AchievementsHelper.ClearAllAchievements();
            // The console's fight: a regular node at the Imp's level.
            StartFight(() => CampaignHelper.LaunchEnemyEncounter(CharacterDatabase.GetNewEnemyData("Imp")));
            var hero = _battle.Hero;
            // A card carrying TemporaryCardEffect is added to the deck. After the fight the deck
            // is expected to hold only the six StrikeGuard copies, i.e. without it.
            var ghost = new Ability { Id = "Tests.Ghost", AbilityManaType = AbilityManaType.Red };
            ghost.Effects.Add(new TemporaryCardEffect());
            AbilityDatabase.AddNewAbility(ghost);
            var ghostCard = DoubleCardHelper.AddNewDoubleCard(ghost.Id, "Guard");
            hero.DoubeCards.Add(ghostCard.Id);
            // A Rage status and 7 armour that the end of the fight is expected to clear and to
            // reset to ArmorCap.
            hero.AddStatusEffect(StatusEffectType.Rage, 3, 1);
            hero.CurrentArmor = 7;
            var campaign = GameData.Current.CampaignData;
            // Kept so the later check can expect exactly the Imp's 10 obols added.
            int obols = campaign.Obols;
            // The popups are built before the fight is decided, because DecideFight hands the
            // first two to EndBattleState.
            var (rewards, cards, killPopup) = BattleSceneStandIn.EndOfFightPopups();

            // Both sides at 0 HP. The assertions below expect this to count as a win: a kill
            // recorded and the reward popups shown.
            hero.CurrentHp = 0;
            _battle.CurrentEnemy.CurrentHp = 0;
            // An empty AbilityResult is enough as the last card's result. The popups are set into
            // EndBattleState's _rewardsPopup and _gameOverPopup fields.
            BattleSceneStandIn.DecideFight(new AbilityResult(), ("_rewardsPopup", rewards), ("_gameOverPopup", cards));

            Assert.Equal(1, PlayerProfileHelper.GetEnemyKillsCount("Imp"));
            Assert.True(IsUnlocked(AchievementType.ACH_ENEMY_ANY));
            Assert.Empty(hero.StatusEffects);
            Assert.Equal(hero.ArmorCap, hero.CurrentArmor);
            Assert.Equal(Enumerable.Repeat("StrikeGuard", 6), hero.DoubeCards);

            // The Imp's rewards (10 obols, a soulshard, a skull) and a card, each collected.
            var shown = TestScene.Field<GameObject>(rewards, "_mainContainer");
            // GetComponentsInChildren skips inactive objects. So of the eight indicators built,
            // the four expected amounts are those the popup leaves shown.
            var indicators = rewards.GetComponentsInChildren<RewardResourceAmountIndicatorBehaviour>();
            Assert.True(shown.activeSelf);
            Assert.Equal(new[] { "10", "1", "1", "1" }, indicators.Select(i => TestScene.Field<TMPro.TextMeshProUGUI>(i, "_amountText").text));
            // Clicking each indicator collects it. Once all four are collected, the main container
            // is expected to hide.
            foreach (var indicator in indicators)
            {
                indicator.OnPointerClick(null);
            }
            Assert.False(shown.activeSelf);

            // Up to three different picks of each colour from the hero's reward cards: the rare
            // CriticalStrike, Guard; no card is offered twice.
            var offered = cards.GetComponentsInChildren<HalfCardLi>();
            // Only two cards are offered, in this order: the rare CriticalStrike (red), then Guard
            // (blue).
            Assert.Equal(new[] { "CriticalStrike", "Guard" }, offered.Select(c => c.Ability.Id));
            offered[0].UiEventsPropagator.OnPointerClick(new PointerEventData(EventSystem.current));
            offered[1].UiEventsPropagator.OnPointerClick(new PointerEventData(EventSystem.current));
            // Picking both halves and confirming joins them into one double card, added at the end
            // of the hero's deck.
            TestScene.Field<ButtonInteractableHandler>(cards, "_confirmButton").Button.onClick.Invoke();
            Assert.True(IsUnlocked(AchievementType.ACH_CARD_OBTAIN_RARE_ANY));
            var made = DoubleCardDatabase.GetDoubleCard(hero.DoubeCards.Last());
            Assert.Equal(("CriticalStrike", "Guard"), (made.RedAbilityId, made.BlueAbilityId));
            var done = TestScene.Field<Button>(cards, "_confirmButtonAnimationPanel");
            // The confirm animation panel appears within 120 frames; its click closes the card
            // reward.
            Assert.True(EngineLoop.RunUntil(() => done.gameObject.activeSelf, 120));
            done.onClick.Invoke();

            // The first Imp kill shows its popup; going on banks the rewards and opens the map.
            Assert.True(killPopup.gameObject.activeSelf);
            Assert.Equal("Imp defeated", TestScene.Field<TMPro.TextMeshProUGUI>(killPopup, "_headerText").text);
            // Continuing marks the battle finished, banks the obols and skull, and loads the
            // generated map.
            TestScene.Field<Button>(killPopup, "_continueCampaignButton").onClick.Invoke();
            Assert.True(_battle.BattleFinished);
            Assert.Equal((obols + 10, 1), (campaign.Obols, campaign.MetaResourcesCollected.Skulls));
            Assert.True(EngineLoop.RunUntil(() => BattleSceneStandIn.SceneIs(SceneLoader.GeneratedMap), 600));
        }

        /// <summary>
        /// Reads the unlock flag through Steamworks' user stats by the enum's name. The call's own
        /// return value is not checked, only the out flag.
        /// </summary>
        private static bool IsUnlocked(AchievementType type)
        {
            SteamUserStats.GetAchievement(type.ToString(), out bool achieved);
            return achieved;
        }

        /// <summary>
        /// A first-floor boss node with no sin type; the fight's boss is Abaddon, as the close-up
        /// log names it.
        /// </summary>
        private void StartBossFight() => StartFight(() => CampaignHelper.LaunchEncounter(new CampaignMapNodeData
        {
            NodeType = CampaignMapNodeType.BossFight, NodeSinType = SinType.Unspecified, FloorNumber = 1
        }));

        /// <summary>
        /// A new run's fight in the battle scene, with InitBattleState's enemy queue and slabs.
        /// </summary>
        private void StartFight(Action launch)
        {
            // Order matters: boot with a fresh profile, reset the campaign, launch the encounter,
            // then wait up to 600 frames for the battle scene before reading BattleData.
            BattleSceneStandIn.BootWithProfile("Fighter");
            CampaignHelper.ResetCampaingData();
            launch();
            Assert.True(EngineLoop.RunUntil(() => BattleSceneStandIn.SceneIs(SceneLoader.BattleScene), 600));
            _battle = GameData.Current.BattleData;
            // Views are attached before the queue refresh, so the slab panel exists when the slabs
            // are built.
            BattleSceneStandIn.AddBattleViews(_battle);
            // Rebuilds the enemy queue as InitBattleState does. Tests that change AIAbilityQueue
            // call it again afterwards.
            _battle.RefreshEnemyQueue();
        }

        /// <summary>
        /// PickCardState fills the hand up to the hand size; PlayerStateIdle counts the turn.
        /// </summary>
        private void Deal()
        {
            // Done first, so a soul added before the deal raises AbilityPoolSize for this fill.
            _battle.RefreshHandSize();
            // The piles are created on the first deal only. Later deals keep the draw and discard
            // piles as they stand.
            if (_battle.HeroesDrawPile == null)
            {
                _battle.InitPiles();
                AbilityHelper.CreateDrawPile();
            }
            // Draws one card at a time until the hand reaches AbilityPoolSize. A hand already that
            // large draws nothing.
            while (_battle.HeroesAbilityPool.Count < _battle.AbilityPoolSize)
            {
                AbilityHelper.AddNewAbilityToAbilityPool();
            }
            // Counts the turn, as PlayerStateIdle would.
            _battle.Turn++;
        }

        /// <summary>
        /// PlayerStateIdle → PlayerStateAbilitySelected: the hero picks a hand card and plays the
        /// half of the slab's colour at the target.
        /// </summary>
        private AbilityResult Play(int handIndex, Character target)
        {
            // The hand card at handIndex becomes the selected card. The slab is always slab 0,
            // using whatever ability that slab currently has picked.
            AbilityHelper.SetAbilitySelected(_battle.HeroesAbilityPool[handIndex].Id, _battle.Hero);
            _battle.SelectedSlab = new Slab { Index = 0, SelectedAbility = _battle.AIQueue[0].PickedAbility.Id };
            // The selected card must be usable on that slab before the target is set.
            Assert.True(DoubleCardHelper.CanUseDoubleCard());
            _battle.AbilityTarget = target;
            // With card, slab and target set, the argument-free PerformAbility plays the
            // selection.
            return AbilityHelper.PerformAbility();
        }

        /// <summary>
        /// EnemyTurnState: the slab's ability at the AI's target, then the slab's mana flips.
        /// </summary>
        private void EnemyTurn(int slab)
        {
            // The faction is Enemy only for the cast, then set back to Player so a later play runs
            // as the hero's.
            _battle.CurrentFaction = Faction.Enemy;
            var ability = _battle.AIQueue[slab].PickedAbility;
            // Casts at the target of the AI's current action, then flips the mana of the slab that
            // was used.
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
        /// <summary>
        /// Compares the active scene's name to one of SceneLoader's scene names.
        /// </summary>
        public static bool SceneIs(string name) => SceneManager.GetActiveScene().name == name;

        /// <summary>
        /// The main menu's profile: a fresh one, saved and loaded as the last used.
        /// </summary>
        public static void BootWithProfile(string profileName)
        {
            // The profile is created only after Boot has reached the main menu, then saved and
            // loaded through SaveGamesHelper.
            Boot();
            new PlayerProfileData(profileName).SaveToFile();
            SaveGamesHelper.LoadDefaultPlayerProfileData();
        }

        /// <summary>
        /// The init scene's start: the tables load and the main menu scene opens.
        /// </summary>
        public static void Boot()
        {
            // Clears the engine loop, so every test boots from an empty world.
            EngineLoop.Reset();
            // Adding InitScene starts the game's init sequence. The main menu is awaited for up to
            // 600 frames.
            new GameObject().AddComponent<InitScene>();
            Assert.True(EngineLoop.RunUntil(() => SceneIs(SceneLoader.MainMenu), 600));
        }

        /// <summary>
        /// A component whose serialized fields are set before it wakes.
        /// </summary>
        public static T Add<T>(params (string Field, object Value)[] fields) where T : Component
        {
            // The object is named after the component type.
            var gameObject = new GameObject(typeof(T).Name);
            // Unity defers Awake on an inactive object. Deactivating before AddComponent lets the
            // serialized fields be set before the component wakes on activation.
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
        /// The fighters' views in their places, each with its skeleton (blank art) and effects
        /// container: applying a result hides their aggro markers; flipping a slab refreshes the
        /// slab panel's charges.
        /// </summary>
        public static void AddBattleViews(BattleData battle)
        {
            // The hero and the current enemy each get a view.
            foreach (var character in new Character[] { battle.Hero, battle.CurrentEnemy })
            {
                // Each view gets an aggro indicator, an effects container and a skeleton built
                // from an empty SkeletonDataAsset.
                character.View = Add<CharacterView>(("_aggroIndicator", new GameObject()), ("_fxContainer", new GameObject()),
                    ("_animation", SkeletonAnimation.NewSkeletonAnimationGameObject(ScriptableObject.CreateInstance<SkeletonDataAsset>())));
                // Each view is parented under a new object named after the character's Id;
                // worldPositionStays false keeps its local placement.
                character.View.transform.SetParent(new GameObject(character.Id).transform, false);
            }
            // The slab panel starts with an empty item list.
            Add<SacrumProfanumActionPanel>(("_listItems", new List<SacrumProfanumLI>()));
        }

        /// <summary>
        /// The popups at the end of a won fight: the rewards, the reward cards and, in the popup
        /// manager, the enemy kill popup.
        /// </summary>
        public static (RewardsPopup, GameOverPopup, EnemyKillPopup) EndOfFightPopups()
        {
            // A 0.5-second clip shared by the rewards particle animator and the card reward
            // animator.
            var clip = new RuntimeAnimatorController { animationClips = new[] { new AnimationClip { length = 0.5f } } };
            var rewards = TestScene.Make<RewardsPopup>();
            // Each resource name becomes a field name; for example, "obols" sets _obolsAmountText.
            // Each indicator gets a Button for the clicks that collect it.
            foreach (string resource in new[] { "obols", "soulshards", "skulls", "filth", "desires", "idols", "relics", "cards" })
            {
                var indicator = TestScene.Make<RewardResourceAmountIndicatorBehaviour>(rewards.transform);
                indicator.gameObject.AddComponent<Button>();
                TestScene.Set(rewards, "_" + resource + "AmountText", indicator);
            }
            TestScene.Field<Animator>(rewards, "_particle").runtimeAnimatorController = clip;
            rewards.gameObject.SetActive(true);

            // The confirm button is a child of the card popup and active before the popup itself
            // is activated.
            var confirm = TestScene.Make<ButtonInteractableHandler>();
            // Three HalfCardLi prefabs fill the special and red/blue reward card slots. The
            // continue buttons, lose containers and summary texts are left empty.
            var cards = TestScene.Make<GameOverPopup>(null, ("_specialCardPref", HalfCard()), ("_redRewardHalfCard", HalfCard()),
                ("_blueRewardHalfCard", HalfCard()), ("_confirmButton", confirm), ("_continueButtons", new Button[0]),
                ("_loseContainers", new GameObject[0]), ("_runSummaryTexts", new TMPro.TextMeshProUGUI[0]));
            TestScene.Field<Animator>(cards, "_rewardAnimator").runtimeAnimatorController = clip;
            confirm.transform.SetParent(cards.transform, false);
            confirm.gameObject.SetActive(true);
            cards.gameObject.SetActive(true);

            // An EventSystem must exist so PointerEventData(EventSystem.current) has a current
            // system.
            new GameObject("EventSystem").AddComponent<EventSystem>();
            var manager = TestScene.Make<PopupManager>();
            // The kill popup is created inside the popup manager's container.
            var killPopup = TestScene.Make<EnemyKillPopup>(TestScene.Field<Transform>(manager, "_popupsContainer"));
            TestScene.Own(manager);
            return (rewards, cards, killPopup);
        }

        private static HalfCardLi HalfCard() => TestScene.HalfCard(null);

        /// <summary>
        /// AbilityResultState after the last card, with a side down: it goes to EndBattleState.
        /// </summary>
        public static void DecideFight(AbilityResult lastResult, params (string Field, object Value)[] endStateFields)
        {
            // A fresh machine whose only child state is EndBattleState, with an interaction
            // blocker added to the caller's fields.
            var machine = Add<GameStateMachine>();
            var endState = Add<EndBattleState>(endStateFields.Append(("_interactionBlocker", (object)new GameObject())).ToArray());
            endState.transform.SetParent(machine.transform);
            // The transition is expected to complete within this call; no engine steps run before
            // the assertion.
            machine.GotoState<AbilityResultState, AbilityResultState.Data>(new AbilityResultState.Data { abilityResult = lastResult });
            Assert.IsType<EndBattleState>(machine.CurrentGameState);
        }
    }
}
