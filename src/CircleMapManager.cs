/*
 * Builds and runs the floor-by-floor campaign map. Awake makes sure campaign and map data exist
 * and creates one FloorController per non-boss floor, each placed and scaled relative to the boss
 * floor. A coroutine then marks finished nodes and works out which nodes are attainable or locked.
 * Progress (current floor, current node, finished nodes) is read from MapProgressData on
 * GameData.Current, and node states live on CircleMapNode objects found through
 * CircleMapNodesByNodeData. Leaving a node or descending re-runs reference setup,
 * RefreshConnections and the descend-button update, in that order. The camera focuses a floor by
 * giving its virtual camera priority _camPrio and every other one zero.
 */
using Achievements;
using CoreGame.Characters;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Tools;
using Tools.Analytics;
using UnityEngine;
using UnityEngine.UI;

public class CircleMapManager : SingletonMonoBehaviour<CircleMapManager>
{
    //Data
    public CampaignMapData CampaignMapData
    {
        get
        {
            // Not cached: each read goes through GameData.Current, so it sees the map written by
            // AssertCampaingMapData.
            return GameData.Current.CampaignData.CampaignMapData;
        }
    }

    public int FloorsCount
    {
        // Counts only instantiated floors; the boss floor is never added to _floorControllers.
        get { return _floorControllers.Count; }
    }

    public MapProgressData MapProgressData
    {
        get
        {
            return GameData.Current.CampaignData.MapProgressData;
        }
    }

    /// <summary>
    /// Non-boss floors in FloorsWithNodes order; other methods index this list directly with
    /// MapProgressData.CurrentFloor, so list position and floor number must line up.
    /// </summary>
    private List<FloorController> _floorControllers = new List<FloorController>();
    /// <summary>
    /// Lets saved node data be matched to its scene node; cleared in Awake before the floors are
    /// built and read by GetCurrentNode, RefreshConnections and SetAttainableAndLockedNodes.
    /// </summary>
    public Dictionary<CampaignMapNodeData, CircleMapNode> CircleMapNodesByNodeData = new Dictionary<CampaignMapNodeData, CircleMapNode>();
    /// <summary>
    /// A read-only view over the live list, so callers see floors added later.
    /// </summary>
    public ReadOnlyCollection<FloorController> Floors => _floorControllers.AsReadOnly();
    public Transform FloorsHolder;
    public FloorInputController FloorInputController;

    public AchievementsParameters AchievementsParameters => GameSettings.AchievementsParameters;

    //Editor
    [SerializeField]
    private FloorController _floorPrefab;
    [SerializeField]
    private FloorController _bossFloor;

    [SerializeField]
    private Color _grayedOutColor;
    public Color GrayedOutColor => _grayedOutColor;

    [SerializeField]
    private Button _descendButton;
    [SerializeField]
    private List<FloorTransformSettings> _floorTransformSettings;

    //Floors
    private int _camPrio = 10; //Current Camera focus

    // Audio
    public AudioClip NodeSelectedAudioClip;

    // Events
    public event Action<CircleMapEvent, SinType> OnMapEvent;

    #region Debug Behaviour
    public bool DebugOnUpdate = false;
    #endregion

    protected override void Awake()
    {
        base.Awake();

        _descendButton.onClick.AddListener(OnDescendClicked);

        // Databases are set up synchronously, before any campaign or map data is read below.
        DatabasesInitializer.InitializeImmediate();

        // A missing GameData.Current or campaign sends the code to
        // CampaignHelper.ResetCampaingData, so the next steps have campaign data to read.
        if (GameData.Current?.CampaignData == null)
        {
            CampaignHelper.ResetCampaingData();
        }

        // Must run after the campaign exists and before CreateMapWithNodes, which reads
        // CampaignMapData; if none exists, a single-sin map is generated into the current campaign.
        AssertCampaingMapData();

        //Visually Map Nodes
        CircleMapNodesByNodeData.Clear();
        // Floors must exist before LoadMapCoroutine runs, since every step in it walks
        // _floorControllers.
        CreateMapWithNodes();

        StartCoroutine(LoadMapCoroutine());
    }

