/// <summary>
/// Slab is 0, so an unset origin field reads as Slab.
/// </summary>
public enum CardOrigin
{
    Slab,
    Hero,
    Enemy,
    Redraw,
    DrawPile
}
