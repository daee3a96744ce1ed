/*
 * Serializable ability data: rule conditions, stat modifiers with a short display label, status
 * effect entries, and an Effect hierarchy. Each Effect subclass carries its own parameters and
 * reports its InstantEffectType. Effect.CreateNewFromType turns an InstantEffectType into a fresh,
 * default-valued instance of the matching subclass. A new effect kind therefore needs a subclass,
 * an EffectType override and a case in that switch.
 */
using System;
using CoreGame.Data.Characters;
using CoreGame.Data.Enumerations;
using UnityEngine;
using AbilityObject = CoreGame.Data.Ability.Ability;

namespace CoreGame.Data.Ability
{
    /// <summary>
    /// Plain condition data used by StatModifier and Effect. It holds no logic, so the code reading
    /// it decides how RuleType, Target, the comparison and Negation combine.
    /// </summary>
    [Serializable]
    public class RuleData
    {
        public Constans.RuleAttribute RuleType;
        public RuleTargetType Target;
        public TypeOfComparison TypeOfComparison;
        public StatusEffectType StatusEffect;
        public int intParameter;
        public bool Negation;
        public bool HPOnly;
        public StatusEffectModificator BuffType;
    }

    /// <summary>
    /// A stat change with an optional RuleData condition; isFlat picks whether Parameter is shown
    /// as a plain amount or as a percentage.
    /// </summary>
    [Serializable]
    public class StatModifier
    {
        public StatType Type;
        public float Parameter;
        public bool isFlat;
        public RuleData Rule;

        public string GetDisplayString()
        {
            string valueStr;
            // The format "+#;-#;0" adds a plus to positives and a minus to negatives, and shows
            // zero as 0. Parameter is truncated toward zero first, so 12.7 as a percentage shows
            // "+12%" and -0.5 shows "0".
            if (this.isFlat)
                valueStr = ((int)this.Parameter).ToString("+#;-#;0") ?? "";
            else
                valueStr = ((int)this.Parameter).ToString("+#;-#;0") + "%";

            // Only six stat types get a label, so a flat Damage of 3 shows "DMG +3"; any other
            // type returns an empty string whatever its value.
            switch (this.Type)
            {
                case StatType.Accuracy:
                    return "ACC " + valueStr;
                case StatType.Dodge:
                    return "DODGE " + valueStr;
                case StatType.Armor:
                    return "ARMOR " + valueStr;
                case StatType.Damage:
                    return "DMG " + valueStr;
                case StatType.MaxHp:
                    return "MAX HP " + valueStr;
                case StatType.CurrentHp:
                    return "HP " + valueStr;
                default:
                    return "";
            }
        }
    }


    /// <summary>
    /// A serializable status effect entry with fields only and no behavior.
    /// </summary>
    [Serializable]
    public class StatusEffect
    {
        public StatusEffectType Type;
        public int Counter;
        public float Value;
        public bool isDelay;
        public int Turn;


    }
}

namespace CoreGame.Data.Ability.Effects
{
    /// <summary>
    /// Base of every instant effect. ChanceToApply starts at 100 on each new instance, and
    /// subclasses add parameter fields and fix EffectType.
    /// </summary>
    public abstract class Effect
    {
        public AbilityEffectTarget Target;
        public RuleData EffectRule;

        public float ChanceToApply = 100;

        /// <summary>
        /// Each subclass returns a constant matching the case in CreateNewFromType that builds it;
        /// for example, HealEffect reports Heal.
        /// </summary>
        public abstract InstantEffectType EffectType { get; }
        
