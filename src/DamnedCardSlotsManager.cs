/*
 * Groups the DamnedCardSlotBehaviour children under one object and decides whether a card may be
 * placed in a slot. Initialize sets whether drops are allowed and whether will cost limits them.
 * It also subscribes to each slot, empties every slot and locks those past availableSlots. Slot
 * drops come back through their event into AttachDamnedCardBehaviourToSlot. That method swaps
 * freely inside this manager but checks will and the source manager's rules for cards from another
 * manager. Slot attach and detach events are forwarded, and a move refused for lack of will raises
 * OnErrorMessage with translated text.
 */
using System;
using System.Collections.Generic;
using CoreGame.Characters;
using Extensions;
using I2.Loc;
using UnityEngine;

public class DamnedCardSlotsManager : MonoBehaviour
{
    /// <summary>
    /// Localization term for the not-enough-will message, translated each time the error is raised.
    /// </summary>
    [SerializeField, TermsPopup] private string NotEnoughWillErrorKey = "UI/UI_Damned_NotEnoughWillError";
    
    private DamnedCardSlotBehaviour[] _damnedCardSlots;
    private bool _allowedDrop;
    private bool _limitedByWill;

    public event Action<DamnedCardSlotBehaviour, DamnedCardBehaviour> OnDamnedCardBehaviourDetached;
    public event Action<DamnedCardSlotBehaviour, DamnedCardBehaviour> OnDamnedCardBehaviourAttached;
    public event Action<DamnedCardSlotsManager, string> OnErrorMessage;

    public bool LimitedByWill => _limitedByWill;

    /// <summary>
    /// Slots are found on first access if Initialize has not run. Their hierarchy order decides
    /// which slot counts as the first free one.
    /// </summary>
    public DamnedCardSlotBehaviour[] DamnedCardSlots => _damnedCardSlots ??  (_damnedCardSlots = GetComponentsInChildren<DamnedCardSlotBehaviour>());

    public void Initialize(bool allowedDrop, bool limitedByWill, int availableSlots = int.MaxValue)
    {
        _allowedDrop = allowedDrop;
        _limitedByWill = limitedByWill;

        var counter = 0;

        // Refreshed on every Initialize, so slots added since the last call are included.
        _damnedCardSlots = GetComponentsInChildren<DamnedCardSlotBehaviour>();

        foreach (var slotBehaviour in DamnedCardSlots)
        {
            // Removing before adding stops repeated Initialize calls from subscribing the same
            // handler twice.
            slotBehaviour.OnDamnedCardBehaviourDropped -= DamnedCardSlotBehaviourOnDamnedCardBehaviourDropped;
            slotBehaviour.OnDamnedCardBehaviourDetached -= DamnedCardSlotBehaviourOnDamnedCardBehaviourDetached;
            slotBehaviour.OnDamnedCardBehaviourAttached -= DamnedCardSlotBehaviourOnDamnedCardBehaviourAttached;

            slotBehaviour.OnDamnedCardBehaviourDropped += DamnedCardSlotBehaviourOnDamnedCardBehaviourDropped;
            slotBehaviour.OnDamnedCardBehaviourDetached += DamnedCardSlotBehaviourOnDamnedCardBehaviourDetached;
            slotBehaviour.OnDamnedCardBehaviourAttached += DamnedCardSlotBehaviourOnDamnedCardBehaviourAttached;
            // Slots are emptied without events, so reinitializing reports no detaches.
            slotBehaviour.AttachDamnedCard(null, false);
            // The first availableSlots slots unlock and the rest lock: with 5 slots and
            // availableSlots 3, slots 0 to 2 unlock and 3 and 4 lock. The default int.MaxValue
            // unlocks all.
            slotBehaviour.SetUnlockState(counter < availableSlots);

            counter++;
        }
    }
    
    /// <summary>
    /// Fills free slots in order without events and without drop, lock or will checks. Extra cards
    /// stay unattached, so 3 free slots and 5 cards attach only the first 3.
    /// </summary>
    public void AttachDamnedCardBehaviours(List<DamnedCardBehaviour> damnedCardBehaviours)
    {
        if (damnedCardBehaviours == null || damnedCardBehaviours.Count == 0)
            return;

        var i = 0;
        foreach (var damnedCardSlotBehaviour in DamnedCardSlots)
        {
            if (!damnedCardSlotBehaviour.IsAvailable)
                continue;

            damnedCardSlotBehaviour.AttachDamnedCard(damnedCardBehaviours[i], false);
            ++i;

            if (i == damnedCardBehaviours.Count)
                break;
        }
    }

