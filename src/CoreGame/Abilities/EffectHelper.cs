using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.CoreGame.Data.Ability.Effects;
using Assets.Scripts.CoreGame.Enumerations;
using CoreGame.Characters;
using CoreGame.Data.Ability;
using CoreGame.Data.Ability.Effects;
using CoreGame.Data.Characters;
using CoreGame.Data.Enumerations;
using CoreGame.Data.Game.Tactic;

namespace CoreGame.Abilities
{
    /// <summary>
    /// The battle rules: turns an ability's effects into damage, armor, healing and status effects
    /// in an AbilityResult, and counts status effects down as they are used.
    /// </summary>
    public static class EffectHelper
    {
        private const float CritMultiplier = 1.5f;
        private const float MartyrHealMultiplier = 1.4f;
        private const float MartyrDamageTakenMultiplier = 1.2f;

        /// <summary>
        /// Status effects with a negative meaning for their holder.
        /// </summary>
        public static readonly HashSet<StatusEffectType> Debuffs = new HashSet<StatusEffectType>
        {
            StatusEffectType.Counter, StatusEffectType.Break, StatusEffectType.Blur, StatusEffectType.Weak,
            StatusEffectType.Bleeding, StatusEffectType.Poison, StatusEffectType.Taunt, StatusEffectType.Desecrate,
            StatusEffectType.Rust, StatusEffectType.Panic, StatusEffectType.Encircle, StatusEffectType.Decay,
            StatusEffectType.Corossion
        };

        // Effects that show no counter: using them removes them instead of lowering a stack.
        private static readonly HashSet<StatusEffectType> _flagEffects = new HashSet<StatusEffectType>
        {
            StatusEffectType.Stillness, StatusEffectType.Panic, StatusEffectType.Encircle, StatusEffectType.Intimidation
        };

        // Effects that do not decrease while their holder has Pinpoint.
        private static readonly HashSet<StatusEffectType> _pinpointKept = new HashSet<StatusEffectType>
        {
            StatusEffectType.Bleeding, StatusEffectType.Blur, StatusEffectType.Weak
        };

        private static BattleData Battle => GameData.Current?.BattleData;

        #region Numbers shown on cards

        /// <summary>
        /// (unmodified damage, boost, combo bonus, final damage per hit, strength). Unmodified is
        /// modifier x Damage stat; final is modifier x strength + boost, raised by Combo, never below 0.
        /// </summary>
        public static (int, int, int, int, int) GetDamage(Character caster, float attackModifier, string abilityId,
            int damagePlayedBuff)
        {
            if (caster == null)
            {
                return (0, 0, 0, 0, 0);
            }

            int strength = CharacterStatHelper.GetStrength(caster);
            int unmodified = Floor(attackModifier * CharacterStatHelper.GetStatValue(caster, StatType.Damage));
            var scaled = Scale(caster, attackModifier * strength, abilityId, damagePlayedBuff);
            return (unmodified, scaled.boost, scaled.bonus, scaled.total, strength);
        }

        /// <summary>
        /// Damage per hit of a rage attack: modifier x the caster's Rage, plus boost and Combo.
        /// </summary>
        public static int GetRageDamage(Character caster, float attackModifier, string abilityId, int damagePlayedBuff)
        {
            if (caster == null)
            {
                return 0;
            }

            return Scale(caster, attackModifier * StatusValue(caster, StatusEffectType.Rage), abilityId,
                damagePlayedBuff).total;
        }

        /// <summary>
        /// Damage per hit that scales with the character's stacks of a status effect: modifier x
        /// stacks, plus boost and Combo.
        /// </summary>
        public static int GetStatusEffectDamage(Character character, float attackModifier, string abilityId,
            int damagePlayedBuff, StatusEffectType statusEffectType)
        {
            if (character == null)
            {
                return 0;
            }

            return Scale(character, attackModifier * StatusValue(character, statusEffectType), abilityId,
                damagePlayedBuff).total;
        }

        /// <summary>
        /// Extra damage a card has earned: its per-play buff times the plays of the ability so far
        /// this battle. 0 without an id or for a buff of 0 or less.
        /// </summary>
        public static int GetAbilityBoost(string abilityId, int buff)
        {
            if (buff <= 0 || string.IsNullOrEmpty(abilityId))
            {
                return 0;
            }

            return buff * AbilityHelper.GetAmountToAbilityUsed(abilityId);
        }

