/*
 * Two factions, Player as 0 and Enemy as 1.
 */
namespace CoreGame.Data.Enumerations
{
    public enum Faction
    {
        Player,
        Enemy
    }
}