    /// <summary>
    /// Refuses when drops are disabled, and when the slot is locked, after playing an error sound.
    /// A null card empties the slot, and a drop onto the card's own slot does nothing. A card from
    /// another slot of this manager swaps silently with the target's card. A card from another
    /// manager must pass the will check before moving or swapping.
    /// </summary>
    public bool AttachDamnedCardBehaviourToSlot(DamnedCardSlotBehaviour damnedCardSlotBehaviour, DamnedCardBehaviour damnedCardBehaviour)
    {
        if (!_allowedDrop)
            return false;
            
        if (!damnedCardSlotBehaviour.Unlocked)
        {
            AudioManager.Instance.PlayOneShotSfx(GameSettings.GeneralAudioSettings.UiErrorSFX, 0f);
            return false;
        }
        
        if (damnedCardBehaviour == null)
        {
            damnedCardSlotBehaviour.AttachDamnedCard(null, true);
            return true;
        }

        if (damnedCardBehaviour.AttachedDamnedCardSlotBehaviour == damnedCardSlotBehaviour)
            return false;

        // The card's current slot must be set here, because its owning manager is found by walking
        // up from that slot.
        var damnedCardSlotsManager = damnedCardBehaviour.AttachedDamnedCardSlotBehaviour.GetComponentInParent<DamnedCardSlotsManager>();

        //swap in the same manager
        if (damnedCardSlotsManager == this)
        {
            damnedCardBehaviour.AttachedDamnedCardSlotBehaviour.AttachDamnedCard(damnedCardSlotBehaviour.AttachedDamnedCardBehaviour, false);
            damnedCardSlotBehaviour.AttachDamnedCard(damnedCardBehaviour, false);

            return true;
        }

        // Will freed by the card being replaced counts toward the limit. With 2 available will and
        // a target holding a cost-1 card, the limit is 3: an incoming cost 3 passes, cost 4 fails.
        if(_limitedByWill)
        {
            var willBorrowedFromTargetDamned = 0;
            if (damnedCardSlotBehaviour.AttachedDamnedCardBehaviour != null)
                willBorrowedFromTargetDamned = damnedCardSlotBehaviour.AttachedDamnedCardBehaviour.DamnedData.WillCost;

            var maxRequiredWill =
                CharacterStatHelper.GetAvailableWill() +
                willBorrowedFromTargetDamned;

            if (damnedCardBehaviour.DamnedData.WillCost > maxRequiredWill)
            {
                RaiseNotEnoughWillErrorEvent();
                return false;
            }
        }

        if (damnedCardSlotBehaviour.AttachedDamnedCardBehaviour == null)
        {
            // The target is empty, so the source slot is emptied with the target's null card, and
            // detach and attach events fire for the cross-manager move.
            damnedCardBehaviour.AttachedDamnedCardSlotBehaviour.AttachDamnedCard(damnedCardSlotBehaviour.AttachedDamnedCardBehaviour, true);
            damnedCardSlotBehaviour.AttachDamnedCard(damnedCardBehaviour, true);

            return true;
        }

        //swap with different managers
        if (!damnedCardSlotsManager.CanSlotAttachCard(damnedCardBehaviour.AttachedDamnedCardSlotBehaviour, damnedCardSlotBehaviour.AttachedDamnedCardBehaviour))
            return false;

        // Reached only after the source manager accepts the target's card into the old slot under
        // its own drop, lock and will rules; the two cards are then exchanged with events.
        damnedCardBehaviour.AttachedDamnedCardSlotBehaviour.AttachDamnedCard(damnedCardSlotBehaviour.AttachedDamnedCardBehaviour, true);
        damnedCardSlotBehaviour.AttachDamnedCard(damnedCardBehaviour, true);

        return true;
    }

