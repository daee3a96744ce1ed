/*
 * Two modifier groups, buffs and debuffs, valued 0 and 1.
 */
namespace Assets.Scripts.CoreGame.Enumerations
{
    public enum Modificators
    {
        Buffs,
        Debuffs
    }
}
