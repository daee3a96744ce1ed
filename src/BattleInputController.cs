/*
 * Drives card play in battle from a gamepad. It moves a highlight across the cards in the hand
 * pool, presses the highlighted card, then cycles through the steles that card may target and
 * plays it there. Highlight changes reach the cards as synthetic pointer enter, exit and down
 * events, so cards react as they would to a mouse. _selectedCard and _selectedTarget are the
 * shared state: card navigation clears the target when it selects nothing, and target navigation
 * filters steles against the selected card, so a card must be selected before any target method
 * runs. Start must run first, because it fetches the card pool and the state machine.
 */
using System.Collections.Generic;
using System.Linq;
using Rewired.Integration.UnityUI;
using Tools.Pooling;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BattleInputController : InputController
{
    #region fields

    [SerializeField]
    HandCardsInteractionManager _handCardsInteractionManager;
    [SerializeField]
    Button _endTurnButton;
    [SerializeField]
    UiButtonPrompt _uiEndTurnButtonPrompt;
    [SerializeField]
    GameOverPopup _gameOverPopup;
    [SerializeField]
    PauseMenuManager _pauseMenuManager;
    [SerializeField]
    MulliganPanel _mulliganPanel;
    [SerializeField]
    RewardsInputController _rewardsInputController;
    [SerializeField]
    Button _optionsButton;
    [SerializeField]
    Button _combatLogButtonOn;
    [SerializeField]
    Button _combatLogButtonOff;
    [SerializeField]
    PlayerStateIdle _playerStateIdle;
    [SerializeField]
    DrawPile _drawPile;
    [SerializeField]
    DiscardPile _discardPile;
    [SerializeField]
    DeckPreviewManager _deckPreviewManager;
    [SerializeField]
    DeckInputController _deckInputController;

    /// <summary>
    /// Filled in Start from HandCardsManager; its ActiveObjects are the cards this controller
    /// navigates.
    /// </summary>
    ObjectPool<CardLI> _cardsPool;
    CardLI _selectedCard;
    BattleStateMachine _battleStateMachine;
    bool _isAbilitySelected;
    float _endTurnPressTime;
    IStelaSelectable _selectedTarget;

    #endregion fields

    /// <summary>
    /// Set when UseSelectedCard presses a card. Cleared by CancelCardSelecting, by an empty
    /// selection in OnCardSet, and by any game state other than PlayerStateAbilitySelected.
    /// </summary>
    public bool IsCardSelectedByInputOtherThanMouse { get; private set; }

    HandCardsManager _handCardsManager => SingletonMonoBehaviour<HandCardsManager>.Instance;

    #region methods

    protected override void Start()
    {
        base.Start();
        _cardsPool = _handCardsManager.GetCards();
        _battleStateMachine = _handCardsManager.GetBattleStateMachine();
        // Unsubscribed in OnDestroy; the handler keeps _isAbilitySelected in step with the state
        // machine.
        _battleStateMachine.OnGameStateChanged += OnGameStateChanged;
    }

    private void OnGameStateChanged(GameState previous, GameState current)
    {
        // Any state other than PlayerStateAbilitySelected ends a gamepad card press, so the flag
        // is cleared.
        _isAbilitySelected = current is PlayerStateAbilitySelected;
        if (!_isAbilitySelected)
        {
            IsCardSelectedByInputOtherThanMouse = false;
        }
    }

    void OnDestroy()
    {
        _battleStateMachine.OnGameStateChanged -= OnGameStateChanged;
    }

    public bool IsCancelingCardSelecting(out bool canceledByInputOtherThanMouse)
    {
        // The out flag is true only for a PadB press; a right mouse click still cancels but
        // reports false. Both checks fire only on the frame the button goes down.
        canceledByInputOtherThanMouse = _player != null && _player.GetButtonDown("PadB");
        return canceledByInputOtherThanMouse || Input.GetMouseButtonDown(1);
    }

    public void ReselectCard()
    {
        // Sends pointer exit and then enter to the same card, which raises the highlight event
        // again without moving the selection.
        OnCardSet(_selectedCard);
    }

    public void CancelCardSelecting()
    {
        IsCardSelectedByInputOtherThanMouse = false;
        // The selected card itself stays selected; only the drag, the target and the stele
        // highlights are cleared.
        _handCardsInteractionManager.CancelCurrentDraggedCard();
        _selectedTarget = null;
        UnselectAllSteles();
    }

    public Vector3 GetSelectedTargetPostion()
    {
        // With no target this falls back to the card position, so a selected card is required
        // whenever _selectedTarget is null.
        return _selectedTarget != null
            ? _selectedTarget.GamepadTarget.position
            : _selectedCard.transform.position;
    }

    void SelectRightCard()
    {
        if (_selectedCard == null)
        {
            SelectFirstCard();
            return;
        }

        var cards = _cardsPool.ActiveObjects.ToList();
        // Cards are ordered by x truncated to int. Two cards whose x values truncate to the same
        // whole number compare equal, and List.Sort does not keep their order.
        cards.Sort((x, y) => (int)x.transform.position.x - (int)y.transform.position.x);
        // Example: with five sorted cards and the selection at index 4, no later index exists, so
        // GetNextCard wraps to index 0.
        CardLI card = GetNextCard(cards);
        OnCardSet(card);
    }

    void SelectLeftCard()
    {
        if (_selectedCard == null)
        {
            SelectLastCard();
            return;
        }

        var cards = _cardsPool.ActiveObjects.ToList();
        cards.Sort((x, y) => (int)x.transform.position.x - (int)y.transform.position.x);
        // Reversing the ascending list lets the same forward lookup move leftward and wrap from
        // the leftmost card to the rightmost.
        cards.Reverse();
        CardLI card = GetNextCard(cards);
        OnCardSet(card);
    }

    CardLI GetNextCard(List<CardLI> cards)
    {
        // If _selectedCard is not in the list, IndexOf gives -1 and the first card is returned. An
        // empty list returns null, which OnCardSet treats as clearing the selection.
        int selectedIndex = cards.IndexOf(_selectedCard);
        CardLI nextCard = null;
        for (var i = 0; i < cards.Count; i++)
        {
            CardLI item = cards[i];
            if (cards.IndexOf(item) > selectedIndex)
            {
                nextCard = item;
                break;
            }
        }

        if (nextCard == null && cards.Count > 0)
        {
            nextCard = cards[0];
        }

        return nextCard;
    }

    void UseSelectedCard()
    {
        if (_selectedCard != null)
        {
            // Simulates a pointer press on the card, then picks a targetable stele at once.
            ExecuteEvents.Execute(_selectedCard.gameObject, new PointerEventData(EventSystem.current),
                ExecuteEvents.pointerDownHandler);
            IsCardSelectedByInputOtherThanMouse = true;

            // With no previous target this calls First, which needs at least one stele left after
            // GetStelasToSelect filtering.
            SelectRightTarget();
        }
    }

    void SelectFirstCard()
    {
        // The order follows the pool's ActiveObjects, not screen position.
        List<CardLI> cards = _cardsPool.ActiveObjects.ToList();
        if (cards.Count > 0)
        {
            OnCardSet(cards[0]);
        }
    }

    void SelectLastCard()
    {
        List<CardLI> cards = _cardsPool.ActiveObjects.ToList();
        if (cards.Count > 0)
        {
            OnCardSet(cards[cards.Count - 1]);
        }
    }

    void OnCardSet(CardLI card)
    {
        if (_selectedCard != null)
        {
            // Exit on the old card and enter on the new one keep a single card in the hovered
            // state.
            ExecuteEvents.Execute(_selectedCard.gameObject, new PointerEventData(EventSystem.current),
                ExecuteEvents.pointerExitHandler);
        }

        _selectedCard = card;

        if (_selectedCard != null)
        {
            ExecuteEvents.Execute(_selectedCard.gameObject, new PointerEventData(EventSystem.current),
                ExecuteEvents.pointerEnterHandler);
            HandCardData data = _handCardsInteractionManager.GetHandCardDataFromGameObject(_selectedCard.gameObject);
            _handCardsInteractionManager.RaiseOnCardHighlightedEvent(data);
        }
        else
        {
            // A null card ends gamepad play and clears the target and all stele highlights through
            // OnTargetSelected.
            IsCardSelectedByInputOtherThanMouse = false;
            OnTargetSelected(null);
        }
    }

    void SelectLeftTarget()
    {
        List<IStelaSelectable> stelasToSelect = GetStelasToSelect();
        if (_selectedTarget == null)
        {
            OnTargetSelected(stelasToSelect.Last());
            return;
        }

        // A target missing from the filtered list gives -1, which becomes -2 below and wraps to
        // the last stele.
        int index = stelasToSelect.IndexOf(_selectedTarget);
        if (index == 0)
        {
            OnTargetSelected(stelasToSelect.Last());
            return;
        }

        index--;
        if (index < 0)
        {
            index = stelasToSelect.Count - 1;
        }

        OnTargetSelected(stelasToSelect[index]);
    }

    void SelectRightTarget()
    {
        List<IStelaSelectable> stelasToSelect = GetStelasToSelect();
        if (_selectedTarget == null)
        {
            OnTargetSelected(stelasToSelect.First());
            return;
        }

        int index = stelasToSelect.IndexOf(_selectedTarget);
        // Example: with three steles and index 2, the selection wraps to index 0. A target missing
        // from the list (-1) steps to index 0.
        if (index == stelasToSelect.Count - 1)
        {
            OnTargetSelected(stelasToSelect.First());
            return;
        }

        index++;
        if (index > stelasToSelect.Count - 1)
        {
            index = 0;
        }

        OnTargetSelected(stelasToSelect[index]);
    }

    List<IStelaSelectable> GetStelasToSelect()
    {
        // Copies the panel's items so the RemoveAll calls below leave the panel's own list
        // unchanged.
        var stelasToSelect = new List<IStelaSelectable>(SingletonMonoBehaviour<SacrumProfanumActionPanel>.Instance.ListItems);
        stelasToSelect.RemoveAll(x => !CanTargetStela(x));
        // During an unfinished tutorial fight, soulshard steles are dropped from gamepad
        // targeting.
        if (GameData.Current.CampaignData.MapProgressData.CurrentNodeType == CampaignMapNodeType.TutorialFight && !GameData.Current.BattleData.TutorialData.IsTutorialFinished)
        {
            stelasToSelect.RemoveAll(x => x is SoulshardStele);
        }

        return stelasToSelect;
    }

    bool CanTargetStela(IStelaSelectable stela)
    {
        if (stela is SacrumProfanumLI slab)
        {
            // Reads _selectedCard without a null check, so filtering needs a selected card.
            // Entries that are not SacrumProfanumLI always pass.
            HandCardData cardData = _handCardsInteractionManager
                .GetHandCardDataFromGameObject(_selectedCard.gameObject);
            return BattlePointerTargetingHelper.CanTargetStela(slab, cardData);
        }

        return true;
    }

    void OnTargetSelected(IStelaSelectable abilityTarget)
    {
        // Every stele is unhighlighted first, so passing null just clears targeting. Only
        // SacrumProfanumLI targets are forwarded to the interaction manager.
        UnselectAllSteles();
        _selectedTarget = abilityTarget;

        if (_selectedTarget is SacrumProfanumLI target)
        {
            _handCardsInteractionManager.SetTargetStele(target);
        }
    }

    void UnselectAllSteles()
    {
        List<SacrumProfanumLI> steles = SingletonMonoBehaviour<SacrumProfanumActionPanel>.Instance.ListItems;
        for (var i = 0; i < steles.Count; i++)
        {
            steles[i].UnhighlightStele();
        }
    }

    void UseCardOnTarget()
    {
        if (_selectedTarget is SacrumProfanumLI sacrumProfanumLI)
        {
            // _selectedTarget stays set after the card is played; only the stele highlights are
            // cleared.
            _handCardsInteractionManager.PlayCardOnSlabUsingGamepad(sacrumProfanumLI, _selectedCard);
            UnselectAllSteles();
        }
    }
    #endregion methods
}
