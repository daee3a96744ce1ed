/*
 * Builds one floor of the circular map from its CampaignMapNodeData. Each ring slot's
 * CircleMapNode and NodeContainer are set up when data exists for that slot and hidden when it
 * does not. Active nodes get an Id and are registered with CircleMapManager by their data; the
 * floor then keeps only activated nodes in Nodes. It also exposes setters for camera priority,
 * scale and position, and keeps a current-floor indicator in step with
 * MapProgressData.OnFloorAdvanced until the object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using UnityEngine;

public class FloorController : MonoBehaviour
{
    [SerializeField] private List<CircleMapNode> _nodes;
    [SerializeField] private List<NodeContainer> _nodeContainers;
    
    [SerializeField] private CinemachineVirtualCamera _virtualCamera;

    [SerializeField] private GameObject _currentFloorIndicator;
    
    public Transform NodesContainterHolder;
    
    public List<CircleMapNode> Nodes => _nodes;
    public int FloorIndex { get; private set; }

    public int CameraPrio => _virtualCamera.Priority;
    
    public bool DebugMoveCamera;

    public void Setup(int floorIndex, CampaignMapNodeData[] floorNodesData, IList<GameObject> circlePiecePrefabs)
    {
        FloorIndex = floorIndex;
        gameObject.name = $"Floor - {FloorIndex}";
        
        int currentNodeCounter = 0;
        // _nodes and _nodeContainers need one entry per slot up to MaxNodeSlotsPerFloor, and index
        // i is matched against FloorCirclePositionIndex.
        for (int i = 0; i < GameSettings.CampaignMapGeneratorSettings.MaxNodeSlotsPerFloor; i++)
        {
            var node = _nodes[i];
            
            var nodeData = floorNodesData.FirstOrDefault(nodeData => nodeData.FloorCirclePositionIndex == i);
            var nodeActive = nodeData != null;

            node.gameObject.SetActive(nodeActive);

            // Neighbours wrap around the ring: with 8 slots, slot 7's right neighbour is slot 0
            // and slot 0's left neighbour is slot 7.
            var hasRightNeighbour = floorNodesData.Any(nodeData =>
                nodeData.FloorCirclePositionIndex == (i + 1) % GameSettings.CampaignMapGeneratorSettings.MaxNodeSlotsPerFloor);
            var hasLeftNeighbour = floorNodesData.Any(nodeData =>
                nodeData.FloorCirclePositionIndex ==
                (i == 0 ? GameSettings.CampaignMapGeneratorSettings.MaxNodeSlotsPerFloor - 1 : i - 1));

            if (nodeActive)
            {
                node.Setup(nodeData, hasLeftNeighbour, hasRightNeighbour, _nodeContainers[i]);
                // The Id is the floor index followed by a two-digit count of the active nodes so
                // far, so floor 3's third active node gets 302.
                node.Id = $"{FloorIndex}{currentNodeCounter:00}";
                currentNodeCounter++;

                _nodeContainers[i].Setup(nodeData, circlePiecePrefabs[nodeData.NodeSubstructurePrefabIndex], node.IsNodeFinished());
                _nodeContainers[i].name = $"{node.Id} - {node.NodeType}";
                
                // The indexer overwrites any earlier entry for the same NodeData.
                CircleMapManager.Instance.CircleMapNodesByNodeData[node.NodeData] = node;
            }
            else
            {
                _nodeContainers[i].HideNode();
            }
        }

        // Slots that never reached Setup stay not activated and are dropped. After this, Nodes no
        // longer lines up with slot indices, so the slot loop above relies on running while the
        // list is still full.
        _nodes.RemoveAll(x => !x.IsActivated);

        SimpleFloorCameraController.Instance.AddObjectToRotate(NodesContainterHolder);

        UpdateCurrentFloorIndicator(CampaignHelper.MapProgressData.CurrentFloor);
        // Removed in OnDestroy. SetupBossFloor does not subscribe, and removing a handler that was
        // never added does nothing.
        CampaignHelper.MapProgressData.OnFloorAdvanced += UpdateCurrentFloorIndicator;
    }

    private void UpdateCurrentFloorIndicator(int currentFloor)
    {
        var active = currentFloor == FloorIndex;
        _currentFloorIndicator?.SetActive(active);
    }

    public void SetVirtualCameraPrio(int prio)
    {
        _virtualCamera.Priority = prio;
    }

    public void SetScale(float scale)
    {
        transform.localScale = new Vector3(scale, scale, scale);
    }

    public void SetPosition(Vector3 pos)
    {
        transform.position = pos;
    }

    public void SetupBossFloor(CampaignMapNodeData bossNodeData)
    {
        // The boss floor uses only the first node in the list.
        _nodes[0].SetupBoss(bossNodeData);
        SimpleFloorCameraController.Instance.AddObjectToRotate(NodesContainterHolder);
    }

    private void OnDestroy()
    {
        CampaignHelper.MapProgressData.OnFloorAdvanced -= UpdateCurrentFloorIndicator;
    }
}
