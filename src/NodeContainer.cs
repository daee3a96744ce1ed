/*
 * Owns the visual content of one ring slot. It instantiates a node visuals prefab under
 * NodePrefabHolder, chosen by node type or rubble for finished nodes, and the floor's circle piece
 * under CirclePieceHolder. FloorController calls Setup for slots with data and HideNode for empty
 * ones. CircleMapNode.SetAsFinished calls SetFinishedNodeVisuals to replace the visuals with
 * rubble.
 */
using UnityEngine;

public class NodeContainer : MonoBehaviour
{
    [SerializeField]
    private Transform NodePrefabHolder;

    public CircleMapNode CircleMapNode;
    
    public Transform CirclePieceHolder;
    
    [Header("Prefabs")]
    public NodeVisualsController CombatPrefab;
    public NodeVisualsController DeckChangePrefab;
    public NodeVisualsController ElitePrefab;
    public NodeVisualsController RewardPrefab;
    public NodeVisualsController ShopPrefab;
    public NodeVisualsController Tutorialrefab;
    public NodeVisualsController AnvilPrefab;
    public NodeVisualsController ProperAscentPrefab;
    public NodeVisualsController RubblePrefab;
    public NodeVisualsController RestPrefab;
    public NodeVisualsController RandomPrefab;

    /// <summary>
    /// Holds the instance created by Setup or SetFinishedNodeVisuals; on a fresh container it stays
    /// null when Setup picks no prefab.
    /// </summary>
    [HideInInspector]
    public NodeVisualsController NodeVisualsController;

    public void Setup(CampaignMapNodeData nodeData, GameObject circlePiecePrefab, bool isNodeFinished = false)
    {
        NodeVisualsController prefabToInstantiate;

        // A finished node shows rubble whatever its type.
        if (isNodeFinished)
        {
            prefabToInstantiate = RubblePrefab;
        }
        else
        {
            switch (nodeData.NodeType)
            {
                // Unspecified and boss slots get no node visuals; any type not listed, such as
                // RegularFight, falls through to the combat prefab.
                case CampaignMapNodeType.Unspecified:
                case CampaignMapNodeType.BossFight:
                    prefabToInstantiate = null;
                    break;
                case CampaignMapNodeType.EliteFight:
                    prefabToInstantiate = ElitePrefab;
                    break;
                case CampaignMapNodeType.Shop:
                    prefabToInstantiate = ShopPrefab;
                    break;
                case CampaignMapNodeType.DeckChange:
                    prefabToInstantiate = DeckChangePrefab;
                    break;
                case CampaignMapNodeType.CharacterDevelopment:
                    prefabToInstantiate = RestPrefab;
                    break;
                case CampaignMapNodeType.DamnedAnvil:
                    prefabToInstantiate = AnvilPrefab;
                    break;
                case CampaignMapNodeType.RandomEvent:
                    prefabToInstantiate = RandomPrefab;
                    break;
                case CampaignMapNodeType.SoulReward:
                    prefabToInstantiate = RewardPrefab;
                    break;
                case CampaignMapNodeType.ProperAscent:
                    prefabToInstantiate = ProperAscentPrefab;
                    break;
                default:
                    prefabToInstantiate = CombatPrefab;
                    break;
            }
        }

        if (prefabToInstantiate != null)
        {
            NodeVisualsController = Instantiate(prefabToInstantiate, NodePrefabHolder);
        }

        // The circle piece is placed whether or not a node prefab was chosen, so Unspecified slots
        // still get their ring segment.
        if (circlePiecePrefab != null)
        {
            Instantiate(circlePiecePrefab, CirclePieceHolder);            
        }
    }

    public void SetFinishedNodeVisuals()
    {
        // Object.Destroy takes effect at the end of the frame, so the old visuals and the new
        // rubble both exist under NodePrefabHolder until then.
        Destroy(NodeVisualsController?.gameObject);
        NodeVisualsController = Instantiate(RubblePrefab, NodePrefabHolder);
    }

    public void HideNode()
    {
        // Hides only the road objects of the linked CircleMapNode; the container's own children
        // are left as they are.
        CircleMapNode.LeftRoadHolder.SetActive(false);
        CircleMapNode.RightRoadHolder.SetActive(false);
    }
}
