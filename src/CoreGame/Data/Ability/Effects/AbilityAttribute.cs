/*
 * Declares Effect subclasses that carry data only. Each overrides EffectType to return one fixed
 * InstantEffectType, and none has methods, so a kind is told apart by that value alone. Several
 * class names differ from the value they report, which matters when matching a class to its type.
 * AbilityAttribute holds string constants used as attribute keys. The last three effect classes
 * are declared outside any namespace.
 */
using CoreGame.Data.Ability;
using CoreGame.Data.Ability.Effects;
using CoreGame.Data.Enumerations;
using Assets.Scripts.CoreGame.Enumerations;

namespace CoreGame.Data.Ability.Effects
{
    /// <summary>
    /// Pairs an integer Value with a Modificators choice; PurgeCardEffect carries the same two
    /// fields but reports Purge.
    /// </summary>
    public class AmplifyCardEffect : Effect
    {
        public int Value;
        public Modificators Modificator;
        public override InstantEffectType EffectType { get { return InstantEffectType.Amplify; } }
    }



    public class ArmorEffect : Effect
    {
        public int Value;
        public override InstantEffectType EffectType { get { return InstantEffectType.Armor; } }
    }

    /// <summary>
    /// Reports ArmorMultilierEffect, and its Multiplier is an int, unlike the float multipliers in
    /// StatusEffectDamageEffect and FinisherCardEffect.
    /// </summary>
    public class ArmorMutiplier : Effect
    {
        public int Multiplier;
        public override InstantEffectType EffectType { get { return InstantEffectType.ArmorMultilierEffect; } }
    }

    public class DelayArmorEffect : Effect
    {
        public int Value;
        public override InstantEffectType EffectType { get { return InstantEffectType.DelayArmor; } }
    }

    public class DelayHpEffect : Effect
    {
        public int Value;
        public override InstantEffectType EffectType { get { return InstantEffectType.DelayHp; } }
    }

    /// <summary>
    /// Carries an amount and the StatusEffectType it refers to.
    /// </summary>
    public class DelayStatusEffect : Effect
    {
        public int Value;
        public StatusEffectType StatusEffectType;
        public override InstantEffectType EffectType { get { return InstantEffectType.DelayStatusEffect; } }
    }

    public class EvokeDamnedsEffect : Effect
    {
        public int Count;
        public override InstantEffectType EffectType { get { return InstantEffectType.EvokeDamned; } }
    }


    /// <summary>
    /// The damage effects (Piercing, StatusEffectDamage, Crush, Devouring) each declare their own
    /// crit chance, crit flag, Multistrike and DamagePlayedBuff instead of sharing a base, so a new
    /// common damage field has to be added to each of the four.
    /// </summary>
    public class PiercingDamageEffect : Effect
    {
        public float AttackModifier;
        public float BaseCritChance;
        public bool CanCrit;
        public int Multistrike;
        public int DamagePlayedBuff;
        public override InstantEffectType EffectType { get { return InstantEffectType.Piercing; } }
    }

    /// <summary>
    /// Uses a float Multiplier where the other damage effects use AttackModifier or Damage, and
    /// also names a StatusEffectType.
    /// </summary>
    public class StatusEffectDamageEffect : Effect
    {
        public StatusEffectType Type;
        public float Multiplier;
        public bool CanCrit;
        public float BaseCritChance;
        public int Multistrike;
        public int DamagePlayedBuff;
        public override InstantEffectType EffectType { get { return InstantEffectType.StatusEffectDamage; } }
    }

    /// <summary>
    /// Combines a Count with a string Id.
    /// </summary>
    public class SummonDamnedEffect : Effect
    {
        public int Count;
        public string Id;
        public override InstantEffectType EffectType { get { return InstantEffectType.SummonDamnedEffect; } }
    }

    public class CrushEffect : Effect
    {
        public float Damage;
        public int Multistrike;
        public int DamagePlayedBuff;
        public float BaseCritChance;
        public bool CanCrit;
        public override InstantEffectType EffectType { get { return InstantEffectType.Crush; } }
    }