        /// <summary>
        /// (base, Protection stat + Fortress, final armor, Protection status, Corrosion). Final is
        /// base + both bonuses - Corrosion, never below 0.
        /// </summary>
        public static (int, int, int, int, int) GetArmor(Character caster, int value)
        {
            if (caster == null)
            {
                return (value, 0, Math.Max(0, value), 0, 0);
            }

            int bonus = CharacterStatHelper.GetStatValue(caster, StatType.Protection) +
                        StatusValue(caster, StatusEffectType.Fortress);
            int protection = StatusValue(caster, StatusEffectType.Protection);
            int corrosion = StatusValue(caster, StatusEffectType.Corossion);
            return (value, bonus, Math.Max(0, value + bonus + protection - corrosion), protection, corrosion);
        }

        /// <summary>
        /// (base, opponent has this status 0/1, opponent's buff for this status, final value).
        /// Final is base + boost x plays of the ability. A delayed status lands after the redraw, so
        /// its opponent values are 0.
        /// </summary>
        public static (int, int, int, int) GetStatusEffectValue(Character caster, StatusEffectType statusEffectType,
            int value, int boost, string abilityId, bool isDelay = false)
        {
            int end = value + GetAbilityBoost(abilityId, boost);
            var opponent = isDelay ? null : GetOpponent(caster);
            if (opponent == null)
            {
                return (value, 0, 0, end);
            }

            int hasStatus = opponent.GetStatusEffect(statusEffectType) != null ? 1 : 0;
            int plusValue = (int)CharacterStatusEffectBuffHelper.GetStatusEffectValue(opponent, statusEffectType, 0);
            return (value, hasStatus, plusValue, end);
        }

        #endregion

        #region Hit chance

        /// <summary>
        /// Same convention as the ability roll: same side gives accuracy, opposite sides accuracy -
        /// dodge (floored at -1). Precise on the caster and Blur on the target raise it by their value
        /// in percent. No caster or target gives -1, a sure miss.
        /// </summary>
        public static float GetHitChance(Character caster, Character target)
        {
            if (caster == null || target == null)
            {
                return -1;
            }

            float chance = CharacterStatHelper.GetStatValue(caster, StatType.Accuracy);
            bool sameSide = (caster is Hero && target is Hero) || (caster is Enemy && target is Enemy);
            if (!sameSide)
            {
                chance = Math.Max(-1f, chance - CharacterStatHelper.GetStatValue(target, StatType.Dodge));
            }

            int increase = StatusValue(caster, StatusEffectType.Precise) + StatusValue(target, StatusEffectType.Blur);
            return chance * (1 + increase / 100f);
        }

        /// <summary>
        /// The same roll as an ability's hit.
        /// </summary>
        public static bool CanUseEffect(float hitChance)
        {
            return AbilityHelper.CanUseAbility(hitChance);
        }

        #endregion

        #region Status effects

        /// <summary>
        /// Hero, then current enemy, of the battle in progress; null without battle data.
        /// </summary>
        public static List<Character> GetStatusEffectTargets()
        {
            var battle = Battle;
            if (battle == null)
            {
                return null;
            }

            var targets = new List<Character>();
            if (battle.Hero != null) targets.Add(battle.Hero);
            if (battle.CurrentEnemy != null) targets.Add(battle.CurrentEnemy);
            return targets;
        }

        /// <summary>
        /// Uses the character's status effect once: Temperance first grants its armor, then the stack
        /// drops by 1 (removed at 0); effects without a counter are removed; Pinpoint keeps Bleeding,
        /// Blur and Weak. False, with nothing changed, for no character, a dead one, or one without it.
        /// The ability result is not needed for the count-down.
        /// </summary>
        public static bool ApplyStatusEffect(Character character, StatusEffectType statusEffectType,
            AbilityResult abilityResult = null)
        {
            if (character == null || character.CurrentHp <= 0)
            {
                return false;
            }

            var stored = character.StatusEffects?.FirstOrDefault(s => s.Type == statusEffectType);
            if (stored == null)
            {
                return false;
            }

            if (statusEffectType == StatusEffectType.Temperance)
            {
                character.ApplyArmorChange(GetTemperanceArmor(character));
            }

            if (_pinpointKept.Contains(statusEffectType) && HasStatus(character, StatusEffectType.Pinpoint))
            {
                return true;
            }

            if (_flagEffects.Contains(statusEffectType))
            {
                character.RemoveStatusEffect(stored);
                return true;
            }

            stored.Value -= 1;
            if (stored.Value <= 0)
            {
                character.RemoveStatusEffect(stored);
            }

            return true;
        }

