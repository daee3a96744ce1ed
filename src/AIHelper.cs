/*
 * Manages the current enemy's ability queue for battle. GenerateAbilityQueue builds _abilityQueue
 * from the enemy's ability sets and makes its first item the current action, with a target. The
 * mana counters and swap methods work on BattleData.AIQueue instead. Each slot holds a red and a
 * blue ability and counts as red or blue by which one is picked. A used ability of one colour
 * flips matching slots, starting at a given index and walking right with wraparound.
 * PotentialSwapedEnemyAbility walks the same path without changing anything, so its preview
 * matches the later swap only when taken before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using CoreGame.Data.Ability;
using CoreGame.Data.Characters;
using CoreGame.Data.Enumerations;
using CoreGame.Data.Game.Tactic;

using static CoreGame.Data.Characters.Character;


public static class AIHelper
{
    private static BattleData BattleData => GameData.Current.BattleData;
    
    /// <summary>
    /// Rebuilt on each GenerateAbilityQueue call; NextAiAction reads its first item and needs it
    /// non-empty.
    /// </summary>
    private static List<AIActionQueueItem> _abilityQueue = new List<AIActionQueueItem>();

    public static List<AIActionQueueItem> AiActionsToCast = new List<AIActionQueueItem>();
    public static IList<AIActionQueueItem> ActionsQueue => _abilityQueue;
    public static AIActionQueueItem NextAiAction => _abilityQueue[0];
    public static Action AbilityQueueUpgradedAnimated;
    public static Action AbilityQueueUpgraded;
 
    private static Enemy _currentEnemy => BattleData.CurrentEnemy;

    /// <summary>
    /// Counts AIQueue slots currently on their blue ability; GetRedMana counts the rest, so the two
    /// always sum to the queue length.
    /// </summary>
    public static int GetBlueMana()
    {
        int count = 0;
        foreach (var item in BattleData.AIQueue)
        {
            if (item.IsPickedRed == false)
            {
                count += 1;
            }
        }
        return count;
    }
    
    /// <summary>
    /// Flips one _abilityQueue slot to its other colour without the charge reset that SwapAbility
    /// performs.
    /// </summary>
    public static void DebugSwitchAbilityWithIndex(int index)
    {
        var item = _abilityQueue[index];
        item.PickedAbility = item.IsPickedRed ? item.BlueAbility : item.RedAbility; 
    }
    
    /// <summary>
    /// Copies AIQueue's items into AiActionsToCast, replacing its previous contents; the list is
    /// separate but the items themselves are shared objects.
    /// </summary>
    public static void FillAIActionsToCast()
    {
        AiActionsToCast.Clear();
        AiActionsToCast.AddRange(BattleData.AIQueue);
    }
    public static int GetRedMana()
    {
        int count = 0;
        foreach (var item in BattleData.AIQueue)
        {
            if (item.IsPickedRed)
            {   
                count += 1;
            }
        }
        return count;
    }

    /// <summary>
    /// Replaces both abilities of one _abilityQueue slot by id while keeping its colour: a slot on
    /// red gets the new red ability picked.
    /// </summary>
    public static void ChangeEnemyQueueElement(int index, string blueAbilityId, string redAbilityId)
    {
        if (_abilityQueue == null || _abilityQueue.Count == 0)
        {
            FillAIActionsToCast();
        }
        
        // The colour is read before the abilities are replaced, while PickedAbility still matches
        // the old red ability.
        bool isPickedRed = _abilityQueue[index].IsPickedRed;
        _abilityQueue[index].BlueAbility = AbilityDatabase.GetAbilityById(blueAbilityId);
        _abilityQueue[index].RedAbility = AbilityDatabase.GetAbilityById(redAbilityId);

        if (isPickedRed)
        {
            _abilityQueue[index].PickedAbility = _abilityQueue[index].RedAbility;
        }
        else
        {
            _abilityQueue[index].PickedAbility = _abilityQueue[index].BlueAbility;
        }
    }

    /// <summary>
    /// Flips every AIQueue slot to its other colour; no charges are reset here.
    /// </summary>
    public static void SwapAllEnemyAbilities()
    {
        foreach (var item in BattleData.AIQueue)
        {
            if (item.IsPickedRed)
            {
                item.PickedAbility = item.BlueAbility;
            }
            else if (item.IsPickedRed == false)
            {
                item.PickedAbility = item.RedAbility;
            }
        }
    }

    /// <summary>
    /// Cost 0 is treated as 1. The slot at index is handled first whatever its colour, then
    /// matching slots to its right. Example with slots R,B,R,R, index 1 and a red cost-3 ability:
    /// slot 1 is blue, so only its red charges reset and cost drops to 2; slots 2 and 3 then flip
    /// to blue and the walk stops.
    /// </summary>
    public static void SwapEnemyManaAbility(Ability usedAbility, int index)
    {
        if (usedAbility is null)
        {
            return;
        }
        
        int abilityCost = usedAbility.Cost;
        var abilityManaType = usedAbility.AbilityManaType;

        if (abilityCost == 0)
        {
            abilityCost = 1;
        }
        
        
        SwapAbility(BattleData.AIQueue[index], abilityManaType, index);
        abilityCost -= 1;
        if (abilityCost == 0)
        {
            return;
        }

        // The walk starts at the slot right after index, as PotentialSwapedEnemyAbility previews
        // it, and goes once round the other slots: a cost above the matching slots flips them all.
        for (int step = 1; abilityCost > 0 && step < BattleData.AIQueue.Count; step++)
        {
            var (element, newIndex) = GetRightNeighbor(index);
            if (element.IsPickedRed && abilityManaType == AbilityManaType.Red ||
                element.IsPickedRed == false && abilityManaType == AbilityManaType.Blue)
            {
                SwapAbility(element, abilityManaType, newIndex);
                abilityCost -= 1;
            }

            index = newIndex;
        }
    }

    /// <summary>
    /// Returns the next slot to the right, wrapping from the last slot to 0; a start below -1 maps
    /// to the last slot.
    /// </summary>
    private static (AIActionQueueItem item, int index) GetRightNeighbor(int startIndex)
    {
        
        int newIndex = startIndex + 1;
        if (newIndex < 0)
        {
            newIndex = BattleData.AIQueue.Count - 1;
        }
        else if (newIndex >= BattleData.AIQueue.Count)
        {
            newIndex = 0;
        }

        return (BattleData.AIQueue[newIndex], newIndex);
    }

    /// <summary>
    /// Returns the indexes SwapEnemyManaAbility would visit for the same ability and index, in walk
    /// order: for slots R,B,R,R, index 1 and a red cost-3 ability it gives 1, 2, 3. The index comes
    /// first even when its colour does not match.
    /// </summary>
    public static List<int> PotentialSwapedEnemyAbility(Ability usedAbility, int index)
    {
        List<int> ret = new List<int>();
        if (usedAbility is null)
        {
            return ret;
        }
        
        int abilityCost = usedAbility.Cost;
        var abilityManaType = usedAbility.AbilityManaType;

        if (abilityCost == 0)
        {
            abilityCost = 1;
        }

        ret.Add(index);
        abilityCost -= 1;
        if (abilityCost == 0)
        {
            return ret;
        }

        for (int step = 1; abilityCost > 0 && step < BattleData.AIQueue.Count; step++)
        {
            
            var (element, newIndex) = GetRightNeighbor(index);
            if (element.IsPickedRed && abilityManaType == AbilityManaType.Red ||
                element.IsPickedRed == false && abilityManaType == AbilityManaType.Blue)
            {
                ret.Add(newIndex);
                abilityCost -= 1;
            }

            index = newIndex;
        }
        return ret;
    }

    /// <summary>
    /// Flips the slot only when its picked colour equals manaType, but always resets the charges at
    /// index for that colour and refreshes the action panel's charge display.
    /// </summary>
    private static void SwapAbility(AIActionQueueItem item, AbilityManaType manaType, int index)
    {
        if (item.IsPickedRed && manaType == AbilityManaType.Red)
        {
            item.PickedAbility = item.BlueAbility;
        }
        else if (item.IsPickedRed == false && manaType == AbilityManaType.Blue)
        {
            item.PickedAbility = item.RedAbility;
        }

        // Any mana type other than Red resets the blue charges.
        if (manaType == AbilityManaType.Red)
        {
            BattleData.SacrumProfanumData.ResetAbilityChargesValue(index, AbilityManaType.Red);
        }
        else
        {
            BattleData.SacrumProfanumData.ResetAbilityChargesValue(index, AbilityManaType.Blue);
        }
        SingletonMonoBehaviour<SacrumProfanumActionPanel>.Instance.SetupAbilityCharges();
    }

    /// <summary>
    /// Builds one slot per ability set of the current enemy, starting on red or blue as
    /// IsFirstAbilityRed says.
    /// </summary>
    public static void GenerateAbilityQueue()
    {
        _abilityQueue.Clear();
        Enemy currentEnemy = GameData.Current.BattleData.CurrentEnemy;
        if (currentEnemy.AIAbilityQueue.Length != 0)
        {
            foreach (var abilitySet in currentEnemy.AIAbilityQueue)
            {
                AIActionQueueItem action = new AIActionQueueItem()
                {
                    BlueAbility = AbilityDatabase.GetAbilityById(abilitySet.BlueAbility),
                    RedAbility = AbilityDatabase.GetAbilityById(abilitySet.RedAbility)
                };
                // A missing ability is only logged; the slot is still queued with a null option.
                if (action.RedAbility == null)
                {
                    Debug.LogError("Monster " + currentEnemy.Id + " doesn't have red ability");
                }

                if (action.BlueAbility == null)
                {
                    Debug.LogError("Monster " + currentEnemy.Id + " doesn't have blue ability");
                }

                if (abilitySet.IsFirstAbilityRed)
                {
                    action.PickedAbility = action.RedAbility;
                }
                else
                {
                    action.PickedAbility = action.BlueAbility;
                }

                _abilityQueue.Add(action);
            }
        }
        // Expects at least one ability set, since the first slot becomes the current AI action and
        // gets a target.
        GameData.Current.BattleData.CurrentAiAction = _abilityQueue[0];
        RandomizeTargetForAction(GameData.Current.BattleData.CurrentAiAction);

        AbilityQueueUpgraded?.Invoke();
    }

    public static void RandomizeTargetForAction(AIActionQueueItem action)
    {
        var ability = action.PickedAbility;
        if (ability is null)
        {
            return;
        }

        // A target type that GetPossibleTarget does not map yields null, and the enemy itself
        // becomes the target.
        action.PickedTarget = GetPossibleTarget(ability);
        if (action.PickedTarget is null)
        {
            action.PickedTarget = BattleData.CurrentEnemy;
            RandomizeAbilityForSelectedTarget(action);
        }
    }

    public static void RandomizeAbilityForSelectedTarget(AIActionQueueItem aIAction)
    {
    }

    /// <summary>
    /// Caster and Enemy_group abilities target the enemy; Caster_group and Enemy target the hero.
    /// </summary>
    public static Character GetPossibleTarget(Ability ability)
    {
        switch (ability.PossibleTarget)
        {
            case TargetType.Caster:
            case TargetType.Enemy_group: return BattleData.CurrentEnemy;
            case TargetType.Caster_group:
            case TargetType.Enemy: return BattleData.Hero;
            default: return null;
        }
    }

}
