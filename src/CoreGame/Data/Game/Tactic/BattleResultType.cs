/*
 * Three battle outcomes, with Draw as 0 and the default value.
 */
namespace CoreGame.Data.Game.Tactic
{
    public enum BattleResultType
    {
        Draw,
        Victory,
        Defeat
    }
}
