/*
 * Two status effect modifier kinds, Buff 0 and Debuff 1.
 */
namespace CoreGame.Data.Ability
{
    public enum StatusEffectModificator
    {
        Buff,
        Debuff
    }
}