    IEnumerator LoadMapCoroutine()
    {
        // Waits one frame at a time until campaign data exists.
        while (GameData.Current?.CampaignData == null)
        {
            yield return null;
        }

        Debug.Log("Campaign ready");

        // GetCurrentNode returns null when no node has been entered yet on this floor.
        MapUtil.SetupMapV3References(_floorControllers, GetCurrentNode());

        // Map
        LoadVisitedNodes();
        // RefreshConnections calls SetAttainableAndLockedNodes again, so node states are computed
        // twice here.
        SetAttainableAndLockedNodes();
        RefreshConnections();
        UpdateDescendButtonVisibility();
        // Camera movement is enabled only after node states, visuals and focus are set.
        SingletonMonoBehaviour<SimpleFloorCameraController>.Instance.AllowedCameraMovement = true;
    }

    /// <summary>
    /// Visually Draws the map from Editor Input
    /// </summary>
    private void CreateMapWithNodes()
    {
        // One set of substructure prefabs, picked by the map's primary sin type, is shared by
        // every floor.
        GameObject[] substructurePrefabs = CampaignHelper.GetNodesSubstructurePrefabs(CampaignMapData.PrimarySinType);

        CampaignMapNodeData[] floorNodesData;
        CampaignMapNodeData bossNode = null;
        for (int i = 0; i < CampaignMapData.FloorsWithNodes.Length; i++)
        {
            floorNodesData = CampaignMapData.FloorsWithNodes[i];

            // A floor that holds a BossFight node is not instantiated; its boss node goes to the
            // prefab boss floor instead. If several floors hold one, the last found wins, and if
            // none does, bossNode stays null.
            var bossFloorNode = floorNodesData.FirstOrDefault(nodeData => nodeData.NodeType == CampaignMapNodeType.BossFight);
            if (bossFloorNode != null)
            {
                bossNode = bossFloorNode;
            }
            else //create every floor
            {
                // Drops nodes whose NodeType is the enum's default value.
                var floorNodesDataExcludingBoss = floorNodesData.Where(nodeData => nodeData.NodeType != default(CampaignMapNodeType)).ToArray();
                FloorController floor = Instantiate(_floorPrefab, FloorsHolder);

                // With 5 floors, i = 0 gives 5 and settings index 3, while i = 3 gives 2 and
                // settings index 0.
                int floorIndexFromTop = CampaignMapData.FloorsWithNodes.Length - i;
                // Multiplies the boss floor's local x scale; an index outside the settings list
                // falls back to a multiplier of 1.
                float scale = _bossFloor.transform.localScale.x * GetScaleMultiplierForIndex(floorIndexFromTop - 2);
                floor.SetScale(scale);

                // X and Z come from the boss floor so every floor stacks on its vertical axis;
                // only Y varies per floor.
                floor.SetPosition(new Vector3(_bossFloor.transform.position.x, GetYPosForFloorIndex(floorIndexFromTop - 2), _bossFloor.transform.position.z));
                // i is the floor's position in FloorsWithNodes, counting any boss floor that was
                // skipped before it.
                floor.Setup(i, floorNodesDataExcludingBoss, substructurePrefabs);
                _floorControllers.Add(floor);

            }
        }

        // Receives null when no floor held a BossFight node.
        _bossFloor.SetupBossFloor(bossNode);
    }

    private float GetScaleMultiplierForIndex(int index)
    {
        // Covers an empty list and negative indexes, such as the -1 that floorIndexFromTop - 2
        // gives when floorIndexFromTop is 1.
        if (index >= _floorTransformSettings.Count || _floorTransformSettings.Count == 0 || index < 0)
        {
            return 1f;
        }
        else
        {
            return _floorTransformSettings[index].ScaleMultiplier;
        }
    }

    private float GetYPosForFloorIndex(int index)
    {
        float startPos = _bossFloor.transform.position.y;
        // Sums the offsets of entries 0 through index inclusive, wrapping with modulo; with two
        // entries A and B, index 2 gives bossY + A + B + A, and a negative index returns bossY
        // unchanged.
        for (int i = 0; i <= index; i++)
        {
            // Requires a non-empty _floorTransformSettings whenever index is 0 or more, because i
            // % Count divides by the count.
            startPos += _floorTransformSettings[i % _floorTransformSettings.Count].YOffset;
        }

        return startPos;
    }