    /// <summary>
    /// Uses the first free slot in hierarchy order; false when none is free or the move is refused.
    /// </summary>
    public bool AttachDamnedCardBehaviourToFirstFreeSlot(DamnedCardBehaviour damnedCardBehaviour)
    {
        if (!_allowedDrop)
            return false;

        var damnedCardSlot = FindAvailableDamnedCardSlotBehaviour();

        if (damnedCardSlot == null)
            return false;

        return AttachDamnedCardBehaviourToSlot(damnedCardSlot, damnedCardBehaviour);
    }

    /// <summary>
    /// With raiseEvents, each occupied slot reports its card as detached; empty slots report
    /// nothing.
    /// </summary>
    public void DetachCardsFromAllSlots(bool raiseEvents)
    {
        foreach (var slot in DamnedCardSlots)
        {
            slot.AttachDamnedCard(null, raiseEvents);
        }
    }

    public DamnedCardSlotBehaviour FindAvailableDamnedCardSlotBehaviour()
    {
        foreach (var slotBehaviour in DamnedCardSlots)
        {
            if (!slotBehaviour.IsAvailable)
                continue;

            return slotBehaviour;
        }

        return null;
    }

    public IEnumerable<DamnedCardSlotBehaviour> GetDamnedCardSlotBehaviours()
    {
        foreach (var slot in DamnedCardSlots)
        {
            yield return slot;
        }
    }

    /// <summary>
    /// Goes by the card's slot link, so a card attached to no slot gives false.
    /// </summary>
    public bool HasDamnedCardBehaviour(DamnedCardBehaviour damnedCardBehaviour)
    {
        return HasDamnedCardSlotBehaviour(damnedCardBehaviour.AttachedDamnedCardSlotBehaviour);
    }

    public bool HasDamnedCardSlotBehaviour(DamnedCardSlotBehaviour damnedCardSlotBehaviour)
    {
        return DamnedCardSlots.Contains(damnedCardSlotBehaviour);
    }

    public bool HasFreeSlot()
    {
        return FindAvailableDamnedCardSlotBehaviour() != null;
    }

    public bool HasAnyDamnedCardBehaviour()
    {
        foreach (var slot in DamnedCardSlots)
        {
            if (slot.AttachedDamnedCardBehaviour != null)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Applies the same drop, lock and will rules as a cross-manager move but changes nothing. A
    /// null card always passes, which matches offering an empty slot back.
    /// </summary>
    public bool CanSlotAttachCard(DamnedCardSlotBehaviour damnedCardSlotBehaviour, DamnedCardBehaviour damnedCardBehaviour)
    {
        if (!_allowedDrop)
            return false;

        if (!damnedCardSlotBehaviour.Unlocked)
            return false;

        if (_limitedByWill)
        {
            var willBorrowedFromTargetDamned = 0;
            if (damnedCardSlotBehaviour.AttachedDamnedCardBehaviour != null)
                willBorrowedFromTargetDamned = damnedCardSlotBehaviour.AttachedDamnedCardBehaviour.DamnedData.WillCost;

            var maxRequiredWill =
                CharacterStatHelper.GetAvailableWill() +
                willBorrowedFromTargetDamned;

            if (damnedCardBehaviour != null && damnedCardBehaviour.DamnedData.WillCost > maxRequiredWill)
                return false;
        }

        return true;
    }

    private void DamnedCardSlotBehaviourOnDamnedCardBehaviourDropped(DamnedCardSlotBehaviour damnedCardSlotBehaviour, DamnedCardBehaviour damnedCardBehaviour)
    {
        AttachDamnedCardBehaviourToSlot(damnedCardSlotBehaviour, damnedCardBehaviour);
    }

    private void DamnedCardSlotBehaviourOnDamnedCardBehaviourDetached(DamnedCardSlotBehaviour damnedCardSlotBehaviour, DamnedCardBehaviour damnedCardBehaviour)
    {
        OnDamnedCardBehaviourDetached?.Invoke(damnedCardSlotBehaviour, damnedCardBehaviour);
    }

    private void DamnedCardSlotBehaviourOnDamnedCardBehaviourAttached(DamnedCardSlotBehaviour damnedCardSlotBehaviour, DamnedCardBehaviour damnedCardBehaviour)
    {
        OnDamnedCardBehaviourAttached?.Invoke(damnedCardSlotBehaviour, damnedCardBehaviour);
    }

    private void RaiseNotEnoughWillErrorEvent()
    {
        OnErrorMessage?.Invoke(this, NotEnoughWillErrorKey.Translate(true));
    }
}
