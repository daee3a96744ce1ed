/*
 * Two rule target roles, Caster as 0 and Target as 1.
 */
namespace CoreGame.Data.Ability
{
    public enum RuleTargetType
    {
        Caster,
        Target
    }
}
