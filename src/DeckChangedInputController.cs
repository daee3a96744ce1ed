/*
 * Gives a gamepad grid navigation over two card lists in the deck change view: the equipped deck
 * and the cards marked for removal, each with its own scrollbar. Movement goes by world position.
 * Up and down look for cards above or below, left and right look along the same row, and moving
 * off the inner edge of one list switches to the other. Accept moves the selected card to the
 * other list, and holding PadY submits the apply button. OnUpdate does the polling, and
 * OnWindowOpened must run first to set the lists.
 */
using System.Collections.Generic;
using System.Linq;
using Rewired.Integration.UnityUI;
using Tools.uGUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DeckChangedInputController : InputController
{
    [SerializeField] DeckChangView _deckChangView;
    [SerializeField] Button _backButton;
    [SerializeField] Button _aplyButton;
    [SerializeField] Scrollbar _scrollBarDeck;
    [SerializeField] Scrollbar _scrollBarCardToRemove;
    Scrollbar _activeScrollBar;

    bool _isCardSelected;
    CardLI _selectedCard;
    List<CardLI> _currentCardListItems;

    bool _isCardToRemovePanelActive;
    /// <summary>
    /// Fraction of the scrollbar's range moved per vertical step.
    /// </summary>
    float _scrollInsensitivity = 0.2f;
    List<CardLI> _equippedCards;
    List<CardLI> _toRemoveCards;

    /// <summary>
    /// The lists are stored by reference, so later changes made to them are seen by navigation.
    /// </summary>
    public void OnWindowOpened(List<CardLI> equippedCards, List<CardLI> cardsToRemove, bool isCardToRemovePanelActive = false)
    {        
        _selectedCard = null;
        _isCardToRemovePanelActive = isCardToRemovePanelActive;
        _toRemoveCards = cardsToRemove;
        _equippedCards = equippedCards;

        Debug.Log(isCardToRemovePanelActive.ToString());
        if (isCardToRemovePanelActive)
        {
            _currentCardListItems = _toRemoveCards;
            _activeScrollBar = _scrollBarCardToRemove;
        }
        else
        {
            _currentCardListItems = _equippedCards;
            _activeScrollBar = _scrollBarDeck;
        }

        // Selects the first active card of the chosen list and scrolls that list to the top.
        SetFirstCard();
    }

    public void OnUpdate()
    {
        if (_player == null)
            return;

        // Back actions take priority over everything else in the frame.
        if (_player.GetButtonDown("Escape") || _player.GetButtonDown("PadB") || _player.GetButtonDown("Start"))
        {
            ExecuteEvents.Execute(_backButton.gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
            return;
        }

        // Fires once the button has been held for 0.7 seconds. The selected card gets a pointer
        // exit before apply is submitted.
        if (_player.GetButtonTimedPressDown("PadY", 0.7f))
        {
            if (_selectedCard != null)
                _selectedCard.TriggerOnPointerExit();

            ExecuteEvents.Execute(_aplyButton.gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
            return;
        }

        if (_isCardSelected)
        {
            if (_player.GetButtonDown("Accept"))
            {
                // The panel decides the direction: deck cards go to removal, and removal cards go
                // back to the deck. The selection then restarts at the first active card with the
                // list scrolled to the top.
                if(_selectedCard != null)
                {
                    if (!_isCardToRemovePanelActive)
                        _deckChangView.HandleCardTransferToRemove(_selectedCard);
                    else
                        _deckChangView.HandleCardTransferToEquipped(_selectedCard);

                    _selectedCard = null;
                    if(_activeScrollBar != null)
                        _activeScrollBar.value = 1.0f;

                    SetFirstCard();
                }
            }

            // This chain is separate from the Accept check, so a direction pressed in the same
            // frame is also handled.
            if (_player.GetButtonDown("DPadDown") || _player.GetNegativeButtonDown("Move Vertical"))
            {
                SetDownCard();

                if (_activeScrollBar != null)
                {
                    // Example: at 0.1, a down step gives -0.1, which the clamp turns into 0.
                    _activeScrollBar.value -= _scrollInsensitivity;
                    _activeScrollBar.value = Mathf.Clamp(_activeScrollBar.value,0.0f,1.0f);                    
                }
            }
            else if (_player.GetButtonDown("DPadUp") || _player.GetButtonDown("Move Vertical"))
            {
                SetUpCard();
                if (_activeScrollBar != null)
                {
                    _activeScrollBar.value += _scrollInsensitivity;
                    _activeScrollBar.value = Mathf.Clamp(_activeScrollBar.value, 0.0f, 1.0f);
                }
            }
            else if (_player.GetButtonDown("DPadLeft") || _player.GetNegativeButtonDown("Move Horizontal"))
            {
                SetLeftCard();
            }
            else if (_player.GetButtonDown("DPadRight") || _player.GetButtonDown("Move Horizontal"))
            {
                SetRightCard();
            }
        }
        else if (_player.GetButtonDown("DPadRight") || _player.GetButtonDown("Move Horizontal"))                
        {
            SetFirstCard();
        }
    }

    void SetDownCard()
    {
        if (_selectedCard == null)
            return;

        float posY = _selectedCard.transform.position.y;
        float posX = _selectedCard.transform.position.x;

        // Returns the first match in list order that is at or right of the current x and lower,
        // not necessarily the nearest one.
        CardLI card = _currentCardListItems.Find(x => x.transform.position.x >= posX && x.transform.position.y < posY && x.gameObject.activeInHierarchy);

        if (card != null)
            OnCardSet(card);
    }

    void SetUpCard()
    {
        if (_selectedCard == null)
            return;

        float posY = _selectedCard.transform.position.y;
        float posX = _selectedCard.transform.position.x;

        // Needs an exact x match and takes the lowest card above the current one; unlike the other
        // moves it does not check activeInHierarchy.
        CardLI card = _currentCardListItems
            .Where(x => x.transform.position.y > posY && x.transform.position.x == posX)
            .OrderBy(y => y.transform.position.y)
            .FirstOrDefault();

        if (card != null)
            OnCardSet(card);
    }

    void SetLeftCard()
    {
        if (_selectedCard == null)
        {
            SetFirstCard();
            return;
        }

        float posY = _selectedCard.transform.position.y;
        float posX = _selectedCard.transform.position.x;

        // Searching a reversed copy finds the last card to the left in list order without
        // reordering the shared list.
        List<CardLI> reversedList = new List<CardLI>(_currentCardListItems);
        reversedList.Reverse();

        CardLI card = reversedList.Find(x => x.transform.position.x < posX && x.transform.position.y == posY && x.gameObject.activeInHierarchy);
        
        if (card != null)
            OnCardSet(card);

        // At the left edge of the removal panel, focus moves to the equipped deck unless that list
        // is null or empty.
        if(card == null && _isCardToRemovePanelActive)
        {
            if (_equippedCards == null || _equippedCards.Count == 0)
                return;

            _currentCardListItems = _equippedCards;
            _activeScrollBar = _scrollBarDeck;
            _isCardToRemovePanelActive = false;
            SetFirstCard();
        }        
    }

    void SetRightCard()
    {
        if (_selectedCard == null)
        {
            SetFirstCard();
            return;
        }

        float posY = _selectedCard.transform.position.y;
        float posX = _selectedCard.transform.position.x;
        
        CardLI card = _currentCardListItems.Find(x => x.transform.position.x > posX && x.transform.position.y == posY && x.gameObject.activeInHierarchy);

        if (card != null)
            OnCardSet(card);

        // At the right edge of the equipped deck, focus moves to the removal panel unless that
        // list is null or empty.
        if (card == null && !_isCardToRemovePanelActive)
        {
            if (_toRemoveCards == null || _toRemoveCards.Count == 0)
                return;

            _currentCardListItems = _toRemoveCards;
            _isCardToRemovePanelActive = true;
            _activeScrollBar = _scrollBarCardToRemove;
            SetFirstCard();
        }        
    }
    
    void SetFirstCard()
    {
        CardLI card = _currentCardListItems.Find(x => x.gameObject.activeInHierarchy);

        if (card != null)
            OnCardSet(card);

        if (_activeScrollBar != null)
        {
            // The scrollbar is reset even when no active card was found.
            _activeScrollBar.value = 1.0f;            
        }        
    }

    void OnCardSet(CardLI card)
    {
        if (_selectedCard != null)
            _selectedCard.TriggerOnPointerExit();

        _selectedCard = card;

        if (_selectedCard != null)
        {
            _isCardSelected = true;

            // The as cast requires EventSystem.current to be a RewiredEventSystem. Blocking its
            // first-gameobject selection and clearing the selected object leave the card as the
            // only focused item.
            var s = EventSystem.current as RewiredEventSystem;
            s.IsSelectingFirstGameobjectBlocked = true;

            EventSystem.current.SetSelectedGameObject(null);

            _selectedCard.TriggerOnPointerEnter();
        }
    }
}
