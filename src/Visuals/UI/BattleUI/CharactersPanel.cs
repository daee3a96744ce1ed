/*
 * Declares an internal class with no members in the battle UI namespace.
 */
using CoreGame.Data.Characters;


namespace Visuals.UI.BattleUI
{
    class CharactersPanel
    {

    }
}