    public class DevouringDmgEffect : Effect
    {
        public float AttackModifier;
        public float BaseCritChance;
        public bool CanCrit;
        public int Multistrike;
        public int DamagePlayedBuff;
        public override InstantEffectType EffectType { get { return InstantEffectType.Devouring; } }
    }

    /// <summary>
    /// Stealth and the other field-less effects below carry no data beyond their EffectType value.
    /// </summary>
    public class StealthEffect : Effect
    {
        public override InstantEffectType EffectType { get { return InstantEffectType.Stealth; } }
    }

    public class BurnEffect : Effect
    {
        public override InstantEffectType EffectType { get { return InstantEffectType.Burn; } }
    }

    public class EtherealEffect : Effect
    {
        public override InstantEffectType EffectType { get { return InstantEffectType.Ethereal; } }
    }

    /// <summary>
    /// Reports DrawXCards; SkillsCount is its only field.
    /// </summary>
    public class AddSkillsEffect : Effect
    {
        public int SkillsCount;
        public override InstantEffectType EffectType { get { return InstantEffectType.DrawXCards; } }
    }

    public class DizzyEffect : Effect
    {
        public override InstantEffectType EffectType { get { return InstantEffectType.Dizzy; } }
    }

    public class SwitchToXEffect : Effect
    {
        public string AbilityId;

        public override InstantEffectType EffectType { get { return InstantEffectType.SwitchToX; } }
    }

    public class AnathemaCardEffectcs : Effect
    {
        public override InstantEffectType EffectType { get { return InstantEffectType.Anathema; } }
    }

    public class TemporaryCardEffect : Effect
    {
        public override InstantEffectType EffectType { get { return InstantEffectType.Temporary; } }
    }

    /// <summary>
    /// Reports DiscardXCard, with the amount held in DiscardCardCount.
    /// </summary>
    public class DiscradCardEffect : Effect
    {
        public int DiscardCardCount;

        public override InstantEffectType EffectType { get { return InstantEffectType.DiscardXCard; } }
    }

    /// <summary>
    /// Holds a Side value in Slab and reports Chain.
    /// </summary>
    public class ChainCardEffect : Effect
    {
        public Side Slab;
        public override InstantEffectType EffectType { get { return InstantEffectType.Chain; } }
    }

    /// <summary>
    /// This is the only amount field here written in lower case (value), so code reading it must
    /// use that spelling.
    /// </summary>
    public class EradicateSoulshardsEffect : Effect
    {
        public int value;
        public override InstantEffectType EffectType { get { return InstantEffectType.EradicateSoulshards; } }
    }

    /// <summary>
    /// Each SacrificeDamned class carries an int Value. The armor one reports
    /// SacrificeDamnedArmorRegen, and the status one also names a StatusEffectType.
    /// </summary>
    public class SacrificeDamnedDamageEffect : Effect
    {
        public int Value;
        public override InstantEffectType EffectType { get { return InstantEffectType.SacrificeDamnedDamage; } }
    }

    public class SacrificeDamnedHealEffect : Effect
    {
        public int Value;
        public override InstantEffectType EffectType { get { return InstantEffectType.SacrificeDamnedHeal; } }
    }

    public class SacrificeDamnedRegenArmor : Effect
    {
        public int Value;
        public override InstantEffectType EffectType { get { return InstantEffectType.SacrificeDamnedArmorRegen; } }
    }

    public class SacrificeDamnedAddStatusEffect : Effect
    {
        public StatusEffectType Type;
        public int Value;
        public override InstantEffectType EffectType { get { return InstantEffectType.SacrificeDamnedAddStatusEffect; } }
    }

    public class BanishDamnedEffect : Effect
    {
        public override InstantEffectType EffectType { get { return InstantEffectType.BanishDamned; } }
    }

    public class ScorchDamnedEffect : Effect
    {
        public override InstantEffectType EffectType { get { return InstantEffectType.ScorchDamned; } }
    }

