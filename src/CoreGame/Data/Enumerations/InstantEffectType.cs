using CoreGame.Data.Ability;

namespace CoreGame.Data.Enumerations
{
    /// <summary>
    /// Values count from Heal at 0 to PenaltyCard at 51. Each documented member lists its required
    /// parameters as EffectAttribute keys without the leading underscore, so Damage needs "target"
    /// and "dmg", stored under _target and _dmg.
    /// </summary>
    public enum InstantEffectType
    {
        ///<summary>
        /// <list type="bullet">
        /// <item>Increased character healt by ability.</item>
        /// </list>
        /// 
        /// Required parameters that ability effect object should have:
        /// <list type="bullet">
        /// <item>heal</item>
        /// <item>target </item>
        /// </list>
        /// </summary>
        Heal,

        ///<summary>
        /// <list type="bullet">
        /// <item>Add status effect on character.</item>
        /// <item>Property addStatusEffect shouldn't be 0.</item>
        /// </list>
        /// 
        /// Required parameters that ability effect object should have:
        /// <list type="bullet">
        /// <item>target </item>
        /// <item>addStatusEffect</item>
        /// </list>
        ///</summary>
        AddStatusEffect,

        ///<summary>
        /// <list type="bullet">
        /// <item>Damage (dmg property), but calculates buff or debuffs.</item>
        /// </list>
        /// 
        /// Required parameters that ability effect object should have:
        /// <list type="bullet">
        /// <item>target </item>
        /// <item>dmg</item>
        /// </list>
        ///</summary>
        Damage,

        ///<summary>
        /// <list type="bullet">
        /// <item>Piercing damage (piercingDmg property).</item>
        /// </list>
        /// 
        /// Required parameters that ability effect object should have:
        /// <list type="bullet">
        /// <item>target </item>
        /// <item>piercingDmg</item>
        /// </list>
        ///</summary>
        Piercing,

        ///<summary>
        /// <list type="bullet">
        /// <item>Crush damage (crush property).</item>
        /// </list>
        /// 
        /// Required parameters that ability effect object should have:
        /// <list type="bullet">
        /// <item>target </item>
        /// <item>crush</item>
        /// </list>
        ///</summary>
        Crush,

        ///<summary>
        /// <list type="bullet">
        /// <item>Draw card.</item>
        /// </list>
        /// 
        /// Required parameters that ability effect object should have:
        /// <list type="bullet">
        /// <item>target </item>
        /// <item>drawXCards</item>
        /// </list>
        ///</summary>
        DrawXCards,

        ///<summary>
        /// <list type="bullet">
        /// <item>Discard card.</item>
        /// </list>
        /// 
        /// Required parameters that ability effect object should have:
        /// <list type="bullet">
        /// <item>target </item>
        /// <item>discardXCards</item>
        /// </list>
        ///</summary>
        DiscardXCard,

        ///<summary>
        /// <list type="bullet">
        /// <item>Set ability temporary.</item>
        /// </list>
        /// 
        /// Required parameters that ability effect object should have:
        /// <list type="bullet">
        /// <item>target </item>
        /// <item>temporary</item>
        /// </list>
        ///</summary>
        Temporary,

        ///<summary>
        /// <list type="bullet">
        /// <item>Set unpayable ability.</item>
        /// </list>
        /// 
        /// Required parameters that ability effect object should have:
        /// <list type="bullet">
        /// <item>target </item>
        /// <item>unplayable</item>
        /// </list>
        ///</summary>
        Unplayable,

        ///<summary>
        /// <list type="bullet">
        /// <item>Increased character armor by ability.</item>
        /// </list>
        /// 
        /// Required parameters that ability effect object should have:
        /// <list type="bullet">
        /// <item>target</item>
        /// <item>armor</item>
        /// </list>
        /// </summary>
        Armor,

        ///<summary>
        /// <list type="bullet">
        /// <item>Remove X cards randomly from draw, discard or hand piles.</item>
        /// </list>
        /// 
        /// Required parameters that ability effect object should have:
        /// <list type="bullet">
        /// <item>target</item>
        /// <item>burn</item>
        /// </list>
        /// </summary>
        Burn,

        ///<summary>
        /// <list type="bullet">
        /// <item>Add specific card to discard, draw or hand pile.</item>
        /// </list>
        /// 
        /// Required parameters that ability effect object should have:
        /// <list type="bullet">
        /// <item>target</item>
        /// <item>roulette</item>
        /// </list>
        /// </summary>
        Roulette,

        ///<summary>
        /// <list type="bullet">
        /// <item>Create X cards that have choosen ability.</item>
        /// </list>
        /// 
        /// Required parameters that ability effect object should have:
        /// <list type="bullet">
        /// <item>target</item>
        /// <item>createXSpecificCard</item>
        /// </list>
        /// </summary>
        CreateXSpecificCards,

        /// <summary>
        /// Pairs with key _createXCardsSpecificColor. The member name has an "s" the key lacks, so
        /// the key cannot be built from the name.
        /// </summary>
        CreateXCardsSpecificsColor,

        Stealth,

        Dizzy,

        Ethereal,

        /// <summary>
        /// ArmorDamage is 17 and RageDamage is 18. They are unrelated to DamageType.Armor and
        /// DamageType.Rage.
        /// </summary>
        ArmorDamage,

        RageDamage,

        Anathema,

        Grace,

        Purge,

        Amplify,

        Finisher,

        Steal,

        Requisition,

        Augment,

        /// <summary>
        /// StatusEffectDamage is 27, while SelfStatusEffectDmg and EnemyStatusEffectDmg are 39 and
        /// 40. The three stay separate members.
        /// </summary>
        StatusEffectDamage,

        Chain,

        Trick,

        BindTheDamned,

        BanishDamned,

        SwitchToX,

        Restore,

        EradicateSoulshards,

        Regroup,

        /// <summary>
        /// DelayHp, DelayArmor and DelayStatusEffect are 36 to 38, each with its own _delay key.
        /// </summary>
        DelayHp,

        DelayArmor,

        DelayStatusEffect,

        SelfStatusEffectDmg,

        EnemyStatusEffectDmg,

        Devouring,

        /// <summary>
        /// Pairs with key _armorMultiplier. The spelling differs, so lookups must not derive one
        /// from the other.
        /// </summary>
        ArmorMultilierEffect,

        /// <summary>
        /// Pairs with key _summonDamned, held in the constant SUMMOD_DAMNED.
        /// </summary>
        SummonDamnedEffect,

        /// <summary>
        /// Pairs with key _evokeDamneds.
        /// </summary>
        EvokeDamned,

        /// <summary>
        /// Pairs with key _sacrificeDamnedAddSE.
        /// </summary>
        SacrificeDamnedAddStatusEffect,

        SacrificeDamnedArmorRegen,

        SacrificeDamnedDamage,

        SacrificeDamnedHeal,

        ScorchDamned,

        Slavery,

        /// <summary>
        /// PenaltyCard is 51, the last value. Appending after it keeps every earlier number
        /// unchanged.
        /// </summary>
        PenaltyCard
    }
}
