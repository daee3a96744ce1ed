/*
 * Abstract base for an anvil screen. It moves damned cards between the active and available slot
 * panels inherited from DamnedScreenManager and a third anvil panel, and it raises OnSubmitted
 * when the confirm button is clicked. Start prepares the anvil panel and hooks its attach and
 * detach events to abstract handlers that each concrete screen implements. SetupDamned and
 * GetAllSlots fold the anvil slots into the inherited selection and slot lists. Gamepad moves and
 * right clicks send a card into the anvil or back out of it, and backing out empties the anvil
 * before the base back handling runs.
 */
using System;
using System.Linq;
using CoreGame.Data.Characters;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public abstract class BaseAnvilOfSoulsDamnedManager : DamnedScreenManager
{
    /// <summary>
    /// Raised only from ConfirmButtonOnClicked, which subclasses may override and so replace or
    /// extend.
    /// </summary>
    public event Action OnSubmitted;

    public AnvilOfSoulsSettings AnvilOfSoulsSettings => GameSettings.AnvilOfSoulsSettings;

    [Space]
    [SerializeField]
    protected DamnedCardSlotsManager _anvilPanelDamnedCardSlotsManager;

    [SerializeField]
    protected Button _confirmButton;
    
    [SerializeField]
    protected UiButtonPrompt _anvilActionButtonPrompt;

    [SerializeField]
    protected UiButtonPrompt _backButtonPrompt;

    protected float _backPressTime;
    protected float _anvilActionPressTime;
    
    protected string SoulshardInlineIcon => GameSettings.UiSettings.GetInlineResourceIcon(ResourceType.Soulshards);


    protected virtual void Start()
    {
        _anvilPanelDamnedCardSlotsManager.Initialize(true, false);
        // Subscribed once in Start, so each concrete screen learns through its overrides whenever
        // a card enters or leaves an anvil slot.
        _anvilPanelDamnedCardSlotsManager.OnDamnedCardBehaviourDetached +=
            LeftPanelDamnedCardSlotsManagerOnDamnedCardBehaviourDetached;
        _anvilPanelDamnedCardSlotsManager.OnDamnedCardBehaviourAttached +=
            LeftPanelDamnedCardSlotsManagerOnDamnedCardBehaviourAttached;
        _confirmButton.onClick.AddListener(ConfirmButtonOnClicked);
    }

    /// <summary>
    /// Cards in the active or available panels go to the first enabled, empty anvil slot, and cards
    /// already on the anvil go to the first enabled, empty available slot. If no such slot exists,
    /// the card stays where it is.
    /// </summary>
    protected override void TryMoveCurrentCard(DamnedCardBehaviour a)
    {
        if(_activeDamnedCardSlotsManager.DamnedCardSlots.Contains(_currentDamnedSlotSelected))
        {
            // activeInHierarchy skips slots that are hidden, so only slots the player can see are
            // targets.
            var slot = _anvilPanelDamnedCardSlotsManager.DamnedCardSlots.ToList().Find(x => x.gameObject.activeInHierarchy && x.AttachedDamnedCardBehaviour == null);
            if(slot != null)
            {
                slot.DropCard(_currentDamnedSlotSelected.AttachedDamnedCardBehaviour);
            }
        }

        if(_availableDamnedCardSlotsManager.DamnedCardSlots.Contains(_currentDamnedSlotSelected))
        {
            var slot = _anvilPanelDamnedCardSlotsManager.DamnedCardSlots.ToList().Find(x => x.gameObject.activeInHierarchy && x.AttachedDamnedCardBehaviour == null);
            if(slot != null)
            {
                slot.DropCard(_currentDamnedSlotSelected.AttachedDamnedCardBehaviour);
            }
        }

        if (_anvilPanelDamnedCardSlotsManager.DamnedCardSlots.Contains(_currentDamnedSlotSelected))
        {
            var slot = _availableDamnedCardSlotsManager.DamnedCardSlots.ToList().Find(x => x.gameObject.activeInHierarchy && x.AttachedDamnedCardBehaviour == null);
            if(slot != null)
            {
                slot.DropCard(_currentDamnedSlotSelected.AttachedDamnedCardBehaviour);
            }
        }

        // Afterwards the slot's own click handling runs and its button is selected again, so
        // gamepad focus stays on the same slot even though it may now be empty.
        _currentDamnedSlotSelected.GetButton().onClick.Invoke();

        EventSystem.current.SetSelectedGameObject(_currentDamnedSlotSelected.GetButton().gameObject);
    }
    

    protected abstract void LeftPanelDamnedCardSlotsManagerOnDamnedCardBehaviourDetached(
        DamnedCardSlotBehaviour targetDamnedCardSlotBehaviour, DamnedCardBehaviour damnedCardBehaviour);

    protected abstract void LeftPanelDamnedCardSlotsManagerOnDamnedCardBehaviourAttached(
        DamnedCardSlotBehaviour targetDamnedCardSlotBehaviour, DamnedCardBehaviour damnedCardBehaviour);

    protected override void SetupDamned()
    {
        base.SetupDamned();
        // Anvil slots are routed to the same OnSelected handler as the inherited slots.
        for (var i = 0; i < _anvilPanelDamnedCardSlotsManager.DamnedCardSlots.Length; i++)
            _anvilPanelDamnedCardSlotsManager.DamnedCardSlots[i].OnSelected += OnSelected;
    }
    
    /// <summary>
    /// Order is active, then available, then anvil; the list is rebuilt on every call.
    /// </summary>
    protected override System.Collections.Generic.List<DamnedCardSlotBehaviour> GetAllSlots()
    {
        System.Collections.Generic.List<DamnedCardSlotBehaviour> allSlots = new System.Collections.Generic.List<DamnedCardSlotBehaviour>();
        allSlots.AddRange(_activeDamnedCardSlotsManager.DamnedCardSlots);
        allSlots.AddRange(_availableDamnedCardSlotsManager.DamnedCardSlots);
        allSlots.AddRange(_anvilPanelDamnedCardSlotsManager.DamnedCardSlots);
        return allSlots;
    }
    
    /// <summary>
    /// The context is built on the first call and reused, and each later call registers that same
    /// instance with the listener again. Cancel is mapped to the back button's click.
    /// </summary>
    protected override void RegisterInput()
    {
        if (_inputContext == null)
        {
            _inputContext = new UiInputContext();
            _inputContext.RegisterInputAction(InputActions.Cancel, _backButton.onClick.Invoke);
            _inputContext.RegisterInputAction(InputActions.AnvilHoldAction, null);
            _inputContext.RegisterInputAction(InputActions.PauseGamepad, null);
        }

        UiInputListener.RegisterContext(_inputContext);
    }

    protected override void RebuildGamepadNavigation()
    {
        base.RebuildGamepadNavigation();
    }

    /// <summary>
    /// Null cards are ignored. A card already on the anvil returns to the first free available
    /// slot, and any other card goes to the anvil's free slot if one exists. When neither attach
    /// succeeds, for example with a full anvil, the UI error sound plays.
    /// </summary>
    protected override void DamnedCardBehaviourOnRightClicked(DamnedCardBehaviour damnedCardBehaviour)
    {
        if(damnedCardBehaviour == null)
        {
            return;
        }
        var result = false;
        var availableDamnedCardSlotBehaviour = _anvilPanelDamnedCardSlotsManager.FindAvailableDamnedCardSlotBehaviour();
        if (_anvilPanelDamnedCardSlotsManager.HasDamnedCardBehaviour(damnedCardBehaviour))
            result = _availableDamnedCardSlotsManager.AttachDamnedCardBehaviourToFirstFreeSlot(damnedCardBehaviour);
        else if (availableDamnedCardSlotBehaviour != null)
            result = _anvilPanelDamnedCardSlotsManager.AttachDamnedCardBehaviourToSlot(
                availableDamnedCardSlotBehaviour, damnedCardBehaviour);

        
        if (!result)
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlayOneShotSfx(GameSettings.GeneralAudioSettings.UiErrorSFX);
        }
    }

    protected virtual void ConfirmButtonOnClicked()
    {
        OnSubmitted?.Invoke();
    }

    public override void Show()
    {
        base.Show();
    }

    /// <summary>
    /// Each card still on the anvil is passed by soul id to
    /// AddDefaultCharactersActiveDamnedIfPossible, and its slot is cleared by attaching null, so
    /// the anvil is empty before the base back handling runs.
    /// </summary>
    protected override void BackButtonOnClicked()
    {
        foreach (var slot in _anvilPanelDamnedCardSlotsManager.GetDamnedCardSlotBehaviours().Where(
                     damnedCardSlotBehaviour => damnedCardSlotBehaviour.AttachedDamnedCardBehaviour != null))
        {
            DamnedHelper.AddDefaultCharactersActiveDamnedIfPossible(slot.AttachedDamnedCardBehaviour.DamnedData.SoulId);
            _anvilPanelDamnedCardSlotsManager.AttachDamnedCardBehaviourToSlot(slot, null);
        }
        base.BackButtonOnClicked();
    }
    
    /// <summary>
    /// Left clicks do nothing here; cards move only by right click or TryMoveCurrentCard.
    /// </summary>
    protected override void DamnedCardBehaviourOnLeftClicked(DamnedCardBehaviour damnedCardBehaviour)
    {
        return;
    }
}
