/// <summary>
/// Three slab positions, Left 0, Center 1 and Right 2.
/// </summary>
public enum SlabPosition
{
    Left,
    Center,
    Right,
}
