/*
 * Maps player input onto a victory reward popup. While the holder is shown and no console or other
 * popup is open, the back button presses skip, and accept passes the selected card to the
 * game-over popup before pressing confirm. Horizontal input steps along the cards by their world x
 * position. The card list is gathered from the holder's children on first navigation, and it is
 * released and cleared when the popup closes so the next showing rescans.
 */
using CoreGame.Data.Ability;
using CoreGame.Data.Characters;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class VictoryPopupInputController : InputController
{
    [SerializeField] private GameObject _holder;

    [SerializeField] private Button _confirmButton;
    [SerializeField] private Button _skipButton;

    [SerializeField] private GameOverPopup _gameOverPopup;

    [SerializeField] private GameObject _cardsHolder;

    /// <summary>
    /// An empty list means the cards are not gathered yet; TrySetCards fills it and OnClosedView
    /// empties it.
    /// </summary>
    private List<CardLI> _cards = new List<CardLI>();

    private HalfCardLi _selectedCard;

    private void OnEnable()
    {
        _gameOverPopup.OnClosed += OnClosedView;
    }

    private void OnDisable()
    {
        // Unity's overloaded null check also catches a popup already destroyed during teardown.
        if (_gameOverPopup != null)
        {
            _gameOverPopup.OnClosed -= OnClosedView; 
        }
    }

    private void Update()
    {
        if (_player == null)
        {
            return;
        }

        if (_holder.activeInHierarchy && !MapInputManager.IsConsoleRunning && !PopupManager.HasOpenWindow)
        {
            if (_player.GetButtonDown("PadB"))
            {
                // Submitting through the EventSystem runs the button's own handlers as if it were
                // clicked.
                ExecuteEvents.Execute(_skipButton.gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
            }
            else if (_player.GetButtonDown("Accept"))
            {
                if (_selectedCard != null) 
                {
                    // The reward is set before confirm is submitted, so confirm's handlers can see
                    // it.
                    _gameOverPopup.SetReward(_selectedCard);
                }

                ExecuteEvents.Execute(_confirmButton.gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
            }  
            // This is a separate if, not part of the accept chain, so navigation is read in the
            // same frame as skip or accept.
            if (_player.GetButtonDown("DPadLeft") || _player.GetNegativeButtonDown("Move Horizontal"))
            {
                SetLeftCard();
            }
            else if (_player.GetButtonDown("DPadRight") || _player.GetButtonDown("Move Horizontal"))
            {
                SetRightCard();
            }
        }
    }

    private void TrySetCards()
    {
        // The scan runs once per showing, and the same subscriptions are never added twice.
        if (_cards.Count == 0)
        {
            _cards = _cardsHolder.GetComponentsInChildren<CardLI>().ToList();

            for (int i = 0; i < _cards.Count; i++)
            {
                _cards[i].OnPointerEnter += OnPointerEnter;
                _cards[i].OnPointerExit += OnPointerExit;
            }
        }   
    }

    private void OnPointerEnter(CardLI card, Ability arg2, Character arg3)
    {
    }

    private void OnClosedView()
    {
        for (int i = 0; i < _cards.Count; i++)
        {
            _cards[i].OnPointerEnter -= OnPointerEnter;
            _cards[i].OnPointerExit -= OnPointerExit;
        }

        _cards.Clear();
    }

    private void OnPointerExit(CardLI card)
    {
        // Pointer exit does nothing unless a card is selected; otherwise it drops the selection
        // and forwards the exit to the card.
        if (_selectedCard != null)
        {
            CardLI cardLI = card;
            _selectedCard = null;
            cardLI.TriggerOnPointerExit();
        }
    }

    private void SetRightCard() 
    {
        TrySetCards();

        if (_selectedCard == null)
        {
            // With no selection, either direction starts at the first active card.
            SetFirstCard();
            return;
        }

        var posX = _selectedCard.transform.position.x;

        // This takes the first card in child order lying to the right of the selection, so with
        // children at x 0, 1, 2 and the selection at 0 it picks 1.
        CardLI card = _cards.Find(x => x.transform.position.x > posX && x.gameObject.activeInHierarchy);
         
        if (card != null)
        {
            OnCardSet(card);
        }
    }

    private void SetLeftCard()
    {
        TrySetCards();

        if (_selectedCard == null)
        {
            SetFirstCard();
            return;
        }

        float posX = _selectedCard.transform.position.x;
        // Searching a reversed copy returns the last card in child order lying to the left, so
        // with the selection at 2 it picks 1, and _cards stays untouched.
        List<CardLI> cards = new List<CardLI>(_cards);

        cards.Reverse();
        CardLI card = cards.Find(x => x.transform.position.x < posX && x.gameObject.activeInHierarchy);
   
        if (card != null)
        {
            OnCardSet(card);
        }
    }

    private void SetFirstCard()
    {
        CardLI card = _cards.Find(x => x.gameObject.activeInHierarchy);

        if (card != null)
        {
            OnCardSet(card);
        }
    }

    private void OnCardSet(CardLI card) 
    {
    }
}