    /// <summary>
    /// Updates the descend button visibility depending on whether we've finished the current floor or not.
    /// </summary>
    public void UpdateDescendButtonVisibility()
    {
        _descendButton.gameObject.SetActive(CanDescend());
    }

    /// <summary>
    /// Descent is allowed when the current floor has no nodes, has no battle nodes, or has at least
    /// one node in FinishedNodes; a floor of three battle nodes unlocks once any one is finished.
    /// </summary>
    public bool CanDescend()
    {
        var currentFloorNodes = GetCurrentFloorNodes();
        bool floorHasBattleNodes = FloorHasBattleNodes(currentFloorNodes);
        if (currentFloorNodes.Count == 0 || !floorHasBattleNodes)
        {
            return true;
        }

        int currentFloorNodesCount = currentFloorNodes.Count;
        for (int i = 0; i < currentFloorNodesCount; i++)
        {
            CircleMapNode node = currentFloorNodes[i];
            // Nodes without data are skipped rather than looked up.
            if (node.NodeData != null && MapProgressData.FinishedNodes.Contains(node.NodeData))
            {
                return true;
            }
        }

        return false;
    }

    private void OnDescendClicked()
    {
        DescendToNextFloor();
    }

    private void GenericPopupOnDescentConfirmed(int chosenOption)
    {
        // Only option 0 goes on to descend; any other choice closes without effect.
        if (chosenOption != 0)
        {
            return;
        }
        DescendToNextFloor();
    }

    private void DescendToNextFloor()
    {
        // Descent healing
        DescentHealing();

        // Descend to next floor
        bool descentToBossBattle = MapProgressData.CurrentFloor == _floorControllers[_floorControllers.Count - 1].FloorIndex;
        // Clearing the current node makes SetAttainableAndLockedNodes treat the new floor as
        // freshly entered, offering only battle nodes when it has any.
        MapProgressData.DescentToNextFloor();
        MapProgressData.ResetCurrentNodeData();

        // Map setup
        if (descentToBossBattle)
        {
            // Setup Boss Floor
            CircleMapNode bossCircleMapNode = _bossFloor.Nodes.Find(x => x.NodeType == CampaignMapNodeType.BossFight);
            // The boss floor must hold a BossFight node; it is started and then recorded as both
            // the current node and a finished node at once.
            bossCircleMapNode.InitNodeAction();
            MapProgressData.SetCurrentNodeData(bossCircleMapNode.NodeData);
            MapProgressData.AddFinishedNode(bossCircleMapNode);
        }
        else
        {
            // GetCurrentNode is null here because the current node was just reset. The analytics
            // below run after the floor is advanced, so they report the new floor number.
            MapUtil.SetupMapV3References(_floorControllers, GetCurrentNode());
            RefreshConnections();
            UpdateDescendButtonVisibility();
        }

        // Analytics
        DescentToNextFloorAnalyticsEvents(descentToBossBattle);
    }

    public void DescentHealing()
    {
        var heroData = GameData.Current.CampaignData.Hero;
        int healingAmount = CharacterStatHelper.GetDescentHealingAmount();
        int healthBefore = heroData.CurrentHp;
        int healthAfter = heroData.ModifiedMaxHp;
        // Heals by the descent amount, clamped to 0..ModifiedMaxHp: at 30 HP with 20 healing and
        // max 40, HP becomes 40 and the animation shows 10. At 45 HP with max 40, HP drops to 40
        // and no animation plays.
        int amountHealed = Mathf.Clamp(healthBefore + healingAmount, 0, healthAfter);
        heroData.CurrentHp = amountHealed;
        if (amountHealed - healthBefore > 0)
        {
            StartCoroutine(CampaignScreenManager.Instance.ShowHealingAnimation(amountHealed - healthBefore));
        }
    }

