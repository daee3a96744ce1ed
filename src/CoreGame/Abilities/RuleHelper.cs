/*
 * Decides whether an ability rule holds in battle by dispatching on RuleData.RuleType to one check
 * per condition. Each check reads rule.Target to test either the caster or the target, where any
 * value other than Caster means the target. Most checks invert their answer when rule.Negation is
 * set; the HP and armor comparisons ignore it and use TypeOfComparison instead. A null rule, or a
 * rule type with no case, counts as met.
 */
using CoreGame.Constans;
using CoreGame.Data.Ability;
using CoreGame.Data.Ability.Effects;
using CoreGame.Data.Characters;
using CoreGame.Data.Enumerations;
using CoreGame.Data.Game.Tactic;

namespace CoreGame.Abilities
{
    public static class RuleHelper
    {
        #region Properties

        private static BattleData _data => GameData.Current.BattleData;

        #endregion

        /// <summary>
        /// Only the damage rule reads data; the other rule types take state from the characters or
        /// from AbilityHelper. Callers may pass a null rule to mean "no condition".
        /// </summary>
        public static bool RuleIsMet(RuleData rule, BattleData data, Character caster, Character target, string abilityId, Effect e)
        {
            if (rule == null) return true;
            
            var ability = AbilityDatabase.GetAbilityById(abilityId);
            switch (rule.RuleType)
            {
                case RuleAttribute.AbilityIsUsedFirstTime:
                    return IsAbilityUsedFirstTime(abilityId);
                case RuleAttribute.CharacterHasASpecifiedHPValue:
                    return IsACharacterHasASpecifiedHPValue(caster, target, rule);
                case RuleAttribute.CharacterHasASpecifiedArmorValue:
                    return IsACharacterHasASpecifiedArmorValue(caster, target, rule);
                case RuleAttribute.CharacterHasSpecifiedStatusEffect:
                    return IsACharacterHasStatusEffect(caster, target, rule, e, ability);
                case RuleAttribute.CharacterHasAnyTypeBuffOrDebuff:
                    return IsCharacterHasBuffOrDebuff(caster, target, rule);
                case RuleAttribute.CharacterHasDealtAnyDamage:
                    return IsCharacterDealAnyDamage(caster, target, rule, data);
            }
            return true;
        }

        /// <summary>
        /// A side counts as having a buff or debuff when EffectHelper returns any highest-value
        /// buff or debuff for that character. Negation asks for none. A BuffType other than Buff is
        /// treated as a debuff check.
        /// </summary>
        private static bool IsCharacterHasBuffOrDebuff(Character caster, Character target, RuleData rule)
        {
            if (rule.Negation)
            {
                if (rule.Target == RuleTargetType.Caster)
                {
                    if (rule.BuffType == StatusEffectModificator.Buff)
                        return EffectHelper.GetBuffWithHighestValue(caster) == null;
                    
                    return EffectHelper.GetDebuffWithHighestValue(caster) == null;
                }
                else
                {
                    if (rule.BuffType == StatusEffectModificator.Buff)
                        return EffectHelper.GetBuffWithHighestValue(target) == null;

                    return EffectHelper.GetDebuffWithHighestValue(target) == null;
                }
            }

            if (rule.Target == RuleTargetType.Caster)
            {
                if(rule.BuffType == StatusEffectModificator.Buff)
                    return EffectHelper.GetBuffWithHighestValue(caster) != null;

                return EffectHelper.GetDebuffWithHighestValue(caster) != null;
            }

            if(rule.BuffType == StatusEffectModificator.Buff)
                return EffectHelper.GetBuffWithHighestValue(target) != null;

            return EffectHelper.GetDebuffWithHighestValue(target) != null;
        }

        /// <summary>
        /// Tests for one specific StatusEffectType on the chosen character; with Negation set it
        /// passes only when that effect is absent.
        /// </summary>
        private static bool IsACharacterHasStatusEffect(Character caster, Character target, RuleData rule, Effect e, CoreGame.Data.Ability.Ability a)
        {
            if (rule.Negation)
            {
                if (rule.Target == RuleTargetType.Caster)
                    return !IsCharacterHasStatusEffect(caster, rule.StatusEffect);

                return !IsCharacterHasStatusEffect(target, rule.StatusEffect);
            }

            if (rule.Target == RuleTargetType.Caster)
                return IsCharacterHasStatusEffect(caster, rule.StatusEffect);
                
            
            return IsCharacterHasStatusEffect(target, rule.StatusEffect);
        }

        private static bool IsAbilityUsedFirstTime(string abilityId)
        {
            // A use count of zero from AbilityHelper means this ability has not been used yet.
            return AbilityHelper.GetAmountToAbilityUsed(abilityId) == 0;
        }

        private static bool IsACharacterHasASpecifiedHPValue(Character caster, Character target, RuleData ruleData)
        {
            if (ruleData.Target == RuleTargetType.Caster)
            {
                return CharacterHasSpecifiedHp(caster, ruleData.TypeOfComparison, ruleData.intParameter);
            }

            return CharacterHasSpecifiedHp(target, ruleData.TypeOfComparison, ruleData.intParameter);
        }

        private static bool IsACharacterHasASpecifiedArmorValue(Character caster, Character target, RuleData ruleData)
        {
            if (ruleData.Target == RuleTargetType.Caster)
            {
                return CharacterHasSpecifiedArmor(caster, ruleData.TypeOfComparison, ruleData.intParameter);
            }

            return CharacterHasSpecifiedArmor(target, ruleData.TypeOfComparison, ruleData.intParameter);
        }