        /// <summary>
        /// Temperance at the end of the player's turn: each owner of a card left in the hand uses its
        /// Temperance once (see ApplyStatusEffect). An empty hand does nothing.
        /// </summary>
        public static void ApplyTemperanceStatusEffect(List<AbilityData> abilityPool)
        {
            if (abilityPool == null)
            {
                return;
            }

            var owners = abilityPool.Where(card => card != null).Select(card => card.Owner ?? Battle?.Hero)
                                    .Where(owner => owner != null).Distinct().ToList();
            foreach (var owner in owners)
            {
                ApplyStatusEffect(owner, StatusEffectType.Temperance);
            }
        }

        /// <summary>
        /// Martyr is used once each time its holder takes damage (one stack, see ApplyStatusEffect).
        /// </summary>
        public static void ApplyMartyr(Character character, AbilityResult abilityResult)
        {
            ApplyStatusEffect(character, StatusEffectType.Martyr, abilityResult);
        }

        /// <summary>
        /// The stored buff with the highest value (perk buffs included), first one on a tie; null if
        /// none.
        /// </summary>
        public static StatusEffect GetBuffWithHighestValue(Character character)
        {
            return GetHighest(character, type => !Debuffs.Contains(type));
        }

        /// <summary>
        /// The stored debuff with the highest value, first one on a tie; null if none.
        /// </summary>
        public static StatusEffect GetDebuffWithHighestValue(Character character)
        {
            return GetHighest(character, type => Debuffs.Contains(type));
        }

        #endregion

        #region Ability results

        /// <summary>
        /// The entry of this character in the result; a new empty one is added when it has none.
        /// Null for no result or no character.
        /// </summary>
        public static CharacterAbilityResult GetCharacterAbilityResult(AbilityResult result, Character character)
        {
            if (result == null || character == null)
            {
                return null;
            }

            foreach (var entry in result.CharactersAbilityResult)
            {
                if (entry.Target != null && entry.Target.Character == character)
                {
                    return entry;
                }
            }

            var created = new CharacterAbilityResult { Target = character };
            result.CharactersAbilityResult.Add(created);
            return created;
        }

        /// <summary>
        /// True when any damage effect of the ability resolved against someone (hit, blocked or
        /// missed).
        /// </summary>
        public static bool IsADmgDealingAbility(AbilityResult abilityResult)
        {
            return abilityResult != null && abilityResult.CharactersAbilityResult.Any(c => c.DamageDatas.Count > 0);
        }

        /// <summary>
        /// Writes one effect into the result. The caster is result.Caster, or the selected target when
        /// none is set. Skipped when its rule fails, its ChanceToApply roll fails, or its target is
        /// nobody or dead. On a missed ability, effects on the other side only record a miss.
        /// </summary>
        public static void ApplyEffect(Effect effect, IAbilityTarget target, AbilityResult result)
        {
            if (effect == null || target?.Character == null || result == null)
            {
                return;
            }

            var selected = target.Character;
            var caster = result.Caster ?? selected;
            if ((effect.EffectRule != null &&
                 !RuleHelper.RuleIsMet(effect.EffectRule, Battle, caster, selected, result.AblityId, effect)) ||
                !RollPercent(effect.ChanceToApply))
            {
                return;
            }

            if (ApplyAbilityLevelEffect(effect, caster, result))
            {
                return;
            }

            var character = ResolveTarget(effect.Target, caster, selected);
            if (character == null || character.CurrentHp <= 0)
            {
                return;
            }

            var entry = GetCharacterAbilityResult(result, character);
            if (!result.IsHit && character != caster)
            {
                if (IsDamageEffect(effect))
                {
                    entry.AddDamageTaken(0, false, false, 0, true);
                }

                return;
            }

            if (!ApplyDamageEffect(effect, caster, character, entry, result))
            {
                ApplyTargetEffect(effect, caster, character, entry, result);
            }
        }

        #endregion

        #region Effect rules

