/*
 * Runs the player's turn while a card is selected and waiting for a target. On activation it
 * stores the chosen card and highlights the slabs it can be played on. It also subscribes to
 * character clicks, stele highlight and submit, and cancel requests, which OnDeactivate removes
 * again. A character click either casts through CastAbility, which moves the card, performs the
 * ability, updates enemy slab charges and passes the result to AnimuCameraState, or falls through
 * to StartSoulshardTurn. Cancelling returns to PlayerStateIdle once the tutorial is finished.
 */
using System.Collections;
using System.Linq;
using CoreGame.Abilities;
using CoreGame.Data.Ability;
using CoreGame.Data.Ability.Effects;
using CoreGame.Data.Characters;
using CoreGame.Data.Enumerations;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Visuals.Characters;

public class PlayerStateAbilitySelected : GameStateWithData<PlayerStateAbilitySelected.Data>
{
    [SerializeField]
    private CharacterViewManager _characterView;
    [SerializeField]
    private PlayerSkillsPanel _skillPanel;
    [SerializeField]
    private GameObject _interactionMask;
    [SerializeField]
    private CombatLog _combatLog;
    [SerializeField]
    private BattleInputController _battleInputController;
    
    /// <summary>
    /// Both properties read through GameData.Current on each access, so they follow whatever battle
    /// is current.
    /// </summary>
    private CoreGame.Data.Game.Tactic.BattleData _battleData => GameData.Current.BattleData;
    private SoulshardTurnData _soulshardTurnData => _battleData.SoulshardTurnData;
    
    /// <summary>
    /// Created on the first activation and reused afterwards; it is registered on each activation
    /// and unregistered in OnDeactivate.
    /// </summary>
    private UiInputContext _inputContext;

    public class Data : GameStateData
    {
        /// <summary>
        /// Set by PlayerStateIdle when a card half is clicked, and copied into
        /// BattleData.SelectedCard when this state activates.
        /// </summary>
        public CardLI SelectedListItem;
    }

     /// <summary>
     /// Assigned before RegisterInput in OnActivate, so the input context can be built with it as
     /// the first selection.
     /// </summary>
     private GameObject _firstSteleToSelect;

    protected override void OnActivate()
    {
        _characterView.AbilityTargetClicked += OnCharacterClick;
        _battleData.SelectedCard = stateData.SelectedListItem;
        SingletonMonoBehaviour<SacrumProfanumActionPanel>.Instance.HighlightPlayableSlabsForDoubleCard(_battleData.SelectedDoubleCard);
        SingletonMonoBehaviour<HandCardsManager>.Instance.CancleCardInteraction += OnCancelCard;
        
        
        SingletonMonoBehaviour<SacrumProfanumActionPanel>.Instance.OnStelaSubmit += OnStelaSubmit;
        SingletonMonoBehaviour<SacrumProfanumActionPanel>.Instance.OnStelaHighlight += OnStelaHighlight;

        Tools.uGUI.ControlsNavigationHelper.SetupControlsHorizontalNavigation(SingletonMonoBehaviour<SacrumProfanumActionPanel>.Instance.ListItems.Select(li => li.GetComponent<Selectable>()), true, true);

        // First() needs the panel to have at least one stele list item.
        _firstSteleToSelect = SingletonMonoBehaviour<SacrumProfanumActionPanel>.Instance.ListItems.First().gameObject;
        
        RegisterInput();
    }


    /// <summary>
    /// Highlighting only retargets the card; nothing is played until a stele is submitted.
    /// </summary>
    private void OnStelaHighlight(SacrumProfanumLI obj)
    {
        SingletonMonoBehaviour<HandCardsInteractionManager>.Instance.SetTargetStele(obj);
    }
    
    private void OnStelaSubmit(SacrumProfanumLI obj)
    {
        // Submitting repeats the targeting step before playing, so a stele can be submitted
        // without having been highlighted first.
        SingletonMonoBehaviour<HandCardsInteractionManager>.Instance.SetTargetStele(obj);
        SingletonMonoBehaviour<HandCardsInteractionManager>.Instance.PlayCardOnTargetedSlab();
    }

    private void RegisterInput()
    {
        // The context, its Cancel binding and its first selection are built only once, so later
        // activations keep the stele captured at the first activation.
        if (_inputContext == null)
        {
            _inputContext = new UiInputContext(true, _firstSteleToSelect, 9);
            _inputContext.RegisterInputAction(InputActions.Cancel, OnCancelCard);
        }

        UiInputListener.RegisterContext(_inputContext);
    }
    