        /// <summary>
        /// Compares HP as a whole-number percentage of MaxHp, with integer division truncating it.
        /// For example, 45 of 120 HP gives 4500 / 120 = 37, not 37.5. MaxHp must be nonzero, or the
        /// division throws.
        /// </summary>
        private static bool CharacterHasSpecifiedHp(Character character, TypeOfComparison typeOfComparison, int hpValue)
        {
            int hpPercentage = ((character.CurrentHp * 100) / character.MaxHp);

            // Both comparisons are strict, so a percentage equal to hpValue fails LargeThan and
            // also fails every other comparison type. Any type other than LargeThan is handled as
            // "less than".
            if (typeOfComparison == TypeOfComparison.LargeThan)
            {
                return hpPercentage > hpValue;
            }

            return hpPercentage < hpValue;
        }

        /// <summary>
        /// Compares raw CurrentArmor, not a percentage, with the same strict greater-or-less rule
        /// as the HP check.
        /// </summary>
        private static bool CharacterHasSpecifiedArmor(Character character, TypeOfComparison typeOfComparison, int armorValue)
        {
            if (typeOfComparison == TypeOfComparison.LargeThan)
            {
                return character.CurrentArmor > armorValue;
            }

            return character.CurrentArmor < armorValue;
        }

        private static bool IsCharacterHasStatusEffect(Character character, StatusEffectType statusEffect)
        {
            var status = character.GetStatusEffect(statusEffect);
            return status != null;
        }

        private static bool IsCharacterHasAnyStatusEffect(Character character)
        {
            var cStatus = character.GetStatusEffects();
            return cStatus != null && cStatus.Count > 0;
        }
        
        /// <summary>
        /// Reads the hero and enemy damage counters in battleData.DamageInfo. For the caster side,
        /// a Hero caster uses the Hero counters and any other caster uses the Enemy counters. For
        /// the target side, an Enemy target uses the Enemy counters and any other target uses the
        /// Hero counters. HPOnly looks at HP damage alone.
        /// </summary>
        private static bool IsCharacterDealAnyDamage(Character caster, Character target, RuleData rule, BattleData battleData)
        {
            if (rule.Negation)
            {
                // Negated branch: passes when the selected counter is zero. The HP counter is used
                // with HPOnly, and the armor counter is used otherwise.
                if (rule.HPOnly)
                {
                    if (rule.Target == RuleTargetType.Caster)
                    {
                        switch (caster)
                        {
                            case Hero:
                                return battleData.DamageInfo.HeroDealtDamageToHp == 0;
                            default:
                                return battleData.DamageInfo.EnemyDealtDamageToHp == 0;
                        }
                    }
                    else
                    {
                        switch (target)
                        {
                            case Enemy:
                                return battleData.DamageInfo.EnemyDealtDamageToHp == 0;
                            default:
                                return battleData.DamageInfo.HeroDealtDamageToHp == 0;
                        }
                    }
                }
                else
                {
                    if (rule.Target == RuleTargetType.Caster)
                    {
                        switch (caster)
                        {
                            case Hero:
                                return battleData.DamageInfo.HeroDealtDamageToArmor == 0;
                            default:
                                return battleData.DamageInfo.EnemyDealtDamageToArmor == 0;
                        }
                    }
                    else
                    {
                        switch (target)
                        {
                            case Enemy:
                                return battleData.DamageInfo.EnemyDealtDamageToArmor == 0;
                            default:
                                return battleData.DamageInfo.HeroDealtDamageToArmor == 0;
                        }
                    }
                }
            }
            else
            {
                // Plain branch: with HPOnly, any HP damage above zero passes. Without it, damage
                // to either armor or HP passes; for example, 0 to HP and 3 to armor is enough.
                if (rule.HPOnly)
                {
                    if (rule.Target == RuleTargetType.Caster)
                    {
                        switch (caster)
                        {
                            case Hero:
                                return battleData.DamageInfo.HeroDealtDamageToHp > 0;
                            default:
                                return battleData.DamageInfo.EnemyDealtDamageToHp > 0;
                        }
                    }
                    else
                    {
                        switch (target)
                        {
                            case Enemy:
                                return battleData.DamageInfo.EnemyDealtDamageToHp > 0;
                            default:
                                return battleData.DamageInfo.HeroDealtDamageToHp > 0;
                        }
                    }
                }
                else
                {
                    if (rule.Target == RuleTargetType.Caster)
                    {
                        switch (caster)
                        {
                            case Hero:
                                return battleData.DamageInfo.HeroDealtDamageToArmor > 0 || 
                                       battleData.DamageInfo.HeroDealtDamageToHp > 0;
                            default:
                                return battleData.DamageInfo.EnemyDealtDamageToArmor > 0 || 
                                       battleData.DamageInfo.EnemyDealtDamageToHp > 0;
                        }
                    }
                    else
                    {
                        switch (target)
                        {
                            case Enemy:
                                return battleData.DamageInfo.EnemyDealtDamageToArmor > 0 || 
                                       battleData.DamageInfo.EnemyDealtDamageToHp > 0;
                            default:
                                return battleData.DamageInfo.HeroDealtDamageToArmor > 0 || 
                                       battleData.DamageInfo.HeroDealtDamageToHp > 0;
                        }
                    }
                }
            }

            return true;
        }

        private static Character GetRuleTarget(RuleData ruleData, Character caster, Effect e, CoreGame.Data.Ability.Ability ability)
        {
            if (ruleData.Target == RuleTargetType.Caster ||
                //If effect target and ability target are the same the rule target always should be like effect target
                ((e.Target == AbilityEffectTarget.Caster && ruleData.Target == RuleTargetType.Target) || 
                 (ability.PossibleTarget == TargetType.Caster && e.Target == AbilityEffectTarget.Target)))
            {
                return caster;
            }
            
            return caster is Hero ? GameData.Current.BattleData.CurrentEnemy : GameData.Current.BattleData.Hero;
        }
    }
}