        private static bool ApplyAbilityLevelEffect(Effect effect, Character caster, AbilityResult result)
        {
            switch (effect)
            {
                case TemporaryCardEffect _:
                    result.CardMustBeRemovedAfterUsed = true;
                    return true;
                case StealthEffect _:
                    result.StealthAbility = true;
                    return true;
                case RouletteEffect _:
                    result.IsRouletteAbility = true;
                    return true;
                case ChainCardEffect chain:
                    result.IsChainAbility = true;
                    result.NextTriggeredSlabInChain = (int)chain.Slab;
                    return true;
                case SwitchToXEffect switchTo:
                    result.AbilityToSwitch = AbilityDatabase.GetAbilityById(switchTo.AbilityId);
                    return true;
                case RestoreEffect _:
                    result.IsRestoreAbility = true;
                    return true;
                case EvokeDamnedsEffect evoke:
                    result.TriggerTemperedDamneds = true;
                    result.EvokeValue += evoke.Count;
                    return true;
                case ScorchDamnedEffect _:
                    if (caster is Hero hero)
                    {
                        result.ScorchDamneds.AddRange(DamnedHelper.GetAllTemeperedDamnedsId(hero)
                                                                  .Where(id => !result.ScorchDamneds.Contains(id)));
                    }

                    return true;
                default:
                    return false;
            }
        }

        private static bool ApplyDamageEffect(Effect effect, Character caster, Character target,
            CharacterAbilityResult entry, AbilityResult result)
        {
            string id = result.AblityId;
            switch (effect)
            {
                case DamageEffect e:
                    Hits(entry, caster, target, GetDamage(caster, e.AttackModifier, id, e.DamagePlayedBuff).Item4,
                        Strikes(caster, e.Multistrike), e.CanCrit, e.BaseCritChance, DamageType.Base);
                    return true;
                case PiercingDamageEffect e:
                    Hits(entry, caster, target, GetDamage(caster, e.AttackModifier, id, e.DamagePlayedBuff).Item4,
                        Strikes(caster, e.Multistrike), e.CanCrit, e.BaseCritChance, DamageType.Piercing);
                    return true;
                case CrushEffect e:
                    Hits(entry, caster, target, GetDamage(caster, e.Damage, id, e.DamagePlayedBuff).Item4,
                        Strikes(caster, e.Multistrike), e.CanCrit, e.BaseCritChance, DamageType.Crush);
                    return true;
                case DevouringDmgEffect e:
                    int dealt = Hits(entry, caster, target,
                        GetDamage(caster, e.AttackModifier, id, e.DamagePlayedBuff).Item4,
                        Strikes(caster, e.Multistrike), e.CanCrit, e.BaseCritChance, DamageType.Base);
                    Heal(GetCharacterAbilityResult(result, caster), caster, caster, dealt);
                    return true;
                case RageDamageEffect e:
                    Hits(entry, caster, target, GetRageDamage(caster, e.AttackModifier, id, e.DamagePlayedBuff),
                        Strikes(caster, e.Multistrike), e.CanCrit, e.BaseCritChance, DamageType.Base);
                    return true;
                case StatusEffectDamageEffect e:
                    float multiplier = e.Multiplier > 0 ? e.Multiplier : 1;
                    Hits(entry, caster, target,
                        Scale(caster, StatusValue(target, e.Type) * multiplier, id, e.DamagePlayedBuff).total,
                        Strikes(caster, e.Multistrike), e.CanCrit, e.BaseCritChance, DamageType.Base);
                    return true;
                case ArmorDamageEffect e:
                    HitsFromStacks(entry, caster, target, CharacterStatHelper.GetStatValue(caster, StatType.Armor),
                        e.ReduceArmor, Strikes(caster, e.Multistrike),
                        stacks => Scale(caster, e.AttackModifier * stacks, id, e.DamagePlayedBuff).total,
                        e.CanCrit, e.BaseCritChance,
                        used => GetCharacterAbilityResult(result, caster).AddUsedArmor(false, used, false));
                    return true;
                case SelfStatusEffectDamage e:
                    StatusStackHits(result, entry, caster, target, caster, e.StatusEffect, e.AttackModifier,
                        e.DamagePlayedBuff, e.ReduceStatusEffect, e.Multistrike, e.CanCrit, e.BaseCritChance);
                    return true;
                case EnemyStatusEffectDamage e:
                    StatusStackHits(result, entry, caster, target, target, e.StatusEffect, e.AttackModifier,
                        e.DamagePlayedBuff, e.ReduceStatusEffect, e.Multistrike, e.CanCrit, e.BaseCritChance);
                    return true;
                case SacrificeDamnedDamageEffect e:
                    if (SacrificeDamned(caster, result))
                    {
                        Hit(entry, caster, target, e.Value, false, 0, DamageType.Base);
                    }

                    return true;
                default:
                    return false;
            }
        }