    private void UnregisterInput()
    {
        UiInputListener.UnregisterContext(_inputContext);
    }

    /// <summary>
    /// The order of steps matters. The played half is chosen to match the mana type of the selected
    /// slab's ability. The card is moved before the effect runs. The stealth flag is stored before
    /// RefreshSlabCharges reads it.
    /// </summary>
    private IEnumerator CastAbility(CoreGame.Data.Characters.Character target)
    {
        SingletonMonoBehaviour<BattleTutorialManager>.Instance.HideTutorial();
        SingletonMonoBehaviour<SacrumProfanumActionPanel>.Instance.ResetSlabsVisuals();
        
        var slabAbility = AbilityDatabase.GetAbilityById(_battleData.SelectedSlab.SelectedAbility);
        _battleData.LastPlayingAbility = _battleData.SelectedDoubleCard.GetAbility(slabAbility.AbilityManaType);
        yield return RemoveListItemCoroutine(AbilityDatabase.GetAbilityById(_battleData.LastPlayingAbility));
        SingletonMonoBehaviour<CardTooltip>.Instance.HideTooltip();

        var caster = _battleData.AbilityOwner;
        // PerformAbility is called without arguments, so the target is written to battle data
        // first.
        _battleData.AbilityTarget = target;
        var abilityResult = AbilityHelper.PerformAbility();
        _battleData.IsHeroUsedStealthAbility = abilityResult.StealthAbility;
        _battleData.LastPlayingHeroCardAbilityResult = abilityResult;
        
        RefreshSlabCharges();
        _skillPanel.UpdatePilesPrefab();
        
        HideAbilityTargetIndicators();

        EventCallbacks.EventSystem.RaiseEvent(new EventCallbacks.AbilityTargetSelectedEventInfo
        {
            SelectedAbility = _battleData.SelectedDoubleCard.GetAbility(slabAbility.AbilityManaType),
            SelectedTarget = target,
        });
        _combatLog.ShowAbilityLog(abilityResult);

        // The result reaches AnimuCameraState through its state data; CardsPlayed is incremented
        // after this transition call returns.
        stateMachine.GotoState<AnimuCameraState, AnimuCameraState.Data>(new AnimuCameraState.Data(){abilityResult = abilityResult});
        _battleData.CardsPlayed++;
    }

    /// <summary>
    /// Clicks are ignored while DoubleCardHelper says the selected card cannot be used, unless the
    /// card is paid with a soulshard.
    /// </summary>
    public void OnCharacterClick(IAbilityTarget target)
    {
        if (!DoubleCardHelper.CanUseDoubleCard())
        {
            // StartSoulshardTurn can return without changing state, and then the click has no
            // effect.
            StartSoulshardTurn();
            return;
        }
        StartCoroutine(CastAbility(target.Character));
    }

    /// <summary>
    /// A card that no mana pays for is paid with one soulshard, and SoulshardTurnState plays both
    /// of its halves.
    /// </summary>
    private void StartSoulshardTurn()
    {
        var doubleCard = DoubleCardDatabase.GetDoubleCard(_battleData.SelectedDoubleCard);
        var redAbility = AbilityDatabase.GetAbilityById(doubleCard.RedAbilityId);
        var blueAbility = AbilityDatabase.GetAbilityById(doubleCard.BlueAbilityId);
        // Leaves when there are no soulshards or when either half is still affordable with mana.
        // Example: with 2 soulshards and neither half affordable, Soulshards becomes 1 and
        // SpentSoulshards rises by 1.
        if (GameData.Current.CampaignData.Soulshards <= 0 || AbilityHelper.HasEnoughManaToBePlayed(redAbility) || AbilityHelper.HasEnoughManaToBePlayed(blueAbility))
        {
            return;
        }

        _soulshardTurnData.IsSoulshardTurn = true;
        _soulshardTurnData.DoubleCardId = doubleCard.Id;
        _soulshardTurnData.BlueAbility = blueAbility;
        _soulshardTurnData.RedAbility = redAbility;
        GameData.Current.CampaignData.SetSoulshards(GameData.Current.CampaignData.Soulshards - 1);
        _battleData.SpentSoulshards++;
        _battleData.SelectedSlab = new Slab { SelectedAbility = blueAbility.Id };
        stateMachine.GotoState<SoulshardTurnState>();
    }

