/*
 * Runs the deck change screen, where the hero's equipped ability cards can be moved to a removal
 * list and that removal committed on confirmation. Show resets the pool and both lists, builds one
 * pooled CardLI per equipped ability id and refreshes the counters. Clicks and drops from the two
 * drop handlers go through HandleCardTransferToRemove or HandleCardTransferToEquipped, which check
 * deck size and blue/red balance before moving a card between the lists and their containers. The
 * two lists are the sole record of which side a card is on. Confirming removes the listed ids from
 * the hero, and both exits restore the top buttons and leave the map node.
 */
using System;
using System.Collections.Generic;
using CoreGame.Abilities;
using CoreGame.Characters;
using CoreGame.Data.Ability;
using CoreGame.Data.Characters;
using DG.Tweening;
using Extensions;
using I2.Loc;
using Tools;
using Tools.Pooling;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DeckChangView : MonoBehaviour
{
    /// <summary>
    /// Root of the screen; its active state in the hierarchy is what IsActive reports, and Awake
    /// hides it.
    /// </summary>
    [SerializeField] private GameObject _mainContainer;
    [SerializeField] private Button _confirmButton;
    [SerializeField] private Button _backButton;
    /// <summary>
    /// Prefab the pool clones; every card item shown on this screen is taken from that pool.
    /// </summary>
    [SerializeField] private CardLI _cardLIPref;
    [SerializeField] private Transform _equippedCardsContainer;
    [SerializeField] private Transform _toRemoveCardsContainer;
    /// <summary>
    /// Cards are reparented here while dragged and moved back to a list container when the drag
    /// ends.
    /// </summary>
    [SerializeField] private Transform _abilityCardsDragContainer;
    /// <summary>
    /// Drop targets for the two areas; Awake subscribes to their dropped events, which route into
    /// the same transfer checks as clicks.
    /// </summary>
    [SerializeField] private AbilityCardDropHandler _equippedAbilityCardsDropHandler;
    [SerializeField] private AbilityCardDropHandler _toRemoveAbilityCardsDropHandler;
    [SerializeField] private TextMeshProUGUI _deckSizeText;
    [SerializeField] private TextMeshProUGUI _deckMinSizeText;
    [SerializeField] private TextMeshProUGUI _sacrumProfanumCardsCurrentBalanceText;
    [SerializeField] private TextMeshProUGUI _sacrumProfanumCardsBalanceText;
    [SerializeField] private CharacterScreensManager _characterScreensManager;
    [SerializeField] private MiniMessageBehaviour _miniMessageBehaviour;
    /// <summary>
    /// The first six terms are used as format strings whose single placeholder is filled with a
    /// count, a limit or the colored balance text; the confirm term is shown as the popup text.
    /// </summary>
    [SerializeField] [TermsPopup] private string _deckSizeKey = "UI/UI_DeckChange_DeckSize";
    [SerializeField] [TermsPopup] private string _minimumDeckSizeKey = "UI/UI_DeckChange_MinimumDeckSize";
    [SerializeField] [TermsPopup] private string _sacrumProfanumCardsCurrentBalanceKey = "UI/UI_DeckChange_SacrumProfanumCardsCurrentBalance";
    [SerializeField] [TermsPopup] private string _sacrumProfanumCardsBalanceKey = "UI/UI_DeckChange_SacrumProfanumCardsBalance";
    [SerializeField] [TermsPopup] private string _minimumDeckSizeWarningKey = "UI/UI_DeckChange_MinimumDeckWarning";
    [SerializeField] [TermsPopup] private string _sacrumProfanumCardsBalanceWarningKey = "UI/UI_DeckChange_SacrumProfanumCardsBalanceWarning";
    [SerializeField] [TermsPopup] private string _deckChangeConfirmKey = "UI/UI_DeckChange_ConfirmPrompt";

    /// <summary>
    /// Cards marked for removal; only the ids of cards still here are taken from the hero on
    /// confirmation.
    /// </summary>
    private readonly List<CardLI> _toRemoveAbilityCards = new List<CardLI>(2);
    /// <summary>
    /// Cards that would stay equipped; its count is the deck size checked against the minimum, and
    /// its blue/non-blue split gives the balance.
    /// </summary>
    private readonly List<CardLI> _equippedAbilityCards = new List<CardLI>(12);

    private ObjectPool<CardLI> _objectPool;
    /// <summary>
    /// Color of the balance-limit text read in Awake, used to tint the balance when it is exactly
    /// zero.
    /// </summary>
    private Color _defaultCardsCountTextColor;

    public MainGameSettings MainGameSettings => GameSettings.MainGameSettings;
    public DeckChangeSettings DeckChangeSettings => GameSettings.DeckChangeSettings;
    public UiSettings UiSettings => GameSettings.UiSettings;

    public bool IsActive => _mainContainer.activeInHierarchy;

    /// <summary>
    /// Read from the current campaign data on each access, so it reflects whichever hero is current
    /// at that moment.
    /// </summary>
    private Hero Hero => GameData.Current.CampaignData.Hero;

    /// <summary>
    /// Wires the buttons and drop handlers once for the component's lifetime and creates the pool;
    /// Show depends on both being set up.
    /// </summary>
    private void Awake()
    {
        _mainContainer.SetActive(false);
        _confirmButton.onClick.AddListener(ConfirmButtonOnClicked);
        _backButton.onClick.AddListener(BackButtonOnClicked);

        _equippedAbilityCardsDropHandler.OnAbilityCardBehaviourDropped += EquippedAbilityCardsDropHandlerOnAbilityCardBehaviourDropped;
        _toRemoveAbilityCardsDropHandler.OnAbilityCardBehaviourDropped += ToRemoveAbilityCardsDropHandlerOnAbilityCardBehaviourDropped;

        _objectPool = new ObjectPool<CardLI>(_cardLIPref);
        _defaultCardsCountTextColor = _sacrumProfanumCardsBalanceText.color;
    }

    public void Show()
    {
        _mainContainer.SetActive(true);

        // Items from an earlier opening are disabled and both lists emptied, so the screen is
        // rebuilt from the hero's current equipped abilities each time it opens.
        _objectPool.DisableAll();
        _toRemoveAbilityCards.Clear();
        _equippedAbilityCards.Clear();

        InitializeCards();

        // Counters are refreshed after the list is filled, since they are computed from its
        // contents.
        UpdateEquippedCardsInformation();

        // Top buttons stay disabled while the screen is open; Hide enables them again.
        _characterScreensManager.DisableTopButtons();
    }

    private void InitializeCards()
    {
        List<string> abilityIds = Hero.EquippedAbilities;
        foreach (string abilityId in abilityIds)
        {
            // Null or empty ids in the hero's equipped list are skipped; other ids go to
            // GetCardListItem and its result is appended in the hero's order.
            if (string.IsNullOrEmpty(abilityId)) continue;
            
            CardLI cardListItem = GetCardListItem(abilityId);
            _equippedAbilityCards.Add(cardListItem);
        }
    }

    /// <summary>
    /// interactionCompleted is passed on to the map manager: true after a confirmed change, false
    /// when backing out.
    /// </summary>
    private void Hide(bool interactionCompleted)
    {
        _mainContainer.SetActive(false);

        _characterScreensManager.EnableTopButtons();

        SingletonMonoBehaviour<CircleMapManager>.Instance.HandleNodeExit(interactionCompleted);
    }

    public bool HandleCardTransferToRemove(CardLI cardListItem)
    {
        const bool lockTransferAccordingToSacrumProfanumBalance = true;

        // The size check comes first: with MinDeckSize 10, a deck of 10 refuses any removal with
        // the size warning, while 11 lets the card go on to the balance check.
        if (_equippedAbilityCards.Count <= DeckChangeSettings.MinDeckSize && lockTransferAccordingToSacrumProfanumBalance)
        {
            ReportCardTransferFailure(false);
            return false;
        }

        Ability ability = cardListItem.Ability;
        int blueCardsCount = AbilityHelper.GetAbilityCountByManaType(_equippedAbilityCards, AbilityManaType.Blue);
        int redCardsCount = _equippedAbilityCards.Count - blueCardsCount;
        // Every non-blue card counts as red, so the balance is blue minus the rest: 7 blue and 5
        // others give 7 - 5 = 2.
        int sacrumProfanumBalance = blueCardsCount - redCardsCount;

        // A removal is refused when it would widen the gap past the limit: with limit 2 and
        // balance 2, removing a red card would give 3, so it is blocked; removing a blue card is
        // blocked once the balance is -2 or lower.
        if ((ability.AbilityManaType == AbilityManaType.Blue && sacrumProfanumBalance <= -DeckChangeSettings.SacrumProfanumCardsCountMaxDifference ||
            ability.AbilityManaType == AbilityManaType.Red && sacrumProfanumBalance >= DeckChangeSettings.SacrumProfanumCardsCountMaxDifference) && lockTransferAccordingToSacrumProfanumBalance)
        {
            ReportCardTransferFailure(true);
            // The hover reset runs on both outcomes of the balance check; the size refusal above
            // returns without it.
            cardListItem.TriggerOnPointerExit();
            return false;
        }

        TransferCardToRemove(cardListItem);
        cardListItem.TriggerOnPointerExit();
        return true;
    }

    /// <summary>
    /// Counterpart of HandleCardTransferToRemove for putting a card back in the deck; no size check
    /// applies. With limit 2, adding blue is refused at balance 2 or more and adding red at -2 or
    /// less, since either would make the gap 3.
    /// </summary>
    public bool HandleCardTransferToEquipped(CardLI cardListItem)
    {
        const bool lockTransferAccordingToSacrumProfanumBalance = true;

        Ability ability = cardListItem.Ability;
        int blueCardsCount = AbilityHelper.GetAbilityCountByManaType(_equippedAbilityCards, AbilityManaType.Blue);
        int redCardsCount = _equippedAbilityCards.Count - blueCardsCount;
        int sacrumProfanumBalance = blueCardsCount - redCardsCount;

        if ((ability.AbilityManaType == AbilityManaType.Blue && sacrumProfanumBalance >= DeckChangeSettings.SacrumProfanumCardsCountMaxDifference ||
            ability.AbilityManaType == AbilityManaType.Red && sacrumProfanumBalance <= -DeckChangeSettings.SacrumProfanumCardsCountMaxDifference) && lockTransferAccordingToSacrumProfanumBalance)
        {
            ReportCardTransferFailure(true);
            cardListItem.TriggerOnPointerExit();
            return false;
        }

        // On success the hover reset happens inside TransferCardToEquipped, after the counters are
        // refreshed.
        TransferCardToEquipped(cardListItem);
        return true;
    }

    /// <summary>
    /// Updates list, parent and counters together; it runs no rule checks, so callers must have
    /// done them first.
    /// </summary>
    private void TransferCardToRemove(CardLI cardListItem)
    {
        _equippedAbilityCards.Remove(cardListItem);
        _toRemoveAbilityCards.Add(cardListItem);
        cardListItem.transform.SetParent(_toRemoveCardsContainer);

        UpdateEquippedCardsInformation();
    }

    private void TransferCardToEquipped(CardLI cardListItem)
    {
        _equippedAbilityCards.Add(cardListItem);
        // List.Remove leaves the list unchanged and returns false if the card was not in the
        // removal list.
        _toRemoveAbilityCards.Remove(cardListItem);
        cardListItem.transform.SetParent(_equippedCardsContainer);

        UpdateEquippedCardsInformation();

        cardListItem.TriggerOnPointerExit();
    }

    private void ConfirmButtonOnClicked()
    {
        // Nothing changes until the popup answer reaches ConfirmPopupOnOptionSelected.
        PopupManager.ShowGenericPopup(popupTitle: null, _deckChangeConfirmKey.Translate(), ConfirmPopupOnOptionSelected, PopupGenericButtonType.Yes, PopupGenericButtonType.No);
    }

    private void ConfirmPopupOnOptionSelected(int optionIndex)
    {
        // Only option index 0 commits; any other index leaves the screen open with both lists as
        // they were.
        if (optionIndex != 0) return;
        
        // Only cards still in the removal list at this moment are removed from the hero; cards
        // moved back before confirming stay.
        foreach (CardLI cardListItem in _toRemoveAbilityCards)
        {
            Hero.RemoveAbilityCardId(cardListItem.Ability.Id);
        }

        Hide(true);
    }

    private void BackButtonOnClicked()
    {
        // Backing out drops the pending removals, since the hero was never changed, and exits the
        // node as not completed.
        Hide(false);
    }

    /// <summary>
    /// The ability and character arguments are unused; hovering shows the tooltip, grows the card
    /// to 1.15 over 0.3 seconds and plays the highlight sound.
    /// </summary>
    private void CardListItemOnPointerEnter(CardLI cardListItem, Ability __, Character ___)
    {
        cardListItem.ShowTooltip();
        cardListItem.transform.DOScale(1.15f, 0.3f);
        AudioManager.PlayOneShotSfxStatic(GameSettings.GeneralAudioSettings.CardHighlightedAudioEvent);
    }

    private void CardListItemOnClicked(CardLI cardListItem)
    {
        // A click flips the card to the other side; the return value is ignored because a refusal
        // already shows its own warning.
        bool isEquipped = IsCardEquipped(cardListItem);
        if (isEquipped)
        {
            HandleCardTransferToRemove(cardListItem);
        }
        else
        {
            HandleCardTransferToEquipped(cardListItem);
        }
    }

    private void CardListItemOnPointerExit(CardLI cardListItem)
    {
        // Undoes the hover: tooltip hidden, scale tweened back to 1 over 0.3 seconds and the
        // unhighlight sound played.
        cardListItem.HideTooltip();
        cardListItem.transform.DOScale(1, 0.3f);
        AudioManager.PlayOneShotSfxStatic(GameSettings.GeneralAudioSettings.CardUnhighlightedAudioEvent);
    }

    private void CardListItemOnBegunDrag(CardLI cardListItem)
    {
        // World position is kept while reparenting to the drag container, so the card does not
        // jump when the drag starts.
        cardListItem.transform.SetParent(_abilityCardsDragContainer, true);
    }

    private void CardListItemOnContinuedDrag(CardLI cardListItem)
    {
        cardListItem.transform.position = Input.mousePosition;
    }

    private void CardListItemOnEndedDrag(CardLI cardListItem)
    {
        // List membership picks the container, so a drop that was refused or landed on no drop
        // handler puts the card back on its own side.
        Transform cardParentTransform = IsCardEquipped(cardListItem) ? _equippedCardsContainer : _toRemoveCardsContainer;
        cardListItem.transform.SetParent(cardParentTransform);
    }

    private void EquippedAbilityCardsDropHandlerOnAbilityCardBehaviourDropped(AbilityCardDropHandler abilityCardDropHandler, CardLI cardListItem)
    {
        bool isEquipped = IsCardEquipped(cardListItem);
        // Dropping an already equipped card on the equipped area does nothing.
        if(isEquipped) return;
        
        HandleCardTransferToEquipped(cardListItem);
    }

    private void ToRemoveAbilityCardsDropHandlerOnAbilityCardBehaviourDropped(AbilityCardDropHandler abilityCardDropHandler, CardLI cardListItem)
    {
        bool isEquipped = IsCardEquipped(cardListItem);
        // Dropping a card that is already in the removal list onto the removal area does nothing.
        if(!isEquipped) return;
        
        HandleCardTransferToRemove(cardListItem);
    }

    private void ReportCardTransferFailure(bool sacrumProfanumCardsBalanceWarning)
    {
        string warningText;
        // The flag chooses between the balance warning, filled with the allowed difference, and
        // the minimum-size warning, filled with MinDeckSize; both then play the UI error sound and
        // show a mini message.
        if (sacrumProfanumCardsBalanceWarning)
        {
            warningText = string.Format(_sacrumProfanumCardsBalanceWarningKey.Translate(), DeckChangeSettings.SacrumProfanumCardsCountMaxDifference);
        }
        else
        {
            warningText = string.Format(_minimumDeckSizeWarningKey.Translate(), DeckChangeSettings.MinDeckSize);
        }

        SingletonMonoBehaviour<AudioManager>.Instance.PlayOneShotSfx(GameSettings.GeneralAudioSettings.UiErrorSFX);
        _miniMessageBehaviour.ShowMessage(warningText);
    }

    private void UpdateEquippedCardsInformation()
    {
        // Recomputes size and balance from the equipped list and rewrites all four texts; called
        // on Show and after every successful transfer.
        int deckSize = _equippedAbilityCards.Count;
        int blueCardsCount = AbilityHelper.GetAbilityCountByManaType(_equippedAbilityCards, AbilityManaType.Blue);
        int redCardsCount = _equippedAbilityCards.Count - blueCardsCount;
        int sacrumProfanumBalance = blueCardsCount - redCardsCount;
        string deckBalanceText = Mathf.Abs(sacrumProfanumBalance).GetSignChar(false).ToString() + sacrumProfanumBalance.ToString();
        Color deckBalanceTextColor = _defaultCardsCountTextColor;
        // A positive balance uses the sacrum color, a negative one the profanum color, and zero
        // keeps the default read in Awake.
        if (sacrumProfanumBalance > 0)
        {
            deckBalanceTextColor = UiSettings.GenericSacrumColor;
        }
        else if (sacrumProfanumBalance < 0)
        {
            deckBalanceTextColor = UiSettings.GenericProfanumColor;
        }

        _deckSizeText.text = string.Format(_deckSizeKey.Translate(), deckSize);
        _deckMinSizeText.text = string.Format(_minimumDeckSizeKey.Translate(), DeckChangeSettings.MinDeckSize);
        _sacrumProfanumCardsCurrentBalanceText.text = string.Format(_sacrumProfanumCardsCurrentBalanceKey.Translate(), deckBalanceText.WrapInColorTag(deckBalanceTextColor));
        _sacrumProfanumCardsBalanceText.text = string.Format(_sacrumProfanumCardsBalanceKey.Translate(), DeckChangeSettings.SacrumProfanumCardsCountMaxDifference);
    }

    private CardLI GetCardListItem(string abilityId)
    {
        Ability ability = AbilityDatabase.GetAbilityById(abilityId);
        // An id unknown to the database returns null before any item is taken from the pool.
        if (ability == null) return null;

        CardLI cardListItem = _objectPool.GetPooledObject();
        cardListItem.Setup(ability, Hero, null);
        // Every item starts in the equipped container, since only equipped abilities are built
        // here.
        cardListItem.gameObject.transform.SetParent(_equippedCardsContainer);

        // Handlers are removed before being added on every fetch from the pool, so a reused item
        // keeps a single subscription each time the screen opens.
        cardListItem.OnPointerEnter -= CardListItemOnPointerEnter;
        cardListItem.OnPointerEnter += CardListItemOnPointerEnter;
        cardListItem.OnClick -= CardListItemOnClicked;
        cardListItem.OnClick += CardListItemOnClicked;
        cardListItem.OnPointerExit -= CardListItemOnPointerExit;
        cardListItem.OnPointerExit += CardListItemOnPointerExit;

        cardListItem.OnBegunDrag -= CardListItemOnBegunDrag;
        cardListItem.OnBegunDrag += CardListItemOnBegunDrag;
        cardListItem.OnContinuedDrag -= CardListItemOnContinuedDrag;
        cardListItem.OnContinuedDrag += CardListItemOnContinuedDrag;
        cardListItem.OnEndedDrag -= CardListItemOnEndedDrag;
        cardListItem.OnEndedDrag += CardListItemOnEndedDrag;

        // Scale is forced back to one at end of frame, after reparenting, so an item reused from
        // the pool does not keep a leftover scale.
        CoroutinesHelper.SheduleActionForEndOfFrame(() => cardListItem.transform.localScale = Vector3.one);

        return cardListItem;
    }

    private bool IsCardEquipped(CardLI cardListItem)
    {
        // Anything not in the equipped list is treated as being in the removal area.
        return _equippedAbilityCards.Contains(cardListItem);
    }
}
