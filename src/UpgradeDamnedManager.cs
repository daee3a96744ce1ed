/*
 * Upgrades the Damned in the first card slot into its upgraded form for a soulshard cost. Only
 * Damned that have an upgraded form can be moved, and a right-click on any other card triggers the
 * not-allowed feedback. Each slot change recomputes the cost and shows the current and upgraded
 * details side by side. Confirm is enabled only when the cost is positive and affordable.
 * Confirming empties the slots, subtracts the cost, passes the upgraded soul id on and shows a
 * summary popup.
 */
using System.Linq;
using Assets.Scripts.CoreGame.Data.Souls;
using Extensions;
using I2.Loc;
using TMPro;
using UnityEngine;

public class UpgradeDamnedManager : BaseAnvilOfSoulsDamnedManager
{
    [Space]

    [SerializeField]
    [TermsPopup]
    private string _damnedSlotEmptyPromptKey = "UI/UI_DamnedUpgrade_NothingToUpgrade";

    [SerializeField]
    [TermsPopup]
    private string _damnedUpgradeValueDetailsKey = "UI/UI_DamnedUpgrade_Cost";

    [SerializeField]
    [TermsPopup]
    private string _damnedUpgradedTitleKey = "UI/UI_DamnedUpgrade_UpgradedSummaryHeader";

    [SerializeField]
    [TermsPopup]
    private string _damnedUpgradedDescriptionKey = "UI/UI_DamnedUpgrade_UpgradedSummaryDescription";

    [SerializeField]
    [TermsPopup]
    private string _soulshardsSpentDescriptionKey = "UI/UI_DamnedUpgrade_UpgradedSummarySoulshardsSpent";

    [Space]

    [SerializeField]
    private TextMeshProUGUI _upgradedDamnedNameText;
    [SerializeField]
    private TextMeshProUGUI _upgradedDamnedValueText;
    [SerializeField]
    private TextMeshProUGUI _upgradedDamnedDescriptionText;
    [SerializeField]
    private GameObject[] _upgradedDamnedWillCostIcons;
    [SerializeField]
    private TextMeshProUGUI _upgradeDetailsText;
    [SerializeField]
    private GameObject[] _unnecessaryDamnedCardDetailsObjects;

    /// <summary>
    /// First slot from the slot manager, cached in Start after the base setup; Show reads it.
    /// </summary>
    private DamnedCardSlotBehaviour _leftDamnedCardSlotBehaviour;

    /// <summary>
    /// Soulshards the pending upgrade costs; reset to zero on Show and when the slot is empty so an
    /// old price never enables confirm.
    /// </summary>
    private int _upgradeCost;

    protected override void Start()
    {
        base.Start();

        _leftDamnedCardSlotBehaviour = _anvilPanelDamnedCardSlotsManager.GetDamnedCardSlotBehaviours().First();
    }

    public override void Show()
    {
        base.Show();

        _upgradeCost = 0;

        HandleSellDamnedSlotCardChanged(_leftDamnedCardSlotBehaviour.AttachedDamnedCardBehaviour);
    }

    private void HandleSellDamnedSlotCardChanged(DamnedCardBehaviour damnedCardBehaviour)
    {
        var hasTargetCardAttached = damnedCardBehaviour != null;
        string upgradeDetailsText;

        foreach (var objectToDeactivate in _unnecessaryDamnedCardDetailsObjects)
        {
            objectToDeactivate.SetActive(hasTargetCardAttached);
        }

        DisplayDamnedDetails(damnedCardBehaviour?.DamnedData);

        if (hasTargetCardAttached)
        {
            // The upgraded holder feeds both the upgraded display and CountUpgradeCost.
            var upgradedDamnedDetails = damnedCardBehaviour.DamnedData.UpgradedDamnedDataHolder;
            DisplayUpgradedDamnedDetails(upgradedDamnedDetails);

            CountUpgradeCost(damnedCardBehaviour);
            
            upgradeDetailsText = $"{_damnedUpgradeValueDetailsKey.Translate()} {_upgradeCost}{SoulshardInlineIcon}";
        }
        else
        {
            _upgradeCost = 0;
            upgradeDetailsText = _damnedSlotEmptyPromptKey.Translate();
        }

        _upgradeDetailsText.text = upgradeDetailsText;
        // Example: a cost of 5 with 4 soulshards owned leaves confirm disabled; with 5 or more it
        // is enabled.
        _confirmButton.interactable = hasTargetCardAttached
            && _upgradeCost > 0
            && _upgradeCost <= GameData.Current.CampaignData.Soulshards;
    }
    
