/*
 * Core rules asset: default hero, hand size, mulligan actions, counts of random starting damned
 * and abilities, the order of sins, starting obols, soulshards and meta resources, and resource
 * transfer rates for proper retreat, early retreat and failed campaigns.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "Main game settings", menuName = "Settings/Main game", order = 1216)]
public class MainGameSettings : ScriptableObject
{
    public HeroDataHolder   DefaultHeroDataHolder;
    public int              HandSize;
    public int              MulliganActionCount;
    public int              StartingRandomDamneds;
    public int              StartingRandomRedAbilities;
    public int              StartingRandomBlueAbilities;
    [Space]
    public bool DummyGamepadActive;

    public SinType[] SinsHierarchy =
    {
        SinType.Gluttony, SinType.Wrath, SinType.Greed, SinType.Lust, SinType.Heresy
    };
    
    public int InitialObols = 100;
    public int InitialSoulshard     = 3;

    /// <summary>
    /// Added to each new PlayerMetaProgressionData's resources by its constructor.
    /// </summary>
    public MetaResourcesCollection InitialMetaResources = new MetaResourcesCollection();

    public float CampaignProperRetreatBaseResourcesTransferRate = 1f;
    public float CampaignEarlyRetreatBaseResourcesTransferRate = 0.5f;
    public float CampaignFailedBaseResourcesTransferRate = 0.25f;
}
