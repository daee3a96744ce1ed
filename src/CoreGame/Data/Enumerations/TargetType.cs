/*
 * Target kinds valued by position; None, declared last, is 6 rather than 0, so default(TargetType)
 * is Caster.
 */
namespace CoreGame.Data.Enumerations
{
    public enum TargetType
    {
        Caster,
        Caster_group,
        Caster_group_other,
        Caster_group_dead,
        Enemy,
        Enemy_group,
        /// <summary>
        /// No specified target.
        /// </summary>
        None,
    }
}
