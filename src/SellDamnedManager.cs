/*
 * Sells the Damned in the first card slot for its value in soulshards. Each attach or detach
 * rereads that first slot and toggles the card detail objects. It shows the card's details and
 * either its sell value or an empty-slot prompt, and enables confirm only when a card is present.
 * Confirming empties the slots, adds the value to the campaign soulshards and shows a summary
 * popup.
 */
using System.Linq;
using Extensions;
using I2.Loc;
using TMPro;
using UnityEngine;

public class SellDamnedManager : BaseAnvilOfSoulsDamnedManager
{
    [Space]

    [SerializeField]
    [TermsPopup]
    private string _damnedSlotEmptyPromptKey = "UI/UI_DamnedSell_NothingToSell";

    [SerializeField]
    [TermsPopup]
    private string _damnedSellValueDetailsKey = "UI/UI_DamnedSell_Body";

    [SerializeField]
    [TermsPopup]
    private string _damnedSoldTitleKey = "UI/UI_DamnedSell_DamnedSoldSummaryHeader";

    [SerializeField]
    [TermsPopup]
    private string _damnedSoldDescriptionKey = "UI/UI_DamnedSell_DamnedSoldSummaryDescription";

    [SerializeField]
    [TermsPopup]
    private string _soulshardsGainedDescriptionKey = "UI/UI_DamnedSell_DamnedSoldSummarySoulshardsGained";

    [Space]

    [SerializeField]
    private TextMeshProUGUI _sellDetailsText;
    [SerializeField]
    private GameObject[] _unnecessaryDamnedCardDetailsObjects;

    /// <summary>
    /// The first slot returned by the slot manager, cached in Awake after the base setup; it is the
    /// only slot read here.
    /// </summary>
    private DamnedCardSlotBehaviour _leftDamnedCardSlotBehaviour;

    protected override void Awake()
    {
        base.Awake();

        _leftDamnedCardSlotBehaviour = _anvilPanelDamnedCardSlotsManager.GetDamnedCardSlotBehaviours().First();
    }

    public override void Show()
    {
        base.Show();

        // Refreshes the panel for whatever card is already in the slot when it opens.
        HandleSellDamnedSlotCardChanged(_leftDamnedCardSlotBehaviour.AttachedDamnedCardBehaviour);
    }

    private void HandleSellDamnedSlotCardChanged(DamnedCardBehaviour damnedCardBehaviour)
    {
        var hasTargetCardAttached = damnedCardBehaviour != null;

        foreach (var objectToDeactivate in _unnecessaryDamnedCardDetailsObjects)
        {
            objectToDeactivate.SetActive(hasTargetCardAttached);
        }

        DisplayDamnedDetails(damnedCardBehaviour?.DamnedData);

        string sellDetailsText;
        if (!hasTargetCardAttached)
        {
            sellDetailsText = _damnedSlotEmptyPromptKey.Translate();
        }
        else
        {
            // Example: a card of value 7 shows the translated body, then 7 followed by the
            // soulshard icon.
            sellDetailsText = $"{_damnedSellValueDetailsKey.Translate()} {damnedCardBehaviour.DamnedData.Value}{SoulshardInlineIcon}";
        }

        _sellDetailsText.text = sellDetailsText;
        _confirmButton.interactable = hasTargetCardAttached;
    }

    protected override void LeftPanelDamnedCardSlotsManagerOnDamnedCardBehaviourDetached(DamnedCardSlotBehaviour targetDamnedCardSlotBehaviour, DamnedCardBehaviour damnedCardBehaviour)
    {
        // Reads the slot's current card rather than the event's card, so the panel matches the
        // slot after the change.
        HandleSellDamnedSlotCardChanged(targetDamnedCardSlotBehaviour.AttachedDamnedCardBehaviour);
    }

    protected override void LeftPanelDamnedCardSlotsManagerOnDamnedCardBehaviourAttached(DamnedCardSlotBehaviour targetDamnedCardSlotBehaviour, DamnedCardBehaviour damnedCardBehaviour)
    {
        HandleSellDamnedSlotCardChanged(targetDamnedCardSlotBehaviour.AttachedDamnedCardBehaviour);
    }

    protected override void ConfirmButtonOnClicked()
    {
        // The card is captured before DetachCardsFromAllSlots empties the slot; it is non-null
        // because confirm is interactable only with a card attached.
        var damnedToSell = _leftDamnedCardSlotBehaviour.AttachedDamnedCardBehaviour;
        _anvilPanelDamnedCardSlotsManager.DetachCardsFromAllSlots(false);

        var soulshardsGained = damnedToSell.DamnedData.Value;
        GameData.Current.CampaignData.AddSoulshards(soulshardsGained);

        var damnedSoldSummaryPopup = PopupManager.GetGenericPopup();
        var genericPopupData = damnedSoldSummaryPopup.PrepareGenericPopup(_damnedSoldTitleKey.Translate());
        genericPopupData.AddParagraph(_damnedSoldDescriptionKey.Translate());
        genericPopupData.AddSprite(damnedToSell.DamnedData.AvatarSprite);
        genericPopupData.AddParagraph($"{_soulshardsGainedDescriptionKey.Translate()} {soulshardsGained}{SoulshardInlineIcon}");
        damnedSoldSummaryPopup.ShowPopup(genericPopupData, null);

        Hide();
        base.ConfirmButtonOnClicked();
    }

}
