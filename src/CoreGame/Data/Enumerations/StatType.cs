/*
 * Thirteen character stat kinds, implicitly valued from Accuracy as 0 to Slavery as 12.
 */
namespace CoreGame.Data.Enumerations
{
    public enum StatType
    {
        Accuracy,
        Dodge,
        Armor,
        Damage,
        MaxHp,
        CurrentHp,
        CrytChance,
        HitChance,
        Protection,
        Dexterity,
        Will,
        Domination,
        Slavery
    }
}
