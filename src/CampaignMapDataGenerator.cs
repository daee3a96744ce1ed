/*
 * Builds a campaign map as an array of floors, where each floor is an array of node data and the
 * map always ends with one boss floor; it then gives each node a substructure prefab index. Floor
 * generation keeps two dictionaries keyed by node type settings instance. One holds the earliest
 * floor each instance may next appear on, the other how many times it has been placed, and the
 * loop runs until the first is empty. Each floor draws special node types by weighted random among
 * instances whose floor has come, fills the other slots with the default filler type and rotates
 * the floor's starting circle position. Types forced just before the boss are then merged into the
 * last floor or given one extra floor.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Extensions;
using Tools;

public static class CampaignMapDataGenerator
{
    private static CampaignMapGeneratorSettings CampaignMapGeneratorSettings => GameSettings.CampaignMapGeneratorSettings;
    /// <summary>
    /// Number of circle positions on a floor; it is the modulus that wraps both the floor rotation
    /// and each node's position index.
    /// </summary>
    private static int MaxNodeSlotsPerFloor => CampaignMapGeneratorSettings.MaxNodeSlotsPerFloor;

    /// <summary>
    /// Expects a non-empty sinTypes array: the first entry becomes the boss's sin and the
    /// major-weighted sin for every node, and First() throws on an empty array.
    /// </summary>
    public static CampaignMapData GenerateCampaignMapData(SinType[] sinTypes)
    {
        CampaignMapData campaignMapData = new CampaignMapData(sinTypes)
        {
            FloorsWithNodes = GenerateCampaignMapFloorsData(sinTypes)
        };

        // Runs after the floors are built because it writes NodeSubstructurePrefabIndex into the
        // node objects already stored in FloorsWithNodes.
        SetCirclePrefabs(campaignMapData);

        return campaignMapData;
    }

    private static CampaignMapNodeData[][] GenerateCampaignMapFloorsData(SinType[] sinTypes)
    {
        int floorNumber = 0;
        int specialNodesGeneratedCount = 0;
        // Earliest floor index on which each instance may next be picked; an instance is removed
        // once its quota of nodes is placed.
        Dictionary<CampaignMapNodeTypeSettings.CampaignMapNodeTypeSettingsInstance, int> nodeTypeSettingsInstancesNextFloors = new Dictionary<CampaignMapNodeTypeSettings.CampaignMapNodeTypeSettingsInstance, int>();
        // Nodes placed so far per instance; drives both the weight decay and the quota check.
        Dictionary<CampaignMapNodeTypeSettings.CampaignMapNodeTypeSettingsInstance, int> nodeTypeSettingsInstancesUsedCounts = new Dictionary<CampaignMapNodeTypeSettings.CampaignMapNodeTypeSettingsInstance, int>();
        List<CampaignMapNodeData[]> campaignMapGenerationData = new List<CampaignMapNodeData[]>();
        // Returns only instances with a positive quota, i.e. the keys of the schedule dictionary.
        CampaignMapNodeTypeSettings.CampaignMapNodeTypeSettingsInstance[] availableNodeTypeSettingsInstances = InitializeGeneratorData(nodeTypeSettingsInstancesNextFloors, nodeTypeSettingsInstancesUsedCounts);
        // The longest minimum campaign length among the instances, used as the number of floors
        // over which the special nodes are spread.
        int leastFloorsNumbersRequired = availableNodeTypeSettingsInstances.Length == 0 ? 0 : availableNodeTypeSettingsInstances.Max(nodeTypeSettingsInstance => nodeTypeSettingsInstance.MinimumCampaignLengthRequired);
        // Target special nodes per floor, e.g. quotas summing to 12 over 5 floors give 2.4, which
        // rounds to 2.
        float optimalSpecialNodesAverage = (float)(availableNodeTypeSettingsInstances.Length == 0 ? 0 : availableNodeTypeSettingsInstances.Sum(nodeTypeSettingsInstance => nodeTypeSettingsInstance.EffectiveNodesOnMap)) / leastFloorsNumbersRequired;
        int optimalSpecialNodesAverageRounded = optimalSpecialNodesAverage.RoundToInt();
        int currentCircleCount = 0;
        bool lastFloorSet = false;

        if (NadirDebugSettings.MapGeneratorDebug)
        {
            Debug.Log($"Setting up campaign map, sins: {sinTypes.ContentsToDebugColorString(new Color[] { Color.green, Color.yellow })}; least floors: {leastFloorsNumbersRequired.ToString().WrapInDebugColorTag(Color.white)}, nodes to place (not including the last floor ones): {availableNodeTypeSettingsInstances.Select(nodeTypeSettingsInstance => { return $"{nodeTypeSettingsInstance.NodeType.ToString().WrapInDebugColorTag(Color.green)} ({nodeTypeSettingsInstance.NodesOnMap.ToString().WrapInDebugColorTag(Color.yellow)}): initial cooldown: {nodeTypeSettingsInstance.InitialPickCooldown.ToString().WrapInDebugColorTag(Color.cyan)}, following cooldown: {nodeTypeSettingsInstance.NextPickCooldown.ToString().WrapInDebugColorTag(Color.red)}"; }).ContentsToString("\n")}");
        }

        do
        {
            WeightedRandomizer<CampaignMapNodeTypeSettings.CampaignMapNodeTypeSettingsInstance> availableNodeTypeSettingsInstancesWeighted = WeightedRandomizer.CreateWeightedRandomizerInstance(GetNodeTypeSettingsInstancesFloorWeights(GetNodeTypeSettingsInstancesAvailableForFloor(floorNumber, availableNodeTypeSettingsInstances, nodeTypeSettingsInstancesNextFloors), nodeTypeSettingsInstancesUsedCounts));
            // Starting circle position for this floor, advanced from the previous one by a random
            // rotation and wrapped, e.g. previous 6, rotation 3, 8 slots gives 1.
            currentCircleCount = (currentCircleCount + CampaignMapGeneratorSettings.RotationInRelationToPreviousFloor.GetRandomValueFromCurrentRange()) % MaxNodeSlotsPerFloor;
            int nodeSlotsCount = CampaignMapGeneratorSettings.NodesPerFloor.GetRandomValueFromCurrentRange();
            // On floor 0 nothing has been placed yet, so int.MaxValue makes the running average
            // count as above the target.
            float specialNodesAverage = floorNumber == 0 ? int.MaxValue : (float)specialNodesGeneratedCount / floorNumber;
            int specialNodesAverageExcess = 0;
            
            // Nudges the rounded target toward the true one: with 2.4 rounded to 2, a running
            // average below 2.4 adds 1 so the floor aims for 3; with 2.6 rounded to 3, an average
            // above 2.6 subtracts 1 so it aims for 2. When rounding already errs the helpful way,
            // nothing changes.
            if (specialNodesAverage < optimalSpecialNodesAverage && optimalSpecialNodesAverageRounded < optimalSpecialNodesAverage)
            {
                specialNodesAverageExcess = 1;
            }
            else if (specialNodesAverage > optimalSpecialNodesAverage && optimalSpecialNodesAverageRounded > optimalSpecialNodesAverage)
            {
                specialNodesAverageExcess = -1;
            }

            // The cap of nodeSlotsCount - 1 leaves one filler slot unless an override-capable pick
            // later raises the special count; on the floor built after the pre-boss types are
            // scheduled, the cap itself becomes the special count.
            int specialNodeSlotsCount = lastFloorSet ? nodeSlotsCount - 1 : Mathf.Clamp((optimalSpecialNodesAverage + specialNodesAverageExcess).RoundToInt(), 0, nodeSlotsCount - 1);

            if (NadirDebugSettings.MapGeneratorDebug)
            {
                Debug.Log($"Setting up floor {TextToolbox.GetColorOpeningDebugTag(Color.green)}#{floorNumber + 1}{TextToolbox.ColorClosingDebugTag}, total node slots: {nodeSlotsCount.ToString().WrapInDebugColorTag(Color.yellow)}, special node slots: {specialNodeSlotsCount.ToString().WrapInDebugColorTag(Color.cyan)}, optimal average special nodes per floor: {optimalSpecialNodesAverage.ToString().WrapInDebugColorTag(Color.red)}, current average special nodes per floor: {specialNodesAverage.ToString().WrapInDebugColorTag(Color.white)}");
            }
            // Materialized once because the sequence is lazy and random, so enumerating it again
            // would redraw the picks; special picks come first and null entries mark filler slots.
            CampaignMapNodeTypeSettings.CampaignMapNodeTypeSettingsInstance[] nodeTypeSettingsInstances = GenerateFloorNodeTypeSettingsInstances(availableNodeTypeSettingsInstancesWeighted, nodeSlotsCount, specialNodeSlotsCount).ToArray();
            
            foreach (CampaignMapNodeTypeSettings.CampaignMapNodeTypeSettingsInstance nodeTypeSettingsInstance in nodeTypeSettingsInstances)
            {
                if (nodeTypeSettingsInstance != null)
                {
                    // Checks whether this pick fills the quota before the count is raised: with a
                    // quota of 3 and 2 already used, 3 - 2 - 1 = 0, so the instance leaves the
                    // schedule for good.
                    if (Mathf.Clamp(nodeTypeSettingsInstance.EffectiveNodesOnMap - nodeTypeSettingsInstancesUsedCounts[nodeTypeSettingsInstance] - 1, 0, int.MaxValue) == 0)
                    {
                        nodeTypeSettingsInstancesNextFloors.Remove(nodeTypeSettingsInstance);
                    }
                    else
                    {
                        // Otherwise it becomes eligible again after its cooldown: picked on floor
                        // 4 with NextPickCooldown 2, it may reappear from floor 7.
                        nodeTypeSettingsInstancesNextFloors[nodeTypeSettingsInstance] = floorNumber + nodeTypeSettingsInstance.NextPickCooldown + 1;
                    }

                    nodeTypeSettingsInstancesUsedCounts[nodeTypeSettingsInstance] += 1;
                }
            }

            IEnumerable<CampaignMapNodeData> campaignMapFloorGenerationData = CampaignMapDataGenerator.GenerateCampaignMapNodesDataFromSettings(nodeTypeSettingsInstances, floorNumber, sinTypes, currentCircleCount);
            // Positions were assigned in slot order before the shuffle, so shuffling only reorders
            // the array, not where nodes sit on the circle.
            campaignMapGenerationData.Add(campaignMapFloorGenerationData.ToArray().Shuffle().ToArray());
            // Null entries are filler slots, so this counts the special nodes on the floor.
            int specialNodesCountOnFloor = nodeTypeSettingsInstances.Where(nodeTypeSerringInstance => nodeTypeSerringInstance != null).Count();
            specialNodesGeneratedCount += specialNodesCountOnFloor;

            // Runs once, on the first floor after which no scheduled instance is left; the types
            // flagged ForceJustBeforeBoss are then placed before the boss.
            if (!lastFloorSet && nodeTypeSettingsInstancesNextFloors.Count == 0)
            {
                lastFloorSet = true;
                availableNodeTypeSettingsInstances = CampaignMapGeneratorHelper.GetUnlockedCampaignMapNodeTypesSettings().Where(nodeTypeSettings => nodeTypeSettings.ForceJustBeforeBoss).Select(nodeTypeSettings => nodeTypeSettings.LastGeneratedSettingsInstance).ToArray();
                // Forced types that can override filler; they are left out of the fit check below.
                int nodeTypeSettingsInstancesCountConstrainedToOnlyLastFloor = availableNodeTypeSettingsInstances.Count(nodeTypeSettingsInstance => nodeTypeSettingsInstance.CanOverrideDefaultFillerNodeType);
                // Counts the filler (null) slots on the floor just generated: slot count minus
                // special count.
                int specialNodesCountOnPenultimateFloor = nodeTypeSettingsInstances.Length - specialNodesCountOnFloor;

                // If the forced types fit, they replace filler nodes on the floor just generated
                // and the schedule stays empty, so the loop ends; otherwise they are scheduled for
                // one more floor.
                if (availableNodeTypeSettingsInstances.Length < MaxNodeSlotsPerFloor && availableNodeTypeSettingsInstances.Length - nodeTypeSettingsInstancesCountConstrainedToOnlyLastFloor < specialNodesCountOnPenultimateFloor)
                {
                    CampaignMapNodeData[] lastFloorGenerationData = GenerateCampaignMapNodesDataFromSettings(availableNodeTypeSettingsInstances, floorNumber, sinTypes, currentCircleCount).ToArray();
                    // Last() returns the array held in the list, so the writes below change the
                    // stored floor in place.
                    CampaignMapNodeData[] penultimateFloorGenerationData = campaignMapGenerationData.Last();
                    // Walks the floor in its stored, shuffled order and replaces filler nodes one
                    // by one until either array runs out; each replacement takes over the filler's
                    // circle position.
                    for (int i = 0, j = 0; j < penultimateFloorGenerationData.Length && i < lastFloorGenerationData.Length; j++)
                    {
                        if (penultimateFloorGenerationData[j].NodeType == CampaignMapGeneratorSettings.DefaultFillerCampaignMapNodeType)
                        {
                            CampaignMapNodeData campaignMapNodeData = lastFloorGenerationData[i++];
                            campaignMapNodeData.FloorCirclePositionIndex = penultimateFloorGenerationData[j].FloorCirclePositionIndex;
                            penultimateFloorGenerationData[j] = campaignMapNodeData;
                        }
                    }
                }
                else
                {
                    foreach (CampaignMapNodeTypeSettings.CampaignMapNodeTypeSettingsInstance nodeTypeSettingsInstance in availableNodeTypeSettingsInstances)
                    {
                        // Scheduling them for the current floor keeps the schedule non-empty, so
                        // one more floor is built and all of them are available on it.
                        nodeTypeSettingsInstancesNextFloors[nodeTypeSettingsInstance] = floorNumber;
                    }
                }
            }

            floorNumber++;
        } while (nodeTypeSettingsInstancesNextFloors.Count > 0);

        // floorNumber is now one past the last generated floor, so the boss sits on its own floor;
        // its circle position stays at the default 0.
        CampaignMapNodeData bossCampaignMapNodeData = CampaignMapDataGenerator.CreateBossCampaignMapNodeData(sinTypes.First(), floorNumber);
        campaignMapGenerationData.Add(new CampaignMapNodeData[] { bossCampaignMapNodeData });

        return campaignMapGenerationData.ToArray();
    }

    /// <summary>
    /// Rolls a fresh random instance for each unlocked node type settings. Each instance gets a
    /// used count of 0, but only those with a positive quota enter the schedule, starting at floor
    /// InitialPickCooldown.
    /// </summary>
    private static CampaignMapNodeTypeSettings.CampaignMapNodeTypeSettingsInstance[] InitializeGeneratorData(Dictionary<CampaignMapNodeTypeSettings.CampaignMapNodeTypeSettingsInstance, int> nodeTypeSettingsInstancesNextFloors, Dictionary<CampaignMapNodeTypeSettings.CampaignMapNodeTypeSettingsInstance, int> nodeTypeSettingsInstancesUsedCounts)
    {
        foreach (CampaignMapNodeTypeSettings campaignMapNodeTypeSettings in CampaignMapGeneratorHelper.GetUnlockedCampaignMapNodeTypesSettings())
        {
            CampaignMapNodeTypeSettings.CampaignMapNodeTypeSettingsInstance nodeTypeSettingsInstance = campaignMapNodeTypeSettings.GenerateAndAssignNewRandomInstance();

            if (nodeTypeSettingsInstance.EffectiveNodesOnMap > 0)
            {
                nodeTypeSettingsInstancesNextFloors[nodeTypeSettingsInstance] = nodeTypeSettingsInstance.InitialPickCooldown;
            }

            nodeTypeSettingsInstancesUsedCounts[nodeTypeSettingsInstance] = 0;
        }

        return nodeTypeSettingsInstancesNextFloors.GetKeysArray();
    }

    /// <summary>
    /// Lazy: slot i draws a special type only while i is below the special count, and otherwise
    /// yields null for a filler slot. A drawn instance's weight is removed from the randomizer
    /// before the next draw. An override-capable pick raises the special count by one, up to the
    /// slot count, so it does not use up the floor's special budget.
    /// </summary>
    private static IEnumerable<CampaignMapNodeTypeSettings.CampaignMapNodeTypeSettingsInstance> GenerateFloorNodeTypeSettingsInstances(WeightedRandomizer<CampaignMapNodeTypeSettings.CampaignMapNodeTypeSettingsInstance> availableNodeTypeSettingsInstancesWeighted, int nodeSlotsCount, int specialNodeSlotsCount)
    {
        for (int i = 0; i < nodeSlotsCount; i++)
        {
            CampaignMapNodeTypeSettings.CampaignMapNodeTypeSettingsInstance nodeTypeSettingsInstance = specialNodeSlotsCount > i ? availableNodeTypeSettingsInstancesWeighted.TakeOne() : null;

            if (nodeTypeSettingsInstance != null)
            {
                if (nodeTypeSettingsInstance.CanOverrideDefaultFillerNodeType)
                {
                    specialNodeSlotsCount = Mathf.Clamp(specialNodeSlotsCount + 1, 0, nodeSlotsCount);
                }

                availableNodeTypeSettingsInstancesWeighted.RemoveWeight(nodeTypeSettingsInstance);
            }

            yield return nodeTypeSettingsInstance;
        }
    }

    /// <summary>
    /// Yields, in input order, instances still in the schedule whose earliest floor has been
    /// reached; instances that filled their quota are no longer keys and are skipped.
    /// </summary>
    private static IEnumerable<CampaignMapNodeTypeSettings.CampaignMapNodeTypeSettingsInstance> GetNodeTypeSettingsInstancesAvailableForFloor(int floorNumber, IEnumerable<CampaignMapNodeTypeSettings.CampaignMapNodeTypeSettingsInstance> availableNodeTypeSettingsInstances, Dictionary<CampaignMapNodeTypeSettings.CampaignMapNodeTypeSettingsInstance, int> nodeTypeSettingsInstancesNextFloors)
    {
        foreach (CampaignMapNodeTypeSettings.CampaignMapNodeTypeSettingsInstance nodeTypeSettingsInstance in availableNodeTypeSettingsInstances)
        {
            if (nodeTypeSettingsInstancesNextFloors.TryGetValue(nodeTypeSettingsInstance, out int nextFloor) && nextFloor <= floorNumber)
            {
                yield return nodeTypeSettingsInstance;
            }
        }
    }

    /// <summary>
    /// Base weight 5 plus the instance's minimum campaign length, reduced in proportion to how much
    /// of its quota is placed, with a reduction of at least 1. E.g. minimum length 5 gives 10; with
    /// nothing used it becomes 9, and with 2 of 4 used, 10 - 5 = 5.
    /// </summary>
    private static Dictionary<CampaignMapNodeTypeSettings.CampaignMapNodeTypeSettingsInstance, int> GetNodeTypeSettingsInstancesFloorWeights(IEnumerable<CampaignMapNodeTypeSettings.CampaignMapNodeTypeSettingsInstance> availableNodeTypeSettingsInstances, Dictionary<CampaignMapNodeTypeSettings.CampaignMapNodeTypeSettingsInstance, int> nodeTypeSettingsInstancesUsedCounts)
    {
        Dictionary<CampaignMapNodeTypeSettings.CampaignMapNodeTypeSettingsInstance, int> nodeTypeSettingsInstancesWeights = new Dictionary<CampaignMapNodeTypeSettings.CampaignMapNodeTypeSettingsInstance, int>();

        foreach (CampaignMapNodeTypeSettings.CampaignMapNodeTypeSettingsInstance nodeTypeSettingsInstances in availableNodeTypeSettingsInstances)
        {
            int weight = 5 + nodeTypeSettingsInstances.MinimumCampaignLengthRequired;
            nodeTypeSettingsInstancesUsedCounts.TryGetValue(nodeTypeSettingsInstances, out int nodeTypeSettingsInstanceUsedCount);

            float nodeTypeSettingsInstanceUsedCountAverage = nodeTypeSettingsInstances.EffectiveNodesOnMap == 0 ? 0 : (float)nodeTypeSettingsInstanceUsedCount / nodeTypeSettingsInstances.EffectiveNodesOnMap;

            weight -= Mathf.Clamp((weight * nodeTypeSettingsInstanceUsedCountAverage).RoundToInt(), 1, int.MaxValue);

            nodeTypeSettingsInstancesWeights[nodeTypeSettingsInstances] = weight;
        }

        return nodeTypeSettingsInstancesWeights;
    }

    /// <summary>
    /// Gives every node type settings instance the same weight.
    /// </summary>
    private static Dictionary<CampaignMapNodeTypeSettings.CampaignMapNodeTypeSettingsInstance, int> GetNodeTypeSettingsInstancesFloorWeights(IEnumerable<CampaignMapNodeTypeSettings.CampaignMapNodeTypeSettingsInstance> availableNodeTypeSettingsInstances)
    {
        Dictionary<CampaignMapNodeTypeSettings.CampaignMapNodeTypeSettingsInstance, int> nodeTypeSettingsInstancesWeights = new Dictionary<CampaignMapNodeTypeSettings.CampaignMapNodeTypeSettingsInstance, int>();
        foreach (CampaignMapNodeTypeSettings.CampaignMapNodeTypeSettingsInstance nodeTypeSettingsInstances in availableNodeTypeSettingsInstances)
        {
            int weight = 1;
            nodeTypeSettingsInstancesWeights[nodeTypeSettingsInstances] = weight;
        }
        return nodeTypeSettingsInstancesWeights;
    }

    /// <summary>
    /// Lazy: the k-th node goes to position (start + k) mod the slot count, so start 6 with 8 slots
    /// puts the third node at 0. A null instance yields a default filler node, and each node draws
    /// its own sin with sinTypes[0] as the major sin.
    /// </summary>
    private static IEnumerable<CampaignMapNodeData> GenerateCampaignMapNodesDataFromSettings(IEnumerable<CampaignMapNodeTypeSettings.CampaignMapNodeTypeSettingsInstance> nodeTypeSettingsInstances, int floorNumber, SinType[] sinTypes, int startingCirclePositionIndex)
    {
        int currentCircleCount = 0;
        foreach (CampaignMapNodeTypeSettings.CampaignMapNodeTypeSettingsInstance nodeTypeSettingsInstance in nodeTypeSettingsInstances)
        {
            SinType sinType = GetSinType(sinTypes, sinTypes[0]);
            int floorCirclePositionIndex = (startingCirclePositionIndex + currentCircleCount++) % CampaignMapDataGenerator.MaxNodeSlotsPerFloor;
            CampaignMapNodeData campaignMapNodeData = nodeTypeSettingsInstance?.CreateCampaignMapNodeData(sinType, floorNumber, floorCirclePositionIndex) ?? CreateDefaultCampaignMapNodeData(sinType, floorNumber, floorCirclePositionIndex);

            yield return campaignMapNodeData;
        }
    }

    /// <summary>
    /// Weights the primary sin with MajorSinTypeWeight and every other listed sin with
    /// MinorSinTypeWeight, then draws one; a duplicate entry keeps a single key with the same
    /// weight.
    /// </summary>
    private static SinType GetSinType(SinType[] sinTypes, SinType primarySinType)
    {
        Dictionary<SinType, int> sinTypeWeights = new Dictionary<SinType, int>();

        foreach (SinType sinType in sinTypes)
        {
            if (primarySinType == sinType)
            {
                if (sinTypeWeights.ContainsKey(sinType))
                {
                    sinTypeWeights[sinType] = GameSettings.CampaignMapGeneratorSettings.MajorSinTypeWeight;
                }
                else
                {
                    sinTypeWeights.Add(sinType, GameSettings.CampaignMapGeneratorSettings.MajorSinTypeWeight);
                }
            }
            else
            {
                if (sinTypeWeights.ContainsKey(sinType))
                {
                    sinTypeWeights[sinType] = GameSettings.CampaignMapGeneratorSettings.MinorSinTypeWeight;
                }
                else
                {
                    sinTypeWeights.Add(sinType, GameSettings.CampaignMapGeneratorSettings.MinorSinTypeWeight);
                }
            }
        }

        return WeightedRandomizer.CreateWeightedRandomizerInstance(sinTypeWeights).TakeOne();
    }

    /// <summary>
    /// Filler node used for null slots; pre-boss types find slots to replace by matching this type.
    /// </summary>
    private static CampaignMapNodeData CreateDefaultCampaignMapNodeData(SinType sinType, int floorNumber, int floorCirclePositionIndex)
    {
        return new CampaignMapNodeData(){ NodeType = CampaignMapGeneratorSettings.DefaultFillerCampaignMapNodeType, NodeSinType = sinType, FloorNumber = floorNumber, FloorCirclePositionIndex = floorCirclePositionIndex };
    }

    private static CampaignMapNodeData CreateBossCampaignMapNodeData(SinType sinType, int floorNumber)
    {
        return new CampaignMapNodeData() { NodeType = CampaignMapNodeType.BossFight, NodeSinType = sinType, FloorNumber = floorNumber };
    }

    /// <summary>
    /// Picks each node's prefab index from the primary sin's substructure prefabs, avoiding indexes
    /// used by the last few nodes on the same floor; the history starts empty on each floor.
    /// </summary>
    private static void SetCirclePrefabs(CampaignMapData campaignMapData)
    {
        for (int i = 0; i < campaignMapData.FloorsWithNodes.Length ; i++)
        {
            // Sliding window of recent picks: with cooldown 2, picks A, B, C leave [B, C], so A
            // may be picked again from the fourth node on.
            List<int> usedPrefabIndexes = new List<int>();
            List<int> indexesOfPiecesPrefabs = new List<int>();
            GameObject[] nodesSubstructurePrefabs = CampaignHelper.GetNodesSubstructurePrefabs(campaignMapData.PrimarySinType);
            for (int l = 0; l < nodesSubstructurePrefabs.Length; l++)
            {
                indexesOfPiecesPrefabs.Add(l);
            }

            for (int j = 0; j < campaignMapData.FloorsWithNodes[i].Length; j++)
            {
                CampaignMapNodeData nodeData = campaignMapData.FloorsWithNodes[i][j];
                List<int> freeCirclePrefabIndexes = new List<int>();
                for (int k = 0; k < indexesOfPiecesPrefabs.Count; k++)
                {
                    if (!usedPrefabIndexes.Contains(indexesOfPiecesPrefabs[k]))
                    {
                        freeCirclePrefabIndexes.Add(indexesOfPiecesPrefabs[k]);
                    }
                }

                // When every index is in the window, the method returns, so this node and all
                // nodes on later floors keep their current index.
                if (freeCirclePrefabIndexes.Count == 0)
                {
                    if (NadirDebugSettings.MapGeneratorDebug)
                    {
                        Debug.LogWarning("Can't find circle piece prefab.");
                    }
                    return;
                }

                int randomCirclePrefab = freeCirclePrefabIndexes.GetRandomElement();
                nodeData.NodeSubstructurePrefabIndex = randomCirclePrefab;
                usedPrefabIndexes.Add(randomCirclePrefab);

                if (GameSettings.CampaignMapGeneratorSettings.NodeSubstructurePrefabPickCooldown < usedPrefabIndexes.Count)
                {
                    usedPrefabIndexes.RemoveAt(0);
                }
            }
        }
    }
}
