/*
 * Holds an AI queue slot's red and blue ability choices, the picked one and its target, and
 * reports who the pick affects.
 */
using System.Collections.Generic;

using CoreGame.Data.Ability;
using CoreGame.Data.Characters;
using CoreGame.Data.Enumerations;

public class AIActionQueueItem
{
    public Character PickedTarget;
    public Ability RedAbility;
    public Ability BlueAbility;
    public Ability PickedAbility;

    public bool IsPickedRed => RedAbility == PickedAbility;

    public IEnumerable<Character> GetAffectedCharacters()
    {
        // Enemy_group picks yield the hero only; every other target type yields PickedTarget,
        // which may be null.
        if (PickedAbility.PossibleTarget == TargetType.Enemy_group)
        {
            yield return GameData.Current.BattleData.Hero;
        }
        else
        {
            yield return PickedTarget;
        }
    }
}
