/*
 * Asset holding the tuning values for campaign map generation: the node count range per floor, a
 * substructure pick cooldown, the rotation range against the previous floor, the filler node type,
 * per-node-type settings, node types locked at the start, and prefab pools per sin type with two
 * weights. It offers two lookups. Node type settings are found by scanning NodeTypesSettings and
 * cached in a dictionary on first success. Prefab pools are chosen by sin type and fall back to
 * the unspecified pool when the specific array is empty.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Campaign map generator settings", menuName = "Settings/Campaign map generator", order = 1232)]
public class CampaignMapGeneratorSettings : ScriptableObject
{
    [MinMaxRange(2, 8)]
    public Vector2Int NodesPerFloor = new Vector2Int(2, 8);

    public int NodeSubstructurePrefabPickCooldown = 1;
    
    [MinMaxRange(0, 7)]
    public Vector2Int RotationInRelationToPreviousFloor = new Vector2Int(1, 2);

    public CampaignMapNodeType DefaultFillerCampaignMapNodeType = CampaignMapNodeType.RegularFight;
    
    public CampaignMapNodeTypeSettings[] NodeTypesSettings = new CampaignMapNodeTypeSettings[0];
        
    public CampaignMapNodeType[] InitiallyLockedNodeTypes = new CampaignMapNodeType[0];

    [Header("Nodes substructure prefabs based on sin type")]
    public GameObject[] UnspecifiedSinTypeNodeSubstructurePrefabs = new GameObject[0];
    public GameObject[] GluttonySinTypeNodeSubstructurePrefabs = new GameObject[0];
    public GameObject[] GreedSinTypeNodeSubstructurePrefabs = new GameObject[0];
    public GameObject[] LustSinTypeNodeSubstructurePrefabs = new GameObject[0];
    public GameObject[] WrathSinTypeNodeSubstructurePrefabs = new GameObject[0];
    public GameObject[] HeresySinTypeNodeSubstructurePrefabs = new GameObject[0];

    public int MajorSinTypeWeight;
    
    public int MinorSinTypeWeight;

    /// <summary>
    /// Fixed at 8, the same as the upper bound of NodesPerFloor's 2 to 8 range.
    /// </summary>
    public int MaxNodeSlotsPerFloor => 8;

    /// <summary>
    /// Unity does not serialize a private Dictionary, so this cache starts empty on each load. Once
    /// a type is cached, later edits to NodeTypesSettings for that type are not seen.
    /// </summary>
    private Dictionary<CampaignMapNodeType, CampaignMapNodeTypeSettings> _campaignMapNodeTypeWithSettings = new Dictionary<CampaignMapNodeType, CampaignMapNodeTypeSettings>();
    
    public CampaignMapNodeTypeSettings GetCampaignMapNodeTypeSettings(CampaignMapNodeType nodeType)
    {
        // The array is scanned only on a cache miss, and the first matching entry wins, so any
        // later duplicate for the same type is ignored.
        if (!_campaignMapNodeTypeWithSettings.ContainsKey(nodeType))
        {
            foreach (CampaignMapNodeTypeSettings nodeTypeSettings in NodeTypesSettings)
            {
                if (nodeTypeSettings.NodeType == nodeType)
                {
                    _campaignMapNodeTypeWithSettings[nodeType] = nodeTypeSettings;
                    break;
                }
            }
        }

        // A type with no entry is never cached: the method returns null and scans the array again
        // on the next call.
        if (!_campaignMapNodeTypeWithSettings.ContainsKey(nodeType))
        {
            return null;
        }
        
        return _campaignMapNodeTypeWithSettings[nodeType];
    }

    /// <summary>
    /// Each sin type gets its own array unless that array has length 0, in which case it gets
    /// UnspecifiedSinTypeNodeSubstructurePrefabs. Undefined and any other value go straight to the
    /// unspecified pool. The returned array is the field itself, so a caller that changes its
    /// elements changes the asset's data.
    /// </summary>
    public GameObject[] GetNodeSubstructurePefabsBySinType(SinType sinType)
    {
        switch (sinType)
        {
            case SinType.Gluttony:
                if (GluttonySinTypeNodeSubstructurePrefabs.Length == 0)
                {
                    return UnspecifiedSinTypeNodeSubstructurePrefabs;
                }
                return GluttonySinTypeNodeSubstructurePrefabs;
            case SinType.Greed:
                if (GreedSinTypeNodeSubstructurePrefabs.Length == 0)
                {
                    return UnspecifiedSinTypeNodeSubstructurePrefabs;
                }
                return GreedSinTypeNodeSubstructurePrefabs;
            case SinType.Lust:
                if (LustSinTypeNodeSubstructurePrefabs.Length == 0)
                {
                    return UnspecifiedSinTypeNodeSubstructurePrefabs;
                }
                return LustSinTypeNodeSubstructurePrefabs;
            case SinType.Wrath:
                if (WrathSinTypeNodeSubstructurePrefabs.Length == 0)
                {
                    return UnspecifiedSinTypeNodeSubstructurePrefabs;
                }
                return WrathSinTypeNodeSubstructurePrefabs;
            case SinType.Heresy:
                if (HeresySinTypeNodeSubstructurePrefabs.Length == 0)
                {
                    return UnspecifiedSinTypeNodeSubstructurePrefabs;
                }
                return HeresySinTypeNodeSubstructurePrefabs;
            case SinType.Undefined:
            default:
                return UnspecifiedSinTypeNodeSubstructurePrefabs;
        }
    }
}
