/// <summary>
/// Three ability categories, implicitly valued 0 to 2 as listed.
/// </summary>
public enum AbilityType
{
    Attack,
    Spell,
    Defense
}