    protected override void DamnedCardBehaviourOnRightClicked(DamnedCardBehaviour damnedCardBehaviour)
    {
        // Cards without an upgraded form are refused with the not-allowed feedback instead of the
        // base right-click handling.
        if (!CanDamnedCardBehaviourBeMoved(damnedCardBehaviour.DamnedData))
        {
            DamnedCardBehaviourOnUnallowedActionTried();
            return;
        }
        
        base.DamnedCardBehaviourOnRightClicked(damnedCardBehaviour);
    }

    protected override bool CanDamnedCardBehaviourBeMoved(SoulDataHolder damnedCardDataHolder)
    {
        return damnedCardDataHolder.UpgradedDamnedDataHolder != null;
    }

    private void CountUpgradeCost(DamnedCardBehaviour damnedCardBehaviour)
    {
        var damnedValue = damnedCardBehaviour.DamnedData.Value;
        var upgradedDamnedValue = damnedCardBehaviour.DamnedData.UpgradedDamnedDataHolder.Value;
        var upgradeCostIncrease = GameSettings.AnvilOfSoulsSettings.UpgradeCostFlatIncrease;

        // Cost is the value gain plus the flat increase, never below the flat increase. Example:
        // value 5, upgraded 8 and flat 2 give 5; value 5 and upgraded 3 give 0, which is clamped
        // up to 2.
        _upgradeCost = Mathf.Clamp(upgradedDamnedValue - damnedValue + upgradeCostIncrease, upgradeCostIncrease, int.MaxValue);
    }
    
    private void DisplayUpgradedDamnedDetails(SoulDataHolder damnedData)
    {
        if (_upgradedDamnedNameText != null)
        {
            _upgradedDamnedNameText.text = damnedData?.NameTranslation ?? damnedData?.NameKey;
        }
        
        if (_upgradedDamnedValueText != null)
        {
            _upgradedDamnedValueText.text = damnedData?.Value.ToString();
        }
        
        if (_upgradedDamnedDescriptionText != null)
        {
            _upgradedDamnedDescriptionText.text = damnedData?.EffectsDescriptionTranslation ?? damnedData?.DescriptionKey;
        }
        
        for (int i = 0; i < _upgradedDamnedWillCostIcons.Length; i++)
        {
            var willCostIcon = _upgradedDamnedWillCostIcons[i];
            // The first WillCost icons are shown; a null holder hides them all.
            var shouldActivate = i < damnedData?.WillCost;

            willCostIcon.SetActive(shouldActivate);
        }
    }
    
    protected override void LeftPanelDamnedCardSlotsManagerOnDamnedCardBehaviourDetached(DamnedCardSlotBehaviour targetDamnedCardSlotBehaviour, DamnedCardBehaviour damnedCardBehaviour)
    {
        // Both handlers reread the first slot's current card so the panel matches the slot after
        // the change.
        HandleSellDamnedSlotCardChanged(targetDamnedCardSlotBehaviour.AttachedDamnedCardBehaviour);
    }

    protected override void LeftPanelDamnedCardSlotsManagerOnDamnedCardBehaviourAttached(DamnedCardSlotBehaviour targetDamnedCardSlotBehaviour, DamnedCardBehaviour damnedCardBehaviour)
    {
        HandleSellDamnedSlotCardChanged(targetDamnedCardSlotBehaviour.AttachedDamnedCardBehaviour);
    }

    protected override void ConfirmButtonOnClicked()
    {
        // The card and its upgraded data are captured before DetachCardsFromAllSlots empties the
        // slot.
        var damnedToSell = _leftDamnedCardSlotBehaviour.AttachedDamnedCardBehaviour;
        var newDamnedData = damnedToSell.DamnedData.UpgradedDamnedDataHolder;

        _anvilPanelDamnedCardSlotsManager.DetachCardsFromAllSlots(false);

        // The cost is subtracted by adding its negative; it was checked against owned soulshards
        // when confirm was enabled.
        GameData.Current.CampaignData.AddSoulshards(-_upgradeCost);
        // Only the upgraded soul id is passed on; the original Damned is not added back here.
        DamnedHelper.AddDefaultCharactersActiveDamnedIfPossible(newDamnedData.SoulId);

        var damnedUpgradedSummaryPopup = PopupManager.GetGenericPopup();
        var genericPopupData = damnedUpgradedSummaryPopup.PrepareGenericPopup(_damnedUpgradedTitleKey.Translate());
        genericPopupData.AddParagraph(_damnedUpgradedDescriptionKey.Translate());
        // The popup shows the upgraded form's avatar, not the original card's.
        genericPopupData.AddSprite(damnedToSell.DamnedData.UpgradedDamnedDataHolder.AvatarSprite);
        genericPopupData.AddParagraph($"{_soulshardsSpentDescriptionKey.Translate()} {_upgradeCost}{SoulshardInlineIcon}");
        damnedUpgradedSummaryPopup.ShowPopup(genericPopupData, null);

        Hide();
        base.ConfirmButtonOnClicked();
    }

}
