/// <summary>
/// Each summary names its pile's sprite address. Keep them in step when piles change.
/// </summary>
public enum PileType
{
    /// <summary>
    /// In address: CoreGame/PileSprites/draw_card_symb
    /// </summary>
    Draw,

    /// <summary>
    /// In address:  CoreGame/PileSprites/discard_card_symb
    /// </summary>
    Discard,

    /// <summary>
    /// In address:  CoreGame/PileSprites/hand_symb
    /// </summary>
    Hand
}