    public class BindTheDamnedEffect : Effect
    {
        public override InstantEffectType EffectType { get { return InstantEffectType.BindTheDamned; } }
    }

    public class SlaveryEffect : Effect
    {
        public override InstantEffectType EffectType { get { return InstantEffectType.Slavery; } }
        /// <summary>
        /// Declared after the property; member order has no effect in C#.
        /// </summary>
        public int Value;
    }
   

    /// <summary>
    /// Holds a single float DamageMultiplier and reports Finisher.
    /// </summary>
    public class FinisherCardEffect : Effect
    {
        public float DamageMultiplier;

        public override InstantEffectType EffectType { get { return InstantEffectType.Finisher; } }
    }

    public class RegroupEffect : Effect
    {
        public override InstantEffectType EffectType { get { return InstantEffectType.Regroup; } }
    }

    /// <summary>
    /// Names a card by its string CardId and reports Trick.
    /// </summary>
    public class TrickEffect : Effect
    {
        public string CardId;

        public override InstantEffectType EffectType { get { return InstantEffectType.Trick; } }
    }

    public class PenaltyCard : Effect
    {
        public override InstantEffectType EffectType { get { return InstantEffectType.PenaltyCard; } }
    }

    public class GraceCardEffect : Effect
    {
        public override InstantEffectType EffectType { get { return InstantEffectType.Grace; } }
    }

    public class RestoreEffect : Effect
    {
        public override InstantEffectType EffectType { get { return InstantEffectType.Restore; } }
    }

    public class PurgeCardEffect : Effect
    {
        public Modificators Modificator;
        public int Value;

        public override InstantEffectType EffectType { get { return InstantEffectType.Purge; } }
    }
}

namespace CoreGame.Data.Ability
{
    /// <summary>
    /// String keys, each written as an underscore followed by a camel-case name. Because they are
    /// const, their values are compiled into every place that uses them.
    /// </summary>
    public class AbilityAttribute
    {
        public const string ID = "_id";
        public const string RATRTY_LEVLEL = "_rarityLevel";
        public const string ABILITY_TYPE = "_abilityType";
        public const string NAME = "_name";
        public const string ICON = "_icon";
        public const string FX = "_fx";
        public const string SFX = "_sfx";
        public const string ANIM = "_anim";
        public const string POSSIBLE_TARGET = "_possibleTarget";
        public const string SUCCESS_CHANCE = "_successChance";
        public const string EFFECTS = "_effects";
        public const string BASE_CRIT_CHANCE = "_baseCritChance";
        public const string CAN_CRIT = "_canCrit";
        public const string COST = "_cost";
        public const string CURRENCY_COST = "_currencyCost";
        public const string ABILITY_TAG = "_tags";
        public const string MANA_TYPE = "_manaType";
        public const string CHARGES = "_charges";
        public const string SLAB_CHARGES = "_slkabCharges";
    }
}

/// <summary>
/// Global namespace; the expression-bodied EffectType behaves the same as the getter blocks above.
/// Gives a card id, a copy count and a PileType.
/// </summary>
public class CreateXSpecificCard : Effect
{
    public string CardId;
    public int CardCopyCount;
    public PileType Pile;

    public override InstantEffectType EffectType => InstantEffectType.CreateXSpecificCards;
}

/// <summary>
/// Writes AbilityManaType with its full namespace and reports CreateXCardsSpecificsColor.
/// </summary>
public class CreateXCardsOfSpecificColor : Effect
{
    public CoreGame.Data.Ability.AbilityManaType ManaType;
    public int CardCount;
    public PileType Pile;

    public override InstantEffectType EffectType => InstantEffectType.CreateXCardsSpecificsColor;
}

/// <summary>
/// Holds only an IsDelayed flag and reports Roulette.
/// </summary>
public class RouletteEffect : Effect
{
    public bool IsDelayed;

    public override InstantEffectType EffectType { get { return InstantEffectType.Roulette; } }
}
