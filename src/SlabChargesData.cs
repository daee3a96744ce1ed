/*
 * Serializable per-slab counts of remaining red and blue ability charges.
 */
using System;
using UnityEngine;
using CoreGame.Data.Ability;
using Extensions;

[Serializable]
public class SlabChargesData
{
    public int SlabIndex;
    public int RedAbilityCharges;
    public int BlueAbilityCharges;
}