    // Checks if the event system should be locked. Various things can cover the node view.
    public bool IsNodeViewUnobscured()
    {
        return !FloorActionView.Instance.IsAnyNodeViewActive() &&
            !PopupManager.HasOpenWindow &&
            !CampaignScreenManager.Instance.CharacterScreensManager.IsActive;
    }

    /// <summary>
    /// Tries to load the already visited nodes and update their state from CampaignMapNodeData.FinishedNodes list
    /// </summary>
    public void LoadVisitedNodes()
    {
        //if we exited a battle just before, mark it as "visited" (just in case we crashed) - if so, BattleEnded wouldn't be called
        if (CampaignHelper.IsNodeBattleType(MapProgressData.CurrentNodeData))
        {
            // Runs the full exit path, including a profile save and a connection refresh, before
            // visited states are set below.
            HandleNodeExit(true);
        }

        // Only ordinary floors are walked; boss floor nodes are not marked here.
        int floorsCount = _floorControllers.Count;
        for (int i = 0; i < floorsCount; i++)
        {
            List<CircleMapNode> floorNodes = _floorControllers[i].Nodes;
            int nodesCount = floorNodes.Count;
            for (int j = 0; j < nodesCount; j++)
            {
                CircleMapNode node = floorNodes[j];
                if (MapProgressData.FinishedNodes.Contains(node.NodeData))
                {
                    // In LoadMapCoroutine, SetAttainableAndLockedNodes runs right after this and
                    // sets finished nodes found in CircleMapNodesByNodeData to Locked.
                    node.State = Map.NodeStates.Visited;
                }
            }
        }
    }

    public void TriggerMapEvent(CircleMapEvent mapEvent, SinType sinType)
    {
        // Does nothing when no handler is subscribed.
        OnMapEvent?.Invoke(mapEvent, sinType);
    }

    public List<CircleMapNode> GetAttainableNodes()
    {
        List<CircleMapNode> attainableNodes = new List<CircleMapNode>();
        int floorsCount = _floorControllers.Count;
        for (int i = 0; i < floorsCount; i++)
        {
            List<CircleMapNode> floorNodes = _floorControllers[i].Nodes;
            int nodesCount = floorNodes.Count;
            for (int j = 0; j < nodesCount; j++)
            {
                CircleMapNode node = floorNodes[j];
                // The Contains check keeps a node from being listed twice; boss floor nodes are
                // never included.
                if (node.State == Map.NodeStates.Attainable && !attainableNodes.Contains(node))
                {
                    attainableNodes.Add(node);
                }
            }
        }

        return attainableNodes;
    }

    //If Player Finished an event : Add His position to Visited List and Calculate AttainableNodes
    public void HandleNodeExit(bool interactionCompleted)
    {
        CircleMapNode currentMapNode = GetCurrentNode();

        // The node is consumed only when the interaction was completed and the helper allows it;
        // the current node may be null.
        if (CampaignHelper.ShouldConsumeNode(currentMapNode) && interactionCompleted)
        {
            CampaignHelper.ConsumeNode(currentMapNode);
        }

        // The profile is saved before the map state is refreshed.
        PlayerProfileData.Instance.SaveToFile();
        MapUtil.SetupMapV3References(_floorControllers, GetCurrentNode());
        RefreshConnections();
        UpdateDescendButtonVisibility();
    }

    public void RefreshConnections()
    {
        // States must be set before visuals are updated, since the visuals read them.
        SetAttainableAndLockedNodes();

        // Only nodes registered in the dictionary get their visuals updated.
        foreach (KeyValuePair<CampaignMapNodeData, CircleMapNode> entry in CircleMapNodesByNodeData)
        {
            entry.Value.UpdateThisNodeVisuals();
        }

        // Refocuses the camera on the player's floor on every refresh, undoing any manual floor
        // browsing.
        MoveCameraToFloor(MapProgressData.CurrentFloor);
    }

