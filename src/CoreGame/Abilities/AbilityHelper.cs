/*
 * Runs battle abilities: builds an AbilityResult for a chosen ability and target, applies it to
 * characters, card piles and the skills panel, and answers questions about abilities and cards.
 * PerformAbility calls CreateAbilityResult, which rolls the hit and lets EffectHelper fill the
 * result. The result then goes to ApplyAbilityResult unless a Profanity or Desecrate status on the
 * caster blocks it. Two static dictionaries are shared by all calls: a per-ability use counter and
 * a per-ability charge table. CreateDrawPile resets both at the start of a battle. Card draws move
 * AbilityData entries from BattleData's draw pile into the hero's ability pool.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.CoreGame.Data.Ability.Effects;
using CoreGame.Characters;
using CoreGame.Data;
using CoreGame.Data.Ability;
using CoreGame.Data.Ability.Effects;
using CoreGame.Data.Characters;
using CoreGame.Data.Enumerations;
using CoreGame.Data.Game.Tactic;
using Extensions;
using UnityEngine;
using Visuals.Characters;

namespace CoreGame.Abilities
{
    public static class AbilityHelper
    {
        /// <summary>
        /// Read through GameData.Current on every access, so the property follows whichever
        /// campaign and battle are current at the time.
        /// </summary>
        public static Hero Hero => GameData.Current.CampaignData.Hero;
        public static BattleData BattleData => GameData.Current.BattleData;
        /// <summary>
        /// Raised at the end of ApplyAbilityResult, only when the result's caster is a Hero, with
        /// the ability id.
        /// </summary>
        public static System.Action<Hero, string> AbilityUsed;
        public static System.Action<Hero> UpdateAblitiesForHero;
        
        /// <summary>
        /// Maps an ability id to its remaining charges. An id with no entry counts as unlimited in
        /// HasEnoughChargesToBePlayed, and RefreshAbilitiesCharges only decrements entries that
        /// already exist.
        /// </summary>
        private static Dictionary<string, int> _abilitiesChargeMap = new Dictionary<string, int>();
        /// <summary>
        /// Counts how many times each ability id has been applied with a hit. ApplyAbilityResult
        /// increments it, GetAmountToAbilityUsed reads it, and CreateDrawPile, ResetAbilitiesBuffs
        /// and ClearAbilityUsedMap empty it.
        /// </summary>
        private static Dictionary<string, int> _usedAbilitiesMap = new Dictionary<string, int>();

        /// <summary>
        /// Evaluated lazily on each enumeration. Unlike GetAbilitiesByIds, it keeps whatever the
        /// database returns for each equipped id and does not filter anything out.
        /// </summary>
        public static IEnumerable<Ability> AllEquippedAbilities => GetAllEquippedAbilitiesIds().Select(GetAbilityById);
        
        
        public static void ApplyAbilityResult(AbilityResult result)
        {
            // A null result or a miss changes nothing, and is not counted in the use map either.
            if (result == null) return;
            if (!result.IsHit) return;

            var ability = AbilityDatabase.GetAbilityById(result.AblityId);
            SingletonMonoBehaviour<CharacterViewManager>.Instance.HideAllAggroIndicators();
            foreach (var data in result.CharactersAbilityResult)
            {
                var character = data.Target.Character;
                foreach (var status in data.StatusEffectsToRemove)
                {
                    character.RemoveStatusEffect(status);
                }
                foreach (var status in data.StatusEffects)
                {
                    // Zero-valued entries are skipped. A negative entry is still passed to
                    // AddStatusEffect, so it can lower an existing effect. Whatever value the
                    // character reports afterwards is removed if it is zero or below, so no status
                    // is left at zero.
                    if (status.Value!=0)
                    {
                        character.AddStatusEffect(status.Type, (int)status.Value, BattleData.Turn);
                        var value = character.GetStatusEffect(status.Type);
                        if (value.Value <= 0)
                        {
                            character.RemoveStatusEffect(value.Type);
                        }
                    }

                }
                // Damage is applied first and healing second, as two separate HP changes. Armor
                // then loses what the hit consumed and gains any added armor.
                data.Target.ApplyHpChange(-data.DamageTaken);
                data.Target.ApplyHpChange(data.AddedHpPoints);
                data.Target.Character.ApplyArmorChange(-data.UsedArmor());
                data.Target.Character.ApplyArmorChange(data.AddedArmorPoints);
                data.Target.Character.TemperedDamnedsBoost += data.TemperedDamnedLimitBoost;

                // Only BattleData.Hero is checked for Taunt. While the hero taunts, an AI action
                // aimed at enemies is redirected to the hero. Otherwise, on the player's turn, an
                // attack that targets enemies makes the AI pick a new random target if its current
                // one is this result's caster. Both branches read
                // BattleData.CurrentAiAction.PickedAbility for every target of a hit, so that
                // action must be set by then.
                var taunt = GetCharacterWithTaunt();
                if (taunt!=null)
                {
                    if (taunt is Hero && BattleData.CurrentAiAction.PickedAbility.PossibleTarget == TargetType.Enemy)
                    {
                        BattleData.CurrentAiAction.PickedTarget = taunt;
                    }
                }
                else
                {
                    if (BattleData.CurrentAiAction.PickedAbility.PossibleTarget == TargetType.Enemy)
                    {
                        if(ability.AbilityType==AbilityType.Attack)
                            if(BattleData.CurrentFaction==Faction.Player)
                                if(ability.PossibleTarget== TargetType.Enemy)
                                    if(BattleData.CurrentAiAction.PickedTarget == result.Caster)
                                        AIHelper.RandomizeTargetForAction(BattleData.CurrentAiAction);
                    }    
                }
               
                // Damned changes apply only when the target is a Hero. They always edit
                // BattleData.Hero.ActiveDamned.
                if(data.Damneds!=null && data.Target is Hero)
                foreach (var damned in data.Damneds)
                {
                    BattleData.Hero.ActiveDamned.Add(damned);
                }   
                
                if(data.DamnedsToRemove!=null && data.Target is Hero)
                    foreach (var damned in data.DamnedsToRemove)
                    {
                        BattleData.Hero.ActiveDamned.Remove(damned);
                    }  


                // On turn 0 the drawn lists go straight into the piles, and the return leaves the
                // whole method. Any later targets, the clearing of potential targets, the use
                // counter, the AbilityUsed event and the restore step are therefore not run on
                // that turn.
                if (BattleData.Turn == 0)
                {
                    BattleData.HeroesDrawPile.AddRange(data.DrawnSkills);
                    BattleData.HeroesDiscardPile.AddRange(data.DrawnSkillsToDiscard);
                    BattleData.HeroesAbilityPool.AddRange(data.DrawnSkillsToHand);
                    return;
                }

                var cardsDrawnToPool = new List<AbilityData>();
                var cardsDrawnToHand = new List<AbilityData>();

                // Each extra draw goes through AddNewAbilityToAbilityPool with the current ability
                // id as the exception. That draw is already in HeroesAbilityPool and out of the
                // draw pile, so here it is only tagged as a hand card with the current card
                // origin.
                for (int i = 0; i < data.AdditionalSkillsCount; i++)
                {
                    var ablityData = AddNewAbilityToAbilityPool(result.AblityId);

                    if (ablityData != null)
                    {
                        ablityData.CardEndPosition = PileType.Hand;
                        ablityData.CardOrigin = GetAbilityCaster();
                        cardsDrawnToHand.Add(ablityData);
                    }
                }

                // Every discarded card goes onto the discard pile. Only the first pool entry with
                // the same Id is removed, so duplicates of that id stay in the pool.
                foreach (var cards in data.DiscardedCards)
                {
                    BattleData.HeroesDiscardPile.Add(cards);

                    var value = BattleData.HeroesAbilityPool.Where(x => x.Id == cards.Id).FirstOrDefault();
                    if (value != null)
                    {
                        BattleData.HeroesAbilityPool.Remove(value);
                    }
                }


                // cardsDrawnToPool is never filled here. The extra draws are already in the hand
                // pool, so they join the result's hand list only after it is copied into the pool.
                data.DrawnSkills.AddRange(cardsDrawnToPool);

                BattleData.HeroesDrawPile.AddRange(data.DrawnSkills);
                BattleData.HeroesDiscardPile.AddRange(data.DrawnSkillsToDiscard);
                BattleData.HeroesAbilityPool.AddRange(data.DrawnSkillsToHand);
                data.DrawnSkillsToHand.AddRange(cardsDrawnToHand);

                // The UI is updated only after the data piles change: discarded cards leave the
                // panel, and each non-empty drawn list is added as list items.
                if (data.DiscardedCards.Count > 0)
                {
                    SingletonMonoBehaviour<PlayerSkillsPanel>.Instance.RemoveAbilities(data.DiscardedCards);
                }

                if (cardsDrawnToPool.Count > 0)
                {
                    SingletonMonoBehaviour<PlayerSkillsPanel>.Instance.AddAbilitiesListItems(cardsDrawnToPool);
                }

                if (data.DrawnSkillsToHand.Count > 0)
                {
                    SingletonMonoBehaviour<PlayerSkillsPanel>.Instance.AddAbilitiesListItems(data.DrawnSkillsToHand);
                }

                if (data.DrawnSkillsToDiscard.Count > 0)
                {
                    SingletonMonoBehaviour<PlayerSkillsPanel>.Instance.AddAbilitiesListItems(data.DrawnSkillsToDiscard);
                }

                if (data.DrawnSkills.Count > 0)
                {
                    SingletonMonoBehaviour<PlayerSkillsPanel>.Instance.AddAbilitiesListItems(data.DrawnSkills);
                }
            }

            // Runs once after every target has been processed, so targeting highlights from the
            // selection step disappear after a hit.
            BattleData.PotentialAbilityTargets.Clear();

            // For example, the third hit with the same ability id leaves the counter at 3, which
            // GetAmountToAbilityUsed then returns.
            if (!string.IsNullOrEmpty(result.AblityId))
            {
                if (_usedAbilitiesMap.ContainsKey(result.AblityId))
                {
                    _usedAbilitiesMap[result.AblityId]++;
                }
                else
                {
                    _usedAbilitiesMap.Add(result.AblityId, 1);
                }
            }

            if (result.Caster is Hero) AbilityUsed?.Invoke(result.Caster as Hero, result.AblityId);
            // A restoring ability rebuilds the enemy queue and clears the use counters that
            // ResetAbilitiesBuffs manages.
            if (result.IsRestoreAbility)
            {
                BattleData.RefreshEnemyQueue();
                ResetAbilitiesBuffs();
            }
        }

        /// <summary>
        /// Returns 0 for an id that has never hit since the last reset.
        /// </summary>
        public static int GetAmountToAbilityUsed(string abilityId)
        {
            if (_usedAbilitiesMap.ContainsKey(abilityId))
            {
                return _usedAbilitiesMap[abilityId];
            }

            return 0;
        }
        
        /// <summary>
        /// Clears only the use counter, exactly like ClearAbilityUsedMap; the charge table is left
        /// as it is.
        /// </summary>
        public static void ResetAbilitiesBuffs()
        {
            _usedAbilitiesMap.Clear();
        }

        public static void ClearAbilityUsedMap()
        {
            _usedAbilitiesMap.Clear();
        }

        /// <summary>
        /// Reads AbilityOwner and SelectedDoubleCard as SetAbilitySelected stored them. A redraw
        /// ability is always cast by the current enemy; otherwise the current faction picks the
        /// enemy or the hero. selectedTarget and its Character must not be null.
        /// </summary>
        public static AbilityResult CreateAbilityResult(string abilityID, IAbilityTarget selectedTarget,bool isRedrawAbility)
        {
            var result = new AbilityResult();
            result.AbilityOwner = BattleData.AbilityOwner;
            result.DoubleCardId = BattleData.SelectedDoubleCard;
            result.AblityId = abilityID;
            if (isRedrawAbility)
            {
                result.Caster = BattleData.CurrentEnemy;
            }
            else
            {
                result.Caster = BattleData.CurrentFaction == Faction.Enemy ? BattleData.CurrentEnemy : BattleData.Hero;
            }

            result.Target = selectedTarget.Character;

            var ability = AbilityDatabase.GetAbilityById(abilityID);

            // An id unknown to the database always hits and returns with no effects applied.
            if (ability == null)
            {
                result.IsHit = true;
            }
            else
            {
                
                if (CanUseAbility(GetHitChance(BattleData, result.Caster, selectedTarget.Character, ability.SuccessChance)))
                {
                    result.IsHit = true;
                }
                else
                {
                    result.IsHit = false;
                }
                
            }

            // Pinpoint on the target forces a hit whatever the roll gave.
            if (result.Target.GetStatusEffect(StatusEffectType.Pinpoint) != null)
            {
                result.IsHit = true;
            }

            if (ability == null) return result;
            
            // Effects run even when IsHit is false, so the result is filled either way;
            // ApplyAbilityResult later ignores it on a miss.
            foreach (var effect in ability.Effects)
            {
                if (effect != null)
                {
                    EffectHelper.ApplyEffect(effect, selectedTarget, result);
                }
            }
            
            return result;
        }

        /// <summary>
        /// Only the kind of the target argument is used: a Hero target is replaced by
        /// BattleData.Hero, and anything else by BattleData.CurrentEnemy. When caster and target
        /// are on the same side, dodge is ignored. Otherwise dodge is subtracted and the result is
        /// clamped to no less than -1. For example, accuracy 0.9, dodge 0.2 and multiplier 1 give
        /// 0.7, while accuracy 0.3 and dodge 0.5 give -0.2, which CanUseAbility always treats as a
        /// miss.
        /// </summary>
        public static float GetHitChance(BattleData data, Character caster, Character target,
            float successChanceMultiplier)
        {
            if (target is Hero)
            {
                target = BattleData.Hero;
            }
            else
            {
                target = BattleData.CurrentEnemy;
            }

            var accuracy = CharacterStatHelper.GetStatValue(caster, StatType.Accuracy, true);
            var dodge = CharacterStatHelper.GetStatValue(target, StatType.Dodge, true);

            if ((caster is Hero && target is Hero) || (caster is Enemy && target is Enemy))
            {
                return accuracy * successChanceMultiplier;
            }

            return Mathf.Clamp((accuracy - dodge) * successChanceMultiplier, -1, float.MaxValue);
        }

        /// <summary>
        /// A negative chance always fails and exactly 0 always succeeds. Values up to 1 are treated
        /// as fractions and scaled to percent; larger values are used as percent directly.
        /// Random.Range(0, 100) yields 0 to 99, so 0.7 becomes 70 and 71 of the 100 outcomes pass,
        /// and any value of 99 or more always passes.
        /// </summary>
        internal static bool CanUseAbility(float hitChance)
        {
            if (hitChance < 0)
            {
                return false;
            }
            if (hitChance == 0)
            {
                return true;
            }

            if (hitChance <= 1)
            {
                hitChance *= 100;
            }

            if (Random.Range(0, 100) <= hitChance)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Stores the chosen double card and its owner. The owner becomes both the active fighter
        /// and the ability owner that CreateAbilityResult and GetPossibleTargets read later.
        /// </summary>
        public static void SetAbilitySelected(string doubleCardId, Character AbilityOwner)
        {
            GameData.Current.BattleData.SelectedDoubleCard = doubleCardId;
            GameData.Current.BattleData.ActiveFighter = AbilityOwner;
            GameData.Current.BattleData.AbilityOwner = AbilityOwner;

        }

        public static List<IAbilityTarget> GetPossibleTargets(string abilityId)
        {
            // Returns null for an empty or unknown id, while the TargetType overload returns an
            // empty list when there is nothing to target.
            if (string.IsNullOrEmpty(abilityId)) return null;
            var ability = AbilityDatabase.GetAbilityById(abilityId);

            if (ability != null)
            {
                return GetPossibleTargets(ability.PossibleTarget);
            }

            return null;
        }

        /// <summary>
        /// Caster resolves to the ability owner. All three caster-group types resolve to the single
        /// hero. Enemy asks the current enemy for its targets. Enemy_group and any type not listed
        /// give an empty list.
        /// </summary>
        public static List<IAbilityTarget> GetPossibleTargets(TargetType type)
        {
            var targets = new List<IAbilityTarget>();

            var data = GameData.Current.BattleData;

            switch (type)
            {
                case TargetType.Caster:
                {
                    targets.Add(data.AbilityOwner);
                    break;
                }

                case TargetType.Caster_group:
                {
                    targets.Add(data.Hero);
                    break;
                }

                case TargetType.Caster_group_other:
                {
                    targets.Add(data.Hero);
                    break;
                }

                case TargetType.Enemy:
                {
                    targets.AddRange(data.CurrentEnemy.GetAbilityTargets());
                    break;
                }

                case TargetType.Caster_group_dead:
                {
                    targets.Add(data.Hero);
                    break;
                }

                case TargetType.Enemy_group:
                    break;
            }

            return targets;
        }

        public static Ability GetAbilityById(string abilityId)
        {
            return AbilityDatabase.GetAbilityById(abilityId);
        }

        /// <summary>
        /// A lazy iterator that skips ids the database does not resolve, so the output can be
        /// shorter than the input.
        /// </summary>
        public static IEnumerable<Ability> GetAbilitiesByIds(IEnumerable<string> abilitiesIds)
        {
            foreach (var abilityId in abilitiesIds)
            {
                var ability = GetAbilityById(abilityId);
                if (ability != null)
                {
                    yield return ability;
                }
            }
        }

        /// <summary>
        /// The result is built and its effects computed first. If the caster has Profanity and the
        /// ability is Red, or Desecrate and it is Blue, the result is marked CasterStunned and
        /// never applied. The ability id must exist in the database, because its mana type is read
        /// without a null check.
        /// </summary>
        public static AbilityResult PerformAbility(string abilityID, IAbilityTarget selectedTarget)
        {
            var result = CreateAbilityResult(abilityID, selectedTarget, false);
            var desacrate = result.Caster.GetStatusEffect(StatusEffectType.Desecrate);
            var profanity = result.Caster.GetStatusEffect(StatusEffectType.Profanity);
            var ability = AbilityDatabase.GetAbilityById(result.AblityId);

            if ((ability.AbilityManaType == AbilityManaType.Red && profanity != null) || (ability.AbilityManaType == AbilityManaType.Blue && desacrate != null))
            {
                result.CasterStunned = true;
            }
            else
            {
                ApplyAbilityResult(result);
            }

            return result;
        }

        /// <summary>
        /// The mana type of the ability on the selected slab decides which side of the selected
        /// double card is played. If DoubleCardHelper yields nothing the database resolves, the
        /// method returns null and nothing is performed.
        /// </summary>
        public static AbilityResult PerformAbility()
        {
            var activeFacet = AbilityDatabase.GetAbilityById(BattleData.SelectedSlab.SelectedAbility);
            var doubleCard = AbilityDatabase.GetAbilityById(DoubleCardHelper.GetAbility(BattleData.SelectedDoubleCard, activeFacet.AbilityManaType));

            if (doubleCard == null)
            {
                return null;
            }

            return PerformAbility(doubleCard.Id, BattleData.AbilityTarget);
        }

        /// <summary>
        /// Also clears both static maps for a new battle. One AbilityData per double card id of the
        /// hero is appended to the draw pile; the draw pile is not emptied first, but the discard
        /// pile is.
        /// </summary>
        public static void CreateDrawPile()
        {
            _abilitiesChargeMap.Clear();
            _usedAbilitiesMap.Clear();

            foreach (var card in BattleData.Hero.DoubeCards)
            {
                BattleData.HeroesDrawPile.Add(new AbilityData() {Id = card, Owner = BattleData.Hero});
            }

            BattleData.HeroesDiscardPile.Clear();
        }

        public static bool AbilityHasCharges(string abilityId)
        {
            if (_abilitiesChargeMap.ContainsKey(abilityId))
            {
                return true;
            }

            return false;
        }

        public static int GetChargesForAbility(string ability)
        {
            if (AbilityHasCharges(ability))
            {
                return _abilitiesChargeMap[ability];
            }

            return 0;
        }

        /// <summary>
        /// An ability missing from the charge table is always playable; one in the table needs a
        /// count above zero.
        /// </summary>
        public static bool HasEnoughChargesToBePlayed(Ability ability)
        {
            if (!_abilitiesChargeMap.ContainsKey(ability.Id)) return true;

            if (_abilitiesChargeMap[ability.Id] > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only Red and Blue abilities are compared against the matching mana pool from AIHelper.
        /// Any other mana type, and a null ability, return false.
        /// </summary>
        public static bool HasEnoughManaToBePlayed(Ability ability)
        {
            if (ability == null) return false;
            bool result = false;
            if (ability.AbilityManaType == AbilityManaType.Red)
            {
                result = ability.Cost <= AIHelper.GetRedMana();
            }
            else if (ability.AbilityManaType == AbilityManaType.Blue)
            {
                result = ability.Cost <= AIHelper.GetBlueMana();
            }

            return result;
        }

        /// <summary>
        /// Tests the runtime type of each effect, while IsCardPlayable tests each effect's
        /// EffectType value.
        /// </summary>
        public static bool HasUnplayableEffect(Ability ability)
        {
            foreach (var effect in ability.Effects)
            {
                if (effect is UnplayableCardEffect)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Lowers the count by one only for ids already in the table; repeated calls can take it
        /// below zero, which HasEnoughChargesToBePlayed still treats as unplayable.
        /// </summary>
        public static void RefreshAbilitiesCharges(string abilityId)
        {
            if (_abilitiesChargeMap.ContainsKey(abilityId))
            {
                _abilitiesChargeMap[abilityId] -= 1;
            }
        }

        /// <summary>
        /// If the draw pile is empty, BattleData.ClearDiscardPile runs first. A card is then picked
        /// uniformly from the draw pile but not removed. Returns null if the pile is still empty.
        /// </summary>
        static AbilityData GetRandomEquippedAbility()
        {
            if (BattleData.HeroesDrawPile.Count == 0)
                BattleData.ClearDiscardPile();


            int random = 0;

            if (BattleData.HeroesDrawPile.Count > 0)
            {
                random = Random.Range(0, BattleData.HeroesDrawPile.Count);
                return BattleData.HeroesDrawPile[random];
            }

            return null;
        }

        /// <summary>
        /// If the first draw matches exceptionCardId, a second card is also moved into the pool,
        /// but the method still returns the first draw. The second draw is not returned to the
        /// caller.
        /// </summary>
        public static AbilityData AddNewAbilityToAbilityPool(string exceptionCardId)
        {
            var ability = AddNewAbilityToAbilityPool();

            if (ability == null) return null;

            if (ability.Id == exceptionCardId)
            {
                AddNewAbilityToAbilityPool();
            }

            return ability;
        }

        public static AbilityData GetNewAbility()
        {
            if (BattleData.HeroesDrawPile == null || BattleData.HeroesDrawPile.Count == 0)
                BattleData.ClearDiscardPile();
            return GetRandomEquippedAbility();
        }

        /// <summary>
        /// Adds the drawn card to the ability pool before removing that same instance from the draw
        /// pile.
        /// </summary>
        public static AbilityData AddNewAbilityToAbilityPool()
        {
            var ability = GetNewAbility();
            BattleData.HeroesAbilityPool.Add(ability);
            BattleData.HeroesDrawPile.Remove(ability);

            return ability;
        }

        /// <summary>
        /// Null entries in the shop configuration are skipped before GetRandomElements picks count
        /// ids.
        /// </summary>
        public static List<string> GetRandomShopAbilityCardsIds(int count)
        {
            var config = CharacterStatHelper.GetShopCardsData();
            var ids = new List<string>();
            foreach (var card in config)
            {
                if (card != null)
                {
                    ids.Add(card.Id);
                }
            }

            return ids.GetRandomElements(count);
        }

        /// <summary>
        /// Only the battle's hero can hold Taunt here; returns null when the hero has no Taunt
        /// status.
        /// </summary>
        static Character GetCharacterWithTaunt()
        {
            if (BattleData.Hero.GetStatusEffect(StatusEffectType.Taunt)!=null)
                return BattleData.Hero;
            return null;
        }

        private static List<string> GetAllEquippedAbilitiesIds()
        {
            return GameData.Current.CampaignData.Hero.EquippedAbilities;
        }

        public static bool IsCardPlayable(Ability ability)
        {
            foreach (var effect in ability.Effects)
            {
                if (effect.EffectType == InstantEffectType.Unplayable)
                {
                    return false;
                }
            }

            return true;
        }

        public static List<string> GetHeroDeck()
        {
            return GameData.Current.CampaignData.Hero.EquippedAbilities;
        }

        /// <summary>
        /// Usable as a Comparison for List.Sort. Abilities are ordered by mana type, then cost,
        /// then rarity, then ordinal-free string comparison of Id. For example, two Red cards with
        /// cost 1 and 3 sort by cost before rarity is looked at.
        /// </summary>
        public static int CompareAbilities(Ability ability1, Ability ability2)
        {
            if (ability1.AbilityManaType != ability2.AbilityManaType)
            {
                return ability1.AbilityManaType.CompareTo(ability2.AbilityManaType);
            }
            else if (ability1.Cost != ability2.Cost)
            {
                return ability1.Cost.CompareTo(ability2.Cost);
            }
            else if (ability1.RarityLevel != ability2.RarityLevel)
            {
                return ability1.RarityLevel.CompareTo(ability2.RarityLevel);
            }
            else
            {
                return string.Compare(ability1.Id, ability2.Id);
            }
        }

        public static int CompareCardListItems(CardLI cardListItem1, CardLI cardListItem2)
        {
            return CompareAbilities(cardListItem1.Ability, cardListItem2.Ability);
        }

        /// <summary>
        /// Equipped state is compared first. Because false sorts before true, an ascending sort
        /// lists unequipped abilities before equipped ones, and the remaining keys match
        /// CompareAbilities.
        /// </summary>
        public static int CompareAbilitiesIncludingEquipState(Ability ability1, Ability ability2)
        {
            var isEquipped1 = IsAbilityEquipped(ability1);
            var isEquipped2 = IsAbilityEquipped(ability2);
            if (isEquipped1 != isEquipped2)
            {
                return isEquipped1.CompareTo(isEquipped2);
            }
            else if (ability1.AbilityManaType != ability2.AbilityManaType)
            {
                return ability1.AbilityManaType.CompareTo(ability2.AbilityManaType);
            }
            else if (ability1.Cost != ability2.Cost)
            {
                return ability1.Cost.CompareTo(ability2.Cost);
            }
            else if (ability1.RarityLevel != ability2.RarityLevel)
            {
                return ability1.RarityLevel.CompareTo(ability2.RarityLevel);
            }
            else
            {
                return string.Compare(ability1.Id, ability2.Id);
            }
        }

        public static int CompareCardListItemsIncludingEquipState(CardLI cardListItem1, CardLI cardListItem2)
        {
            return CompareAbilitiesIncludingEquipState(cardListItem1.Ability, cardListItem2.Ability);
        }

        public static bool IsAbilityEquipped(Ability ability)
        {
            return IsCardEquipped(ability?.Id);
        }

        /// <summary>
        /// A null or empty id is never equipped; otherwise the hero's equipped id list is searched.
        /// </summary>
        public static bool IsCardEquipped(string abilityId)
        {
            if (string.IsNullOrEmpty(abilityId))
                return false;
            return Hero.EquippedAbilities.Contains(abilityId);
        }

        public static bool IsHeroUsedDizzyCard(Ability heroAbility)
        {
            if (heroAbility == null)
                return false;

            foreach (var ability in heroAbility.Effects)
            {
                if (ability.EffectType == InstantEffectType.Dizzy)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A Stealth effect counts only when its EffectRule is null, so conditional stealth effects
        /// are ignored.
        /// </summary>
        public static bool IsHeroUsedStealthCard(Ability heroAbility)
        {
            if (heroAbility == null)
                return false;

            foreach (var ability in heroAbility.Effects)
            {
                if (ability.EffectType == InstantEffectType.Stealth && ability.EffectRule == null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns false if either side's id is missing, even when the other side is ethereal.
        /// IsDobleCardContainsEtherealAbility instead lets an unknown id simply count as not
        /// ethereal.
        /// </summary>
        public static bool IsEtherealCard(DoubleCard doubleCard)
        {
            if (doubleCard == null || string.IsNullOrEmpty(doubleCard.BlueAbilityId) || string.IsNullOrEmpty(doubleCard.RedAbilityId))
            {
                return false;
            }
            var redAbility = AbilityDatabase.GetAbilityById(doubleCard.RedAbilityId);
            var blueAbility = AbilityDatabase.GetAbilityById(doubleCard.BlueAbilityId);

            if (IsEtherealAbility(redAbility) || IsEtherealAbility(blueAbility))
            {
                return true;
            }

            return false;
        }

        private static bool IsEtherealAbility(Ability heroAbility)
        {
            if (heroAbility == null)
                return false;

            foreach (var ability in heroAbility.Effects)
            {
                if (ability.EffectType == InstantEffectType.Ethereal)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Ids the database cannot resolve are not counted, because the property pattern fails on
        /// null. A character without an equipped list gives 0.
        /// </summary>
        public static int GetAbilityCountByManaType(AbilityManaType abilityManaType, Character character)
        {
            var count = 0;
            if (character.EquippedAbilities == null)
                return 0;
            foreach (var abilityId in character.EquippedAbilities)
            {
                var ability = AbilityDatabase.GetAbilityById(abilityId);
                if (ability is { AbilityManaType : var type } && type == abilityManaType)
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Both of the following overloads resolve their input to Ability objects and defer to the
        /// IEnumerable&lt;Ability&gt; version, which skips nulls.
        /// </summary>
        public static int GetAbilityCountByManaType(IEnumerable<string> abilitiesIdsCollection,
            AbilityManaType abilityManaType)
            => GetAbilityCountByManaType(GetAbilitiesByIds(abilitiesIdsCollection), abilityManaType);

        public static int GetAbilityCountByManaType(IEnumerable<CardLI> abilitiesCardsCollection,
            AbilityManaType abilityManaType)
            => GetAbilityCountByManaType(abilitiesCardsCollection.Select(ablityCard => ablityCard.Ability),
                abilityManaType);

        public static int GetAbilityCountByManaType(IEnumerable<Ability> abilitiesCollection,
            AbilityManaType abilityManaType)
        {
            var count = 0;
            foreach (var ability in abilitiesCollection)
            {
                if (ability is { AbilityManaType : var type } && type == abilityManaType)
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// True as soon as the ability has at least one Ethereal effect; an unknown id gives false.
        /// </summary>
        private static bool IsEtherealAbility(string abilityId)
        {
            var ability = GetAbilityById(abilityId);
            if (ability == null)
                return false;

            var effectsList = ability.Effects.Where(e => e.EffectType == InstantEffectType.Ethereal).ToList();
            if (effectsList == null || effectsList.Count == 0)
                return false;

            if (effectsList.Count > 0)
            {
                return true;
            }

            return false;
        }

        public static bool IsDobleCardContainsEtherealAbility(string id)
        {
            var doubleCard = DoubleCardDatabase.GetDoubleCard(id);
            if (doubleCard == null)
                return false;
            var redAbilityIsEthereal = IsEtherealAbility(doubleCard.RedAbilityId);
            var blueAbilityIsEthereal = IsEtherealAbility(doubleCard.BlueAbilityId);
            return redAbilityIsEthereal || blueAbilityIsEthereal;
        }

        /// <summary>
        /// Same test as IsEtherealAbility(string), but for the Temporary effect type.
        /// </summary>
        private static bool IsTemporaryAbility(string abilityId)
        {
            var ability = GetAbilityById(abilityId);
            if (ability == null)
                return false;

            var effectsList = ability.Effects.Where(e => e.EffectType == InstantEffectType.Temporary).ToList();

            if (effectsList == null || effectsList.Count == 0)
                return false;

            if (effectsList.Count > 0)
            {
                return true;
            }

            return false;
        }

        public static bool IsDobleCardContainsTemporaryAbility(string id)
        {
            var doubleCard = DoubleCardDatabase.GetDoubleCard(id);
            if (doubleCard == null)
                return false;
            var redAbilityIsTemporary = IsTemporaryAbility(doubleCard.RedAbilityId);
            var blueAbilityIsTemporary = IsTemporaryAbility(doubleCard.BlueAbilityId);
            return redAbilityIsTemporary || blueAbilityIsTemporary;
        }

        /// <summary>
        /// Checked in priority order: an enemy redraw turn wins over an enemy start-ability turn,
        /// which wins over the player's turn. Anything else is attributed to a slab.
        /// </summary>
        public static CardOrigin GetAbilityCaster()
        {
            if (BattleData.IsEnemyRedrawTurn)
                return CardOrigin.Redraw;

            if (BattleData.IsEnemyStartAbilityTurn)
                return CardOrigin.Enemy;

            if (BattleData.CurrentFaction == Faction.Player)
                return CardOrigin.Hero;

            return CardOrigin.Slab;
        }

        /// <summary>
        /// A SlabCharges value of 0 or below is raised to 1, so a slab ability always has at least
        /// one charge. The id must resolve, because the ability is read without a null check.
        /// </summary>
        public static int GetSlabAbilityCharges(string abilityId)
        {
            return Mathf.Clamp(AbilityDatabase.GetAbilityById(abilityId).SlabCharges, 1, int.MaxValue);
        }

        public static bool IsAbilityContainsEffect(InstantEffectType instantEffectType, string abilityId)
        {
            var ability = AbilityDatabase.GetAbilityById(abilityId);
            if (ability == null)
                return false;
            foreach (var effect in ability.Effects)
            {
                if (effect.EffectType == instantEffectType)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A double card counts as a penalty card if either side has the PenaltyCard effect; an
        /// unknown card id gives false.
        /// </summary>
        public static bool IsPenaltyCard(string cardId)
        {
            var doubleCard = DoubleCardDatabase.GetDoubleCard(cardId);
            if (doubleCard == null)
                return false;
            var redAbilityIsPenalty = IsAbilityContainsEffect(InstantEffectType.PenaltyCard, doubleCard.RedAbilityId);
            var blueAbilityIsPenalty = IsAbilityContainsEffect(InstantEffectType.PenaltyCard, doubleCard.BlueAbilityId);
            return redAbilityIsPenalty || blueAbilityIsPenalty;
        }

        /// <summary>
        /// Only effects that are AddStatusEffect instances are checked, and only for the given
        /// status type.
        /// </summary>
        public static bool IsAbilityAddStatusEffect(string abilityId, StatusEffectType statusEffectType)
        {
            var ability = AbilityDatabase.GetAbilityById(abilityId);
            if (ability == null)
                return false;

            for (int i = 0; i < ability.Effects.Count; i++)
            {
                var effect = ability.Effects[i];
                if ( effect is AddStatusEffect addStatusEffect)
                {
                    if(addStatusEffect.StatusEffect == statusEffectType)
                        return true;
                }
            }

            return false;
        }
    }
}
