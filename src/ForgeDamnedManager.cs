/*
 * Forges new Damned from soulshard value placed on the anvil: the Damned cards in the slots plus
 * extra soulshards picked with the add and remove buttons or their input actions. Every slot
 * change or button press recounts the total, picks a prediction text by comparing it with settings
 * thresholds, and updates which buttons can be used. Confirming caps the total and asks for random
 * forgeable Damned in that price range. It then shows a choice popup, or, if none match, a notice
 * while the slotted Damned are handed back. The highest forgeable value is refreshed during
 * prediction and read later when forging.
 */
using System.Linq;
using Assets.Scripts.CoreGame.Data.Souls;
using Extensions;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ForgeDamnedManager : BaseAnvilOfSoulsDamnedManager
{
    [Space]

    [SerializeField]
    [TermsPopup]
    private string _damnedForgedHeaderKey = "UI/UI_DamnedForge_ResultHeader";

    [SerializeField]
    [TermsPopup]
    private string _damnedForgedDescriptionKey = "UI/UI_DamnedForge_ResultDescription";

    [SerializeField]
    [TermsPopup]
    private string _noDamnedForgedHeaderKey = "UI/UI_DamnedForge_NoDamnedToForgeHeader";

    [SerializeField]
    [TermsPopup]
    private string _noDamnedForgedDescriptionKey = "UI/UI_DamnedForge_NoDamnedToForgeDescription";

    [Space]

    [SerializeField]
    private Button _removeSoulshardsButton;
    [SerializeField]
    private Button _addSoulshardsButton;
    [SerializeField]
    private TextMeshProUGUI _soulshardsToUseAmountText;
    [SerializeField]
    private TextMeshProUGUI _forgedDamnedResultPredictionText;

    /// <summary>
    /// Extra soulshards picked with the buttons; the button states keep it between zero and the
    /// smaller of the owned soulshards and the settings maximum.
    /// </summary>
    private int _soulshardsToUseCount;
    /// <summary>
    /// Sum of the slotted Damned values plus _soulshardsToUseCount, rebuilt by
    /// CountAssignedSoulshards.
    /// </summary>
    private int _totalAssignedSoulshards;
    /// <summary>
    /// Value of the most valuable forgeable Damned, refreshed in UpdateForgeResultPrediction and
    /// used by ForgeDamned for the upper cap.
    /// </summary>
    private int _highestDamnedValue;

    protected override void Start()
    {
        base.Start();

        _removeSoulshardsButton.onClick.AddListener(RemoveSoulshardsButtonOnClicked);
        _addSoulshardsButton.onClick.AddListener(AddSoulshardsButtonOnClicked);
    }

    public override void Show()
    {
        base.Show();

        // Each opening starts with no extra soulshards, so the first prediction counts only the
        // slotted cards.
        _soulshardsToUseCount = 0;

        UpdateForgeResultPrediction();
    }

    protected override void RegisterInput()
    {
        // The context is built once and reused; later calls only register it again.
        if (_inputContext == null)
        {
            _inputContext = new UiInputContext(true, priority: 9);
            _inputContext.RegisterInputAction(InputActions.Cancel, _backButton.onClick.Invoke);
            _inputContext.RegisterInputAction(InputActions.AnvilHoldAction, null);
            // Gamepad increase and decrease act through the buttons only while they are
            // interactable, so input cannot push the count past the limits the buttons enforce.
            _inputContext.RegisterInputAction(InputActions.AnvilIncrease, () => {
                if (_addSoulshardsButton.interactable)
                {
                    _addSoulshardsButton.onClick.Invoke();
                }
            });
            _inputContext.RegisterInputAction(InputActions.AnvilDecrease, () => {
                if (_removeSoulshardsButton.interactable)
                {
                    _removeSoulshardsButton.onClick.Invoke();
                }
            });
            _inputContext.RegisterInputAction(InputActions.PauseGamepad, null);
        }

        UiInputListener.RegisterContext(_inputContext);
    }

    private void ForgeDamned()
    {
        // Caps the total at the highest forgeable value plus the margin. Example: with highest 20
        // and margin 5, a total of 31 becomes 25 before filtering.
        if (_totalAssignedSoulshards > _highestDamnedValue + AnvilOfSoulsSettings.ForgeDamnedMaxValueMargin)
        {
            _totalAssignedSoulshards = _highestDamnedValue + AnvilOfSoulsSettings.ForgeDamnedMaxValueMargin;
        }

        var damnedsWithinPriceRange = DamnedHelper.GetFilteredForgeableDamned(_totalAssignedSoulshards);
        // Asks for three random candidates from the filtered set; the result can be empty, which
        // the check below handles.
        var forgedDamneds = damnedsWithinPriceRange.GetRandomElements(3, true).ToArray();

        if (NadirDebugSettings.DamnedDebug)
        {
            var allForgeableDamned = DamnedHelper.GetForgeableDamnedDataHolders();
            var randomLogString = $"Forging a new Damned, all forgeable Damned: {allForgeableDamned.Select(damnedDataHolder => damnedDataHolder.SoulId).ContentsToDebugColorString(new[] { Color.green, Color.yellow })}" + "\n" +
                                  $"Forgeable Damned within price range ({_totalAssignedSoulshards - GameSettings.AnvilOfSoulsSettings.ForgeDamnedMinValueMargin}-" +
                                  $"{_totalAssignedSoulshards - GameSettings.AnvilOfSoulsSettings.ForgeDamnedMinValueMargin} inclusive): {damnedsWithinPriceRange.Select(damnedDataHolder => damnedDataHolder.SoulId).ContentsToDebugColorString(new[] { Color.cyan, Color.red })}" + "\n" +
                                  $"Picked for the player: {forgedDamneds.Select(damnedDataHolder => damnedDataHolder.SoulId).ContentsToDebugColorString(new[] { Color.blue, Color.white })}";
            Debug.Log(randomLogString);
        }

        if (forgedDamneds.Length > 0)
        {
            var popup = PopupManager.GetNewWindow<DamnedChoicePopupManager>();
            // The extra soulshard count is passed to the popup; it is not taken from the campaign
            // here.
            popup.Show(forgedDamneds, _soulshardsToUseCount, _damnedForgedHeaderKey.Translate(), _damnedForgedDescriptionKey.Translate());
        }
        else
        {
            PopupManager.ShowGenericPopup(_noDamnedForgedHeaderKey.Translate(), _noDamnedForgedDescriptionKey.Translate(), null);
            // When nothing matches, each Damned in a slot has its soul id passed to
            // AddDefaultCharactersActiveDamnedIfPossible before the slots are emptied below.
            var damnedToReturn = _anvilPanelDamnedCardSlotsManager.GetDamnedCardSlotBehaviours().Where(damnedCardSlotBehaviour => damnedCardSlotBehaviour.AttachedDamnedCardBehaviour != null);
            foreach (var damnedCardSlot in damnedToReturn)
            {
                DamnedHelper.AddDefaultCharactersActiveDamnedIfPossible(damnedCardSlot.AttachedDamnedCardBehaviour.DamnedData.SoulId);
            }
        }

        // Runs on both branches, clearing every slot after the forge attempt.
        _anvilPanelDamnedCardSlotsManager.DetachCardsFromAllSlots(false);
        Hide();
    }

    private void CountAssignedSoulshards()
    {
        // Starts from zero so repeated calls never add to an old total.
        _totalAssignedSoulshards = 0;

        foreach (var slotBehaviour in _anvilPanelDamnedCardSlotsManager.GetDamnedCardSlotBehaviours())
        {
            if (slotBehaviour.AttachedDamnedCardBehaviour != null)
            {
                _totalAssignedSoulshards += slotBehaviour.AttachedDamnedCardBehaviour.DamnedData.Value;
            }
        }

        // Example: slotted cards worth 4 and 6 plus 3 extra soulshards give 13.
        _totalAssignedSoulshards += _soulshardsToUseCount;
    }

    private void UpdateForgeResultPrediction()
    {
        // The total must be recounted first because every branch below compares it.
        CountAssignedSoulshards();

        var forgeableDamneds = DamnedHelper.GetForgeableDamnedDataHolders();
        _highestDamnedValue = DamnedHelper.GetHighestValueDamnedDataHolder(forgeableDamneds).Value;

        string forgeDamnedResultPredictionKey;

        // Branch order settles overlaps: a total at or under the common limit is labelled common
        // even if it also exceeds the highest value plus margin, and the too-high check wins over
        // legendary.
        if (_totalAssignedSoulshards == 0)
        {
            forgeDamnedResultPredictionKey = AnvilOfSoulsSettings.ForgeDamnedPredictionImpossibleKey;
        }
        else if (_totalAssignedSoulshards <= AnvilOfSoulsSettings.MaxSoulshardsValueForCommonPrediction)
        {
            forgeDamnedResultPredictionKey = AnvilOfSoulsSettings.ForgeDamnedPredictionCommonKey;
        }
        else if (_totalAssignedSoulshards > _highestDamnedValue + AnvilOfSoulsSettings.ForgeDamnedMaxValueMargin)
        {
            forgeDamnedResultPredictionKey = AnvilOfSoulsSettings.ForgeDamnedPredictionTooHighValueKey;
        }
        else if (_totalAssignedSoulshards >= AnvilOfSoulsSettings.MinSoulshardsValueForLegendaryPrediction)
        {
            forgeDamnedResultPredictionKey = AnvilOfSoulsSettings.ForgeDamnedPredictionLegendaryKey;
        }
        else // valid range for rare
        {
            forgeDamnedResultPredictionKey = AnvilOfSoulsSettings.ForgeDamnedPredictionRareKey;
        }

        _soulshardsToUseAmountText.text = _soulshardsToUseCount.ToString();
        _forgedDamnedResultPredictionText.text = forgeDamnedResultPredictionKey.Translate();

        _removeSoulshardsButton.interactable = _soulshardsToUseCount > 0;
        // Adding stops at whichever is lower, the soulshards owned or the settings maximum for
        // forging.
        _addSoulshardsButton.interactable = _soulshardsToUseCount < GameData.Current.CampaignData.Soulshards &&
                                           _soulshardsToUseCount < AnvilOfSoulsSettings.MaxSoulshardsAssignedForForging;
        // Confirm needs a nonzero total, whether it comes from slotted cards or extra soulshards.
        _confirmButton.interactable = _totalAssignedSoulshards > 0;
    }

    protected override void LeftPanelDamnedCardSlotsManagerOnDamnedCardBehaviourAttached(DamnedCardSlotBehaviour targetDamnedCardSlotBehaviour, DamnedCardBehaviour damnedCardBehaviour)
    {
        UpdateForgeResultPrediction();
    }

    protected override void LeftPanelDamnedCardSlotsManagerOnDamnedCardBehaviourDetached(DamnedCardSlotBehaviour targetDamnedCardSlotBehaviour, DamnedCardBehaviour damnedCardBehaviour)
    {
        UpdateForgeResultPrediction();
    }

    private void RemoveSoulshardsButtonOnClicked()
    {
        // There is no lower-bound check here; the remove button is interactable only while the
        // count is above zero.
        _soulshardsToUseCount--;
        UpdateForgeResultPrediction();
    }

    private void AddSoulshardsButtonOnClicked()
    {
        _soulshardsToUseCount++;
        UpdateForgeResultPrediction();
    }

    protected override void ConfirmButtonOnClicked()
    {
        // ForgeDamned empties the slots and opens the result popup before the base confirm
        // handling runs.
        ForgeDamned();
        Hide();

        base.ConfirmButtonOnClicked();
    }

}