        private static void ApplyTargetEffect(Effect effect, Character caster, Character target,
            CharacterAbilityResult entry, AbilityResult result)
        {
            int turn = Battle?.Turn ?? 0;
            switch (effect)
            {
                case HealEffect e:
                    Heal(entry, caster, target, e.Value);
                    break;
                case ArmorEffect e:
                    AddArmor(entry, target, GetArmor(caster, e.Value).Item3);
                    break;
                case ArmorMutiplier e:
                    AddArmor(entry, target, CharacterStatHelper.GetStatValue(target, StatType.Armor) *
                                            Math.Max(0, e.Multiplier - 1));
                    break;
                case AddStatusEffect e:
                    int value = GetStatusEffectValue(caster, e.StatusEffect, (int)e.Value, e.Boost, result.AblityId,
                        e.IsDelay).Item4;
                    if (e.IsDelay)
                    {
                        Battle?.RedrawResult?.GetCharacterResult(target, caster).AddStatusEffect(e.StatusEffect, value, true);
                    }
                    else
                    {
                        AddStatus(entry, target, e.StatusEffect, value, Math.Max(1, e.Counter), turn);
                    }

                    break;
                case DelayHpEffect e:
                    var delayedHeal = Battle?.RedrawResult?.GetCharacterResult(target, caster);
                    if (delayedHeal != null) delayedHeal.HealValue += e.Value;
                    break;
                case DelayArmorEffect e:
                    var delayedArmor = Battle?.RedrawResult?.GetCharacterResult(target, caster);
                    if (delayedArmor != null) delayedArmor.ArmorValue += e.Value;
                    break;
                case DelayStatusEffect e:
                    Battle?.RedrawResult?.GetCharacterResult(target, caster).AddStatusEffect(e.StatusEffectType, e.Value, true);
                    break;
                case AugmentCardEffect e:
                    float multiplier = e.Multiplier > 0 ? e.Multiplier : 1;
                    AddStatus(entry, target, e.Type, Floor(StatusValue(target, e.Type) * (multiplier - 1)), 1, turn);
                    break;
                case AmplifyCardEffect e:
                    ChangeStatusKind(entry, target, e.Modificator == Modificators.Buffs, e.Value);
                    break;
                case PurgeCardEffect e:
                    ChangeStatusKind(entry, target, e.Modificator == Modificators.Buffs, -e.Value);
                    break;
                case GraceCardEffect _:
                    var debuff = GetDebuffWithHighestValue(target);
                    if (debuff != null) entry.StatusEffectsToRemove.Add(debuff.Type);
                    break;
                case AnathemaCardEffectcs _:
                    var buff = GetBuffWithHighestValue(target);
                    if (buff != null) entry.StatusEffectsToRemove.Add(buff.Type);
                    break;
                case AddSkillsEffect e:
                    entry.AdditionalSkillsCount += e.SkillsCount;
                    break;
                case DiscradCardEffect e:
                    entry.DiscardCardCount += e.DiscardCardCount;
                    break;
                case CreateXSpecificCard e:
                    CreateCards(entry, target, e.CardId, e.CardCopyCount, e.Pile);
                    break;
                case SummonDamnedEffect e:
                    for (int i = 0; i < e.Count; i++) entry.AddDamned(e.Id);
                    break;
                case SlaveryEffect e:
                    entry.TemperedDamnedLimitBoost += e.Value;
                    break;
                case SacrificeDamnedHealEffect e:
                    if (SacrificeDamned(caster, result)) Heal(entry, caster, target, e.Value);
                    break;
                case SacrificeDamnedRegenArmor e:
                    if (SacrificeDamned(caster, result)) AddArmor(entry, target, GetArmor(caster, e.Value).Item3);
                    break;
                case SacrificeDamnedAddStatusEffect e:
                    if (SacrificeDamned(caster, result))
                    {
                        AddStatus(entry, target, e.Type, GetStatusEffectValue(caster, e.Type, e.Value, 0, result.AblityId).Item4, 1, turn);
                    }

                    break;
            }
        }

