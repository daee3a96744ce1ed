/*
 * Two comparison directions, LargeThan as 0 and SmallerThan as 1.
 */
namespace CoreGame.Data.Ability
{
    public enum TypeOfComparison
    {
        LargeThan,
        SmallerThan
    }
}
