/// <summary>
/// Four cursor appearances, Normal being 0 and the default.
/// </summary>
public enum CursorType
{
    Normal,
    Attack,
    RangedAttack,
    Activate
}
