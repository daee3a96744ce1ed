/*
 * Shows a read-only, filterable list of double cards. Show stores the cards, builds the list from
 * the filter manager's current state and subscribes so each later filter change rebuilds it; Hide
 * removes that subscription and unregisters the input context. Each build returns all pooled items
 * and re-creates one per card that passes the filter, in descending blue-ability cost order.
 * Gamepad navigation is then rebuilt at the end of the frame. Hover and selection share highlight
 * handlers that are attached on creation and detached before items go back to the pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CoreGame.Constans;
using CoreGame.Data;
using CoreGame.Data.Ability;
using CoreGame.Data.Characters;
using DG.Tweening;
using Extensions;
using TMPro;
using Tools.Pooling;
using Tools.uGUI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///     Viewing the cards in the deck. For viewing purposes only.
/// </summary>
public class DeckPreviewManager : MonoBehaviour
{
    [SerializeField] private GameObject _mainContainer;

    [SerializeField] private TextMeshProUGUI _headerText;

    [SerializeField] private Button _backButton;

    [SerializeField] private CardLI _cardListItemPrefab;

    [SerializeField] private Transform _cardListItemsContainer;

    [SerializeField] private DoubleCardFiltersManager _cardsFiltersManager;

    [SerializeField] private Transform _deckCardsSourceTransform;

    [SerializeField] private ScrollRect _scrollRect;


    /// <summary>
    /// Created in Awake and used by every build, so Show relies on Awake having run first.
    /// </summary>
    private ObjectPool<CardLI> _cardListItemsPool;

    private List<DoubleCard> _doubleCardsCollection;
    /// <summary>
    /// Items handed out by the current build, kept so their event handlers can be detached before
    /// the pool reuses them.
    /// </summary>
    private List<CardLI> _currentCardListItems = new List<CardLI>();
    private bool _differentiateBetweenEquippedAndUnequipped;
    private UiInputContext _inputContext;

    public bool IsActive => _mainContainer.activeInHierarchy;

    private Hero _hero => GameData.Current.CampaignData.Hero;

    public event Action OnBackButtonClicked;

    private void Awake()
    {
        _mainContainer.SetActive(false);

        _cardListItemsPool = new ObjectPool<CardLI>(_cardListItemPrefab, _cardListItemsContainer);

        _backButton.onClick.AddListener(BackButtonOnClicked);
    }

    public void Show(string translatedHeaderText, List<DoubleCard> doubleCards,
        bool differentiateBetweenEquippedAndUnequipped)
    {
        // Calling Show again while shown returns here, so the filter event is not subscribed a
        // second time, which would rebuild the list twice per filter change.
        if (IsActive)
            return;

        _mainContainer.SetActive(true);

        _headerText.text = translatedHeaderText;

        _doubleCardsCollection = doubleCards;

        _differentiateBetweenEquippedAndUnequipped = differentiateBetweenEquippedAndUnequipped;

        // Builds the list right away with the current filter state, then again on each filter
        // change while shown.
        CardsFiltersManagerOnCardsFiltersUpdated(_cardsFiltersManager.CardsFilterData);
        _cardsFiltersManager.OnCardsFiltersUpdated += CardsFiltersManagerOnCardsFiltersUpdated;

        RegisterInput();
    }

    private void SetupGamepadNavigation()
    {
        StartCoroutine(SetupNavigationCoroutine());
    }


    private IEnumerator SetupNavigationCoroutine()
    {
        // Layout is forced and the coroutine waits for the end of the frame, so freshly enabled
        // items are laid out before navigation is set up.
        Canvas.ForceUpdateCanvases();

        yield return new WaitForEndOfFrame();

        var selectablesList = new List<Selectable>();

        selectablesList.AddRange(_cardListItemsPool.ActiveObjects.Select(li => li.GetComponent<Selectable>()));

        ControlsNavigationHelper.SetupExplicitNavigationForSelectables(selectablesList);
    }

    private List<DoubleCard> GetSortedDoubleCards()
    {
        // Replaces the stored list with a new one sorted by blue ability cost, highest first;
        // costs 1, 3, 2 come out as 3, 2, 1, and ties keep their prior order.
        _doubleCardsCollection = _doubleCardsCollection
            .OrderByDescending(x => AbilityDatabase.GetAbilityById(x.BlueAbilityId).Cost).ToList();

        return _doubleCardsCollection;
    }

    private void CardsFiltersManagerOnCardsFiltersUpdated(DoubleCardsFilterData filterData)
    {
        // Everything is returned to the pool first, so no item from the previous filter state
        // survives a rebuild.
        DisableAllListItems();

        foreach (var doubleCard in GetSortedDoubleCards())
        {
            if (doubleCard == null) continue;

            if (filterData.FilterAbility(doubleCard))
                CreateCardListItem(doubleCard);
        }

        SetupGamepadNavigation();
    }

    public void SetCardsSourceTransform(Transform cardsSource)
    {
        _deckCardsSourceTransform = cardsSource;
    }

    public void Hide()
    {
        _mainContainer.SetActive(false);
        // Matches the subscription in Show; without it a hidden panel would keep rebuilding on
        // filter changes.
        _cardsFiltersManager.OnCardsFiltersUpdated -= CardsFiltersManagerOnCardsFiltersUpdated;
        UiInputListener.UnregisterContext(_inputContext);
    }

    private void BackButtonOnClicked()
    {
        // With no listener the panel hides itself; with listeners, hiding is left to them, so a
        // listener that wants the panel closed must call Hide.
        if (OnBackButtonClicked == null)
        {
            Hide();
            return;
        }

        OnBackButtonClicked?.Invoke();
    }

    private CardLI CreateCardListItem(DoubleCard doubleCard)
    {
        var cardListItemPoolObject = _cardListItemsPool.GetPooledObject();

        // A pooled item may still carry the 1.3 scale from a hover tween, so its scale is reset
        // before reuse.
        cardListItemPoolObject.transform.localScale = new Vector3(1f, 1f, 1f);

        cardListItemPoolObject.Setup(doubleCard, GameData.Current.CampaignData.Hero);

        cardListItemPoolObject.UiEventsPropagator.OnPointerEntered += CardListItemOnPointerEnter;

        cardListItemPoolObject.UiEventsPropagator.OnPointerExited += CardListItemOnPointerExit;
        // Selection and deselection use the hover handlers, so gamepad selection gets the same
        // highlight, scrolling and sound as the mouse.
        cardListItemPoolObject.UiEventsPropagator.OnSelected += CardListItemOnPointerEnter;

        cardListItemPoolObject.UiEventsPropagator.OnDeselected += CardListItemOnPointerExit;

        cardListItemPoolObject.gameObject.SetActive(true);

        _currentCardListItems.Add(cardListItemPoolObject);

        return cardListItemPoolObject;
    }

    private void CardListItemOnPointerEnter(GameObject cardListItem)
    {
        // Grows the item to 1.3 times its size over 0.1 seconds, then scrolls the view to it.
        cardListItem.transform.DOScale(1.3f, 0.1f);

        _scrollRect.ScrollToChild(cardListItem.transform, 0);

        AudioManager.PlayOneShotSfxStatic(GameSettings.GeneralAudioSettings.CardHighlightedAudioEvent);
    }

    private void CardListItemOnPointerExit(GameObject cardListItem)
    {
        cardListItem.transform.DOScale(1f, 0.1f);

        AudioManager.PlayOneShotSfxStatic(GameSettings.GeneralAudioSettings.CardUnhighlightedAudioEvent);
    }

    private void OnDisable()
    {
        DisableAllListItems();
    }

    private void DisableAllListItems()
    {
        // Handlers are detached before the pool takes the items back; CreateCardListItem attaches
        // them again, so skipping this would stack duplicate handlers on reused items.
        foreach (var cardListItem in _currentCardListItems)
        {
            cardListItem.UiEventsPropagator.OnPointerEntered -= CardListItemOnPointerEnter;
            cardListItem.UiEventsPropagator.OnPointerExited -= CardListItemOnPointerExit;
            cardListItem.UiEventsPropagator.OnSelected -= CardListItemOnPointerEnter;
            cardListItem.UiEventsPropagator.OnDeselected -= CardListItemOnPointerExit;
        }

        _cardListItemsPool.DisableAll();
        _currentCardListItems.Clear();
    }


    private void RegisterInput()
    {
        if (_inputContext == null)
        {
            // Built once and reused by every later Show; Cancel goes through the back button's
            // click, so it takes the same path as a click.
            _inputContext = new UiInputContext();

            _inputContext.RegisterInputAction(InputActions.Cancel, _backButton.onClick.Invoke);
            _inputContext.RegisterInputAction(InputActions.PauseGamepad);

            _inputContext.RegisterInputAction(InputActions.UIPreviousTab);
            _inputContext.RegisterInputAction(InputActions.UINextTab);
        }

        // Picks the active item with the lowest sibling index, the first in the container; if the
        // filter hides every card, FirstOrDefault gives null and FirstToSelect becomes null.
        if (_doubleCardsCollection != null && _doubleCardsCollection.Count > 0)
            _inputContext.FirstToSelect = _cardListItemsPool.ActiveObjects
                .OrderBy(li => li.transform.GetSiblingIndex()).FirstOrDefault()?
                .gameObject;

        UiInputListener.RegisterContext(_inputContext);
    }
}
