/// <summary>
/// Four effect kinds valued 0 to 3 by position.
/// </summary>
public enum EffectType
{
    Attack,
    Spell,
    Self,
    Team
}
