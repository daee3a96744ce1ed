/// <summary>
/// Five damage kinds, Base at 0 as the default.
/// </summary>
public enum DamageType
{
    Base,
    Crush,
    Piercing,
    Armor,
    Rage
}
