/*
 * Asset for one perk node: the id used as its database key, its soulshard cost, the perks it
 * grants, and an icon for each display state.
 */
using System.Collections.Generic;
using CoreGame.Data.Characters;
using UnityEngine;

[CreateAssetMenu(fileName = "Data Holder", menuName = "Perk/Data Holder", order = 1201)]
public class PerksDataHolder : ScriptableObject
{
    public string Id;
    public int SoulshardCost;
    public List<Perk> Perks;
    public Sprite AvailableIcon;
    public Sprite AcquiredIcon;
    public Sprite UnavailableIcon;
    public Sprite OnSelectIcon;
}
