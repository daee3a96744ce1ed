using Extensions;
using System;
using UnityEngine;

/// <summary>
/// This class is describing basic logic for each node type we have in the campaign map.
/// It stores basic logic part. Ratio or the count of nodes on map, max count of nodes on map, dispersion/"cooldown" between nodes of the same type by row
/// </summary>
[Serializable]
public class CampaignMapNodeTypeSettings
{
    [SerializeField] public CampaignMapNodeType NodeType;

    /// <summary>
    /// Range bounds apply to the inspector; the rolled value is used as is by
    /// MinimumCampaignLengthRequired and EffectiveNodesOnMap.
    /// </summary>
    [MinMaxRange(0, 12)]
    [SerializeField] public Vector2Int NodesOnMapSpread;

    [MinMaxRange(0, 8)]
    [SerializeField] public Vector2Int InitialPickCooldownSpread;

    [MinMaxRange(0, 8)]
    [SerializeField] public Vector2Int NextPickCooldownSpread;

    [SerializeField] public bool CanOverrideDefaultFillerNodeType;

    [Tooltip("This will reduce the effective node count (not the actual count) on map by 1 and make sure that the last node will be placed before the boss. " +
             "NOTE: it won't force the node to appear, if its map spread is randomized to be 0.")]
    [SerializeField] public bool ForceJustBeforeBoss;

    /// <summary>
    /// The last generated instance
    /// </summary>
    [NonSerialized]
    private CampaignMapNodeTypeSettingsInstance _lastGeneratedSettingsInstance;

    /// <summary>
    /// Lazily generated on first read, so the first caller fixes the random values until
    /// GenerateAndAssignNewRandomInstance replaces them.
    /// </summary>
    public CampaignMapNodeTypeSettingsInstance LastGeneratedSettingsInstance =>
        _lastGeneratedSettingsInstance ?? (_lastGeneratedSettingsInstance = GenerateRandomInstance());
        
    /// <summary>
    /// Generate settings instance at random
    /// </summary>
    /// <returns>Intance of the CampaignMapNodeTypeSettings</returns>
    public CampaignMapNodeTypeSettingsInstance GenerateRandomInstance()
    {
        // Each spread is rolled independently, so a single instance can mix, for example, a high
        // node count with a long cooldown.
        return new CampaignMapNodeTypeSettingsInstance
        {
            NodeType = NodeType,
            NodesOnMap = NodesOnMapSpread.GetRandomValueFromCurrentRange(),
            InitialPickCooldown = InitialPickCooldownSpread.GetRandomValueFromCurrentRange(),
            NextPickCooldown = NextPickCooldownSpread.GetRandomValueFromCurrentRange(),
            CanOverrideDefaultFillerNodeType = CanOverrideDefaultFillerNodeType,
            ForceJustBeforeBoss = ForceJustBeforeBoss
        };
    }

    /// <summary>
    /// Generate settings instance at random and store it as well
    /// </summary>
    /// <returns>Intance of the CampaignMapNodeTypeSettings</returns>
    public CampaignMapNodeTypeSettingsInstance GenerateAndAssignNewRandomInstance()
    {
        // Replaces the cached instance, so later reads of LastGeneratedSettingsInstance return
        // this roll instead of the previous one.
        _lastGeneratedSettingsInstance = GenerateRandomInstance();

        return _lastGeneratedSettingsInstance;
    }

    /// <summary>
    /// Plain snapshot of one random roll; changing it does not affect the settings it came from.
    /// </summary>
    public class CampaignMapNodeTypeSettingsInstance
    {
        public CampaignMapNodeType NodeType;

        /// <summary>
        /// May be 0 when the spread allows it, and then ForceJustBeforeBoss places nothing.
        /// </summary>
        public int NodesOnMap;
        public int InitialPickCooldown;
        public int NextPickCooldown;

        public bool CanOverrideDefaultFillerNodeType;

        public bool ForceJustBeforeBoss;

        /// <summary>
        /// Check the floor count required for node generation
        /// </summary>
        public int MinimumCampaignLengthRequired => InitialPickCooldown + (NodesOnMap - 1) * NextPickCooldown + NodesOnMap;

        /// <summary>
        /// Effective amount of nodes on map, just place because of some requirements
        /// </summary>
        public int EffectiveNodesOnMap => ForceJustBeforeBoss ? NodesOnMap - 1 : NodesOnMap;

        /// <summary>
        /// Copies only the node type from this instance; sin type and position come from the
        /// caller.
        /// </summary>
        public CampaignMapNodeData CreateCampaignMapNodeData(SinType sinType, int floorNumber, int floorCirclePositionIndex)
        {
            return new CampaignMapNodeData
            {
                NodeType = NodeType,
                NodeSinType = sinType,
                FloorNumber = floorNumber,
                FloorCirclePositionIndex = floorCirclePositionIndex
            };
        }
    }
}
