/*
 * Two ability mana colors, Red as 0 and Blue as 1.
 */
using UnityEngine;

namespace CoreGame.Data.Ability
{
    public enum AbilityManaType
    {
        Red,
        Blue
    }
}
