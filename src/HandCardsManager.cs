/*
 * Runs the battle hand as animated card items taken from an object pool. DrawCards and
 * DiscardCards fill two queues, and coroutines drain them one card at a time. Each drawn card
 * flies from its origin to a presentation spot, pauses, and then moves either into a fanned arc in
 * the hand or to a pile, where it is deactivated. HandCardsDataList holds the cards in hand in arc
 * order and is shared with the interaction and tooltip managers through register and unregister
 * calls. Highlight, select, cancel and play events from the interaction manager are ignored while
 * _cardsInteractable is false. That flag is cleared at the start of each DrawCards call and set
 * again when that call's coroutine finishes. A card selected outside the idle player state has its
 * ability-clicked event held back until the state machine reports PlayerStateIdle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CoreGame.Abilities;
using DG.Tweening;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using EventCallbacks;
using Extensions;
using TMPro;
using Tools.Pooling;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Achievements;
using CoreGame.Data.Ability;
using CoreGame.Data.Characters;

public class HandCardsManager : SingletonMonoBehaviour<HandCardsManager>
{
    /// <summary>
    /// Invoked by the card-played handler when no slab is selected; that handler then returns
    /// without targeting anything or checking achievements.
    /// </summary>
    public Action CancleCardInteraction;
    [SerializeField] private RectTransform _cardsContainer;
    [SerializeField] private CardLI _cardListItemPrefab;
    [SerializeField] private HandCardsInteractionManager _handCardsInteractionManager;
    [SerializeField] private HandCardsTooltipManager _handCardsTooltipManager;
    [SerializeField] private Transform _drawPileTransform;
    [SerializeField] private Transform _discardPileTransform;
    [SerializeField] private Transform _playingCardPosition;
    [SerializeField] private float _playingCardScale;
    [SerializeField] private float _playingCardAnimationDuration;
    [SerializeField] private Transform _presentationPosition;
    [SerializeField] private float _presentationAnimationCardScale;
    [SerializeField] private float _presentationAnimationDuration;
    [SerializeField] private float _presentationPositionDuration;
    [SerializeField] private Transform _heroCardOrigin;
    [SerializeField] private Transform _enemyCardOrigin;
    [SerializeField] private Transform _redrawCardOrigin;
    [SerializeField] private Transform _slabCardOrigin;
    /// <summary>
    /// Not serialized: Awake points it at the container's own transform.
    /// </summary>
    private Transform _normalHandPos;
    [SerializeField] private Transform _lockHandPos;
    [SerializeField] private float _lockHandAnimationDuration;

    [Header("Cards positioning in hand")]
    [SerializeField] private float _angleBetweenCards = 8f;
    /// <summary>
    /// Radius of the circle the fan lies on; CalculateCardPosition subtracts it from y so that a
    /// card at angle 0 sits exactly at the container's height.
    /// </summary>
    [SerializeField] private float _handCardsCenterRadius = 80f;
    [SerializeField] private float _cardsDrawAnimationTime = 1f;
    [SerializeField] private float _cardsDiscardRotationAnimationTime = 0.1f;
    [SerializeField] private float _cardsPresentationAnimationTime = 0.25f;
    [SerializeField] private float _cardsReturnTime = 0.25f;
    /// <summary>
    /// Pause between launching successive drawn cards; DrawCardsCoroutine also subtracts it from
    /// its final wait.
    /// </summary>
    [SerializeField] private float _delayBetweenCardsDraw = 0.25f;
    [SerializeField] private float _delayBetweenCardsDiscard = 0.1f;

    [SerializeField] private RectTransform _presentationPositionTransform;
    /// <summary>
    /// Multiplier that shrinks cards heading to the draw or discard pile.
    /// </summary>
    [SerializeField] private float _cardDrawScaleRatio = 0.3f;
    /// <summary>
    /// Multiplier applied to HandScale.x when a card is highlighted.
    /// </summary>
    [SerializeField] private float _cardHighlightScaleRatio = 1.25f;
    /// <summary>
    /// World-space y lift added for highlight, presentation and played positions.
    /// </summary>
    [SerializeField] private float _cardHighlightElevation = 1.0f;
    private ObjectPool<CardLI> _objectPool;

    /// <summary>
    /// Index order is arc order: index 0 is laid out leftmost and gets sorting order 1. Newly
    /// registered cards are appended, so they take the rightmost slots.
    /// </summary>
    public List<HandCardData> HandCardsDataList = new List<HandCardData>(8);
    /// <summary>
    /// Filled by DrawCards and drained by DrawCardsCoroutine. ReorderCardsInHand subtracts its
    /// count from the hand size, treating still-queued cards as the tail of the hand list.
    /// </summary>
    private Queue<HandCardData> _drawingCardsDataQueue = new Queue<HandCardData>(8);
    private Queue<HandCardData> _discardCardsDataQueue = new Queue<HandCardData>(8);

    /// <summary>
    /// Non-null while the matching coroutine runs. A new call stops the old coroutine, but the
    /// queue is not cleared, so the replacement coroutine also drains any leftover entries.
    /// </summary>
    private IEnumerator _drawingCardsCoroutine;
    private IEnumerator _discardingCardsCoroutine;

    private TextMeshProUGUI _drawPileCountText;
    private TextMeshProUGUI _discardPileCountText;

    private BattleStateMachine _battleStateMachine;
    private HandCardData _selectedHandCardData;


    public HandCardData SelectedHandCardData => _selectedHandCardData;


    /// <summary>
    /// Defaults to false, so hand events are ignored until the first DrawCards call completes.
    /// </summary>
    public bool CardsInteractable => _cardsInteractable;

    private Canvas _parentCanvas;
    /// <summary>
    /// Resolved on first access and cached.
    /// </summary>
    private Canvas ParentCanvas => _parentCanvas ??= GetComponentInParent<Canvas>();

    private Camera _localCamera;
    private Camera LocalCamera => _localCamera ??= ParentCanvas.worldCamera;
    private bool _cardsInteractable;

    /// <summary>
    /// Creates the pool, subscribes to every interaction-manager event, caches the pile count
    /// labels and finds the battle state machine. All of these are needed before any draw or event
    /// handling happens.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        _objectPool = new ObjectPool<CardLI>(_cardListItemPrefab);

        _handCardsInteractionManager.OnCardHighlighted += HandCardsInteractionManagerOnCardHighlighted;
        _handCardsInteractionManager.OnCardSelected += HandCardsInteractionManagerOnCardSelected;
        _handCardsInteractionManager.OnCardCanceled += HandCardsInteractionManagerOnCardCanceled;
        _handCardsInteractionManager.OnCardPlayed += HandCardsInteractionManagerOnCardPlayed;
        _handCardsInteractionManager.OnCardPlayedBodyPart += HandCardsInteractionManagerOnCardPlayerBodyPart;
        _handCardsInteractionManager.OnCardUnhighlighted += HandCardsInteractionManagerOnCardUnhighlighted;

        _drawPileCountText = _drawPileTransform.GetComponentInChildren<TextMeshProUGUI>();
        _discardPileCountText = _discardPileTransform.GetComponentInChildren<TextMeshProUGUI>();

        _battleStateMachine = FindObjectOfType<BattleStateMachine>();

        _normalHandPos = _cardsContainer.transform;
    }

    /// <summary>
    /// Coroutine. Null abilities are skipped. Only cards whose target pile is Hand are registered
    /// before the animation starts, so the first reorder already reserves arc slots for them. Cards
    /// bound for the draw or discard pile are animated but never enter the hand list.
    /// </summary>
    public IEnumerator DrawCards(params AbilityData[] abilitiesData)
    {
        _cardsInteractable = false;

        UpdateDrawAndDiscardPilesCounts();

        foreach (AbilityData abilityData in abilitiesData)
        {
            HandCardData handCardData = GetNewCardListItemForAbility(abilityData);
            if (handCardData != null)
            {
                if (handCardData.CardTargetPilePos == PileType.Hand)
                    RegisterHandCardData(handCardData);
                _drawingCardsDataQueue.Enqueue(handCardData);
            }
        }

        if (_drawingCardsCoroutine != null)
        {
            StopCoroutine(_drawingCardsCoroutine);
        }

        _drawingCardsCoroutine = DrawCardsCoroutine();
        // Yielding the enumerator runs the draw animation as a nested coroutine, so interactivity
        // returns only after the whole batch has settled.
        yield return _drawingCardsCoroutine;

        _cardsInteractable = true;
    }

    /// <summary>
    /// Coroutine. Each item is matched against the hand list and items not found there are ignored.
    /// Matched cards are queued and their running tweens are killed so the discard path does not
    /// compete with an earlier move.
    /// </summary>
    public IEnumerator DiscardCards(params CardLI[] cardsListItems)
    {
        List<HandCardData> cards = new List<HandCardData>(cardsListItems.Length);
        if (NadirDebugSettings.BattleDebug)
            Debug.Log($"Cards to remove: {cardsListItems.Length}");
        foreach (CardLI cardListItem in cardsListItems)
        {
            HandCardData cardData =
                HandCardsDataList.FirstOrDefault(handCardData => handCardData.CardListItem == cardListItem);
            if (cardData != null)
            {
                if (NadirDebugSettings.BattleDebug)
                    Debug.Log("Hand card isint null");
                cards.AddExclusive(cardData);
                _discardCardsDataQueue.Enqueue(cardData);
                cardData.Transform.DOKill();
            }
        }

        if (_discardingCardsCoroutine != null)
        {
            StopCoroutine(_discardingCardsCoroutine);
        }

        _discardingCardsCoroutine = DiscardCardsCoroutine();
        yield return _discardingCardsCoroutine;
    }

    /// <summary>
    /// Exposes the card item pool itself.
    /// </summary>
    public ObjectPool<CardLI> GetCards()
    {
        return _objectPool;
    }

    /// <summary>
    /// Kills the tweens of every hand card and stops both coroutines, clearing their handles. The
    /// queues are left untouched.
    /// </summary>
    private void StopAllAnimations()
    {
        foreach (HandCardData handCardData in HandCardsDataList)
        {
            StopHandCardAnimations(handCardData);
        }

        if (_drawingCardsCoroutine != null)
        {
            StopCoroutine(_drawingCardsCoroutine);
            _drawingCardsCoroutine = null;
        }

        if (_discardingCardsCoroutine != null)
        {
            StopCoroutine(_discardingCardsCoroutine);
            _discardingCardsCoroutine = null;
        }
    }

    private void StopHandCardAnimations(HandCardData handCardData)
    {
        handCardData.Transform.DOKill();
        handCardData.IsAnimated = false;
    }

    /// <summary>
    /// The first reorder moves existing cards into the new layout while the drawn cards are still
    /// queued and therefore skipped. Cards are then launched one per delay.
    /// </summary>
    private IEnumerator DrawCardsCoroutine()
    {
        ReorderCardsInHand();

        while (_drawingCardsDataQueue.Count > 0)
        {
            HandCardData handCardData = _drawingCardsDataQueue.Dequeue();
            SendCardFromOriginToPresentationPosition(handCardData);
            yield return new WaitForSeconds(_delayBetweenCardsDraw);
        }

        UpdateDrawAndDiscardPilesCounts();

        // The loop has already waited one delay after the last launch, so subtracting it makes the
        // total equal one full card flight. For example, with presentation 0.5 s, hold 0.3 s,
        // flight 1 s and delay 0.25 s, the wait is 1.55 s, which is 1.8 s after the last launch.
        yield return new WaitForSeconds(_presentationAnimationDuration + _presentationPositionDuration +
                                        _cardsDrawAnimationTime - _delayBetweenCardsDraw);

        // The handle is cleared before the final reorder, which by now sees an empty queue and
        // places every hand card, including the new ones.
        _drawingCardsCoroutine = null;

        ReorderCardsInHand();
    }

    /// <summary>
    /// Each card is removed from the hand list as soon as its flight starts, so the final reorder
    /// closes the gaps it leaves.
    /// </summary>
    private IEnumerator DiscardCardsCoroutine()
    {
        if (NadirDebugSettings.BattleDebug)
            Debug.Log($"Starting discard coroutine with {_discardCardsDataQueue.Count} cards to discard");
        while (_discardCardsDataQueue.Count > 0)
        {
            HandCardData handCardData = _discardCardsDataQueue.Dequeue();

            SendCardToDiscardPile(handCardData);
            UnregisterHandCardData(handCardData);

            yield return new WaitForSeconds(_delayBetweenCardsDiscard);
        }

        UpdateDrawAndDiscardPilesCounts();

        ReorderCardsInHand();

        _discardingCardsCoroutine = null;
    }

    /// <summary>
    /// Snaps the card to its origin and tweens it to the presentation spot. When that move
    /// completes, an empty DOTween sequence with a prepended interval acts as a timer for the hold
    /// time before the card continues to its pile.
    /// </summary>
    public void SendCardFromOriginToPresentationPosition(HandCardData handCardData)
    {
        handCardData.Transform.position = GetCardOrigin(handCardData);

        Vector3 animTransform = _presentationPosition.transform.position;
        animTransform.y += _cardHighlightElevation;

        handCardData.Transform.DOScale(_presentationAnimationCardScale, _presentationAnimationDuration);
        handCardData.Transform.DORotate(Vector3.zero, _presentationAnimationDuration);
        handCardData.Transform.DOMove(animTransform, _presentationAnimationDuration).onComplete += () =>
        {
            DOTween.Sequence().PrependInterval(_presentationPositionDuration).onComplete += () =>
            {
                SendCardFromPresentationPositionToPilePosition(handCardData);
            };
        };

        AudioManager.PlayOneShotSfxStatic(GameSettings.GeneralAudioSettings.SingleCardDrawAudioEvent, 0.0f);
    }

    /// <summary>
    /// Reads HandPosition, HandRotation and HandSortingOrder at call time. These were filled by the
    /// reorder at the start of DrawCardsCoroutine. The scale comes from the prefab rather than the
    /// card's current scale.
    /// </summary>
    private void SendCardFromPresentationPositionToPilePosition(HandCardData handCardData)
    {
        handCardData.IsAnimated = true;
        Vector3 targetPos = GetTargetPilePosition(handCardData);
        Quaternion handRot = handCardData.HandRotation;
        int handSortOrder = handCardData.HandSortingOrder;
        Vector3 handScale = _cardListItemPrefab.transform.localScale;

        // The path's middle waypoint is moved to the side opposite the target by a fifth of the
        // horizontal gap. For a start at x 0 and a target at x 10, the midpoint becomes x -2, so
        // the card swings outward before sweeping in.
        Vector3 midPoint = Vector3.Lerp(handCardData.Transform.position, targetPos, 0.5f);
        float midPointXValueDifference = Mathf.Abs(handCardData.Transform.position.x - targetPos.x) / 5f;
        if (targetPos.x < handCardData.Transform.position.x)
            midPoint.x = handCardData.Transform.position.x + midPointXValueDifference;
        else
            midPoint.x = handCardData.Transform.position.x - midPointXValueDifference;

        // A Catmull-Rom path through the midpoint to the target with a resolution of 100. DOTween
        // starts the path from the card's current position.
        Path path = new Path(PathType.CatmullRom, new[]
        {
            midPoint,
            targetPos
        }, 100);

        if (handCardData.CardTargetPilePos == PileType.Draw || handCardData.CardTargetPilePos == PileType.Discard)
        {
            handScale *= _cardDrawScaleRatio;
        }


        handCardData.Transform.DOPath(path, _cardsDrawAnimationTime, PathMode.Sidescroller2D).SetEase(Ease.OutExpo);
        handCardData.Transform.DORotateQuaternion(handRot, _cardsDrawAnimationTime).SetEase(Ease.OutExpo);
        // Completion is tied to the scale tween. Pile-bound cards are deactivated here, while hand
        // cards just lose their animated flag.
        handCardData.Transform.DOScale(handScale, _cardsDrawAnimationTime).SetEase(Ease.OutExpo).onComplete += () =>
        {
            handCardData.IsAnimated = false;
            if (handCardData.CardTargetPilePos == PileType.Draw || handCardData.CardTargetPilePos == PileType.Discard)
            {
                HandleDiscardedHandCardData(handCardData);
            }
        };

        // Sets the sibling index to the hand sorting order so the card overlaps its neighbours in
        // arc order.
        handCardData.Transform.SetSiblingIndex(handSortOrder);
    }

    /// <summary>
    /// setAnimationState lets the caller keep IsAnimated true until the return tween ends. The
    /// cancel handler passes true; reorder and unhighlight pass false.
    /// </summary>
    private void SendCardToItsPosition(HandCardData handCardData, bool setAnimationState)
    {
        handCardData.IsAnimated = setAnimationState;
        Vector3 targetPos = handCardData.HandPosition;
        Quaternion handRot = handCardData.HandRotation;
        int handSortOrder = handCardData.HandSortingOrder;
        Vector3 handScale = handCardData.HandScale;

        handCardData.Transform.DOMove(targetPos, _cardsReturnTime).SetEase(Ease.OutExpo);
        handCardData.Transform.DORotateQuaternion(handRot, _cardsReturnTime).SetEase(Ease.OutExpo);
        // IsAnimated is cleared when the scale tween ends, since all three tweens share
        // _cardsReturnTime.
        handCardData.Transform.DOScale(handScale, _cardsReturnTime).SetEase(Ease.OutExpo).onComplete += () =>
        {
            handCardData.IsAnimated = false;
        };

        handCardData.Transform.SetSiblingIndex(handSortOrder);

        // Restores the card item's default visuals after a highlight or selection.
        if (handCardData.CardListItem != null)
        {
            handCardData.CardListItem.ResetVisuals();
        }

    }

    /// <summary>
    /// The midpoint is raised above the higher endpoint by the vertical gap between them. For a
    /// card at y 0 and a pile at y -3, the gap is 3 and the midpoint y is 3, giving an upward arc.
    /// </summary>
    private void SendCardToDiscardPile(HandCardData handCardData)
    {
        handCardData.IsAnimated = true;
        Vector3 targetPos = _discardPileTransform.position;
        Vector3 handScale = handCardData.HandScale * _cardDrawScaleRatio;

        Vector3 midPoint = Vector3.Lerp(handCardData.Transform.position, targetPos, 0.5f);
        float verticalDifference = Mathf.Abs(handCardData.Transform.position.y - targetPos.y);
        midPoint.y = Mathf.Max(handCardData.Transform.position.y, targetPos.y) + verticalDifference;

        Path path = new Path(PathType.CatmullRom, new[]
        {
            midPoint,
            targetPos
        }, 100);

        handCardData.Transform.DOPath(path, _cardsDrawAnimationTime, PathMode.Sidescroller2D).SetEase(Ease.OutExpo);
        // A short flip to 180 degrees around y, separate from the longer path duration.
        handCardData.Transform.DORotate(new Vector3(0f, 180f, 0f), _cardsDiscardRotationAnimationTime, RotateMode.Fast).SetEase(Ease.OutExpo);
        handCardData.Transform.DOScale(handScale, _cardsDrawAnimationTime).SetEase(Ease.OutExpo).onComplete += () =>
        {
            HandleDiscardedHandCardData(handCardData);
        };

        // Drawn on top of the other hand cards while it flies away.
        handCardData.Transform.SetAsLastSibling();
    }

    /// <summary>
    /// Keeps the hand x and raises y from the card's current y, not its hand y. The tooltip appears
    /// only after the lift finishes.
    /// </summary>
    private void PresentHandCardForHighlight(HandCardData handCardData)
    {
        if (handCardData == null)
            return;
        Vector3 targetPos = handCardData.HandPosition;
        targetPos.y = handCardData.Transform.position.y + _cardHighlightElevation;

        handCardData.Transform.DOMove(targetPos, _cardsPresentationAnimationTime).SetEase(Ease.OutExpo).onComplete += () =>
        {
            ShowTooltipForHandCardData(handCardData);
        };
        handCardData.Transform.DORotate(Vector3.zero, _cardsPresentationAnimationTime, RotateMode.Fast).SetEase(Ease.OutExpo);
        // Uses only the x component of HandScale, so the highlighted card scales uniformly.
        handCardData.Transform.DOScale(handCardData.HandScale.x * _cardHighlightScaleRatio, _cardsPresentationAnimationTime).SetEase(Ease.OutExpo);

        handCardData.Transform.SetAsLastSibling();

        AudioManager.PlayOneShotSfxStatic(GameSettings.GeneralAudioSettings.CardHighlightedAudioEvent, 0.0f);
    }

    /// <summary>
    /// Moves the selected card to the presentation transform at its unscaled hand size and brings
    /// it to the front.
    /// </summary>
    private void PresentHandCardToBePlayed(HandCardData handCardData)
    {
        Vector3 targetPos = _presentationPositionTransform.position;
        targetPos.y += _cardHighlightElevation;

        handCardData.Transform.DOMove(targetPos, _cardsPresentationAnimationTime).SetEase(Ease.OutExpo);
        handCardData.Transform.DORotate(Vector3.zero, _cardsPresentationAnimationTime, RotateMode.Fast).SetEase(Ease.OutExpo);
        handCardData.Transform.DOScale(handCardData.HandScale.x, _cardsPresentationAnimationTime).SetEase(Ease.OutExpo);

        handCardData.Transform.SetAsLastSibling();
        AudioManager.PlayOneShotSfxStatic(
            GameSettings.GeneralAudioSettings.CardSelectedAudioEvent, 0.0f);
    }

    /// <summary>
    /// Expects the item to be in the hand list, because the lookup result is used directly.
    /// </summary>
    public void SendCardToPlayedCardPosition(CardLI cardListItem)
    {
        HandCardData handCardData =
            HandCardsDataList.FirstOrDefault(handCardData => handCardData.CardListItem == cardListItem);

        Vector3 targetPos = _playingCardPosition.transform.position;
        targetPos.y += _cardHighlightElevation;

        handCardData.Transform.DOScale(_playingCardScale, _playingCardAnimationDuration);
        handCardData.Transform.DORotate(Vector3.zero, _playingCardAnimationDuration);
        handCardData.Transform.DOMove(targetPos, _playingCardAnimationDuration);
    }

    /// <summary>
    /// Lays out every listed card but moves only the first Count minus queued cards. For example,
    /// with 5 listed and 2 queued, indices 0 to 2 move. The card stored as the battle's selected
    /// card is left where it is.
    /// </summary>
    public void ReorderCardsInHand()
    {
        SetHandCardsCoordinates();

        int count = HandCardsDataList.Count - _drawingCardsDataQueue.Count;
        for (int i = 0; i < count; i++)
        {
            if (HandCardsDataList[i].CardListItem != GameData.Current.BattleData.SelectedCard)
                SendCardToItsPosition(HandCardsDataList[i], false);
        }
    }

    /// <summary>
    /// Null cards produce no event; otherwise the card item's double card, owner and the item
    /// itself are published.
    /// </summary>
    private void RaiseAbilitySelectedEvent(HandCardData handCardData)
    {
        if (handCardData == null)
            return;

        EventCallbacks.EventSystem.RaiseEvent(
            new AbilityClickedEventInfo
            {
                ClickedCard = handCardData.CardListItem.DoubleCard,
                AbilityOwner = handCardData.CardListItem.AbilityOwner,
                CardListItem = handCardData.CardListItem
            });
    }

    #region Event Handling

    /// <summary>
    /// Highlights are ignored when cards are not interactable, during a soulshard turn, or for null
    /// data.
    /// </summary>
    private void HandCardsInteractionManagerOnCardHighlighted(HandCardData handCardData)
    {
        if (!_cardsInteractable || GameData.Current.BattleData.SoulshardTurnData.IsSoulshardTurn ||
            handCardData == null)
            return;

        PresentHandCardForHighlight(handCardData);
    }

    private void HandCardsInteractionManagerOnCardSelected(HandCardData handCardData)
    {
        if (!_cardsInteractable)
            return;

        if (GameData.Current.BattleData.SoulshardTurnData.IsSoulshardTurn)
            return;

        StopHandCardAnimations(handCardData);

        PresentHandCardToBePlayed(handCardData);

        _handCardsTooltipManager.HideTooltip();

        // In idle the ability event fires at once. In any other state the card is remembered and
        // the state-change handler fires the event on the next transition to idle.
        if (_battleStateMachine.CurrentGameState is PlayerStateIdle)
        {
            RaiseAbilitySelectedEvent(handCardData);
            return;
        }

        _selectedHandCardData = handCardData;
        _battleStateMachine.OnGameStateChanged += BattleStateMachineOnGameStateChanged;
    }

    public BattleStateMachine GetBattleStateMachine()
    {
        return _battleStateMachine;
    }

    /// <summary>
    /// The state-change subscription is removed before the soulshard check, so a pending selection
    /// is dropped even when the card is not sent back. Removing a handler that was never added does
    /// nothing.
    /// </summary>
    private void HandCardsInteractionManagerOnCardCanceled(HandCardData handCardData)
    {
        if (!_cardsInteractable)
            return;

        _battleStateMachine.OnGameStateChanged -= BattleStateMachineOnGameStateChanged;

        if (GameData.Current.BattleData.SoulshardTurnData.IsSoulshardTurn)
            return;

        handCardData.Transform.DOKill();
        SendCardToItsPosition(handCardData, true);

        SacrumProfanumActionPanel.Instance.HideSlabsOutline();
    }

    /// <summary>
    /// Simulates a left click on the first possible target of one of the card's two abilities,
    /// chosen by the selected slab's ability colour.
    /// </summary>
    private void HandCardsInteractionManagerOnCardPlayed(HandCardData handCardData)
    {
        if (!_cardsInteractable)
            return;

        PointerEventData pointerEventData = new PointerEventData(UnityEngine.EventSystems.EventSystem.current)
        {
            button = PointerEventData.InputButton.Left
        };
        string abilityId = null;
        Slab selectedSlab = GameData.Current.BattleData.SelectedSlab;
        if (selectedSlab != null)
        {
            Ability abilityData = CoreGame.Data.Ability.AbilityDatabase.GetAbilityById(selectedSlab.SelectedAbility);

            // A red slab ability picks the card's red ability id; any other mana type picks the
            // blue one.
            if (abilityData.AbilityManaType == AbilityManaType.Red)
            {
                abilityId = handCardData.DoubleCard.RedAbilityId;
            } else
            {
                abilityId = handCardData.DoubleCard.BlueAbilityId;
            }
        }
        else
        {
            CancleCardInteraction?.Invoke();
            return;
        }

        // If no target exists, no click is sent, but the achievement check still runs.
        IAbilityTarget targetInstance =
            AbilityHelper.GetPossibleTargets(abilityId).FirstOrDefault();
        targetInstance?.Character.View.OnPointerClick(pointerEventData);

        HandleCardPlayedAchievements(handCardData);
    }

    /// <summary>
    /// Forwards to the interaction manager, which may in turn raise the body-part play event
    /// handled below.
    /// </summary>
    public void TriggerBodyPartClick(BodyPartView bodyPart)
    {
        _handCardsInteractionManager.TryToPlayCardOnBodyPart(bodyPart);
    }

    /// <summary>
    /// The clicked body part carries the play forward. The slab outlines are hidden and the
    /// achievement is checked.
    /// </summary>
    private void HandCardsInteractionManagerOnCardPlayerBodyPart(HandCardData handCardData,
        BodyPartView potentialTarget)
    {
        if (!_cardsInteractable)
            return;

        potentialTarget.RaiseBodyPartClicked();
        SacrumProfanumActionPanel.Instance.HideSlabsOutline();

        HandleCardPlayedAchievements(handCardData);
    }

    /// <summary>
    /// Returns the card to its slot without marking it animated and hides its tooltip.
    /// </summary>
    private void HandCardsInteractionManagerOnCardUnhighlighted(HandCardData handCardData)
    {
        if (!_cardsInteractable)
            return;

        if (GameData.Current.BattleData.SoulshardTurnData.IsSoulshardTurn)
            return;

        StopHandCardAnimations(handCardData);

        SendCardToItsPosition(handCardData, false);

        AudioManager.PlayOneShotSfxStatic(
            GameSettings.GeneralAudioSettings.CardUnhighlightedAudioEvent, 0.0f);
        _handCardsTooltipManager.HideTooltip();

        SacrumProfanumActionPanel.Instance.HideSlabsOutline();
    }

    /// <summary>
    /// CalculateCardPosition reads the container's position, so any layout computed while this
    /// tween runs uses the intermediate height.
    /// </summary>
    public void SendHandToNormalPos()
    {
        _cardsContainer.transform
            .DOMoveY(_normalHandPos.position.y, _lockHandAnimationDuration);
    }

    public void SendHandToLockPos()
    {
        _cardsContainer.transform
            .DOMoveY(_lockHandPos.position.y, _lockHandAnimationDuration);
    }

    /// <summary>
    /// Reacts only to a transition into PlayerStateIdle and then unsubscribes, so each deferred
    /// selection raises at most one event.
    /// </summary>
    private void BattleStateMachineOnGameStateChanged(GameState previousGameState, GameState currentGameState)
    {
        if (!(currentGameState is PlayerStateIdle))
            return;

        _battleStateMachine.OnGameStateChanged -= BattleStateMachineOnGameStateChanged;
        RaiseAbilitySelectedEvent(SelectedHandCardData);
    }

    /// <summary>
    /// Shared end step for discarded cards and drawn cards sent to a pile: the item is deactivated.
    /// </summary>
    private void HandleDiscardedHandCardData(HandCardData handCardData)
    {
        handCardData.IsAnimated = false;
        handCardData.CardListItem.gameObject.SetActive(false);
    }

    /// <summary>
    /// Appends the card and registers it with both managers, keeping all three lists in step.
    /// </summary>
    public void RegisterHandCardData(HandCardData handCardData)
    {
        HandCardsDataList.Add(handCardData);

        _handCardsInteractionManager.RegisterHandCardData(handCardData);
        _handCardsTooltipManager.RegisterHandCardData(handCardData);
    }

    /// <summary>
    /// Mirrors registration; removal from the local list shifts later cards one slot left at the
    /// next layout.
    /// </summary>
    private void UnregisterHandCardData(HandCardData handCardData)
    {
        HandCardsDataList.Remove(handCardData);

        _handCardsInteractionManager.UnregisterHandCardData(handCardData);
        _handCardsTooltipManager.UnregisterHandCardData(handCardData);
    }

    #endregion

    /// <summary>
    /// Returns null for null data, which DrawCards skips. Otherwise the pooled item is parented
    /// under the container at 0.3 scale and set up. The owner is cast with as, so an owner that is
    /// not a Hero arrives as null.
    /// </summary>
    public HandCardData GetNewCardListItemForAbility(AbilityData cardData)
    {
        if (cardData == null)
            return null;

        CardLI cardNewListItem = _objectPool.GetPooledObject();
        DoubleCard doubleCardData = DoubleCardDatabase.GetDoubleCard(cardData.Id);
        cardNewListItem.transform.SetParent(_cardsContainer.transform);
        cardNewListItem.transform.localScale = new Vector3(0.3f, 0.3f, 1f);
        cardNewListItem.Setup(doubleCardData, cardData.Owner as Hero);
        cardNewListItem.gameObject.SetActive(true);

        // HandScale and OriginalSize come from the prefab, so every card shares the same target
        // size.
        return new HandCardData
        {
            CardListItem = cardNewListItem,
            HandScale = _cardListItemPrefab.transform.localScale,
            OriginalSize = (_cardListItemPrefab.transform as RectTransform).GetSize(),
            CardOrigin = cardData.CardOrigin,
            CardTargetPilePos = cardData.CardEndPosition
        };
    }

    #region Hand cards manaegment

    /// <summary>
    /// Spreads the angles symmetrically around zero. For 3 cards and 8 degrees the angles are 8, 0
    /// and -8. Each later card gets a z 0.1 lower and a sorting order one higher.
    /// </summary>
    private void SetHandCardsCoordinates()
    {
        int count = HandCardsDataList.Count;
        float cardAngle = _angleBetweenCards * (count - 1) / 2f;
        float zOffset = -0.1f;

        for (int i = 0; i < count; i++)
        {
            float cardAngleOverride = (cardAngle - i * _angleBetweenCards);
            Vector3 cardPosition = CalculateCardPosition(cardAngleOverride);
            cardPosition.z = zOffset * i;
            HandCardsDataList[i].HandPosition = cardPosition;

            Quaternion cardRotation = Quaternion.Euler(0f, 0f, cardAngleOverride);
            HandCardsDataList[i].HandRotation = cardRotation;

            HandCardsDataList[i].HandSortingOrder = i + 1;
        }
    }

    private void ShowTooltipForHandCardData(HandCardData handCardData)
    {
        _handCardsTooltipManager.ShowTooltipForHandCardData(handCardData);
    }

    /// <summary>
    /// Places the card on a circle whose top touches the container. For a radius of 80 and an angle
    /// of 8 degrees, x is offset by about -11.13 and y by about -0.78, so a positive angle goes
    /// left and slightly down.
    /// </summary>
    private Vector3 CalculateCardPosition(float cardAngle)
    {
        var cardsContainerPos = _cardsContainer.transform.position;

        return new Vector3(
            cardsContainerPos.x - _handCardsCenterRadius * Mathf.Sin(Mathf.Deg2Rad * cardAngle),
            cardsContainerPos.y + _handCardsCenterRadius * Mathf.Cos(Mathf.Deg2Rad * cardAngle) -
            _handCardsCenterRadius,
            cardsContainerPos.z
        );
    }

    #endregion

    /// <summary>
    /// Does nothing when there is no current game data or battle data; otherwise both labels show
    /// their pile counts.
    /// </summary>
    public void UpdateDrawAndDiscardPilesCounts()
    {
        if (GameData.Current?.BattleData == null)
            return;

        _drawPileCountText.text = GameData.Current.BattleData.HeroesDrawPile.Count().ToString();
        _discardPileCountText.text = GameData.Current.BattleData.HeroesDiscardPile.Count().ToString();
    }

    /// <summary>
    /// The achievement is granted if either face of the double card matches the configured card id.
    /// </summary>
    private void HandleCardPlayedAchievements(HandCardData handCardData)
    {
        if (handCardData.DoubleCard.BlueAbilityId.Equals(GameSettings.AchievementsParameters.MasochistCardId) ||
            handCardData.DoubleCard.RedAbilityId.Equals(GameSettings.AchievementsParameters.MasochistCardId))
        {
            AchievementsHelper.GiveAchievement(AchievementType.ACH_CARD_PLAY_MASOCHIST);
        }
    }

    /// <summary>
    /// DrawPile and any unlisted origin both start at the draw pile.
    /// </summary>
    private Vector3 GetCardOrigin(HandCardData handCardData)
    {
        switch (handCardData.CardOrigin)
        {
            case CardOrigin.Slab:
                return _slabCardOrigin.position;
            case CardOrigin.Hero:
                return _heroCardOrigin.position;
            case CardOrigin.Enemy:
                return _enemyCardOrigin.position;
            case CardOrigin.Redraw:
                return _redrawCardOrigin.position;
            case CardOrigin.DrawPile:
                return _drawPileTransform.position;
            default:
                return _drawPileTransform.position;
        }
    }

    /// <summary>
    /// Hand and unlisted targets use HandPosition, which is valid only after
    /// SetHandCardsCoordinates has run for that card.
    /// </summary>
    private Vector3 GetTargetPilePosition(HandCardData handCardData)
    {
        switch (handCardData.CardTargetPilePos)
        {
            case PileType.Draw:
                return _drawPileTransform.position;
            case PileType.Discard:
                return _discardPileTransform.position;
            case PileType.Hand:
                return handCardData.HandPosition;
            default:
                return handCardData.HandPosition;
        }
    }

    /// <summary>
    /// Stops any running draw or discard coroutine along with the singleton teardown.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (_drawingCardsCoroutine != null)
        {
            StopCoroutine(_drawingCardsCoroutine);
        }

        if (_discardingCardsCoroutine != null)
        {
            StopCoroutine(_discardingCardsCoroutine);
        }
    }
}
