namespace CoreGame.Data.Enumerations
{
    /// <summary>
    /// Caster is 0 and the default. The *Other members drop the caster or target from its group, so
    /// a group of one leaves nobody to affect.
    /// </summary>
    public enum AbilityEffectTarget
    {
        /// <summary>
        /// Targets the caster of the ability.
        /// </summary>
        Caster,

        /// <summary>
        /// Targets the caster group of the ability.
        /// </summary>
        CasterGroup,

        /// <summary>
        /// Targets the caster group of the ability.
        /// Excluding the caster of the ability.
        /// </summary>
        CasterGroupOther,

        /// <summary>
        /// Targets the target of the ability.
        /// </summary>
        Target,

        /// <summary>
        /// Targets the target group of the ability.
        /// </summary>
        TargetGroup,

        /// <summary>
        /// Targets the target group of the ability.
        /// Excluding the target of the ability.
        /// </summary>
        TargetGroupOther
    }
}