        private static bool IsDamageEffect(Effect effect)
        {
            return effect is DamageEffect || effect is PiercingDamageEffect || effect is CrushEffect ||
                   effect is DevouringDmgEffect || effect is RageDamageEffect || effect is StatusEffectDamageEffect ||
                   effect is ArmorDamageEffect || effect is SelfStatusEffectDamage ||
                   effect is EnemyStatusEffectDamage || effect is SacrificeDamnedDamageEffect;
        }

        /// <summary>
        /// One vs one: groups hold one character, and the *Other targets leave nobody.
        /// </summary>
        private static Character ResolveTarget(AbilityEffectTarget effectTarget, Character caster, Character selected)
        {
            switch (effectTarget)
            {
                case AbilityEffectTarget.Caster:
                case AbilityEffectTarget.CasterGroup:
                    return caster;
                case AbilityEffectTarget.Target:
                case AbilityEffectTarget.TargetGroup:
                    return selected;
                default:
                    return null;
            }
        }

        #endregion

        #region Damage

        /// <summary>
        /// Multistrike below 2 strikes once; a hero's multistrike gets the spirits' bonus strikes.
        /// </summary>
        private static int Strikes(Character caster, int multistrike)
        {
            int strikes = Math.Max(1, multistrike);
            var battle = Battle;
            if (multistrike > 1 && caster is Hero && battle?.Hero != null && caster == battle.Hero)
            {
                strikes += DamnedEffectHelper.GetMultistrikeBonus();
            }

            return strikes;
        }

        private static int Hits(CharacterAbilityResult entry, Character caster, Character target, int damage,
            int strikes, bool canCrit, float baseCritChance, DamageType type)
        {
            int dealt = 0;
            for (int i = 0; i < strikes; i++)
            {
                dealt += Hit(entry, caster, target, damage, canCrit, baseCritChance, type);
            }

            return dealt;
        }

        /// <summary>
        /// Each strike's damage comes from the stacks still left; with reduce, every strike uses one
        /// stack, and the used stacks are handed to onReduced.
        /// </summary>
        private static void HitsFromStacks(CharacterAbilityResult entry, Character caster, Character target,
            int stacks, bool reduce, int strikes, Func<int, int> damageFor, bool canCrit, float baseCritChance,
            Action<int> onReduced)
        {
            int used = 0;
            for (int i = 0; i < strikes; i++)
            {
                Hit(entry, caster, target, damageFor(stacks - used), canCrit, baseCritChance, DamageType.Base);
                if (reduce && stacks - used > 0)
                {
                    used++;
                }
            }

            if (used > 0)
            {
                onReduced(used);
            }
        }

        private static void StatusStackHits(AbilityResult result, CharacterAbilityResult entry, Character caster,
            Character target, Character holder, StatusEffectType type, float modifier, int buff, bool reduce,
            int multistrike, bool canCrit, float baseCritChance)
        {
            HitsFromStacks(entry, caster, target, StatusValue(holder, type), reduce, Strikes(caster, multistrike),
                stacks => Scale(caster, modifier * stacks, result.AblityId, buff).total, canCrit, baseCritChance,
                used => GetCharacterAbilityResult(result, holder)
                    .AddStatusEffect(new StatusEffect { Type = type, Value = -used }));
        }

