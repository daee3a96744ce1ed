/*
 * Represents one slot that holds at most one damned card and can be locked or show a selection
 * frame. Cards arrive by drop or by AttachDamnedCard, which reparents the card under the slot and
 * tells the card which slot holds it. The slot raises dropped, detached and attached events but
 * does not decide whether a drop is allowed; whoever handles OnDamnedCardBehaviourDropped does.
 * Select and submit input from its UiEventsPropagator go to listeners or to the held card.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DamnedCardSlotBehaviour : MonoBehaviour, IDropHandler
{
    [SerializeField] private GameObject _lockedSlotContainer;
    [SerializeField] private GameObject _selectionFrame;
    [SerializeField] private UiEventsPropagator _uiEventsPropagator;

    private DamnedCardBehaviour _attachedDamnedCardBehaviour;

    #region Events

    public event Action<DamnedCardSlotBehaviour, DamnedCardBehaviour> OnDamnedCardBehaviourDropped;
    public event Action<DamnedCardSlotBehaviour, DamnedCardBehaviour> OnDamnedCardBehaviourDetached;
    public event Action<DamnedCardSlotBehaviour, DamnedCardBehaviour> OnDamnedCardBehaviourAttached;
    public event Action<DamnedCardSlotBehaviour> OnSelected;

    #endregion Events

    /// <summary>
    /// A slot accepts a new card only when it is unlocked and empty.
    /// </summary>
    public bool IsAvailable => Unlocked && AttachedDamnedCardBehaviour == null;
    public DamnedCardBehaviour AttachedDamnedCardBehaviour => _attachedDamnedCardBehaviour;

    public Button Button;
    /// <summary>
    /// Can be set in the inspector; Start and SetUnlockState keep the locked overlay in step with
    /// it.
    /// </summary>
    public bool Unlocked = true;

    private void Awake()
    {
        _uiEventsPropagator.OnSelected += OnButtonSelected;
        _uiEventsPropagator.OnSubmitted += OnButtonSubmitted;
        SetSelectedState(false);
    }

    private void Start()
    {
        _lockedSlotContainer?.SetActive(!Unlocked);
    }

    public void SetUnlockState(bool unlockState)
    {
        Unlocked = unlockState;
        _lockedSlotContainer?.SetActive(!Unlocked);
    }
    public void SetSelectedState(bool newSelectedState)
    {
        _selectionFrame.SetActive(newSelectedState);
    }

    /// <summary>
    /// Replaces the held card, or empties the slot when given null. The previous card is reported
    /// as detached only when raiseEvents is true. Its own slot link still points here until another
    /// slot attaches it.
    /// </summary>
    public void AttachDamnedCard(DamnedCardBehaviour damnedCardBehaviourToAttach, bool raiseEvents)
    {
        var prevDamnedCardBehaviour = _attachedDamnedCardBehaviour;
        _attachedDamnedCardBehaviour = damnedCardBehaviourToAttach;

        if (raiseEvents && prevDamnedCardBehaviour != null)
        {
            OnDamnedCardBehaviourDetached?.Invoke(this, prevDamnedCardBehaviour);
        }

        // Null empties the slot: no reparenting, no attach event and no selection change.
        if (_attachedDamnedCardBehaviour == null)
            return;

        _attachedDamnedCardBehaviour.transform.SetParent(transform);
        _attachedDamnedCardBehaviour.AttachToDamnedCardSlotBehaviour(this);

        if (raiseEvents)
        {
            OnDamnedCardBehaviourAttached?.Invoke(this, _attachedDamnedCardBehaviour);
        }

        // The slot's button is selected only when the event system is not already in the middle of
        // a selection change.
        if (!EventSystem.current.alreadySelecting)
        {
            EventSystem.current.SetSelectedGameObject(Button.gameObject);
        }
    }

    /// <summary>
    /// Null cards and cards that may not move are ignored, so only movable cards reach
    /// OnDamnedCardBehaviourDropped.
    /// </summary>
    public void DropCard(DamnedCardBehaviour card)
    {
        if (card == null || !card.AllowedMove)
            return;

        OnDamnedCardBehaviourDropped?.Invoke(this, card);
    }

    private void OnButtonSelected(GameObject obj)
    {
        OnSelected?.Invoke(this);
    }

    /// <summary>
    /// Submitting an occupied slot acts as submitting its card; an empty slot ignores submit.
    /// </summary>
    private void OnButtonSubmitted(GameObject obj)
    {
        if (_attachedDamnedCardBehaviour != null)
        {
            _attachedDamnedCardBehaviour.OnCardSubmit(_attachedDamnedCardBehaviour.gameObject);
        }
    }

    public void OnClick()
    {
        _uiEventsPropagator.OnSelect(null);
    }
    
    public void OnDrop(PointerEventData eventData)
    {
        // If the dragged object has no DamnedCardBehaviour, DropCard receives null and does
        // nothing.
        var damnedCardBehaviour = eventData.pointerDrag.GetComponent<DamnedCardBehaviour>();
        DropCard(damnedCardBehaviour);
    }

    /// <summary>
    /// For navigation, an occupied slot hands out its card's button and an empty slot its own.
    /// </summary>
    public Button GetButton()
    {
        if (AttachedDamnedCardBehaviour != null)
        {
            return AttachedDamnedCardBehaviour.Button;
        }

        return Button;
    }
    
    private void OnDestroy()
    {
        OnDamnedCardBehaviourDropped = null;
        OnDamnedCardBehaviourDetached = null;
        OnDamnedCardBehaviourAttached = null;
        OnSelected = null;
    }

    public override string ToString()
    {
        return string.Format("{0} attached damned card: {1}", nameof(DamnedCardSlotBehaviour), _attachedDamnedCardBehaviour);
    }

}
