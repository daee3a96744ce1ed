/*
 * Represents one clickable node on the circular campaign map: it holds the node's
 * CampaignMapNodeData, its road and particle objects and its side neighbours, and turns its
 * Map.NodeStates value into visuals. Setup or SetupBoss must run first, because the State setter
 * calls UpdateVisuals at once, and UpdateVisuals reads NodeType from NodeData and asks
 * CircleMapManager for the node's floor. Pointer and mouse input lead into OnMouseEnter,
 * OnMouseExit and SelectNode. These check the state and CircleMapManager's unobscured-view test,
 * start the node's action through FloorActionView and raise the public highlight and select
 * events. Material copies, the particle system and the visited marker are looked up lazily among
 * child objects.
 */
using System;
using System.Collections.Generic;
using CoreGame.Abilities;
using Extensions;
using Tools.Analytics;
using UnityEngine;
using UnityEngine.EventSystems;

[Serializable]
public class CircleMapNode : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    /// <summary>
    /// These are raised at the end of every enter, select and exit handling, whether or not the
    /// node reacted visually or accepted the selection.
    /// </summary>
    public event Action<CircleMapNode> OnNodeHighlighted;
    public event Action<CircleMapNode> OnNodeSelected;
    public event Action<CircleMapNode> OnNodeUnhighlighted;
    
    [SerializeField]
    public List<GameObject> _leftRoadParticles = new List<GameObject>();
    [SerializeField]
    public List<GameObject> _rightRoadParticles = new List<GameObject>();

    [SerializeField]
    public List<GameObject> _leftStairsParticles = new List<GameObject>();
    [SerializeField]
    public List<GameObject> _rightStairsParticles = new List<GameObject>();

    /// <summary>
    /// Road objects toward each side; Setup switches each one on only when the matching adjacent
    /// ring slot on the floor holds a node.
    /// </summary>
    public GameObject LeftRoadHolder;
    public GameObject RightRoadHolder;

    public BoxCollider BoxCollider;

    /// <summary>
    /// MapUtil.FillHorizontalNeighbours fills the side neighbours and leaves them null where the
    /// adjacent ring slot is empty.
    /// </summary>
    public CircleMapNode LeftNeighbor;
    public CircleMapNode RightNeighbor;
    public CircleMapNode DownRightNeighbor;
    public CircleMapNode DownLeftNeighbor;
    
    public List<CircleMapNodeConnection> OutgoingConnections = new List<CircleMapNodeConnection>();

    /// <summary>
    /// Plain serializable record of a target node together with the objects that mark the route to
    /// it.
    /// </summary>
    [Serializable]
    public class CircleMapNodeConnection
    {
        public CircleMapNode Node;
        public List<GameObject> ConnectionIndicator;
        public List<GameObject> ParticlesIndicator;
    }

    private string _id;

    /// <summary>
    /// Public backing field: writing it directly skips UpdateVisuals, so use State when the visuals
    /// must follow.
    /// </summary>
    public Map.NodeStates _state;

    public Map.NodeStates State
    {
        get => _state;
        set
        {
            _state = value;
            UpdateVisuals();
        }
    }

    /// <summary>
    /// Set once TryInitMaterials has run; from then on the two lists below are index-aligned with
    /// _meshes.
    /// </summary>
    private bool _materialsInstantiated;

    private List<Material> _materials = new List<Material>();
    private List<Color> _initMaterialColors = new List<Color>();
    private List<MeshRenderer> _meshes;
    private ParticleSystem _particleSystem;
    /// <summary>
    /// Records that the particle search already ran, so a node without a ParticleSystem does not
    /// search again on every state change.
    /// </summary>
    private bool _isParticleSystemGathered;
    private GameObject _visitedNodeMarker;

    /// <summary>
    /// Only MeshRenderers whose direct parent has the first name get tinted; the second name is the
    /// child searched for the visited marker.
    /// </summary>
    private string _meshContainerName = "MeshesContainer";
    private string _visitedNodeMarkerParent = "Torch";
    /// <summary>
    /// Set only by Setup or SetupBoss; FloorController drops the nodes that are still false after
    /// it builds a floor.
    /// </summary>
    public bool IsActivated { get; private set; }

    public string Id
    {
        get => _id;
        set => _id = value;
    }

    /// <summary>
    /// Read through the manager singleton on each access, so it always reflects the manager's
    /// current MapProgressData.
    /// </summary>
    private MapProgressData _mapData => CircleMapManager.Instance.MapProgressData;

    public CampaignMapNodeType NodeType => NodeData.NodeType;

    private NodeContainer _nodeContainer;
    private NodeVisualsController _nodeVisualsController;

    public NodeVisualsController NodeVisualsController
    {
        get
        {
            // Looks the controller up among the children on first use and caches it; while none is
            // found the field stays null and the search repeats on the next access.
            return _nodeVisualsController ?? (_nodeVisualsController = GetComponentInChildren<NodeVisualsController>());
        }
    }
    
    public CampaignMapNodeData NodeData { get; private set; }

    /// <summary>
    /// NodeData and the container are assigned before State, because the State setter runs
    /// UpdateVisuals, which reads NodeType from NodeData.
    /// </summary>
    public void Setup(CampaignMapNodeData nodeData, bool hasLeftNeighbour, bool hasRightNeighbour, NodeContainer nodeContainer)
    {
        NodeData = nodeData;
        _nodeContainer = nodeContainer;
        State = Map.NodeStates.Locked;
        LeftRoadHolder.SetActive(hasLeftNeighbour);
        RightRoadHolder.SetActive(hasRightNeighbour);
        IsActivated = true;
    }


    /// <summary>
    /// Boss variant of Setup: it sets no container and touches no road holders, so SetAsFinished
    /// only refreshes this node's visuals.
    /// </summary>
    public void SetupBoss(CampaignMapNodeData bossNodeData)
    {
        NodeData = bossNodeData;
        State = Map.NodeStates.Locked;
        IsActivated = true;
    }
    
    private void UpdateVisuals()
    {
        // Locked greys the meshes. Visited restores the colours and shows the visited marker.
        // Attainable restores the colours and shows the particle system, except on Unspecified
        // nodes. Any other state leaves materials and particles as they were.
        switch (State)
        {
            case Map.NodeStates.Locked:
                SetMaterialsGray();
                SetParticleSystem(false);
                SetVisitedNoteParticles(false);
                break;
            case Map.NodeStates.Visited:
                SetBaseMaterialColors();
                SetParticleSystem(false);
                SetVisitedNoteParticles(true);
                break;
            case Map.NodeStates.Attainable:
                SetBaseMaterialColors();
                SetParticleSystem(NodeType != CampaignMapNodeType.Unspecified);
                SetVisitedNoteParticles(false);
                break;
        }
        
        // boss node keeps its collider; other nodes are disabled when finished or on an already passed floor
        BoxCollider.enabled = NodeType == CampaignMapNodeType.BossFight || !IsNodeFinished() && CircleMapManager.Instance.GetFloorIndexOfNode(this) >= GameData.Current.CampaignData.MapProgressData.CurrentFloor;
    }

    private void SetVisitedNoteParticles(bool state)
    {
        // The marker is searched by name until it is found; after that the cached object is
        // reused.
        if (_visitedNodeMarker == null)
        {
            var marker = transform.RecursiveFindChild(_visitedNodeMarkerParent);
            if (marker != null)
            {
                _visitedNodeMarker = marker.gameObject;
            }
        }

        if (_visitedNodeMarker != null)
        {
            // Only the marker's children are toggled; the marker object itself stays active.
            for (int i = 0; i < _visitedNodeMarker.transform.childCount; i++)
            {
                _visitedNodeMarker.transform.GetChild(i).gameObject.SetActive(state);
            }
        }
    }

    private void SetParticleSystem(bool state)
    {
        if (!_isParticleSystemGathered)
        {
            // includeInactive is true, so a particle system that an earlier call disabled is still
            // found.
            _particleSystem = GetComponentInChildren<ParticleSystem>(true);
            _isParticleSystemGathered = true;
        }
        
        if (_isParticleSystemGathered && _particleSystem != null)
        {
            _particleSystem.gameObject.SetActive(state);
        }
    }

    public bool IsNodeFinished()
    {
        // Compares by NodeData against the campaign's saved finished list, not by this component.
        return GameData.Current.CampaignData.MapProgressData.FinishedNodes.Contains(NodeData);
    }

    public void UpdateThisNodeVisuals()
    {
        if (NodeVisualsController != null)
        {
            // The current node takes priority over any state: a Visited node that is also the
            // current one shows as currently selected, not completed.
            var activeNode = CircleMapManager.Instance.GetCurrentNode();

            NodeVisualsController.Initialize(NodeData);
            
            if (activeNode == this)
            {
                NodeVisualsController.SetNodeCurrentlySelected();
            }
            else if(State == Map.NodeStates.Attainable)
            {
                NodeVisualsController.SetNodeSelectable();
            }
            else if (State == Map.NodeStates.Locked)
            {
                NodeVisualsController.SetNodeUnselectable();
            }
            else if (State == Map.NodeStates.Visited)
            {
                NodeVisualsController.SetNodeCompleted();
            }
        }
        // Runs even when no NodeVisualsController exists, so materials, particles and the collider
        // still follow State.
        UpdateVisuals();
    }

    public void SetAsFinished()
    {
        // The container first swaps its visuals for the rubble prefab; a boss node has no
        // container, so this step is skipped.
        _nodeContainer?.SetFinishedNodeVisuals();
        UpdateThisNodeVisuals();
    }

    private void SetBaseMaterialColors()
    {
        TryInitMaterials();

        if (_meshes != null)
        {
            for (int i = 0; i < _meshes.Count; i++)
            {
                // Restores the colour that TryInitMaterials captured for this mesh, on the node's
                // own Material copy.
                var material = _materials[i];
                material.color = _initMaterialColors[i];
                _meshes[i].material = material;
            }
        }
    }
    
    private void SetMaterialsGray()
    {
        TryInitMaterials();
		
        if (_meshes != null)
        {
            for (int i = 0; i < _meshes.Count; i++)
            {
                var material = _materials[i];
                // Every mesh takes the single grey from CircleMapManager, not a darkened version
                // of its own colour.
                material.color = CircleMapManager.Instance.GrayedOutColor;
                _meshes[i].material = material;
            }
        }
    }

    private void TryInitMaterials()
    {
        if (!_materialsInstantiated)
        {

            // includeInactive is true; the list is then narrowed to renderers that sit directly
            // under a MeshesContainer object.
            _meshes = GetComponentsInChildren<MeshRenderer>(true).ToList();
            _meshes.RemoveAll(x => x.transform.parent.name != _meshContainerName);
			
            for (int i = 0; i < _meshes.Count; i++)
            {
                // Each mesh gets its own Material copy, and its starting colour is stored at the
                // same index, so greying and restoring change only these copies.
                _materials.Add(new Material(_meshes[i].material));
                _initMaterialColors.Add(_meshes[i].material.color);
            }

            _materialsInstantiated = true;
        }
    }
    
    
	/// <summary>
	/// Maps the node type to the map event sent on hover. A node without data, an Unspecified node
	/// or any type not listed, such as RandomEvent, maps to Map_not_implemented.
	/// </summary>
	private CircleMapEvent GetMapEventForCurrentNode()
	{
		if (NodeData == null)
			return CircleMapEvent.Map_not_implemented;
		
		if (NodeData.NodeType == CampaignMapNodeType.RegularFight)
			return CircleMapEvent.Map_battle;

		switch (NodeType)
		{
			case CampaignMapNodeType.EliteFight:
				return CircleMapEvent.Map_elite_battle;
			case CampaignMapNodeType.Shop:
				return CircleMapEvent.Map_shop;
			case CampaignMapNodeType.BossFight:
				return CircleMapEvent.Map_boss_battle;	
			case CampaignMapNodeType.CharacterDevelopment:
				return CircleMapEvent.Map_character_development;
			case CampaignMapNodeType.SoulReward:
				return CircleMapEvent.Map_Damned_reward;
			case CampaignMapNodeType.DamnedAnvil:
				return CircleMapEvent.Map_Anvil;
			case CampaignMapNodeType.DeckChange:
				return CircleMapEvent.Map_deck_change;
			case CampaignMapNodeType.ProperAscent:
				return CircleMapEvent.Map_Proper_Ascent;
			case CampaignMapNodeType.Unspecified:
			default:
				return CircleMapEvent.Map_not_implemented;
		}
	}
    
    public void TriggerOnMouseEnterEvent()
    {
        OnMouseEnter();
    }
    
    /// <summary>
    /// isCheated lets SelectNode skip the Attainable and unobscured-view checks and the analytics
    /// event.
    /// </summary>
    public void TriggerOnPointerDownEvent(bool isCheated = false)
    {
        SelectNode(isCheated);
    }
    
    public void TriggerOnMouseExitEvent()
    {
        OnMouseExit();
    }

    private void OnMouseUp()
    {
        // Clicks that land on a UI element are ignored, so the map does not react through
        // overlays.
        if (EventSystem.current.IsPointerOverGameObject())
            return;

        // Unlike the OnPointerClick route, this path also needs the floor input controller to
        // allow selection.
        if (CircleMapManager.Instance.FloorInputController.CanSelectNodeOrDescend())
        {
            SelectNode();
        }
    }

    private void SelectNode(bool isCheated = false)
    {
        if (NodeData == null)
        {
            return;
        }

        // By precedence, a cheated call always passes; otherwise the node must be Attainable and
        // the view unobscured.
        if (isCheated || _state == Map.NodeStates.Attainable && CircleMapManager.Instance.IsNodeViewUnobscured())
        {
            AudioManager.Instance.PlayOneShotSfx(CircleMapManager.Instance.NodeSelectedAudioClip);
            PlayerProfileData.Instance.SaveToFile();
            _mapData.SetCurrentNodeData(NodeData);

            // In map auto mode the node action is skipped and the manager is told to handle
            // leaving the node at once.
            if (!ConsoleController.IsMapAutoModeOn)
            {
                FloorActionView.Instance.DoAction(NodeData);
            }
            else
            {
                CircleMapManager.Instance.HandleNodeExit(true);
            }

            if (!isCheated)
            {
                var floorIndex = CircleMapManager.Instance.GetFloorIndexOfNode(this);
                AnalyticsHelper.SendCustomEvent("Node selected", new AnalyticsParameter("node type", NodeType), new AnalyticsParameter("money available", GameData.Current.CampaignData.Obols), new AnalyticsParameter("xp total earned",  GameData.Current.CampaignData.TotalXpEarned), new AnalyticsParameter("cards in deck", AbilityHelper.GetHeroDeck().Count), new AnalyticsParameter("battles count", GameData.Current.CampaignData.BattlesFought), new AnalyticsParameter("floor number", floorIndex));
            }
        }
        else if (CircleMapManager.Instance.IsNodeViewUnobscured())
        {
            // A refused click on the current floor gets the battle-first message, and one on any
            // other floor gets the wrong-circle message; nothing is shown while the view is
            // obscured.
            if (CircleMapManager.Instance.GetFloorIndexOfNode(this) == CircleMapManager.Instance.MapProgressData.CurrentFloor)
                GlobalMiniMessageManager.ShowMessage(GameSettings.UiSettings.NodeUnavailableBattleFirstKey.Translate());
            else
                GlobalMiniMessageManager.ShowMessage(GameSettings.UiSettings.NodeUnavailableWrongCircleKey.Translate());
        }
        
        // Fires even when the selection was refused; only a missing NodeData returns early.
        OnNodeSelected?.Invoke(this);
    }

    public void InitNodeAction()
    {
        FloorActionView.Instance.DoAction(NodeData);
    }

    private void OnMouseEnter()
    {
        if (NodeVisualsController != null && CircleMapManager.Instance.IsNodeViewUnobscured())
        {
            if (State == Map.NodeStates.Attainable)
            {
                NodeVisualsController.SetNodeHighlighted();
            }

            // Only fight nodes pass their sin type to the map event; every other type sends
            // Undefined.
            SinType sinType = SinType.Undefined;

            if (NodeData.NodeType == CampaignMapNodeType.RegularFight || NodeData.NodeType == CampaignMapNodeType.EliteFight || NodeData.NodeType == CampaignMapNodeType.BossFight)
            {
                sinType = NodeData.NodeSinType;
            }

            CircleMapManager.Instance.TriggerMapEvent(GetMapEventForCurrentNode(), sinType);
        }

        OnNodeHighlighted?.Invoke(this);
    }

    private void OnMouseExit()
    {
        if (NodeVisualsController != null && CircleMapManager.Instance.IsNodeViewUnobscured())
        {
            if (State == Map.NodeStates.Attainable)
            {
                NodeVisualsController.SetNodeSelectable();
            }
            // Clears the hover event that OnMouseEnter raised.
            CircleMapManager.Instance.TriggerMapEvent(CircleMapEvent.None, SinType.Undefined);
        }

        OnNodeUnhighlighted?.Invoke(this);
    }

    #region Interfaces

    public void OnPointerExit(PointerEventData eventData)
    {
        OnMouseExit();

    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        OnMouseEnter();
    }

    /// <summary>
    /// Routes event-system clicks to SelectNode with isCheated false.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        TriggerOnPointerDownEvent();
    }

    #endregion
}