        /// <summary>
        /// One strike: a crit deals 150%, Martyr on the target adds 20%. A Shielded stack blocks the
        /// whole strike (not Crush); otherwise armor absorbs first (not Piercing) and the rest hits HP.
        /// Returns the HP damage.
        /// </summary>
        private static int Hit(CharacterAbilityResult entry, Character caster, Character target, int damage,
            bool canCrit, float baseCritChance, DamageType type)
        {
            bool crit = canCrit && RollCrit(caster, baseCritChance);
            if (crit)
            {
                damage = Floor(damage * CritMultiplier);
            }

            if (HasStatus(target, StatusEffectType.Martyr))
            {
                damage = Floor(damage * MartyrDamageTakenMultiplier);
            }

            if (HasStatus(target, StatusEffectType.Blur))
            {
                entry.UseStatusEffect(StatusEffectType.Blur);
            }

            if (type != DamageType.Crush && damage > 0 &&
                StatusValue(target, StatusEffectType.Shielded) > entry.UsedShieldCount)
            {
                entry.UsedShieldCount++;
                entry.BlockedDamage += damage;
                entry.DamageWasBlocked = true;
                entry.AddDamageTaken(0, crit, true, 0);
                return 0;
            }

            int armorLeft = type == DamageType.Piercing
                ? 0
                : Math.Max(0, CharacterStatHelper.GetStatValue(target, StatType.Armor) - entry.UsedArmor());
            int absorbed = Math.Min(Math.Max(0, damage), armorLeft);
            int hp = Math.Max(0, damage) - absorbed;
            if (absorbed > 0)
            {
                entry.AddUsedArmor(false, absorbed, crit);
                entry.BlockedDamage += absorbed;
                entry.DamageWasBlocked = true;
            }

            entry.AddDamageTaken(hp, crit, false, absorbed + hp);
            entry.TrueDamage += absorbed + hp;
            entry.IsCrit |= crit;
            if (absorbed + hp > 0 && HasStatus(target, StatusEffectType.Decay))
            {
                entry.UseStatusEffect(StatusEffectType.Decay);
            }

            RecordDealt(caster, absorbed, hp);
            return hp;
        }

        /// <summary>
        /// Crit chance in percent: BaseCritChance (a fraction when up to 1) + the CrytChance stat. At
        /// 100 or more no roll is made, at 0 or less neither.
        /// </summary>
        private static bool RollCrit(Character caster, float baseCritChance)
        {
            float chance = (baseCritChance <= 1f ? baseCritChance * 100f : baseCritChance) +
                           CharacterStatHelper.GetStatValue(caster, StatType.CrytChance);
            return RollPercent(chance);
        }

        private static bool RollPercent(float chance)
        {
            if (chance >= 100)
            {
                return true;
            }

            if (chance <= 0)
            {
                return false;
            }

            return UnityEngine.Random.Range(0, 100) < chance;
        }

        private static (int boost, int bonus, int total) Scale(Character caster, float amount, string abilityId, int buff)
        {
            int boost = GetAbilityBoost(abilityId, buff);
            int value = Floor(amount) + boost;
            int bonus = Floor(value * ComboPercent(caster) / 100f);
            return (boost, bonus, Math.Max(0, value + bonus));
        }

        /// <summary>
        /// Combo: its value in percent for each different status effect the character has.
        /// </summary>
        private static int ComboPercent(Character character)
        {
            int combo = StatusValue(character, StatusEffectType.Combo);
            return combo == 0 ? 0 : combo * character.GetStatusEffects().Distinct().Count();
        }

        private static void RecordDealt(Character caster, int toArmor, int toHp)
        {
            var info = Battle?.DamageInfo;
            if (info == null)
            {
                return;
            }

            if (caster is Hero)
            {
                info.HeroDealtDamageToArmor += toArmor;
                info.HeroDealtDamageToHp += toHp;
            }
            else if (caster is Enemy)
            {
                info.EnemyDealtDamageToArmor += toArmor;
                info.EnemyDealtDamageToHp += toHp;
            }
        }

        #endregion

        #region Healing, armor, statuses, cards

        /// <summary>
        /// Martyr on the target (received) and on another caster (given) add 40% each; healing stops
        /// at the modified max HP. Returns the HP added.
        /// </summary>
        private static int Heal(CharacterAbilityResult entry, Character caster, Character target, float value)
        {
            float amount = value;
            if (HasStatus(target, StatusEffectType.Martyr)) amount *= MartyrHealMultiplier;
            if (caster != null && caster != target && HasStatus(caster, StatusEffectType.Martyr)) amount *= MartyrHealMultiplier;

            int room = target.ModifiedMaxHp - (target.CurrentHp - entry.DamageTaken) - entry.AddedHpPoints;
            int added = Math.Min(Math.Max(0, Floor(amount)), Math.Max(0, room));
            entry.AddedHpPoints += added;
            return added;
        }

        /// <summary>
        /// Armor gains stop at the character's ArmorCap when it has one (above 0).
        /// </summary>
        private static void AddArmor(CharacterAbilityResult entry, Character target, int amount)
        {
            if (amount <= 0)
            {
                return;
            }

            if (target.ArmorCap > 0)
            {
                int room = target.ArmorCap - (target.CurrentArmor - entry.UsedArmor()) - entry.AddedArmorPoints;
                amount = Math.Min(amount, Math.Max(0, room));
            }

            entry.AddedArmorPoints += amount;
        }

