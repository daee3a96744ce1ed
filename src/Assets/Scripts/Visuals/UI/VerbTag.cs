/*
 * Five verb tags with None at 0, valued by position.
 */
namespace Assets.Scripts.Visuals.UI
{
    public enum VerbTag
    {
        None,
        Suffer,
        Deal,
        Give,
        Recover
    }
}
