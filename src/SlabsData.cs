/*
 * Tracks remaining red and blue ability charges for up to three slabs, one per item of an AI
 * action queue. Setup must run first: it fills Slabs from the queue and keeps the queue, so
 * ResetAbilityChargesValue can later restore a slab's starting charges. UpdateAbilityCharges
 * spends one charge at a time.
 */
using System.Collections.Generic;
using CoreGame.Data.Ability;
using UnityEngine;

public class SlabsData
{
    /// <summary>
    /// Fixed at three entries, and Setup writes Slabs[i] for each queue item, so the queue must
    /// hold at most three items.
    /// </summary>
    public SlabChargesData[] Slabs = new SlabChargesData[3];

    private List<AIActionQueueItem> _aIQueue;

    public int GetAbilityCHarges(int slabIndex, AbilityManaType abilityManaType)
    {
        // Unfilled slots are null here and are skipped.
        foreach (SlabChargesData data in Slabs)
        {
            if (data != null && data.SlabIndex == slabIndex)
            {
                return abilityManaType == AbilityManaType.Red ? data.RedAbilityCharges : data.BlueAbilityCharges;
            }
        }

        // -1 means no filled slot has that slab index.
        return -1;
    }

    public void Setup(List<AIActionQueueItem> AIQueue)
    {
        _aIQueue = AIQueue;
        for (int i = 0; i < AIQueue.Count; i++)
        {
            SlabChargesData chargesData = new SlabChargesData();
            chargesData.SlabIndex = i;
            // Starting charges are clamped to at least 1, so a configured 0 or negative value
            // still gives one charge.
            chargesData.RedAbilityCharges = Mathf.Clamp(AIQueue[i].RedAbility.SlabCharges, 1, int.MaxValue);
            chargesData.BlueAbilityCharges = Mathf.Clamp(AIQueue[i].BlueAbility.SlabCharges, 1, int.MaxValue);
            Slabs[i] = chargesData;
        }
    }

    public void UpdateAbilityCharges(int slabIndex, AbilityManaType abilityManaType)
    {
        // Takes one charge with no lower bound, and needs Setup to have filled that slot.
        if (abilityManaType == AbilityManaType.Red)
        {
            Slabs[slabIndex].RedAbilityCharges--;
        }
        else
        {
            Slabs[slabIndex].BlueAbilityCharges--;
        }
    }

    public void ResetAbilityChargesValue(int slabIndex, AbilityManaType abilityManaType)
    {
        if (abilityManaType == AbilityManaType.Red)
        {
            // Restores the same clamped starting value Setup used, read from the stored queue.
            Slabs[slabIndex].RedAbilityCharges = Mathf.Clamp(_aIQueue[slabIndex].RedAbility.SlabCharges, 1, int.MaxValue);
        }
        else
        {
            Slabs[slabIndex].BlueAbilityCharges = Mathf.Clamp(_aIQueue[slabIndex].BlueAbility.SlabCharges, 1, int.MaxValue);
        }
    }
}