    private void SetAttainableAndLockedNodes()
    {
        // Finished nodes not in the dictionary are ignored.
        foreach (var visitedNode in MapProgressData.FinishedNodes)
        {
            if (CircleMapNodesByNodeData.ContainsKey(visitedNode))
            {
                CircleMapNodesByNodeData[visitedNode].State = Map.NodeStates.Locked;
            }
        }

        // Locking all the floors till the current floor
        for (int i = 0; i < MapProgressData.CurrentFloor; i++)
        {
            // Every floor below the current floor number is fully locked.
            var currentFloor = _floorControllers[i];
            var floorNodesCount = currentFloor.Nodes.Count;
            for (int j = 0; j < floorNodesCount; j++)
            {
                currentFloor.Nodes[j].State = Map.NodeStates.Locked;
            }
        }

        // Requires CurrentFloor to be a valid index into _floorControllers.
        var nextFloor = _floorControllers[MapProgressData.CurrentFloor];
        bool floorHasBattleNodes = FloorHasBattleNodes(nextFloor.Nodes);

        int nextFloorNodesCount = nextFloor.Nodes.Count;
        for (int i = 0; i < nextFloorNodesCount; i++)
        {
            var node = nextFloor.Nodes[i];
            node.State = Map.NodeStates.Locked;

            // Nodes without data stay Locked, as does every node if this floor's FloorIndex
            // differs from CurrentFloor.
            if (nextFloor.FloorIndex == MapProgressData.CurrentFloor && node.NodeData != null)
            {
                // Freshly entered floor with battles: only battle nodes open. A floor of two
                // battles and a shop offers just the two battles; once a node is entered, every
                // unfinished node, the shop included, opens.
                if (MapProgressData.CurrentNodeData == null && floorHasBattleNodes)
                {
                    //if It's the first time entering the map in this floor : Attainable nodes in this floor are Battle Nodes only if there's a battle node
                    if (CampaignHelper.IsNodeBattleType(node.NodeData))
                    {
                        node.State = Map.NodeStates.Attainable;
                    }
                }
                else if (!node.IsNodeFinished())
                {
                    // Applies when a node is already current or the floor has no battle nodes.
                    node.State = Map.NodeStates.Attainable;
                }
            }
        }
    }

    /// <summary>
    /// Explicit returns true if the floor contains battle type nodes, and false otherwise.
    /// </summary>
    private bool FloorHasBattleNodes(IEnumerable<CircleMapNode> floorNodes)
    {
        // Returns false for an empty floor.
        return floorNodes.Select(circleMapNode => circleMapNode.NodeType)
            .Any(CampaignHelper.IsNodeTypeBattleType);
    }

    public List<CircleMapNode> GetCurrentFloorNodes()
    {
        // Returns a copy, so callers can change it without touching the floor's own list.
        return new List<CircleMapNode>(_floorControllers[MapProgressData.CurrentFloor].Nodes);
    }

    public void MoveCameraFloorDown()
    {
        // The focused floor is the one whose camera priority equals _camPrio; when the boss floor
        // is focused, none matches and nothing happens.
        FloorController camFloor = _floorControllers.Find(x => x.CameraPrio == _camPrio);
        if (camFloor != null)
        {
            int camID = camFloor.FloorIndex + 1;
            FloorController nextFloor = _floorControllers.Find(x => x.FloorIndex == camID);
            if (nextFloor != null)
            {
                MoveCameraToFloor(camID);
            }
            else
            {
                // No floor has the next index, so the focus moves on to the boss floor.
                MoveCameraToBossFloor();
            }
        }
    }

    public void MoveCameraFloorUp()
    {
        FloorController camFloor = _floorControllers.Find(x => x.CameraPrio == _camPrio);
        if (camFloor != null)
        {
            int camID = camFloor.FloorIndex - 1;
            FloorController nextFloor = _floorControllers.Find(x => x.FloorIndex == camID);
            if (nextFloor != null)
            {
                MoveCameraToFloor(camID);
            }
        }
        else
        {
            // Going up from the boss floor focuses the last floor in the list.
            if (_bossFloor.CameraPrio == _camPrio)
            {
                MoveCameraToFloor(_floorControllers.Last().FloorIndex);
            }
        }
    }

