/*
 * Shows a hero's starting double cards as pooled list items and enlarges a card while it is
 * hovered. Initialize must run before ShowCharactersCards. ShowCharactersCards recycles the pooled
 * containers, then sets up one item for each non-empty id in the hero's DoubeCards and hooks up
 * its pointer events. Pointer enter starts a delayed sequence that lifts the card above the other
 * UI and scales it up, and pointer exit undoes both. OnEnable registers an input context whose
 * gamepad navigation covers the card containers that are active at that moment.
 */
using System.Collections.Generic;
using CoreGame.Data.Characters;
using DG.Tweening;
using Extensions;
using I2.Loc;
using Spine.Unity;
using TMPro;
using Tools;
using Tools.Pooling;
using Tools.uGUI;
using UnityEngine;
using UnityEngine.UI;

public class CharacterSelectionPanelStartingCardsDisplayManager : MonoBehaviour
{
    [SerializeField] private Transform _cardsContainer;

    [SerializeField] private Transform _cardContainerPrefab;

    [SerializeField] private Transform _cardOriginalPrefab;
    [SerializeField] private Button _backBtn;
    
    /// <summary>
    /// Pool of card containers created from _cardContainerPrefab under _cardsContainer.
    /// </summary>
    private ObjectPool<Transform> _objectPool;

    private Transform _cardListItemTransformPrefab;

    private Sequence _highlightCardSequence;

    private UiInputContext _inputContext;

    public void Initialize()
    {
        _objectPool = new ObjectPool<Transform>(_cardContainerPrefab, _cardsContainer);

        // The CardLI inside the container prefab, searched including inactive children; its scale
        // is the resting scale that pointer exit restores.
        _cardListItemTransformPrefab = _cardContainerPrefab.GetComponentInChildren<CardLI>(true).transform;
    }

    public void ShowCharactersCards(Hero hero)
    {
        // Hides every item from an earlier call, so switching heroes shows only the new hero's
        // cards.
        _objectPool.DisableAll();

        foreach (var doubleCardId in hero.DoubeCards)
        {
            GetNewCardListItemForAbility(doubleCardId, hero);
        }
    }

    private CardLI GetNewCardListItemForAbility(string doubleCardId, Hero hero)
    {
        // Empty ids are skipped, so fewer items than DoubeCards entries can be shown.
        if (string.IsNullOrEmpty(doubleCardId))
        {
            return null;
        }

        var cardListItemTransform = _objectPool.GetPooledObject();

        var cardListItem = cardListItemTransform.GetComponentInChildren<CardLI>(true);

        var doubleCardData = DoubleCardDatabase.GetDoubleCard(doubleCardId);

        cardListItem.Setup(doubleCardData, hero);

        cardListItem.gameObject.SetActive(true);

        cardListItem.OnPointerEnter += CardListItemOnPointerEnter;

        cardListItem.OnPointerExit += CardListItemOnPointerExit;

        return cardListItem;
    }

    private void CardListItemOnPointerEnter(CardLI cardListItem, CoreGame.Data.Ability.Ability ability, Character character)
    {
        // Stops a pending lift or scale that is still running on a card hovered earlier.
        if (_highlightCardSequence != null)
        {
            _highlightCardSequence.Kill();
        }

        cardListItem.transform.DOKill();

        _highlightCardSequence = DOTween.Sequence();

        // Because of the 0.2 second wait, a pointer that only passes over the card exits first;
        // exit kills the sequence, so the card is never lifted.
        _highlightCardSequence.AppendInterval(0.2f);

        _highlightCardSequence.AppendCallback(() => PushCardToFront(cardListItem));

        // The target is 1.5 times the scale of _cardOriginalPrefab, reached in 0.1 seconds; for
        // example, a prefab scale of 1 gives 1.5.
        _highlightCardSequence.Append(cardListItem.transform.DOScale(_cardOriginalPrefab.localScale * 1.5f, 0.1f));
    }

    private void PushCardToFront(CardLI cardListItem)
    {
        // A nested Canvas with overrideSorting draws the card above its sibling cards, and the
        // GraphicRaycaster on it keeps the card receiving pointer events.
        var canvas = cardListItem.GetOrAddComponent<Canvas>();
        cardListItem.GetOrAddComponent<GraphicRaycaster>();
        canvas.overrideSorting = true;
        canvas.sortingOrder = 20000;
    }

    private void CardListItemOnPointerExit(CardLI cardListItem)
    {
        _highlightCardSequence.Kill();

        cardListItem.transform.DOKill();

        // Scales back to the container prefab's card scale, not to the scale of
        // _cardOriginalPrefab.
        cardListItem.transform.DOScale(_cardListItemTransformPrefab.localScale, 0.1f);

        cardListItem.HideTooltip();

        var graphicsRaycaster = cardListItem.GetComponent<GraphicRaycaster>();

        var canvas = cardListItem.GetComponent<Canvas>();

        // Removing both components returns the card to its parent canvas's draw order.
        Destroy(graphicsRaycaster);

        Destroy(canvas);
    }

    private void OnEnable()
    {
        // The context is built once and kept across enable cycles. Cancel invokes the back
        // button's click listeners, and PauseGamepad is registered with no action.
        if (_inputContext == null)
        {
            _inputContext = new UiInputContext(true, null);

            _inputContext.RegisterInputAction(InputActions.Cancel, _backBtn.onClick.Invoke);
            _inputContext.RegisterInputAction(InputActions.PauseGamepad, null);
        }

        var availableSelectables = new List<Selectable>();

        // Only active containers contribute, so navigation matches the cards from the last
        // ShowCharactersCards call.
        foreach (var activeObjectTransform in _objectPool.ActiveObjects)
        {
            availableSelectables.AddRange(activeObjectTransform.GetComponentsInChildren<Selectable>());
        }

        ControlsNavigationHelper.SetupExplicitNavigationForSelectables(availableSelectables);

        // The first selectable found gets initial focus, or nothing does when no cards are shown.
        _inputContext.FirstToSelect = availableSelectables.Count > 0 ? availableSelectables[0].gameObject : null;

        UiInputListener.RegisterContext(_inputContext);
    }

    private void OnDisable()
    {
        // Paired with the registration in OnEnable.
        UiInputListener.UnregisterContext(_inputContext);
    }
}
