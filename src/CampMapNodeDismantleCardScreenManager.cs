/*
 * Runs the camp screen where the player removes one card from the hero's deck. Show activates the
 * panel and rebuilds one pooled list item for each entry in the hero's DoubeCards. It enables the
 * remove buttons only while the deck is above the minimum size, then registers a UI input context.
 * A remove click stores the card id and opens a Yes/No popup. Yes dismantles that card, hides the
 * screen and raises OnSubmitted, while the back button or Cancel hides it and raises
 * OnBackButtonClicked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using CoreGame.Data.Characters;
using Extensions;
using I2.Loc;
using Tools;
using Tools.Pooling;
using Tools.uGUI;
using UnityEngine.EventSystems;

public class CampMapNodeDismantleCardScreenManager : MonoBehaviour
{
    [SerializeField]
    [TermsPopup]
    private string _minimumDeckErrorKey = "UI/UI_MinimumDeckError";

    [SerializeField]
    [TermsPopup]
    private string _cardDismantleConfirmationKey = "UI/UI_Remove_Confirmation";

    [SerializeField]
    private GameObject _mainContainer;

    [SerializeField]
    private Transform _doubleCardListItemsContainer;
    [SerializeField]
    private DeckChangeLI _doubleCardListItemPrefab;

    [SerializeField]
    private Button _backButton;

    [SerializeField]
    private TextMeshProUGUI _errorText;

    [SerializeField]
    private ScrollRect _scrollRect;

    /// <summary>
    /// Holds the items shown by the current Show, in the order of the hero's DoubeCards. The pool
    /// owns the instances, and refresh and navigation walk this list.
    /// </summary>
    private List<DeckChangeLI> _doubleCardListItems = new List<DeckChangeLI>();


    private ObjectPool<DeckChangeLI> _doubleCardListItemsPool;
    private string _cardIdToDismantle;
    private UiInputContext _inputContext;
    public bool IsActive => _mainContainer.activeInHierarchy;
    public event Action OnSubmitted;
    public event Action OnBackButtonClicked;


    /// <summary>
    /// Read through GameData.Current on every access, so each check uses the hero of the current
    /// campaign data.
    /// </summary>
    private Hero CurrentHero => GameData.Current.CampaignData.Hero;

    void Awake()
    {
        // The pool must exist before any Show, because Initialize starts by returning all of its
        // objects.
        _doubleCardListItemsPool = new ObjectPool<DeckChangeLI>(_doubleCardListItemPrefab, _doubleCardListItemsContainer);
        _backButton.onClick.AddListener(BackButtonOnClicked);
    }

    #region Opening and closing

    public virtual void Show()
    {
        // The container is activated first, so IsActive already reads true while the list is
        // built.
        _mainContainer.SetActive(true);
        Initialize();
        RegisterInput();
        SetupGamepadNavigation();
    }

    public virtual void Hide()
    {
        _mainContainer.SetActive(false);
        UnregisterInput();
    }

    void Initialize()
    {
        // Return all doubleCardListItems to pool.
        _doubleCardListItemsPool.DisableAll();
        // The list is cleared together with the pool, so it holds only items made in this pass and
        // stale items from an earlier Show are never refreshed.
        _doubleCardListItems.Clear();

        // Create DeckChange card elements.
        foreach (var doubleCardId in CurrentHero.DoubeCards)
        {
            CreateListItem(doubleCardId);
        }

        // Refresh Doubale Card Elements
        RefreshDoubleCardListItems();

        RegisterInput();
    }

    #endregion Opening and closing

    private void CreateListItem(string doubleCardId)
    {
        var doubleCardListItem = _doubleCardListItemsPool.GetPooledObject();
        doubleCardListItem.gameObject.SetActive(true);
        doubleCardListItem.Setup(doubleCardId);

        // Handlers are removed before being added, so a reused item raises each handler only once.
        doubleCardListItem.RemovedCard -= DoubleCardListItemOnRemoveCard;
        doubleCardListItem.OnRemoveButtonEnter -= ShowErrorText;
        doubleCardListItem.OnRemoveButtonExit -= HideErrortext;
        doubleCardListItem.OnEditButtonSelect -= OnEditButtonSelected;
        doubleCardListItem.RemovedCard += DoubleCardListItemOnRemoveCard;
        doubleCardListItem.OnRemoveButtonEnter += ShowErrorText;
        doubleCardListItem.OnRemoveButtonExit += HideErrortext;
        doubleCardListItem.OnEditButtonSelect += OnEditButtonSelected;
        _doubleCardListItems.Add(doubleCardListItem);
    }

    private void OnEditButtonSelected(DeckChangeLI obj)
    {
        if (InputHelper.IsGamepadMode())
        {
            // Moves the scroll view to the selected item only when a gamepad drives selection;
            // mouse users scroll themselves.
            _scrollRect.ScrollToChild(obj.transform, 300f);
        }
    }

    private void ShowErrorText()
    {
        var minDeckSize = GameSettings.DeckChangeSettings.MinDeckSize;
        // Example: with MinDeckSize 10 the error shows at 10 cards or fewer and stays hidden at
        // 11.
        if (CurrentHero.DoubeCards.Count > minDeckSize)
        {
            return;
        }
        _errorText.text = _minimumDeckErrorKey.TranslateAndReplace(minDeckSize.ToString());
        _errorText.gameObject.SetActive(true);
    }

    private void HideErrortext()
    {
        _errorText.gameObject.SetActive(false);
    }

    private void DoubleCardListItemOnRemoveCard(DeckChangeLI doubleCardListItem)
    {
        // The id is kept until the popup answers, because the popup callback reads it rather than
        // the item.
        _cardIdToDismantle = doubleCardListItem.DoubleCardId;
        PopupManager.ShowGenericPopup(_cardDismantleConfirmationKey.Translate(true), null, CardDismantleConfirmationPopupOnOptionSelected, PopupGenericButtonType.Yes, PopupGenericButtonType.No);
    }

    private void BackButtonOnClicked()
    {
        // Hide runs before the event, so listeners find the screen closed and its input context
        // unregistered.
        Hide();
        OnBackButtonClicked?.Invoke();
    }

    private void CardDismantleConfirmationPopupOnOptionSelected(int optionIndex)
    {
        // Index 0 is the first button passed, Yes. Any other option, or no stored id, leaves the
        // deck unchanged.
        if (optionIndex != 0 || string.IsNullOrEmpty(_cardIdToDismantle))
        {
            return;
        }

        CurrentHero.DismantleDoubleCardInDeck(_cardIdToDismantle, true);
        // Cleared so that a later callback without a new remove click dismantles nothing.
        _cardIdToDismantle = null;

        Hide();
        OnSubmitted?.Invoke();
    }

    private void RefreshDoubleCardListItems()
    {
        // Uses the same threshold as ShowErrorText. With MinDeckSize 10, 11 cards enable every
        // remove button and 10 disable them all.
        var decKNotTooShort = CurrentHero.DoubeCards.Count > GameSettings.DeckChangeSettings.MinDeckSize;
        foreach (var doubleCardListItem in _doubleCardListItems.Where(doubleCardListItem => doubleCardListItem != null))
        {
            doubleCardListItem.SetInteractableStateRemoveButton(decKNotTooShort);
        }

        SetupGamepadNavigation();
    }

    private void SetupGamepadNavigation()
    {
        // Navigation is built through CoroutinesHelper at end of frame rather than now, after this
        // frame's item setup.
        CoroutinesHelper.SheduleActionForEndOfFrame(SetupDoubleCardsNavigation);
    }

    private void SetupDoubleCardsNavigation()
    {
        ControlsNavigationHelper.SetupExplicitNavigationForSelectables(_doubleCardListItems.Select(li => li.RemoveButton).ToList<Selectable>());

        if (_doubleCardListItems.Count > 0)
        {
            // With no items, FirstToSelect keeps whatever value it had before.
            _inputContext.FirstToSelect = _doubleCardListItems[0].RemoveButton.gameObject;
        }

        if (InputHelper.IsGamepadMode())
        {
            EventSystem.current.SetSelectedGameObject(_inputContext.FirstToSelect);
        }
    }

    private void RegisterInput()
    {
        // The context is built once and reused on every Show, so its actions are registered only
        // one time.
        if (_inputContext == null)
        {
            _inputContext = new UiInputContext(true);

            // Cancel clicks the back button, so it hides the screen and raises OnBackButtonClicked
            // just like a real click.
            _inputContext.RegisterInputAction(InputActions.Cancel, _backButton.onClick.Invoke);

            _inputContext.RegisterInputAction(InputActions.PauseGamepad, null);
        }

        // Selection restarts from the first remove button recorded by the last navigation setup.
        _inputContext.LastSelected = _inputContext.FirstToSelect;

        UiInputListener.RegisterContext(_inputContext);
    }

    private void UnregisterInput()
    {
        UiInputListener.UnregisterContext(_inputContext);
    }
}