    public void MoveCameraToBossFloor()
    {
        // Skips the reset when the boss floor already has focus.
        if (_bossFloor.CameraPrio != _camPrio)
        {
            int count = _floorControllers.Count;
            for (int i = 0; i < count; i++)
            {
                _floorControllers[i].SetVirtualCameraPrio(0);
            }

            _bossFloor.SetVirtualCameraPrio(_camPrio);
        }
    }

    public void MoveCameraToFloor(int floor)
    {
        // If no floor has the given index, every camera ends up at priority zero.
        _bossFloor.SetVirtualCameraPrio(0);
        int count = _floorControllers.Count;
        for (int i = 0; i < count; i++)
        {
            FloorController cur = _floorControllers[i];
            cur.SetVirtualCameraPrio(cur.FloorIndex == floor ? _camPrio : 0);
        }
    }

    public CircleMapNode GetCurrentNode()
    {
        // Null both when no node is current and when the current node has no scene node
        // registered.
        if (MapProgressData.CurrentNodeData == null)
        {
            return null;
        }

        if (!CircleMapNodesByNodeData.ContainsKey(MapProgressData.CurrentNodeData))
        {
            return null;
        }

        return CircleMapNodesByNodeData[MapProgressData.CurrentNodeData];
    }

    public int GetFloorIndexOfNode(CircleMapNode floorNode)
    {
        int count = _floorControllers.Count;
        for (int i = 0; i < count; i++)
        {
            if (_floorControllers[i].Nodes.Contains(floorNode))
            {
                return _floorControllers[i].FloorIndex;
            }
        }

        // Returned for boss floor nodes and for nodes on no floor.
        return -1;
    }

    private void AssertCampaingMapData()
    {
        // Existing map data is kept; a new map is generated only when none exists.
        if (CampaignMapData != null)
        {
            return;
        }

        CampaignMapData campaignMapData = CampaignMapDataGenerator.GenerateCampaignMapData(new SinType[] { SinType.Gluttony });

        GameData.Current.CampaignData.CampaignMapData = campaignMapData;
    }

    private void DescentToNextFloorAnalyticsEvents(bool descentToBossBattle)
    {
        // Duration is divided by 60 for the minutes field; the health ratio becomes a percentage
        // with two decimals, so 0.56789 gives round(5678.9) = 5679, times 0.01 = 56.79.
        AnalyticsHelper.SendCustomEvent("Floor descent",
            new AnalyticsParameter("campaign duration minutes", GameData.Current.CampaignData.CampaignDuration / 60),
            new AnalyticsParameter("battle number", GameData.Current.CampaignData.BattlesFought),
            new AnalyticsParameter("cards in deck", CoreGame.Abilities.AbilityHelper.GetHeroDeck().Count),
            new AnalyticsParameter("soulshards", GameData.Current.CampaignData.Soulshards),
            new AnalyticsParameter("money available", GameData.Current.CampaignData.Obols),
            new AnalyticsParameter("health points", GameData.Current.CampaignData.Hero.CurrentHp),
            new AnalyticsParameter("health total percentage", Mathf.Round(CharacterStatHelper.GetHeroHealthRatio() * 10000) * 0.01f),
            new AnalyticsParameter("floor number", MapProgressData.CurrentFloor)
        );

        // Sends the same fields as the event above, minus "floor number", which is passed as the
        // first argument instead.
        AnalyticsHelper.SendFloorCustomEvent(MapProgressData.CurrentFloor, "Floor descent",
            new AnalyticsParameter("campaign duration minutes", GameData.Current.CampaignData.CampaignDuration / 60),
            new AnalyticsParameter("battle number", GameData.Current.CampaignData.BattlesFought),
            new AnalyticsParameter("cards in deck", CoreGame.Abilities.AbilityHelper.GetHeroDeck().Count),
            new AnalyticsParameter("soulshards", GameData.Current.CampaignData.Soulshards),
            new AnalyticsParameter("money available", GameData.Current.CampaignData.Obols),
            new AnalyticsParameter("health points", GameData.Current.CampaignData.Hero.CurrentHp),
            new AnalyticsParameter("health total percentage", Mathf.Round(CharacterStatHelper.GetHeroHealthRatio() * 10000) * 0.01f)
        );
    }
}
