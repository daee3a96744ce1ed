/*
 * Loads every PerksDataHolder under the Resources "Perks" folder into a static map keyed by id,
 * and looks ids up in it. PerkData stores only an id and an activation flag, and looks up its
 * holder on each access.
 */
using CoreGame.Data.Ability;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class PerkData
{
    public string Id;
    public bool IsActivated;
    public PerksDataHolder DataHolder => PerksDatabase.GetPerkById(Id);
    
    public override string ToString()
    {
        return $"PerkData ID: {Id}";
    }
}

public static class PerksDatabase
{
    private static Dictionary<string, PerksDataHolder> _perksMap = new Dictionary<string, PerksDataHolder>();
    
    public static void InitPerksDatabase()
    {
        // Until this runs, the map is empty and every lookup returns null.
        var objects = Resources.LoadAll("Perks", typeof(PerksDataHolder)).ToList();
        foreach (var unlockable in objects)
        {
            var slot = unlockable as PerksDataHolder;
            // When two assets share an id, the first one loaded is kept and the others are
            // skipped.
            if (!_perksMap.ContainsKey(slot.Id))
            {
                _perksMap.Add(slot.Id, slot);
            }
        }

        Debug.Log($"PerksDatabase: {_perksMap.Count} perks");
    }
    
    /// <summary>
    /// A null or empty id, or one not in the map, returns null.
    /// </summary>
    public static PerksDataHolder GetPerkById(string id)
    {
        if (string.IsNullOrEmpty(id))
        {
            return null;
        }
        
        if (_perksMap.ContainsKey(id))
        {
            return _perksMap[id];
        }
        return null;
    }
}
