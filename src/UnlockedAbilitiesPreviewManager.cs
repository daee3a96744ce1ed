/*
 * Lists the abilities available to the hero as half cards: unlocked abilities, plus the red and
 * blue halves of each double card the hero holds, marked as not unlocked. Show rebuilds that data
 * from the campaign's hero, then builds the list with the filter manager's current filter. The
 * filter event is subscribed once in Init and stays subscribed, so filter changes rebuild the list
 * for the object's lifetime. Items come unlocked first, then locked, each group by descending
 * cost. Gamepad navigation is then set up across the visible filters and the cards.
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
/// Pairs an ability with its unlocked flag, which sets its sort group and is passed to the item's
/// ChangeState.
/// </summary>
public class HalfCardData
{
    public Ability Ability;

    public bool IsUnlocked;
}

public class UnlockedAbilitiesPreviewManager : MonoBehaviour
{
    [SerializeField] private GameObject _mainContainer;

    [SerializeField] private TextMeshProUGUI _headerText;

    [SerializeField] private Button _backButton;

    [SerializeField] private CardsFiltersManager _cardsFiltersManager;

    [SerializeField] private HalfCardLi _cardListItemPrefab;

    [SerializeField] private Transform _cardListItemsContainer;

    private ObjectPool<HalfCardLi> _cardListItemsPool;

    private List<HalfCardData> _halfCardDatas;
    private UiInputContext _inputContext;

    [SerializeField] private ScrollRect _scrollRect;

    public bool IsActive => _mainContainer.activeInHierarchy;

    private Character _hero => GameData.Current.CampaignData.Hero;

    public event Action OnBackButtonClicked;

    private void Awake()
    {
        // Init runs lazily from here or from FillData, whichever comes first; a null list means it
        // has not run, so it runs at most once.
        if (_halfCardDatas == null)
            Init();
    }

    private void Init()
    {
        _halfCardDatas = new List<HalfCardData>();

        _mainContainer.SetActive(false);

        _backButton.onClick.AddListener(BackButtonOnClicked);

        _cardListItemsPool = new ObjectPool<HalfCardLi>(_cardListItemPrefab, _cardListItemsContainer);

        _cardsFiltersManager.Initialize(_abilities.ToArray(), false);

        _cardsFiltersManager.OnCardsFiltersUpdated += OnCardsFiltersUpdated;
    }

    private void FillData()
    {
        if (_halfCardDatas == null)
            Init();

        // Both lists are cleared and refilled on each Show, so they reflect the hero's current
        // state.
        _halfCardDatas.Clear();
        _abilities.Clear();

        foreach (var t in GameData.Current.CampaignData.Hero.UnlockedAbilities)
        {
            var ability = AbilityDatabase.GetAbilityById(t);
            if (ability != null)
            {
                _halfCardDatas.Add(new HalfCardData
                {
                    Ability = ability,
                    IsUnlocked = true
                });
                _abilities.Add(ability);
            }
        }

        // Both halves of each double card are added as locked, so an ability can appear twice,
        // once unlocked and once locked; ids that resolve to null are skipped.
        foreach (var t in GameData.Current.CampaignData.Hero.DoubeCards)
        {
            var doubleCard = DoubleCardDatabase.GetDoubleCard(t);
            var ability1 = AbilityDatabase.GetAbilityById(doubleCard.RedAbilityId);
            var ability2 = AbilityDatabase.GetAbilityById(doubleCard.BlueAbilityId);
            if (ability1 != null)
            {
                _halfCardDatas.Add(new HalfCardData
                {
                    Ability = ability1,
                    IsUnlocked = false
                });
                _abilities.Add(ability1);
            }

            if (ability2 != null)
            {
                _halfCardDatas.Add(new HalfCardData
                {
                    Ability = ability2,
                    IsUnlocked = false
                });
                _abilities.Add(ability2);
            }
        }
    }

    private void OnCardsFiltersUpdated(CardsFilterData obj)
    {
        // All items go back to the pool before the matching ones are taken out again in sorted
        // order.
        _cardListItemsPool.DisableAll();
        foreach (var cardData in GetSortedAbilitiesCards())
            if (obj.FilterAbility(cardData.Ability))
                CreateListItem(cardData.Ability, cardData.IsUnlocked);

        SetupGamepadNavigation();
    }

    private void SetupGamepadNavigation()
    {
        StartCoroutine(SetupNavigationCoroutine());
    }

    private IEnumerator SetupNavigationCoroutine()
    {
        Canvas.ForceUpdateCanvases();

        yield return new WaitForEndOfFrame();

        _scrollRect.verticalScrollbar.gameObject.SetActive(false);

        // Active filters come first and card items after them, so the navigation list runs from
        // the filters into the cards.
        var selectablesList =
            _cardsFiltersManager.AllSpecificFilters.Where(f => f.gameObject.activeSelf)
                .Select(f => f.EventsPropagator.GetComponent<Selectable>())
                .ToList();

        selectablesList.AddRange(
            _cardListItemsPool.ActiveObjects.Select(li => li.GetComponent<Selectable>()));

        ControlsNavigationHelper.SetupExplicitNavigationForSelectables(selectablesList);
    }

    private void BackButtonOnClicked()
    {
        // With no listener the panel hides itself; otherwise hiding is left to the listeners.
        if (OnBackButtonClicked == null)
        {
            Hide();
            return;
        }

        OnBackButtonClicked?.Invoke();
    }

    private List<HalfCardData> GetSortedAbilitiesCards()
    {
        var cards = new List<HalfCardData>();

        // Unlocked abilities come before locked ones, each group sorted by cost, highest first;
        // unlocked costs 1 and 4 with a locked cost 3 give 4, 1, 3.
        var unlockedAbilities = _halfCardDatas.Where(x => x.IsUnlocked).ToList();
        cards.AddRange(unlockedAbilities.OrderByDescending(x => x.Ability.Cost).ToList());

        var lockedAbilities = _halfCardDatas.Where(x => !x.IsUnlocked).ToList();
        cards.AddRange(lockedAbilities.OrderByDescending(x => x.Ability.Cost).ToList());

        return cards;
    }

    public void Show(string translatedHeaderText)
    {
        FillData();
        _cardListItemsPool.DisableAll();
        _mainContainer.SetActive(true);

        _headerText.text = translatedHeaderText;

        OnCardsFiltersUpdated(_cardsFiltersManager.CardsFilterData);

        RegisterInput();
    }

    public void Hide()
    {
        _mainContainer.SetActive(false);
        UnregisterInput();
    }

    private void CreateListItem(Ability ability, bool isUnlocked)
    {
        if (ability == null) return;

        var cardListItemPoolObject = _cardListItemsPool.GetPooledObject();

        cardListItemPoolObject.Setup(ability, _hero);
        cardListItemPoolObject.ChangeState(isUnlocked);
        cardListItemPoolObject.OnEnter += ListItem_OnEnter;
    }

    private void ListItem_OnEnter(HalfCardLi obj)
    {
        // Scrolling to the entered item happens only in gamepad mode.
        if (!InputHelper.IsGamepadMode()) return;

        _scrollRect.ScrollToChild(obj.transform, 50f);
    }

    private void OnDisable()
    {
        _cardListItemsPool.DisableAll();
    }

    private void RegisterInput()
    {
        if (_inputContext == null)
        {
            _inputContext = new UiInputContext();

            _inputContext.RegisterInputAction(InputActions.Cancel, _backButton.onClick.Invoke);
            _inputContext.RegisterInputAction(InputActions.UIPreviousTab);
            _inputContext.RegisterInputAction(InputActions.UINextTab);
            _inputContext.RegisterInputAction(InputActions.PauseGamepad);
        }

        // The first filter, not the first card, gets the initial selection on every Show.
        _inputContext.FirstToSelect = _cardsFiltersManager.FirstFilter.EventsPropagator.gameObject;

        UiInputListener.RegisterContext(_inputContext);
    }

    private void UnregisterInput()
    {
        UiInputListener.UnregisterContext(_inputContext);
    }

    /// <summary>
    /// Flat list of the same abilities held in _halfCardDatas, refilled by FillData alongside it.
    /// </summary>
    private List<Ability> _abilities = new List<Ability>();
}
