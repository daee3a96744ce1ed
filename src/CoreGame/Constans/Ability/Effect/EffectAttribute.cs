namespace CoreGame.Constans.Ability.Effect
{
    /// <summary>
    /// Keys naming attributes in ability effect data. Each starts with an underscore, and the
    /// stored data must match the string exactly. Renaming a constant leaves the data intact, but
    /// editing a string orphans entries stored under the old key. InstantEffectType docs list the
    /// same keys without the underscore, so "dmg" there is "_dmg" here.
    /// </summary>
    public static class EffectAttribute
    {
        /// <summary>
        /// Key for the "target" attribute, for all ability classes.
        /// </summary>
        public const string TARGET = "_target";

        /// <summary>
        /// Key for the "ChanceToApply" attribute, for all ability classes.
        /// </summary>
        public const string CHANCE_TO_APPLY = "_chanceToApply";

        /// <summary>
        /// Key for the "Rule" attribute, for all ability classes.
        /// </summary>
        public const string RULE = "_rule";

        /// <summary>
        /// Key for the "StatusEffect" attribute, for all ability classes.
        /// </summary>
        public const string ADD_STATUS_EFFECT = "_addStatusEffect";

        /// <summary>
        /// Key for the "value" attribute, for all ability classes.
        /// Heal amount.
        /// </summary>
        public const string HEAL = "_heal";

        /// <summary>
        /// Key for the "value" attribute, for all ability classes.
        /// Damage amount.
        /// </summary>
        public const string DAMAGE = "_dmg";

        /// <summary>
        /// Key for the "value" attribute, for all ability classes.
        /// Piercing damage amount.
        /// </summary>
        public const string PIERCING_DAMAGE = "_piercingDmg";

        /// <summary>
        /// Key to "Armor" attribute.
        /// </summary>
        public const string ARMOR = "_armor";

        /// <summary>
        /// Key to "Crush" attribute.
        /// </summary>
        public const string CRUSH = "_crush";

        /// <summary>
        /// Key to "Counter" attribute.
        /// </summary>
        public const string COUNTER = "_counter";

        /// <summary>
        /// Key to document a "critical chance" value
        /// </summary>
        public const string BASE_CRIT_CHANCE = "_baseCritChance";

        /// <summary>
        /// Key to document critical ability
        /// </summary>
        public const string CAN_CRIT = "_canCrit";

        /// <summary>
        /// Key to draw card effect.
        /// </summary>
        public const string DRAW_CARD = "_drawXCards";

        /// <summary>
        /// Key to discard card effect.
        /// </summary>
        public const string DISCARD_CARD = "_discardXCards";

        /// <summary>
        /// Key to "unplayable abilitity" attribute
        /// </summary>
        public const string UNPLAYABLE = "_unplayable";

        /// <summary>
        /// Key to "temporary" attribute
        /// </summary>
        public const string TEMPORARY = "_temporary";

        /// <summary>
        /// Key to "Burn" attribute
        /// </summary>
        public const string BURN = "_burn";

        /// <summary>
        /// Key to "Roulette" attribute
        /// </summary>
        public const string ROULETTE = "_roulette";

        /// <summary>
        /// Key to "CreateXSpecificCard" attribute
        /// </summary>
        public const string CREATE_X_SPECIFIC_CARD = "_createXSpecificCard";

        /// <summary>
        /// Key to "CreateXCardsSpecificColor" attribute
        /// </summary>
        public const string CREATE_X_CARDS_SPECIFIC_COLOR = "_createXCardsSpecificColor";

        /// <summary>
        /// Key to "Stealth" attribute
        /// </summary>
        public const string STEALTH = "_stealth";

        /// <summary>
        /// Key to "Dizzy" attribute
        /// </summary>
        public const string DIZZY = "_dizzy";

        /// <summary>
        /// Key to "Ethereal" effect
        /// </summary>
        public const string ETHEREAL = "_ethereal";

        /// <summary>
        /// Key to "ArmorDamage" attribute
        /// </summary>
        public const string ARMOR_DAMAGE = "_armorDamage";

        /// <summary>
        /// Key to "RageDamage" attribute
        /// </summary>
        public const string RAGE_DAMAGE = "_rageDamage";

        /// <summary>
        /// From here on each key shares its stem with an InstantEffectType member, as _anathema
        /// with Anathema. Add both together.
        /// </summary>
        public const string ANATHEMA = "_anathema";

        public const string GRACE = "_grace";

        public const string PURGE = "_purge";

        public const string AMPLIFY = "_amplify";

        public const string FINISHER = "_finisher";

        public const string STEAL = "_steal";

        public const string REQUISITION = "_requisition";

        public const string AUGMENT = "_augment";

        /// <summary>
        /// This is distinct from the self and enemy variants further down. Each of the three keys
        /// stands alone.
        /// </summary>
        public const string STATUS_EFFECT_DAMAGE = "_statusEffectDamage";

        public const string CHAIN = "_chain";

        public const string TRICK = "_trick";

        public const string BIND_THE_DAMNED = "_bindTheDamned";

        public const string BANISH_DAMNED = "_banishDamned";

        /// <summary>
        /// Pairs with InstantEffectType.SwitchToX.
        /// </summary>
        public const string SWITCH_TO_X = "_switchToX";

        public const string RESTORE = "_restore";

        /// <summary>
        /// Pairs with InstantEffectType.EradicateSoulshards.
        /// </summary>
        public const string ERADICATE_SOULSHARDS = "_eradicateSoulshards";

        public const string REGROUP = "_regroup";

        /// <summary>
        /// The three delay keys separate HP, armor and status effect variants, matching DelayHp,
        /// DelayArmor and DelayStatusEffect.
        /// </summary>
        public const string DELAY_HP = "_delayHp";
        public const string DELAY_ARMOR = "_delayArmor";
        public const string DELAY_STATUS_EFFECT = "_delayStatusEffect";

        /// <summary>
        /// The key spells out "Damage" while the enum member is SelfStatusEffectDmg, so neither can
        /// be derived from the other's text.
        /// </summary>
        public const string SELF_STATUS_EFFECT_DAMAGE = "_selfStatusEffectDamage";

        /// <summary>
        /// Same difference as above: "Damage" here, EnemyStatusEffectDmg in the enum.
        /// </summary>
        public const string ENEMY_STATUS_EFFECT_DAMAGE = "_enemyStatusEffectDamage";

        /// <summary>
        /// Key to devouring attack effect.
        /// </summary>
        public const string DEVOURING = "_devouring";

        /// <summary>
        /// Key to ArmorMultiplierEffect effect.
        /// </summary>
        public const string ARMOR_MULTIPLIER = "_armorMultiplier";

        /// <summary>
        /// Key to SummonDamnedEffect effect.
        /// </summary>
        public const string SUMMOD_DAMNED = "_summonDamned";

        /// <summary>
        /// The key text ends in "Damneds" while the enum member is EvokeDamned. Match on the key
        /// string.
        /// </summary>
        public const string EVOKE_DAMNEDS = "_evokeDamneds";

        /// <summary>
        /// The key abbreviates to "SE" though the constant name spells out status effect. Code
        /// reading data must use the short form.
        /// </summary>
        public const string SACRIFICE_DAMNED_ADD_STATUS_EFFECT = "_sacrificeDamnedAddSE";

        public const string SACRIFICE_DAMNED_ARMOR_REGEN = "_sacrificeDamnedArmorRegen";

        public const string SACRIFICE_DAMNED_DAMAGE = "_sacrificeDamnedDamage";

        public const string SACRIFICE_DAMNED_HEAL = "_sacrificeDamnedHeal";

        public const string SCORCH_DAMNED = "_scorchDamned";

        /// <summary>
        /// StatType also has a Slavery member. This is the effect key, a different thing.
        /// </summary>
        public const string SLAVERY = "_slavery";

        /// <summary>
        /// Pairs with InstantEffectType.PenaltyCard, the last member there.
        /// </summary>
        public const string PENALTY_CARD = "_penaltyCard";
    }
}
