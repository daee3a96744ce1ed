/*
 * Lets the pad move through and buy shop cards while pointer hover keeps working. When the view is
 * shown, the active cards under the grid are collected and their pointer events hooked, so hover
 * and pad moves share one _selectedCard; closing the view unhooks them. Update runs while the shop
 * is open and no deck preview, pause menu or console is up. It moves the selection by comparing
 * card world positions, fills the back prompt while PadB is held and presses back at 0.7 s, and
 * buys the selected card on Accept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Rewired;
using CoreGame.Data.Ability;
using CoreGame.Data.Characters;

public class ShopInputController : InputController
{
    [SerializeField] private ShopView _shopView;
    [SerializeField] private GridLayoutGroup _grid = default;
    [SerializeField] private Button _backButton = default;
    [SerializeField] UiButtonPrompt _uiBackPrompt = default;
    [SerializeField] PauseMenuManager _pauseManager;
    [SerializeField] DeckPreviewManager _deckView;
    /// <summary>
    /// Seconds PadB has been held without release; it resets to zero in the first frame after
    /// release.
    /// </summary>
    private float _backButtonPressTime = 0;

    private RectTransform _container => (RectTransform)_grid.transform;
    private List<ShopListItem> _cards = new List<ShopListItem>();
    private ShopListItem _selectedCard;

    private void OnEnable()
    {
        _shopView.ShownView += OnShownView;
        _shopView.ClosedView += OnClosedView;
    }

    private void OnDisable()
    {
        if (_shopView != null)
        {
            _shopView.ShownView -= OnShownView;
            _shopView.ClosedView -= OnClosedView;
        }
    }

    private void OnShownView()
    {
        // GetComponentsInChildren without includeInactive skips cards that are inactive at show
        // time. Cards disabled later stay in the list, so each search also checks
        // activeInHierarchy.
        _cards = _container.GetComponentsInChildren<ShopListItem>().ToList();
        for (int i = 0; i < _cards.Count; i++)
        {
            _cards[i].OnPointerEnter += OnPointerEnter;
            _cards[i].OnPointerExit += OnPointerExit;
        }
    }

    private void OnClosedView()
    {
        for (int i = 0; i < _cards.Count; i++)
        {
            _cards[i].OnPointerEnter -= OnPointerEnter;
            _cards[i].OnPointerExit -= OnPointerExit;
        }
    }

    private void Update()
    {
        if (_shopView.IsActive() && !_deckView.IsActive && !_pauseManager.IsActive && !MapInputManager.IsConsoleRunning && _player != null)
        {
            // Because this is an else-if chain, at most one direction moves per frame, tried as
            // down, up, left, right.
            if (_player.GetButtonDown("DPadDown") || _player.GetNegativeButtonDown("Move Vertical"))
            {
                SetDownCard();
            }
            else if (_player.GetButtonDown("DPadUp") || _player.GetButtonDown("Move Vertical"))
            {
                SetUpCard();
            }
            else if (_player.GetButtonDown("DPadLeft") || _player.GetNegativeButtonDown("Move Horizontal"))
            {
                SetLeftCard();
            }
            else if (_player.GetButtonDown("DPadRight") || _player.GetButtonDown("Move Horizontal"))
            {
                SetRightCard();
            }

            if(_player.GetButton("PadB")) {
                _backButtonPressTime += Time.deltaTime;
            } else {
                _backButtonPressTime = 0;
            }
            // The fill is hold time over the 0.7 s threshold; for example, 0.35 s held gives 0.5.
            _uiBackPrompt.SetImageFill(_backButtonPressTime / 0.7f);

            // Fires once when the hold reaches 0.7 s, the same time the fill counts toward.
            if (_player.GetButtonTimedPressDown("PadB", 0.7f))
            {
                ExecuteEvents.Execute<ISubmitHandler>(_backButton.gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
            }

            if (_player.GetButtonDown("Accept"))
            {
                TryBuyCard();
            }
        }
    }

    //PointerHandlers
    private void OnPointerEnter(ShopListItem card, Ability ability, Hero hero)
    {
        // Hovering a card makes it the selection, so later pad moves continue from it.
        _selectedCard = card;
    }

    private void OnPointerExit(ShopListItem card)
    {
        if (_selectedCard != null)
        {
            // The field is cleared before the exit is replayed, so a nested OnPointerExit raised
            // by it finds no selection and returns.
            ShopListItem cardForDeselect = _selectedCard;
            _selectedCard = null;
            cardForDeselect.TriggerOnPointerExit();
        }
    }

    private void TryBuyCard()
    {
        // The replacement is chosen from the active cards as they are before the click: the
        // previous card, or the next when the bought card was first. With A, B, C and B selected,
        // A is chosen; with A selected, B is chosen; with a single card, nothing is.
        if (_selectedCard != null && _selectedCard.CardListItem.gameObject.activeInHierarchy)
        {
            List<ShopListItem> cards = new List<ShopListItem>(_cards);
            cards.RemoveAll(x => !x.gameObject.activeInHierarchy);
            int numOfcard = cards.IndexOf(_selectedCard);
            int numOfNewCard = (numOfcard == 0) ? 0 : numOfcard - 1;
            cards.Remove(_selectedCard);
            ShopListItem cardToSet = (cards.Count > 0) ? cards[numOfNewCard] : null;


            // The purchase goes through the card's own click handler, the same path a mouse click
            // takes.
            _selectedCard.CardListItem.UiEventsPropagator.OnPointerClick(new PointerEventData(EventSystem.current));
            OnCardSet(cardToSet);
        }
    }

    private void SetDownCard()
    {
        if (_selectedCard == null)
        {
            SetFirstCard();
            return;
        }
        ShopListItem card = null;
        float posY = _selectedCard.transform.position.y;
        float posX = _selectedCard.transform.position.x;
        // Takes the first card in list order that is lower and not to the left. Child order
        // decides which card is found, not distance.
        card = _cards.Find(x => x.transform.position.x >= posX && x.transform.position.y < posY && x.gameObject.activeInHierarchy);
        if (card != null)
        {
            OnCardSet(card);
        }
    }

    private void SetUpCard()
    {
        if (_selectedCard == null)
        {
            SetFirstCard();
            return;
        }
        ShopListItem card = null;
        float posY = _selectedCard.transform.position.y;
        float posX = _selectedCard.transform.position.x;
        card = _cards.Find(x => x.transform.position.x >= posX && x.transform.position.y > posY && x.gameObject.activeInHierarchy);
        if (card != null)
        {
            OnCardSet(card);
        }
    }

    private void SetLeftCard()
    {
        if (_selectedCard == null)
        {
            SetFirstCard();
            return;
        }
        ShopListItem card = null;
        float posY = _selectedCard.transform.position.y;
        float posX = _selectedCard.transform.position.x;
        List<ShopListItem> newCards = new List<ShopListItem>(_cards);
        newCards.Reverse();
        // Left and right require an exact y match, so only the same row counts. The reversed list
        // returns the last qualifying card in list order.
        card = newCards.Find(x => x.transform.position.x < posX && x.transform.position.y == posY && x.gameObject.activeInHierarchy);
        if (card != null)
        {
            OnCardSet(card);
        }
    }

    private void SetRightCard()
    {
        if (_selectedCard == null)
        {
            SetFirstCard();
            return;
        }
        ShopListItem card = null;
        float posY = _selectedCard.transform.position.y;
        float posX = _selectedCard.transform.position.x;
        card = _cards.Find(x => x.transform.position.x > posX && x.transform.position.y == posY && x.gameObject.activeInHierarchy);
        if (card != null)
        {
            OnCardSet(card);
        }
    }

    private void SetFirstCard()
    {
        ShopListItem card = _cards.Find(x => x.gameObject.activeInHierarchy);
        if (card != null)
        {
            OnCardSet(card);
        }
    }

    /// <summary>
    /// Replays pointer exit on the old card and pointer enter on the new one so the visuals follow
    /// pad moves; null only clears the selection.
    /// </summary>
    private void OnCardSet(ShopListItem card)
    {
        if (_selectedCard != null)
        {
            _selectedCard.TriggerOnPointerExit();
        }

        _selectedCard = card;

        if (_selectedCard != null)
        {
            _selectedCard.TriggerOnPointerEnter();
        }
    }
}
