/*
 * Holds a list of resource amounts given as a battle reward, readable by resource type through the
 * indexer or as the entries whose amount is above zero.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "Battle reward data", menuName = "Data/Battle reward", order = 1410)]
public class BattleRewardData : ScriptableObject
{
    public ResourceTypeAmount[] Resources;

    public int this[ResourceType resourceType]
    {
        get
        {
            return GetResourceAmount(resourceType);
        }
    }

    public IEnumerable<ResourceTypeAmount> NonEmptyResources => Resources.Where(resourceTypeAmount => resourceTypeAmount.Amount > 0);

    /// <summary>
    /// Returns the first entry of that type, so a duplicate type only reports its first amount; a
    /// type that is not listed gives 0.
    /// </summary>
    public int GetResourceAmount(ResourceType resourceType)
    {
        foreach (ResourceTypeAmount resourceTypeAmount in Resources)
        {
            if (resourceTypeAmount.Type == resourceType)
            {
                return resourceTypeAmount.Amount;
            }
        }

        return 0;
    }
}
