/*
 * Shows the hero's ability pool as cards and lets the player swap a limited number of them before
 * the panel closes. Open sets the swap counter, fills the container from an object pool, wires
 * each card's pointer and selection events, then registers input and horizontal navigation.
 * Clicking or submitting a card runs a coroutine that removes that ability, draws a new one into
 * the same card view and decrements the counter. The panel hides when the counter reaches zero or
 * when confirm is pressed, raising Closed first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CoreGame.Abilities;
using CoreGame.Data.Characters;
using DG.Tweening;
using TMPro;
using Tools.uGUI;
using Tools.Pooling;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Rewired;
using CoreGame.Data.Game.Tactic;

public class MulliganPanel : MonoBehaviour
{
    [SerializeField]
    private CardLI _cardPrefab;
    [SerializeField]
    private Transform _cardsContainer;
    [SerializeField]
    private Button _confirmButton;
    [SerializeField]
    private GameObject _holder;
    [SerializeField] private float _highlightedCardScaleMultiplier = 1.1f;

    private List<CardLI> _listItems = new();
    private Sequence _highlightCardSequence;
    private ObjectPool<CardLI> _objectPool;
    public Action Closed;
    /// <summary>
    /// Read from the prefab on every use. The prefab is hidden in Awake and never scaled here, so
    /// it is the baseline that the highlight and reset tweens scale from.
    /// </summary>
    private Vector3 _cardOriginalScale => _cardPrefab.transform.localScale;
    private BattleData _battleData => GameData.Current.BattleData;
    [SerializeField] private TextMeshProUGUI _mulliganActionText;
    private int _currentMulliganActionCount;
    private int _mulliganActionCount;
    private Rewired.Player _player;
    private CardLI _selectedCard;
    private UiInputContext _inputContext;
    private UiInputContext _pauseContext = new(firstToSelect: null);

    private void Awake()
    {
        // The prefab is only the pool's template, so it is hidden straight away.
        _objectPool = new ObjectPool<CardLI>(_cardPrefab);
        _cardPrefab.gameObject.SetActive(false);

        _confirmButton.onClick.AddListener(HidePanel);

        _player = ReInput.players.GetPlayer(RewiredConsts.Player.Player0);
    }

    /// <summary>
    /// Hiding the panel deactivates this object, so this also runs after every HidePanel. Handlers
    /// are detached from the listed cards and DestroyAll is called on the pool, which leaves Open
    /// to build the cards again.
    /// </summary>
    public void OnDisable()
    {
        foreach (var item in _listItems)
        {
            item.UiEventsPropagator.OnPointerEntered -= OnCardPropagatorEnter;
            item.UiEventsPropagator.OnPointerExited -= OnCardPropagatorExit;
            item.UiEventsPropagator.OnPointerDowned -= OnCardPropagatorClicked;
            item.UiEventsPropagator.OnSelected -= OnCardPropagatorEnter;
            item.UiEventsPropagator.OnDeselected -= OnCardPropagatorExit;
            item.UiEventsPropagator.OnSubmitted -= OnCardPropagatorClicked;
        }

        _objectPool.DestroyAll();
    }

    public void Open(int mulliganActionCount)
    {
        _mulliganActionCount = mulliganActionCount;
        _currentMulliganActionCount = mulliganActionCount;
        // Both counters start equal, so with 3 swaps the label reads 3/3.
        _mulliganActionText.text = $"{_currentMulliganActionCount}/{_mulliganActionCount}";
        _listItems.Clear();
        gameObject.SetActive(true);
        _holder.SetActive(true);
        List<AbilityData> abilities = _battleData.HeroesAbilityPool;
        InitCards(abilities);

        RegisterInput();
        SetupNavigation();
    }

    private void RegisterInput()
    {
        // Create input context only when first used.
        if (_inputContext == null)
        {
            // Open needs at least one ability in the pool, because an empty list makes this index
            // throw.
            _inputContext = new UiInputContext(firstToSelect: _listItems[0].gameObject);
            _inputContext.RegisterInputAction(InputActions.MulliganConfirm);
        }

        UiInputListener.RegisterContext(_inputContext);
    }

    private void SetupNavigation()
    {
        // Navigation follows the cards' sibling order in the container rather than the list order.
        var controlSelectables = _listItems
            .OrderBy(li => li.transform.GetSiblingIndex())
            .Select(li => li.GetComponent<Selectable>())
            .ToList();
        controlSelectables.SetupControlsHorizontalNavigation(true, true);

        // This reruns after every swap, so the selection target goes back to the first card. Only
        // in gamepad mode is the selection moved at once.
        _inputContext.FirstToSelect = _listItems[0].gameObject;
        _inputContext.LastSelected = _inputContext.FirstToSelect;
        if (InputHelper.IsGamepadMode())
        {
            EventSystem.current.SetSelectedGameObject(_inputContext.FirstToSelect);
        }
    }

    public bool IsActive()
    {
        return _holder.activeInHierarchy;
    }

    /// <summary>
    /// One handler serves both pointer and navigation events. Hover and gamepad selection both
    /// highlight a card, and click and submit both swap it.
    /// </summary>
    private void InitCards(List<AbilityData> abilities)
    {
        foreach (var ability in abilities)
        {
            CardLI card = _objectPool.GetPooledObject();
            var doubleCard = DoubleCardDatabase.GetDoubleCard(ability.Id);
            card.Setup(doubleCard, _battleData.Hero);
            card.UiEventsPropagator.OnPointerEntered += OnCardPropagatorEnter;
            card.UiEventsPropagator.OnPointerExited += OnCardPropagatorExit;
            card.UiEventsPropagator.OnPointerDowned += OnCardPropagatorClicked;
            card.UiEventsPropagator.OnSelected += OnCardPropagatorEnter;
            card.UiEventsPropagator.OnDeselected += OnCardPropagatorExit;
            card.UiEventsPropagator.OnSubmitted += OnCardPropagatorClicked;

            card.transform.SetParent(_cardsContainer);
            card.gameObject.SetActive(true);
            // A reused card may still carry the highlight scale from earlier, so its scale is
            // reset here.
            card.transform.localScale = _cardPrefab.transform.localScale;
            _listItems.Add(card);
        }
    }

    private IEnumerator OnCardPropagatorClickedCoroutine(GameObject obj)
    {
        var card = obj.GetComponent<CardLI>();

        // This context is registered before the first yield and unregistered only after the
        // counter and navigation are updated. It therefore covers the whole wait on the skills
        // panel removal.
        UiInputListener.RegisterContext(_pauseContext);

        // The clicked ability leaves both the battle pool and the skills panel before a
        // replacement is drawn. The same card view is then set up again with the new ability
        // instead of a new card being spawned.
        _battleData.RemovAbilityFromAbilityPool(card.DoubleCard.Id, _battleData.Hero);
        yield return PlayerSkillsPanel.Instance.RemoveListItem(card.DoubleCard.Id, _battleData.Hero);
        AbilityData abilityData = AbilityHelper.AddNewAbilityToAbilityPool();
        var doubleCard = DoubleCardDatabase.GetDoubleCard(abilityData.Id);
        Character owner = abilityData.Owner;
        card.Setup(doubleCard, owner);
        PlayerSkillsPanel.Instance.AddAbilitiesListItems(new List<AbilityData>
        {
            new AbilityData()
            {
                Id = card.DoubleCard.Id,
                Owner = _battleData.Hero,
                CardOrigin = CardOrigin.DrawPile,
                CardEndPosition = PileType.Hand
            }
        });
        // Example: with 3 allowed, the first swap shows 2/3, and the third swap reaches 0 and
        // closes the panel.
        _currentMulliganActionCount--;
        _mulliganActionText.text = $"{_currentMulliganActionCount}/{_mulliganActionCount}";
        SetupNavigation();

        UiInputListener.UnregisterContext(_pauseContext);

        if (_currentMulliganActionCount == 0)
        {
            HidePanel();
        }
    }

    private void OnCardPropagatorClicked(GameObject obj)
    {
        StartCoroutine(OnCardPropagatorClickedCoroutine(obj));
    }

    private void OnCardPropagatorExit(GameObject obj)
    {
        var card = obj.GetComponent<CardLI>();
        // Killing the pending sequence stops a delayed highlight from growing the card after it
        // has been left.
        if (_highlightCardSequence != null)
        {
            _highlightCardSequence.Kill(false);
        }

        ChangeCardScale(card);
    }

    private void OnCardPropagatorEnter(GameObject obj)
    {
        var card = obj.GetComponent<CardLI>();
        if (_highlightCardSequence != null)
        {
            _highlightCardSequence.Kill(false);
        }

        // The highlight waits 0.2 s before it scales. Because exiting kills the sequence, a card
        // passed over in under 0.2 s never grows. With a baseline of 1 and the default multiplier,
        // the card grows to 1.1 over 0.1 s.
        card.DOKill(false);
        _highlightCardSequence = DOTween.Sequence()
            .AppendInterval(0.2f)
            .Append(card.transform.DOScale(_cardOriginalScale * _highlightedCardScaleMultiplier, 0.1f));
    }

    /// <summary>
    /// Closed is raised before the cards are disabled and the object is deactivated. Deactivating
    /// the object triggers OnDisable.
    /// </summary>
    private void HidePanel()
    {
        Closed?.Invoke();
        _objectPool.DisableAll();
        gameObject.SetActive(false);

        UiInputListener.UnregisterContext(_inputContext);
    }

    private void ChangeCardScale(CardLI cardListItem, float scaleMultiplier = 1f)
    {
        // The running scale tween is stopped first so that two tweens never compete. The default
        // multiplier returns the card to its baseline size.
        cardListItem.transform.DOKill(false);
        cardListItem.transform.DOScale(_cardOriginalScale * scaleMultiplier, 0.1f);
    }
}
