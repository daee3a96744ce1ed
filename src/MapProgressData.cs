/*
 * Serializable campaign map progress: the current node and floor, the finished nodes, the
 * encountered enemy ids and the current floor's shop cards. DescentToNextFloor advances the floor
 * and notifies OnFloorAdvanced listeners. AddFinishedNode records a node and then refreshes its
 * visuals.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MapProgressData
{
    public CampaignMapNodeData CurrentNodeData { get; private set; }

    public int CurrentFloor { get; set; }

    /// <summary>
    /// Needs a current node: before any selection or after ResetCurrentNodeData, CurrentNodeData is
    /// null and this throws.
    /// </summary>
    public CampaignMapNodeType CurrentNodeType => CurrentNodeData.NodeType;
    
    public List<CampaignMapNodeData> FinishedNodes = new List<CampaignMapNodeData>();

    public List<string> EncounteredEnemies = new List<string>();
    
    public List<string> FloorShopAbilityCards = new List<string>();
    
    public bool IntroductionShown;
    
    /// <summary>
    /// Not serialized, so listeners such as FloorController are not saved with the progress data.
    /// </summary>
    [field: NonSerialized]
    public event Action<int> OnFloorAdvanced;
    
    public void SetCurrentNodeData(CampaignMapNodeData nodeData)
    {
        CurrentNodeData = nodeData;
    }

    public void ResetCurrentNodeData()
    {
        CurrentNodeData = null;
    }
    
    public void DescentToNextFloor()
    {
        // Shop cards belong to one floor, so they are cleared on each descent; listeners receive
        // the new floor, for example 3 after descending from 2.
        CurrentFloor++;
        FloorShopAbilityCards.Clear();
        OnFloorAdvanced?.Invoke(CurrentFloor);
    }

    public void AddFinishedNode(CircleMapNode node)
    {
        if (node == null)
        {
            if (NadirDebugSettings.MapGeneratorDebug)
                Debug.LogError("Tried to add null node!");
            return;
        }
        // The data is recorded before SetAsFinished, whose visual refresh checks IsNodeFinished;
        // duplicates are not filtered.
        FinishedNodes.Add(node.NodeData);
        node.SetAsFinished();
    }

    public void OnFightStarted(string enemyId)
    {
        EncounteredEnemies.Add(enemyId);
    }

    public void AssertData()
    {
        if (FloorShopAbilityCards == null)
        {
            // Restores the list when loaded data left it null; 6 is only the starting capacity,
            // not a limit.
            FloorShopAbilityCards = new List<string>(6);
        }
    }
}