        /// <summary>
        /// Every call builds a new instance, so setting its fields affects no other effect. A type
        /// with no case, including any InstantEffectType value added later without one, returns
        /// null.
        /// </summary>
        public static Effect CreateNewFromType(InstantEffectType type)
        {
            switch (type)
            {
                case InstantEffectType.Heal:
                    return new HealEffect();
                case InstantEffectType.AddStatusEffect:
                    return new AddStatusEffect();
                case InstantEffectType.Damage:
                    return new DamageEffect();
                case InstantEffectType.Piercing:
                    return new PiercingDamageEffect();
                case InstantEffectType.DrawXCards:
                    return new AddSkillsEffect();
                case InstantEffectType.DiscardXCard:
                    return new DiscradCardEffect();
                case InstantEffectType.Unplayable:
                    return new Assets.Scripts.CoreGame.Data.Ability.Effects.UnplayableCardEffect();
                case InstantEffectType.Temporary:
                    return new TemporaryCardEffect();
                case InstantEffectType.Armor:
                    return new ArmorEffect();
                case InstantEffectType.Crush:
                    return new CrushEffect();
                case InstantEffectType.Burn:
                    return new BurnEffect();
                case InstantEffectType.Roulette:
                    return new RouletteEffect();
                case InstantEffectType.CreateXSpecificCards:
                    return new CreateXSpecificCard();
                case InstantEffectType.CreateXCardsSpecificsColor:
                    return new CreateXCardsOfSpecificColor();
                case InstantEffectType.Stealth:
                    return new StealthEffect();
                case InstantEffectType.Dizzy:
                    return new DizzyEffect();
                case InstantEffectType.Ethereal:
                    return new EtherealEffect();
                case InstantEffectType.ArmorDamage:
                    return new Assets.Scripts.CoreGame.Data.Ability.Effects.ArmorDamageEffect();
                case InstantEffectType.RageDamage:
                    return new Assets.Scripts.CoreGame.Data.Ability.Effects.RageDamageEffect();
                case InstantEffectType.Anathema:
                    return new AnathemaCardEffectcs();
                case InstantEffectType.Grace:
                    return new GraceCardEffect();
                case InstantEffectType.Purge:
                    return new PurgeCardEffect();
                case InstantEffectType.Amplify:
                    return new AmplifyCardEffect();
                case InstantEffectType.Finisher:
                    return new FinisherCardEffect();
                case InstantEffectType.Steal:
                    return new Assets.Scripts.CoreGame.Data.Ability.Effects.StealCardEffect();
                case InstantEffectType.Requisition:
                    return new Assets.Scripts.CoreGame.Data.Ability.Effects.RequisitionCardEffect();
                case InstantEffectType.Augment:
                    return new Assets.Scripts.CoreGame.Data.Ability.Effects.AugmentCardEffect();
                case InstantEffectType.StatusEffectDamage:
                    return new StatusEffectDamageEffect();
                case InstantEffectType.Chain:
                    return new ChainCardEffect();
                case InstantEffectType.Trick:
                    return new TrickEffect();
                case InstantEffectType.BindTheDamned:
                    return new BindTheDamnedEffect();
                case InstantEffectType.BanishDamned:
                    return new BanishDamnedEffect();
                case InstantEffectType.SwitchToX:
                    return new SwitchToXEffect();
                case InstantEffectType.Restore:
                    return new RestoreEffect();
                case InstantEffectType.EradicateSoulshards:
                    return new EradicateSoulshardsEffect();
                case InstantEffectType.Regroup:
                    return new RegroupEffect();
                case InstantEffectType.DelayArmor:
                    return new DelayArmorEffect();
                case InstantEffectType.DelayHp:
                    return new DelayHpEffect();
                case InstantEffectType.DelayStatusEffect:
                    return new DelayStatusEffect();
                case InstantEffectType.SelfStatusEffectDmg:
                    return new SelfStatusEffectDamage();
                case InstantEffectType.EnemyStatusEffectDmg:
                    return new Assets.Scripts.CoreGame.Data.Ability.Effects.EnemyStatusEffectDamage();
                case InstantEffectType.Devouring:
                    return new DevouringDmgEffect();
                case InstantEffectType.ArmorMultilierEffect:
                    return new ArmorMutiplier();
                case InstantEffectType.SummonDamnedEffect:
                    return new SummonDamnedEffect();
                case InstantEffectType.EvokeDamned:
                    return new EvokeDamnedsEffect();
                case InstantEffectType.SacrificeDamnedAddStatusEffect:
                    return new SacrificeDamnedAddStatusEffect();
                case InstantEffectType.SacrificeDamnedArmorRegen:
                    return new SacrificeDamnedRegenArmor();
                case InstantEffectType.SacrificeDamnedDamage:
                    return new SacrificeDamnedDamageEffect();
                case InstantEffectType.SacrificeDamnedHeal:
                    return new SacrificeDamnedHealEffect();
                case InstantEffectType.ScorchDamned:
                    return new ScorchDamnedEffect();
                case InstantEffectType.Slavery:
                    return new SlaveryEffect();
                case InstantEffectType.PenaltyCard:
                    return new PenaltyCard();
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// Heal parameters: a float Value beside the inherited Target, rule and chance.
    /// </summary>
    public class HealEffect : Effect
    {
        public float Value;
        public override InstantEffectType EffectType => InstantEffectType.Heal;
    }

    /// <summary>
    /// Type, Counter, IsDelay and Value mirror the fields of a StatusEffect entry. Boost has no
    /// counterpart there, and StatusEffect's Turn has none here.
    /// </summary>
    public class AddStatusEffect : Effect
    {

        public StatusEffectType StatusEffect;
        public int Counter;
        public bool IsDelay;
        public float Value;
        public int Boost;
        public override InstantEffectType EffectType => InstantEffectType.AddStatusEffect;
    }

    /// <summary>
    /// Damage parameters, including whether it can crit and a Multistrike count; the class holds
    /// only values, no calculation.
    /// </summary>
    public class DamageEffect : Effect
    {
        public override InstantEffectType EffectType => InstantEffectType.Damage;
        
        public float AttackModifier;
        public float BaseCritChance;
        public bool CanCrit;
        public int Multistrike;
        public int DamagePlayedBuff;
    }

    /// <summary>
    /// An empty class that does not derive from Effect, so CreateNewFromType cannot return it.
    /// </summary>
    public class TauntEffect
    {
    }
}
