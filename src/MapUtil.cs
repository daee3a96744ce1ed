/*
 * Static helpers that link the CircleMapNode objects of generated floors. SetupMapV3References
 * walks the floors in list order and gives every node its left and right neighbour, based on the
 * ring slot positions stored in each node's NodeData.
 */
using System.Collections.Generic;
using Extensions;
using UnityEngine;

public static class MapUtil
{
    private static CampaignMapGeneratorSettings CampaignMapGeneratorSettings => GameSettings.CampaignMapGeneratorSettings;

    public static void SetupMapV3References(List<FloorController> floors, CircleMapNode currentNode)
    {
        for (int i = 0; i < floors.Count; i++)
        {
            // After FloorController.Setup each floor's Nodes holds only activated nodes, in slot
            // order, so empty slots never become neighbours.
            FillHorizontalNeighbours(floors[i].Nodes);
        }

        for (int i = 0; i < floors.Count; i++)
        {
            var floor = floors[i];
            var lowerFloor = i + 1 < floors.Count ? floors[i+1] : null;
            FillConnections(floor.Nodes, lowerFloor != null ? lowerFloor.Nodes : null, currentNode);
        }
    }

    /// <summary>
    /// A left or right link is set only when the adjacent entry in the list sits exactly one slot
    /// away around the ring; otherwise it is cleared. With 8 slots and nodes at slots 0, 1 and 5,
    /// slot 0 gets slot 1 as its right neighbour. Slot 1 gets no right neighbour, since the next
    /// entry is at 5. Slot 5 gets none at all, since neither slot 4 nor slot 6 holds a node.
    /// </summary>
    private static void FillHorizontalNeighbours(List<CircleMapNode> nodes)
    {
        for (int i = 0; i < nodes.Count; i++)
        {
            var node = nodes[i];
            // Every node in the list must have NodeData, since its slot index is read below.
            var previousNode = nodes.GetPreviousElement(nodes.IndexOf(node));
            var nextNode = nodes.GetNextElement(nodes.IndexOf(node));

            // Ring arithmetic: the previous slot of slot 0 is the last slot, and the next slot of
            // the last slot is 0.
            var previousIndex = node.NodeData.FloorCirclePositionIndex == 0 ? CampaignMapGeneratorSettings.MaxNodeSlotsPerFloor-1 : node.NodeData.FloorCirclePositionIndex - 1;
            var nextIndex = node.NodeData.FloorCirclePositionIndex == CampaignMapGeneratorSettings.MaxNodeSlotsPerFloor-1 ? 0 : node.NodeData.FloorCirclePositionIndex+1;
            
            // The identity check keeps a node from becoming its own neighbour when the list lookup
            // returns the same element.
            if (previousNode != node && previousNode.NodeData.FloorCirclePositionIndex == previousIndex)
                node.LeftNeighbor = previousNode;
            else
                node.LeftNeighbor = null;

            
            if (nextNode != node && nextNode.NodeData.FloorCirclePositionIndex == nextIndex)
                node.RightNeighbor = nextNode;
            else
                node.RightNeighbor = null;
        }
    }

    private static void FillConnections(List<CircleMapNode> nodes, List<CircleMapNode> lowerNodes, CircleMapNode currentNode)
    {
    }

    private static void FillHorizontalConnections(CircleMapNode node)
    {
        CircleMapNode current = node;
        CircleMapNode left = node.LeftNeighbor;
        
        List<GameObject> holders = new List<GameObject>();
        List<GameObject> particles = new List<GameObject>();

        
        bool lookForMoreNeighbours;
        do
        {
            if (left != null)
            {
                if (current.LeftRoadHolder != null)
                {
                    holders.Add(current.LeftRoadHolder);
                }
                particles.AddRange(current._leftRoadParticles);
                if (left.RightRoadHolder != null)
                {
                    holders.Add(left.RightRoadHolder);
                }
                particles.AddRange(left._rightRoadParticles);
                
                current = left;
                left = left.LeftNeighbor;

                lookForMoreNeighbours = left != null && (left.State != Map.NodeStates.Locked || left.IsNodeFinished()) || current.NodeType == CampaignMapNodeType.Unspecified;
            }
            else
            {
                lookForMoreNeighbours = false;
            }
        } 
        while
            (lookForMoreNeighbours);
        
        node.OutgoingConnections.Add(new CircleMapNode.CircleMapNodeConnection
        {
            Node = current,
            ConnectionIndicator = new List<GameObject>(holders),
            ParticlesIndicator = new List<GameObject>(particles)
        });
        
        
        current = node;
        
        /* RIGHT */
        CircleMapNode right = node.RightNeighbor;
        
        holders.Clear();
        particles.Clear();
        
        do
        {
            if (right != null)
            {
                if (current.RightRoadHolder != null)
                {
                    holders.Add(current.RightRoadHolder);
                }
                particles.AddRange(current._leftRoadParticles);
                if (right.LeftRoadHolder != null)
                {
                    holders.Add(right.LeftRoadHolder);
                }
                particles.AddRange(right._rightRoadParticles);

                current = right;
                right = right.RightNeighbor;

                lookForMoreNeighbours = right != null && (right.State != Map.NodeStates.Locked || right.IsNodeFinished()) || current.NodeType == CampaignMapNodeType.Unspecified;
            }
            else
            {
                lookForMoreNeighbours = false;
            }
        } 
        while
            (lookForMoreNeighbours);
        
        node.OutgoingConnections.Add(new CircleMapNode.CircleMapNodeConnection
        {
            Node = current,
            ConnectionIndicator = new List<GameObject>(holders),
            ParticlesIndicator = new List<GameObject>(particles)
        });
    }
}