        /// <summary>
        /// Intimidation: a holder gaining another status gains armor equal to its Intimidation.
        /// </summary>
        private static void AddStatus(CharacterAbilityResult entry, Character target, StatusEffectType type, int value,
            int counter, int turn)
        {
            if (value == 0)
            {
                return;
            }

            entry.AddStatusEffect(new StatusEffect { Type = type, Value = value, Counter = counter, Turn = turn });
            if (value > 0 && type != StatusEffectType.Intimidation)
            {
                AddArmor(entry, target, StatusValue(target, StatusEffectType.Intimidation));
            }
        }

        private static void ChangeStatusKind(CharacterAbilityResult entry, Character target, bool buffs, int delta)
        {
            if (delta == 0)
            {
                return;
            }

            foreach (var type in target.GetStatusEffects().Distinct())
            {
                if (Debuffs.Contains(type) != buffs)
                {
                    entry.AddStatusEffect(new StatusEffect { Type = type, Value = delta });
                }
            }
        }

        private static void CreateCards(CharacterAbilityResult entry, Character target, string cardId, int count,
            PileType pile)
        {
            var battle = Battle;
            var owner = target as Hero ?? battle?.Hero;
            var origin = battle != null ? AbilityHelper.GetAbilityCaster() : CardOrigin.Hero;
            for (int i = 0; i < count; i++)
            {
                var card = new AbilityData { Id = cardId, Owner = owner, CardEndPosition = pile, CardOrigin = origin };
                switch (pile)
                {
                    case PileType.Hand:
                        entry.DrawnSkillsToHand.Add(card);
                        break;
                    case PileType.Discard:
                        entry.DrawnSkillsToDiscard.Add(card);
                        break;
                    default:
                        entry.DrawnSkills.Add(card);
                        break;
                }
            }
        }

        /// <summary>
        /// Marks the hero caster's first tempered damned not yet given up in this result for removal.
        /// False when there is none, so the sacrifice effect does nothing.
        /// </summary>
        private static bool SacrificeDamned(Character caster, AbilityResult result)
        {
            if (!(caster is Hero hero))
            {
                return false;
            }

            var damned = DamnedHelper.GetAllTemeperedDamnedsId(hero)
                                     .FirstOrDefault(id => !result.DamnedsToRemove.Contains(id));
            if (damned == null)
            {
                return false;
            }

            result.DamnedsToRemove.Add(damned);
            return true;
        }

        #endregion

        #region Small helpers

        private static int GetTemperanceArmor(Character character)
        {
            return Math.Min(Floor(character.ModifiedMaxHp * 0.1f), Floor(character.CurrentArmor * 0.5f));
        }

        private static StatusEffect GetHighest(Character character, Func<StatusEffectType, bool> kind)
        {
            if (character?.StatusEffects == null)
            {
                return null;
            }

            StatusEffect best = null;
            float bestValue = 0;
            foreach (var effect in character.StatusEffects)
            {
                if (!kind(effect.Type))
                {
                    continue;
                }

                float value = CharacterStatusEffectBuffHelper.GetStatusEffectValue(character, effect.Type, effect.Value);
                if (best == null || value > bestValue)
                {
                    best = effect;
                    bestValue = value;
                }
            }

            return best;
        }

        private static Character GetOpponent(Character character)
        {
            var battle = Battle;
            if (battle == null) return null;
            if (character is Hero) return battle.CurrentEnemy;
            if (character is Enemy) return battle.Hero;
            return null;
        }

        private static bool HasStatus(Character character, StatusEffectType type)
        {
            return character?.GetStatusEffect(type) != null;
        }

        /// <summary>
        /// The value as the holder reads it (perk buffs included); 0 when absent.
        /// </summary>
        private static int StatusValue(Character character, StatusEffectType type)
        {
            var effect = character?.GetStatusEffect(type);
            return effect == null ? 0 : (int)effect.Value;
        }

        /// <summary>
        /// Floor with a small tolerance, so 1.1 x 10 gives 11 despite float rounding.
        /// </summary>
        private static int Floor(float value)
        {
            return (int)Math.Floor(value + 0.0001f);
        }

        #endregion
    }
}
