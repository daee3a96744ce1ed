using UnityEngine;

namespace CoreGame.Data.Enumerations
{
    /// <summary>
    /// Values count from Counter at 0 to Corossion at 27, and Bleeding is 7. Summaries state each
    /// member's meaning. Under Temperance, max HP 80 and armor 20 give 8 versus 10, so 8 armor is
    /// gained. Under Rage, a 20-damage crit deals 30. Protection here is unrelated to
    /// StatType.Protection.
    /// </summary>
    public enum StatusEffectType
    {
        /// <summary>
        /// Status effect with negative meaning.
        /// </summary>
        Counter,

        /// <summary>
        /// Status effect with negative meaning.
        /// Equal to shielded, but for enemies.
        /// </summary>
        Break,

        /// <summary>
        /// Status effect with positive meaning.
        /// Nullyfing counter and taunt.
        /// </summary>
        Shielded,

        /// <summary>
        /// Status effect with positive meaning.
        /// X % chance to for critical 150% damage. 
        /// </summary>
        Rage,

        /// <summary>
        /// Status effect with negative meaning.
        /// Increases accuracy of enemies.
        /// </summary>
        Blur,

        /// <summary>
        /// Status effect with positive meaning.
        /// X% accuracy increase as long as it lasts.
        /// </summary>
        Precise,

        /// <summary>
        /// Status effect with negative meaning.
        /// X% receive damage increase as long as it lasts.
        /// </summary>
        Weak,

        /// <summary>
        /// Status effect with negative meaning.
        /// X damage when drawn or end turn.
        /// override - removes itself on battle end (for report)
        /// </summary>
        Bleeding,
        /// <summary>
        /// Status effect with negative meaning.
        /// Every turn the target will suffer X Ticks of Armorless Damage 
        /// or Attack Speed additional iterations, whichever is lower.
        /// </summary>
        Poison,

        /// <summary>
        /// Status effect with negative meaning.
        ///  X% to be only targeted.
        /// </summary>
        Taunt,

        /// <summary>
        /// Status effect with positive meaning.
        /// End of turn increases armor by 10% of max Hp 
        /// or 50 % of current wearer’s armour, whichever is lower.
        /// </summary>
        Temperance,

        /// <summary>
        /// Status effect with positive meaning.
        ///  While Health is below 50%, receives full armour at the start of the turn.
        /// </summary>
        Survivalist,

        /// <summary>
        /// Status effect with positive meaning.
        /// After dying is reborn with 1 armour and Hp, this effect wears off. 
        /// </summary>
        Armorsmith,

        /// <summary>
        /// Status effect with positive meaning.
        /// Unable to use any abilities 
        /// </summary>
        Stillness,

        /// <summary>
        /// Status effect with positive meaning.
        /// X% increase to all damage as long as effect lasts.
        /// </summary>
        Brutality,

        /// <summary>
        /// Status effect with positive meaning.
        /// Flat Damage Reduction as long as effect lasts.
        /// </summary>
        Fortress,

        /// <summary>
        /// Status Effect with negative meaning.
        /// - 20% damage reduction
        /// - 20% healing reduction
        /// Counter status effecct
        /// </summary>
        Desecrate,

        /// <summary>
        /// Status Effect with positive meaning.
        /// + 40{}% damage increase, -20% healing reduction
        /// </summary>
        Profanity,

        /// <summary>
        /// Status Effect with positive meaning.
        /// + 40%  healing received and given and -20 damage reduction
        /// Counter status effecct
        /// </summary>
        Martyr,

        /// <summary>
        /// Status Effect with negative meaning.
        /// +20% damage reduction and 40% decrease in healing
        /// Counter status effecct
        /// </summary>
        Rust,

        /// <summary>
        /// Status Effect with positive meaning.
        /// +20% damage reduction and 40% increase in healing
        /// </summary>
        Protection,

        /// <summary>
        /// Panic is 21 and Encircle is 22. Moving either renumbers every member after it.
        /// </summary>
        Panic,

        Encircle,

        /// <summary>
        /// Status effect with positive meaning.
        /// Gain X points of armor every time character gains a status.
        /// </summary>
        Intimidation,

        /// <summary>
        /// Status effect with positive meaning.
        /// Gain X% damage based on how many different status effects you have.
        /// </summary>
        Combo,

        /// <summary>
        /// Status effect with positive meaning.
        /// Bleed, Blur and Weak effects don’t decrease.
        /// </summary>
        Pinpoint,
        /// <summary>
        /// Decay is 26.
        /// </summary>
        Decay,

        /// <summary>
        /// Corossion is 27 and last. Append new effects after it so stored values keep their
        /// meaning.
        /// </summary>
        Corossion
    }
}