    private void RefreshSlabCharges()
    {
        // Sorting makes the queued enemy actions follow ascending slab order; for example, indexes
        // [3, 1] are handled as 1, then 3.
        var canceledIndexes = AIHelper.PotentialSwapedEnemyAbility(AbilityDatabase.GetAbilityById(_battleData.SelectedSlab.SelectedAbility), _battleData.SelectedSlab.Index);
        canceledIndexes.Sort();
        foreach (var index in canceledIndexes)
        {
            var slab = SingletonMonoBehaviour<SacrumProfanumActionPanel>.Instance.GetSlab(index);
            var ownedAbility = slab.SelectAbility;
            var doubleCardAbility = _battleData.SelectedDoubleCard.GetAbility(ownedAbility.AbilityManaType);
            
            // After a stealth ability the charges are left unchanged, but the zero check below
            // still runs on the stored value.
            if (!_battleData.IsHeroUsedStealthAbility)
            {
                _battleData.SacrumProfanumData.UpdateAbilityCharges(index, ownedAbility.AbilityManaType);
                var charges = _battleData.SacrumProfanumData.GetAbilityCHarges(index, ownedAbility.AbilityManaType);
                slab.RefreshAbilityCharges(charges, ownedAbility.AbilityManaType);
            }

            // Each slab at 0 charges is queued as an enemy action with its index and ability, and
            // the panel's Setup runs once for each such slab.
            if (_battleData.SacrumProfanumData.GetAbilityCHarges(index, ownedAbility.AbilityManaType) == 0)
            {
                _battleData.EnemyTurnActionQueue.Enqueue(new Slab
                {
                    Index = index,
                    SelectedAbility = ownedAbility.Id,
                });
                SingletonMonoBehaviour<SacrumProfanumActionPanel>.Instance.Setup();
            }
        }
    }

    private void OnCancelCard()
    {
        // While the tutorial is unfinished, cancelling does nothing and the card stays selected.
        if (SingletonMonoBehaviour<BattleTutorialManager>.Instance.IsTutorialFinished())
        {
            SingletonMonoBehaviour<SacrumProfanumActionPanel>.Instance.StopBlink();
            _battleData.AbilityTarget = null;
            SingletonMonoBehaviour<SacrumProfanumActionPanel>.Instance.ResetSlabsVisuals();
            HideAbilityTargetIndicators();
            _battleInputController.CancelCardSelecting();
            stateMachine.GotoState<PlayerStateIdle>();
        }
    }

    protected override void OnDeactivate()
    {
        UnregisterInput();
        _characterView.AbilityTargetClicked -= OnCharacterClick;
        // Unsubscribing goes through Instance, so each singleton is checked first; the character
        // view is a serialized field and needs no check.
        if (SingletonMonoBehaviour<HandCardsManager>.IsInstantiated)
        {
            SingletonMonoBehaviour<HandCardsManager>.Instance.CancleCardInteraction -= OnCancelCard;
        }
        if (SingletonMonoBehaviour<SacrumProfanumActionPanel>.IsInstantiated)
        {
            SingletonMonoBehaviour<SacrumProfanumActionPanel>.Instance.OnStelaSubmit -= OnStelaSubmit;
            SingletonMonoBehaviour<SacrumProfanumActionPanel>.Instance.OnStelaHighlight -= OnStelaHighlight;
        }
    }

    private void HideAbilityTargetIndicators()
    {
        _battleData.Hero.View.HideAbilitytargetIndicator();
        _battleData.CurrentEnemy.View.HideAbilitytargetIndicator();
    }

    /// <summary>
    /// Switches the interaction mask on, which this state never switches off. It yields one frame
    /// before CastAbility continues.
    /// </summary>
    private IEnumerator RemoveListItemCoroutine(Ability ability)
    {
        _interactionMask.SetActive(true);
        SingletonMonoBehaviour<HandCardsManager>.Instance.SendCardToPlayedCardPosition(_battleData.SelectedCard);
        _battleData.SelectedCard.ShowOutlineForSingleAbility(ability);
        _battleData.ActiveCard = _battleData.SelectedCard;
        yield return null;
    }

    protected override void OnActiveUpdate()
    {
        // Releasing the right mouse button cancels in the same way as the Cancel input action and
        // the hand's cancel event.
        if (Input.GetMouseButtonUp(1))
        {
            OnCancelCard();
        }
    }
}
