/*
 * Tracks the cards in hand and turns pointer, selection and submit events on them into highlight,
 * select, cancel and play events. Each card is looked up by its list item GameObject. When the
 * pointer enters a card, a coroutine waits until the pointer is near the card's center and the
 * card is idle, then highlights it. Pressing the highlighted card while the battle is in the
 * player idle state starts a drag: the targeting arrow appears and mouse button callbacks are
 * registered. A press or release with a target stele set plays the card there, and CancelDrag
 * clears the shared drag state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Extensions;
using Tools;
using UnityEngine;

public class HandCardsInteractionManager : SingletonMonoBehaviour<HandCardsInteractionManager>
{
    private UiSettings UiSettings => GameSettings.UiSettings;
    [SerializeField]
    private Camera _uiCamera;
    [SerializeField]
    private BattleInputController _battleInputController;
    /// <summary>
    /// Keyed by the card's list item GameObject, because the UI callbacks pass only that object.
    /// </summary>
    private Dictionary<GameObject, HandCardData> _handCardsData = new Dictionary<GameObject, HandCardData>();
    private RaycastHit[] _raycastHits = new RaycastHit[4];
    /// <summary>
    /// The ??= runs the parent canvas lookup only while the cached field is null.
    /// </summary>
    private Canvas ParentCanvas => _parentCanvas ??= GetComponentInParent<Canvas>();
    private Canvas _parentCanvas;
    private Camera LocalCamera => _localCamera ??= ParentCanvas.worldCamera;
    private Camera _localCamera;
    /// <summary>
    /// Static, so every instance sees one flag; Awake resets it to false.
    /// </summary>
    public static bool CardIsDragged = false;
    /// <summary>
    /// The card the pointer last settled on; starting a drag and playing a card both read it.
    /// </summary>
    private HandCardData _highlightedCardData;
    private IEnumerator _detectPointerDeepInsideCardCoroutine;
    private IEnumerator _pointerScanningCoroutine;

    public event Action<HandCardData> OnCardHighlighted;
    public event Action<HandCardData> OnCardSelected;  // after pointer click on card
    public event Action<HandCardData> OnCardCanceled;
    public event Action<HandCardData> OnCardPlayed;  // when targeted on spot
    public event Action<HandCardData, BodyPartView> OnCardPlayedBodyPart;  // when targeted on body part
    public event Action<HandCardData> OnCardUnhighlighted;

    private bool _isPointerOverPotentialTarget;
    private SacrumProfanumLI _targetStele;
    private HandCardsManager _handCardsManager;
    private BattleStateMachine _battleStateMachine;

    protected override void Awake()
    {
        base.Awake();
        CardIsDragged = false;
        _battleStateMachine = FindObjectOfType<BattleStateMachine>();
        _handCardsManager = GetComponent<HandCardsManager>();
        BattlePointerTargetingHelper.SetPointerCamera(_uiCamera);
    }

    public void RegisterHandCardData(HandCardData handCardData)
    {
        // Indexer assignment, so registering the same GameObject twice replaces the entry instead
        // of throwing. Submit shares the pointer-down handler, so non-pointer submit starts a drag
        // the same way.
        _handCardsData[handCardData.CardListItem.gameObject] = handCardData;
        handCardData.UiEventsPropagator.OnPointerEntered += CardListItemOnPointerEntered;
        handCardData.UiEventsPropagator.OnPointerDowned += CardListItemOnPointerDowned;
        handCardData.UiEventsPropagator.OnPointerExited += CardListItemOnPointerExited;
        handCardData.UiEventsPropagator.OnSelected += CardListItemOnSelected;
        handCardData.UiEventsPropagator.OnDeselected += CardListItemOnDeselected;
        handCardData.UiEventsPropagator.OnSubmitted += CardListItemOnPointerDowned;
    }

    private void CardListItemOnDeselected(GameObject obj)
    {
        // Losing selection is handled exactly like the pointer leaving the card.
        CardListItemOnPointerExited(obj);
    }

    private void CardListItemOnSelected(GameObject obj)
    {
        var handCardData = GetHandCardDataFromGameObject(obj);
        RaiseOnCardHighlightedEvent(handCardData);
    }

    public void UnregisterHandCardData(HandCardData handCardData)
    {
        // After removal, lookups for this GameObject return null, and the enter, press and exit
        // handlers then return early.
        _handCardsData.Remove(handCardData.CardListItem.gameObject);
    }

    /// <summary>
    /// raiseEvent is false when the card was played, so a played card is never also reported as
    /// canceled.
    /// </summary>
    private void CancelDrag(HandCardData handCardData, bool raiseEvent)
    {
        _highlightedCardData = null;
        CardIsDragged = false;
        _targetStele?.UnhighlightStele();
        _targetStele = null;
        // Removes the mouse callbacks that drag start registered.
        InputManager.Instance.UnregisterKeyDownCallback(Mouse0OnKeyDown, KeyCode.Mouse0);
        InputManager.Instance.UnregisterKeyUpCallback(Mouse0OnKeyUp, KeyCode.Mouse0);
        if (_pointerScanningCoroutine != null)
        {
            StopCoroutine(_pointerScanningCoroutine);
            _pointerScanningCoroutine = null;
        }
        CardTargetingArrowBehavior.Instance.DeactivateArrow();

        if (raiseEvent)
        {
            OnCardCanceled?.Invoke(handCardData);
        }
    }

    private void CardListItemOnPointerEntered(GameObject cardGameObject)
    {
        var handCardData = GetHandCardDataFromGameObject(cardGameObject);
        if (CardIsDragged || handCardData == null)
        {
            return;
        }
        // Stops any earlier wait, so only the most recently entered card can become highlighted.
        if (_detectPointerDeepInsideCardCoroutine != null)
        {
            StopCoroutine(_detectPointerDeepInsideCardCoroutine);
        }
        _detectPointerDeepInsideCardCoroutine = DetectPointerDeepInsideCardCoroutine(handCardData);
        StartCoroutine(_detectPointerDeepInsideCardCoroutine);
    }

    private void CardListItemOnPointerDowned(GameObject cardGameObject)
    {
        // Drags can only start while the battle is in the player idle state.
        if (!(_battleStateMachine.CurrentGameState is PlayerStateIdle))
        {
            return;
        }
        var handCardData = GetHandCardDataFromGameObject(cardGameObject);
        // The pressed card must already be highlighted, so a press before the deep-inside wait
        // finishes does nothing.
        if (CardIsDragged || handCardData == null || _highlightedCardData != handCardData)
        {
            return;
        }
        if (!handCardData.CanBePlayed())
        {
            return;
        }

        CardTargetingArrowBehavior.Instance.ActivateArrow(handCardData.Transform);

        CardIsDragged = true;
        OnCardSelected?.Invoke(handCardData);

        // From here on, either the next mouse press or a mouse release attempts to play the card
        // on the current target.
        InputManager.Instance.RegisterKeyDownCallback(Mouse0OnKeyDown, KeyCode.Mouse0);
        InputManager.Instance.RegisterKeyUpCallback(Mouse0OnKeyUp, KeyCode.Mouse0);
    }
    

    private void CardListItemOnPointerExited(GameObject cardGameObject)
    {
        var handCardData = GetHandCardDataFromGameObject(cardGameObject);
        // During a drag, leaving the card keeps it highlighted.
        if (CardIsDragged || handCardData == null)
        {
            return;
        }
        if (_detectPointerDeepInsideCardCoroutine != null)
        {
            StopCoroutine(_detectPointerDeepInsideCardCoroutine);
            _detectPointerDeepInsideCardCoroutine = null;
        }
        _highlightedCardData = null;
        OnCardUnhighlighted?.Invoke(handCardData);
    }

    private void Mouse0OnKeyDown()
    {
        // Skipped when another input selected the card, so mouse buttons cannot play that
        // selection.
        if (!_battleInputController.IsCardSelectedByInputOtherThanMouse)
        {
            PlayCardOnTargetedSlab();
        }
    }

    private void Mouse0OnKeyUp()
    {
        if (!_battleInputController.IsCardSelectedByInputOtherThanMouse)
        {
            PlayCardOnTargetedSlab();
        }
    }
    
    public void CancelCurrentDraggedCard()
    {
        // Does nothing when no card is highlighted.
        if (_highlightedCardData != null)
        {
            CancelDrag(_highlightedCardData, true);
        }
    }

    public HandCardData GetHandCardDataFromGameObject(GameObject cardGameObject)
    {
        if (!_handCardsData.ContainsKey(cardGameObject))
        {
            return null;
        }
        return _handCardsData[cardGameObject];
    }

    public void SetTargetStele(SacrumProfanumLI slab)
    {
        _targetStele = slab;
    }

    public void PlayCardOnSlabUsingGamepad(SacrumProfanumLI slab, CardLI cardLi)
    {
        _targetStele = slab;
        // Sets both fields the play method reads, so a gamepad play works without a pointer drag.
        _highlightedCardData = GetHandCardDataFromGameObject(cardLi.gameObject);
        PlayCardOnTargetedSlab();
    }

    public void PlayCardOnTargetedSlab()
    {
        // With no target the call returns and any drag stays active.
        if (_targetStele == null) return;
        var theCard = _highlightedCardData;
        if (BattlePointerTargetingHelper.CanTargetStela(_targetStele, theCard))
        {
            _targetStele.SelectStele();
            OnCardPlayed?.Invoke(theCard);
            // Here the played event is raised before the drag state is cleared.
            CancelDrag(theCard, false);
        }
    }

    public void TryToPlayCardOnBodyPart(BodyPartView bodyPartView)
    {
        // Only body parts listed as potential ability targets accept the card; otherwise the drag
        // continues.
        if (GameData.Current.BattleData.PotentialAbilityTargets.Contains(bodyPartView.Part))
        {
            var theCard = _highlightedCardData;
            // Here the drag state is cleared before the event, the reverse of the stele path.
            CancelDrag(theCard, false);
            OnCardPlayedBodyPart?.Invoke(theCard, bodyPartView);
        }
    }


    private IEnumerator DetectPointerDeepInsideCardCoroutine(HandCardData handCardData)
    {
        // Checks every frame until the pointer is near the card, the card is not animating and the
        // cards are interactable.
        while (!IsPointDeepInsideCard(LocalCamera.ScreenToWorldPoint(Input.mousePosition), handCardData) ||
               handCardData.IsAnimated || !_handCardsManager.CardsInteractable)
        {
            yield return null;
        }
        // Cleared before highlighting, so a later exit does not try to stop a finished coroutine.
        _detectPointerDeepInsideCardCoroutine = null;
        RaiseOnCardHighlightedEvent(handCardData);
    }

    public static bool IsPointDeepInsideCard(Vector2 point, HandCardData handCardData)
    {
        // Compares squared lengths to avoid square roots. For an original size of 100 by 160, the
        // squared limit is 35600, a radius of about 188.7 around the center.
        return (((Vector2)handCardData.RectTransform.GetCenterPosition()) - point).sqrMagnitude < handCardData.OriginalSize.sqrMagnitude;
    }

    public void RaiseOnCardHighlightedEvent(HandCardData handCardData)
    {
        // Stored before the event so that handlers, and a later press, see this card as
        // highlighted.
        _highlightedCardData = handCardData;
        OnCardHighlighted?.Invoke(handCardData);
    }
    
}
