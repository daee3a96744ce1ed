/*
 * Gives gamepad grid navigation over the cards in the deck preview, with the left-side buttons as
 * a menu the player leaves for the cards and returns to. A right press enters the card list.
 * Moving left or right past the end of a row returns focus to the first left button through the
 * RewiredEventSystem. OnUpdate polls input only while the preview is active, and OnWindowOpened
 * must supply the card list first.
 */
using System.Collections.Generic;
using System.Linq;
using Rewired.Integration.UnityUI;
using Tools.uGUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DeckInputController : InputController
{
    [SerializeField] DeckPreviewManager _deckView;
    [SerializeField] Button _backButton;    
    [SerializeField] List<Button> _leftButtons;

    bool _isCardSelected;
    CardLI _selectedCard;
    List<CardLI> _currentCardListItems;

    public void OnUpdate()
    {
        if (!_deckView.IsActive || _player == null)
            return;

        // Escape, PadB or Start submits the back button and ends input handling for that frame.
        if (_player.GetButtonDown("Escape") || _player.GetButtonDown("PadB") || _player.GetButtonDown("Start"))
        {
            ExecuteEvents.Execute(_backButton.gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
            return;
        }

        if (_isCardSelected)
        {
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
        }
        else if (_player.GetButtonDown("DPadRight") || _player.GetButtonDown("Move Horizontal"))                
        {
            SetFirstCard();
        }
    }

    public void OnWindowOpened(List<CardLI> cards)
    {
        _selectedCard = null;
        _currentCardListItems = cards;

        // Make navigation from front menu to card list better
        ControlsNavigationHelper.SetupControlsVerticalNavigation(_leftButtons);
        RewiredEventSystem eventSystem = EventSystem.current as RewiredEventSystem;
        // Registers the left buttons as the event system's first gameobjects and clears the
        // selection, so neither a card nor a button starts focused.
        eventSystem.SetFirstGameobjects(_leftButtons.Select(x => x.gameObject).ToArray());
        eventSystem.SetSelectedGameObject(null);
    }

    public void OnWindowClosed()
    {
        var s = EventSystem.current as RewiredEventSystem;
        // Lifts the first-gameobject block that OnCardSet sets.
        s.IsSelectingFirstGameobjectBlocked = false;
    }

    void SetDownCard()
    {
        if (_selectedCard == null)
        {
            SetFirstCard();
            return;
        }

        float posY = _selectedCard.transform.position.y;
        float posX = _selectedCard.transform.position.x;

        // Takes the first match in list order that is at or right of the current x and lower, not
        // necessarily the nearest one.
        CardLI card = _currentCardListItems.Find(x => x.transform.position.x >= posX && x.transform.position.y < posY && x.gameObject.activeInHierarchy);
        
        if (card != null) 
            OnCardSet(card);
    }

    void SetUpCard()
    {
        if (_selectedCard == null)
        {
            SetFirstCard();
            return;
        }

        float posY = _selectedCard.transform.position.y;
        float posX = _selectedCard.transform.position.x;

        // Same rule upward: the first card in list order at or right of x and higher.
        CardLI card = _currentCardListItems.Find(x => x.transform.position.x >= posX && x.transform.position.y > posY && x.gameObject.activeInHierarchy);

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

        List<CardLI> reversedList = new List<CardLI>(_currentCardListItems);
        reversedList.Reverse();

        // The reversed search picks the last card in list order to the left on the same row; when
        // there is none, focus goes to the left buttons.
        CardLI card = reversedList.Find(x => x.transform.position.x < posX && x.transform.position.y == posY && x.gameObject.activeInHierarchy);

        if (card != null)
            OnCardSet(card);
        else
            SelectFirstLeftButton();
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

        // Both horizontal edges lead to the left buttons, because SelectFirstLeftButton also runs
        // when no card lies to the right.
        CardLI card = _currentCardListItems.Find(x => x.transform.position.x > posX && x.transform.position.y == posY && x.gameObject.activeInHierarchy);

        if (card != null)
            OnCardSet(card);
        else
            SelectFirstLeftButton();
    }

    void SelectFirstLeftButton()
    {
        // Sends pointer exit to every card and clears both selection fields, so OnUpdate waits for
        // a right press before selecting a card again.
        UnselectAllCards();

        RewiredEventSystem eventSystem = EventSystem.current as RewiredEventSystem;
        // Unblocks first-gameobject selection and then selects the first gameobject, which
        // OnWindowOpened set to the left buttons.
        eventSystem.IsSelectingFirstGameobjectBlocked = false;
        eventSystem.SetSelectedGameObject(null);
        eventSystem.SelectFirstGameobject(true);
    }


    void SetFirstCard()
    {
        CardLI card = _currentCardListItems.Find(x => x.gameObject.activeInHierarchy);

        if (card != null)
            OnCardSet(card);
    }

    void UnselectAllCards()
    {
        for (int i = 0; i < _currentCardListItems.Count; i++)
        {
            _currentCardListItems[i].TriggerOnPointerExit();            
        }

        _isCardSelected = false;
        _selectedCard = null;
    }

    void OnCardSet(CardLI card)
    {
        if (_selectedCard != null)
            _selectedCard.TriggerOnPointerExit();

        _selectedCard = card;

        if (_selectedCard != null)
        {
            _isCardSelected = true;

            // The as cast requires the current event system to be a RewiredEventSystem. The block
            // stays on until SelectFirstLeftButton or OnWindowClosed lifts it.
            var s = EventSystem.current as RewiredEventSystem;
            s.IsSelectingFirstGameobjectBlocked = true;

            EventSystem.current.SetSelectedGameObject(null);

            _selectedCard.TriggerOnPointerEnter();
        }
    }
}
