namespace CoreGame.Constans
{
    /// <summary>
    /// RuleAttribute, represents the available ability effects rules.
    /// When you want to add a new ability rule, one of the first steps should be
    /// to also add an entry to this enum.
    /// </summary>
    public enum RuleAttribute
    {
        /// <summary>
        /// AbilityIsUsedFirstTime is 0, so an unset rule field reads as this rule.
        /// </summary>
        AbilityIsUsedFirstTime,
        CharacterHasASpecifiedHPValue,
        CharacterHasASpecifiedArmorValue,
        CharacterHasSpecifiedStatusEffect,
        CharacterHasAnyTypeBuffOrDebuff,
        CharacterHasDealtAnyDamage
    }
}
