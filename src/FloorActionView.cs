/*
 * Singleton that sends a reached campaign map node to its screen or action by node type, and
 * reports whether any of those screens or menus is open. Shops, rests, anvils and camp nodes open
 * their views, fights launch an encounter, and soul rewards build a random choice of damned shown
 * in a popup. Unhandled types log a warning and exit the node. Start and OnDestroy pair a
 * subscription to the camp node's rest-closed event, which starts the healing animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.CoreGame.Data.Souls;
using Extensions;

/// <summary>
/// This is used to control which things to do, when player has reached some type of a node
/// when climbing the rock
/// </summary>
public class FloorActionView : SingletonMonoBehaviour<FloorActionView>
{
    [SerializeField] private ShopView _shopView;
    [SerializeField] private RestView _restView;
    [SerializeField] private MapRewardPanel _soulRewardPanel;
    /// <summary>
    /// Two deck screens are held: DoAction and ShowDeckChangeView open the second one, while
    /// IsAnyNodeViewActive checks both.
    /// </summary>
    [SerializeField] private DeckChangView _deckChangView;
    [SerializeField] private DeckChangeView _deckChangeView;
    [SerializeField] private AnvilOfSoulsManager _anvilOfSoulsManager;
    [SerializeField] private CardRewardPanel _cardRewardPanel;
    [SerializeField] private CardRemovePanel _cardRemovePanel;
    [SerializeField] private CampMapNodeUiManager _campMapNodeUiManager;

    [SerializeField]
    private PauseMenuManager _pauseMenuManager;
    [SerializeField]
    private OptionsMenuManager _optionsMenuManager;

    private RewardSettings RewardSettings => GameSettings.RewardSettings;

    private void Start()
    {
        // Subscribed in Start and removed in OnDestroy, so closing the rest popup starts the
        // healing animation only while this object exists.
        _campMapNodeUiManager.ClosedAfterRest += RestPopupOnClosed;
    }

    private void RestPopupOnClosed(int hp)
    {
         // The coroutine runs on this object and receives the hp value the event delivered.
         StartCoroutine(SingletonMonoBehaviour<CampaignScreenManager>.Instance.ShowHealingAnimation(hp));
    }

    public void DoAction(CampaignMapNodeData nodeData)
    {
        CampaignMapNodeType nodeType = nodeData.NodeType;
        switch (nodeType)
        {
            case CampaignMapNodeType.Shop:
                _shopView.Show();
                break;

            // All three fight types take the same path, handing the node's data to
            // CampaignHelper.LaunchEncounter.
            case CampaignMapNodeType.RegularFight:
            case CampaignMapNodeType.EliteFight:
            case CampaignMapNodeType.BossFight:
                CampaignHelper.LaunchEncounter(nodeData);
                break;

            case CampaignMapNodeType.DeckChange:
                _deckChangeView.Show(true);
                break;

            case CampaignMapNodeType.CharacterDevelopment:
                _restView.Show();
                break;

            case CampaignMapNodeType.SoulReward:
                IEnumerable<SoulDataHolder> allDamnedDataHolders = DamnedHelper.GetRewardableDamnedDataHolders();
                SoulDataHolder[] ownedDamnedDataHolders = DamnedHelper.GetHeroOwnedDamnedDataHolders();
                // Candidates come from the rewardable list, limited to values from Pure up to the
                // configured maximum, with the hero's owned damned passed in as well.
                SoulDataHolder[] allowedDamnedForReward = DamnedHelper.GetDamnedWithinValueRangeFromCollection(SoulValue.Pure, RewardSettings.MaxAllowedDamnedValueForReward, allDamnedDataHolders, ownedDamnedDataHolders).ToArray();
                
                // Three are requested at random with the owned ones passed again; the result can
                // be empty, which the branch below handles.
                SoulDataHolder[] chosenDamned = allowedDamnedForReward.GetRandomElements(3, true, ownedDamnedDataHolders).ToArray();

                // Each selection stage is logged only while the damned debug setting is on.
                if (NadirDebugSettings.DamnedDebug)
                {
                    Debug.Log($"Rewarding a new Damned, all available Damned: {allDamnedDataHolders.Select(damnedDataHolder => damnedDataHolder.SoulId).ContentsToDebugColorString(new []{Color.green, Color.yellow}, ", ")}\n" +
                              $"Allowed in value range (0-{RewardSettings.MaxAllowedDamnedValueForReward}): {allowedDamnedForReward.Select(damnedDataHolder => damnedDataHolder.SoulId).ContentsToDebugColorString(new[]{Color.cyan, Color.red}, ", ")}\n" +
                              $"Excluded Damned: {ownedDamnedDataHolders.Select(damnedDataHolder => damnedDataHolder.SoulId).ContentsToDebugColorString(new []{Color.gray, Color.magenta}, ", ")}" +
                              $"\nPicked for the player: {chosenDamned.Select(damnedDataHolder => damnedDataHolder.SoulId).ContentsToDebugColorString(new []{Color.blue, Color.white}, ", ")}");
                }
                
                if (chosenDamned.Length > 0)
                {
                    PopupManager.GetNewWindow<DamnedChoicePopupManager>().Show(chosenDamned, 0, RewardSettings.DamnedRewardedHeaderKey.Translate(), RewardSettings.DamnedRewardedDescriptionKey.Translate());
                }
                else
                {
                    // With nothing to offer, a generic popup with no callback tells the player no
                    // reward is available.
                    PopupManager.ShowGenericPopup(RewardSettings.NoDamnedForRewardHeaderKey.Translate(), RewardSettings.NoDamnedForRewardDescriptionKey.Translate(), null);
                }

                break;

            case CampaignMapNodeType.DamnedAnvil:
                _anvilOfSoulsManager.Show();
                break;

            case CampaignMapNodeType.ProperAscent:
                _campMapNodeUiManager.Show();
                break;
            // Unhandled node types log a warning and still exit the node as completed, so the map
            // is not left waiting on a view that never opens.
            default:
                Debug.LogWarning($"Node type: {nodeType} not handled!");
                SingletonMonoBehaviour<CircleMapManager>.Instance.HandleNodeExit(true);
                break;
        }
    }

    /// <summary>
    /// True if any node screen or the pause or options menu is open; evaluation stops at the first
    /// active one.
    /// </summary>
    public bool IsAnyNodeViewActive()
    {
        return _shopView.IsActive()
            || _restView.IsActive
            || _soulRewardPanel.IsActive
            || _deckChangView.IsActive
            || _deckChangeView.IsActive
            || _anvilOfSoulsManager.IsActive
            || _cardRewardPanel.IsActive
            || _cardRemovePanel.IsActive
            || _pauseMenuManager.IsActive
            || _optionsMenuManager.IsActive
            || _campMapNodeUiManager.IsActive;
    }

    public void ShowDamnedRewardPanel(string id)
    {
        _soulRewardPanel.Show(id);
    }

    public void ShowCardRewardPanel(string[] cards, string cardToRemove = null)
    {
        // The panel's GameObject is activated before Show is called on it.
        _cardRewardPanel.gameObject.SetActive(true);
        _cardRewardPanel.Show(cards, cardToRemove);
    }

    public void ShowCardRemovePanel(string[] cards)
    {
        _cardRemovePanel.gameObject.SetActive(true);
        _cardRemovePanel.Show(cards);
    }

    /// <summary>
    /// Calls Show with no argument, while the DeckChange case in DoAction passes true.
    /// </summary>
    public void ShowDeckChangeView()
    {
        _deckChangeView.Show();
    }

    private void OnDestroy()
    {
        _campMapNodeUiManager.ClosedAfterRest -= RestPopupOnClosed;
    }
}
