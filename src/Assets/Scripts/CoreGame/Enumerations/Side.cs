/*
 * Two sides, left and right, with values 0 and 1.
 */
namespace Assets.Scripts.CoreGame.Enumerations
{
    public enum Side
    {
        Left,
        Right
    }
}
