/*
 * Prepares each player turn and waits for the player to pick a card half, redraw, or click a
 * character. OnActivate clears the previous card, slab, target and double-card selections and
 * advances the turn counter. It also sets tutorial-dependent buttons and triggers, and registers
 * event and input handlers that OnDeactivate removes. A card click stores the selection and moves
 * to PlayerStateAbilitySelected with the clicked list item. Redraw marks an enemy redraw turn and
 * moves to DiscardCardsState. Gamepad navigation is built by a coroutine once the hand's cards
 * stop animating.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using CoreGame.Abilities;
using CoreGame.Data.Ability;
using CoreGame.Data.Characters;
using CoreGame.Data.Enumerations;
using I2.Loc;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Serialization;
using Visuals.Characters;

//Player state in which the player is still able to play cards.
public class PlayerStateIdle : GameState 
{
    [SerializeField] private CharacterViewManager _characterViewManager;
    [SerializeField] private PlayerSkillsPanel _playerSkillsPanel;
    [SerializeField] private GameObject _topBar;
    [SerializeField] private GameObject _inputBlocker;
    [SerializeField] private Button _redrawButton;
    [SerializeField] private Button _pauseMenuButton;
    [SerializeField] private Button _sneekSlabsButton;
    
    private CoreGame.Data.Game.Tactic.BattleData _battleData => GameData.Current.BattleData;
    /// <summary>
    /// Uses activeInHierarchy, so an inactive parent also makes this false.
    /// </summary>
    public bool IsInputBlockerActive => _inputBlocker.activeInHierarchy;

    private UiInputContext _inputContext;
    
    protected override void OnActivate()
    {
        // The sneak button is optional, so each access checks it for null. It is enabled each turn
        // and disabled when leaving for a card selection or a redraw.
        if (_sneekSlabsButton != null)
        {
            _sneekSlabsButton.interactable = true;
        }
        
        _battleData.IsEnemyStartAbilityTurn = false;
        _battleData.SelectedCard = null;
        RedrawHelper.CreateRedrawResult();
        SingletonMonoBehaviour<RedrawPanel>.Instance.UpdatePanel();
        
        _battleData.LastPlayingDoubleCard = null;
        // Turn increases on each activation, including a return here after a cancelled card
        // selection.
        _battleData.Turn++;

        // Redraw is disabled while CurrentTutorial is 0 or 1 and enabled for any other value.
        _redrawButton.interactable = _battleData.TutorialData.CurrentTutorial != 0 && _battleData.TutorialData.CurrentTutorial != 1;

        // Only an unfinished tutorial fight hides the input blocker; in other cases its state is
        // left as it was.
        if (GameData.CurrentNodeType == CampaignMapNodeType.TutorialFight && !_battleData.TutorialData.IsTutorialFinished && _inputBlocker != null)
        {
            _inputBlocker.SetActive(false);
        }
        
        _battleData.SelectedSlab = null;

        // Enables pause only for a finished tutorial fight; in other fights the button is left as
        // it was.
        if (GameData.CurrentNodeType == CampaignMapNodeType.TutorialFight && _battleData.TutorialData.IsTutorialFinished)
        {
            _pauseMenuButton.interactable = true;
        }

        _playerSkillsPanel.RefreshLi();
        // These handlers are active only while this state is, since OnDeactivate unregisters them.
        EventCallbacks.EventSystem.Register<EventCallbacks.CharacterClickedEventInfo>(OnCharacterClicked);
        EventCallbacks.EventSystem.Register<EventCallbacks.AbilityClickedEventInfo>(OnAbilityClicked);
        // Added on each activation and removed in OnDeactivate, so the listener is not stacked
        // across turns.
        _redrawButton.onClick.AddListener(RedrawCards);
        SingletonMonoBehaviour<CharacterViewManager>.Instance.RefreshStatBuffPanels();
        // The hero starts each turn as the active fighter; OnCharacterClicked can only replace it
        // with another hero.
        _battleData.ActiveFighter = _battleData.Hero;
        SingletonMonoBehaviour<CharacterViewManager>.Instance.ShowAggroIndicatorsForCurrentAiAction();
        _battleData.SelectedDoubleCard = null;
        _battleData.AbilityTarget = null;

        // The greeting is attempted on each activation while the Greeting flag is false.
        if (!BattleSpeechHelper.EnemyBattleSpeechData.Greeting)
        {
            StartCoroutine(EnemyGreetingTutorialBypassCoroutine());
        }
        
        
        if (!_battleData.SoulData.IsGianRageEffectActivated)
        {
            DamnedEffectHelper.ApplyGianRageEffect();
        }

        // Input is registered before the coroutine starts because WaitForNavigationSetup writes
        // FirstToSelect into this context and checks that it is active.
        RegisterInput();
        StartCoroutine(WaitForNavigationSetup());
        
        SingletonMonoBehaviour<BattleTutorialManager>.Instance.HideTutorial();
        
        if(!_battleData.TutorialData.IsTutorialFinished)
        {
            SingletonMonoBehaviour<BattleTutorialManager>.Instance.TriggerPart1Tut1();
            SingletonMonoBehaviour<BattleTutorialManager>.Instance.TriggerPart5Tut1();
            SingletonMonoBehaviour<BattleTutorialManager>.Instance.TriggerPart8Tut1();
            SingletonMonoBehaviour<BattleTutorialManager>.Instance.TriggerPart1Tut2();
            SingletonMonoBehaviour<BattleTutorialManager>.Instance.TriggerPart5Tut2();
            SingletonMonoBehaviour<BattleTutorialManager>.Instance.TriggerPart8Tut2();
            SingletonMonoBehaviour<BattleTutorialManager>.Instance.TriggerPart1Tut3();
            SingletonMonoBehaviour<BattleTutorialManager>.Instance.TriggerPart4Tut3();
            SingletonMonoBehaviour<BattleTutorialManager>.Instance.TriggerPart6Tut3();
        }
    }

    private void SetupCardsNavigation()
    {
        // The blue and then the red half of each active card come first, then the enemy and hero
        // status effects, then the damned items; explicit navigation is built from this order.
        var selectables = new System.Collections.Generic.List<Selectable>();

        var activeCards = SingletonMonoBehaviour<HandCardsManager>.Instance.GetCards().ActiveObjects;
        foreach (var card in activeCards)
        {
            selectables.Add(card.BlueHalf.GetComponent<Selectable>());
            selectables.Add(card.RedHalf.GetComponent<Selectable>());
        }
        
        selectables.AddRange(_battleData.CurrentEnemy.View.StatEffectPanel.StatEffectListItems.Select(li => li.GetComponent<Selectable>()));
        selectables.AddRange(_battleData.Hero.View.StatEffectPanel.StatEffectListItems.Select(li => li.GetComponent<Selectable>()));
        selectables.AddRange(SingletonMonoBehaviour<DamnedView>.Instance.ListItems.Select(item => item.GetComponent<Selectable>()));

        Tools.uGUI.ControlsNavigationHelper.SetupExplicitNavigationForSelectables(selectables);
    }
    
    private void RegisterInput()
    {
        if (_inputContext == null)
        {
            // Each action is bound with a null handler.
            _inputContext = new UiInputContext(true, null, 9);
            _inputContext.RegisterInputAction(InputActions.Pause, null);
            _inputContext.RegisterInputAction(InputActions.BattleSneakPeak, null);
            _inputContext.RegisterInputAction(InputActions.BattleRedraw, null);
            _inputContext.RegisterInputAction(InputActions.BattleOpenDiscard, null);
            _inputContext.RegisterInputAction(InputActions.BattleOpenDraw, null);
        }
        // Cleared on each activation so no card from the previous turn remains the first selection
        // until WaitForNavigationSetup picks a new one.
        _inputContext.FirstToSelect = null;

        UiInputListener.RegisterContext(_inputContext);
    }

    private IEnumerator WaitForNavigationSetup()
    {
        // Checks once per frame and builds navigation only after no hand card is animating.
        while (SingletonMonoBehaviour<HandCardsManager>.Instance.HandCardsDataList.Any(li => li.IsAnimated))
        {
            yield return null;
        }
        
        SetupCardsNavigation();
        
        // Takes the blue half of the first active card that also has an entry in
        // HandCardsDataList; if none matches, FirstToSelect stays null.
        foreach (var card in SingletonMonoBehaviour<HandCardsManager>.Instance.GetCards().ActiveObjects)
        {
            if (SingletonMonoBehaviour<HandCardsManager>.Instance.HandCardsDataList.FirstOrDefault(handCardData => handCardData.CardListItem == card) != null)
            {
                _inputContext.FirstToSelect = card.BlueHalf.gameObject;
                break;
            }
        }

        // The selection is applied only in gamepad mode and while the context is active.
        if (InputHelper.IsGamepadMode() && _inputContext.IsActive)
        {
            EventSystem.current.SetSelectedGameObject(_inputContext.FirstToSelect);
        }
    }

    private void UnregisterInput()
    {
        UiInputListener.UnregisterContext(_inputContext);
    }

    public void ForceRedrawCards()
    {
        RedrawCards();
    }
    
    /// <summary>
    /// IsEnemyRedrawTurn is read later by PostAbilityState, which then swaps all enemy abilities.
    /// </summary>
    private void RedrawCards()
    {
        GlobalSkillTooltip.IsTooltipActive = false;
        SingletonMonoBehaviour<BattleTutorialManager>.Instance.HideTutorial();

        if(!_battleData.TutorialData.IsTutorialFinished)
        {
            SingletonMonoBehaviour<BattleTutorialManager>.Instance.HideTutorial();
        }

        _battleData.IsEnemyRedrawTurn = true;
        // Without a state machine the flag is still set, but no transition happens and the sneak
        // button is left unchanged.
        if (stateMachine != null)
        {
            if (_sneekSlabsButton != null)
            {
                _sneekSlabsButton.interactable = false;
            }
            stateMachine.GotoState<DiscardCardsState>();
        }
    }

    private IEnumerator EnemyGreetingTutorialBypassCoroutine()
    {
        // Waits three frames, then greets only if no popup window is open.
        yield return null;
        yield return null;
        yield return null;

        if (!PopupManager.HasOpenWindow)
        {
            BattleSpeechHelper.SpeakEnemyGreeting();
        }
    }

    private void OnCharacterClicked(EventCallbacks.CharacterClickedEventInfo characterClickedEventInfo)
    {
        // Only heroes become the active fighter; clicks on other characters are ignored.
        if (characterClickedEventInfo.ClickedCharacter is Hero)
        {
            _battleData.ActiveFighter = characterClickedEventInfo.ClickedCharacter;
        }
    }
    
    private void OnAbilityClicked(EventCallbacks.AbilityClickedEventInfo abilityClickedEventInfo)
    {
        AbilityHelper.SetAbilitySelected(abilityClickedEventInfo.ClickedCard.Id, _battleData.Hero);
        var data = new PlayerStateAbilitySelected.Data();
        // The list item is also passed through Data, and PlayerStateAbilitySelected writes it into
        // SelectedCard again when it activates.
        data.SelectedListItem = abilityClickedEventInfo.CardListItem;
        _battleData.SelectedCard = abilityClickedEventInfo.CardListItem;
        _battleData.LastPlayingDoubleCard = abilityClickedEventInfo.ClickedCard.Id;
        if (_sneekSlabsButton != null)
        {
            _sneekSlabsButton.interactable = false;
        }
        // The tutorial triggers below run after this transition call returns.
        stateMachine.GotoState<PlayerStateAbilitySelected, PlayerStateAbilitySelected.Data>(data);
        
        SingletonMonoBehaviour<BattleTutorialManager>.Instance.HideTutorial();
        if (!_battleData.TutorialData.IsTutorialFinished)
        {
            SingletonMonoBehaviour<BattleTutorialManager>.Instance.TriggerPart4Tut1();
            SingletonMonoBehaviour<BattleTutorialManager>.Instance.TriggerPart7Tut1();
            SingletonMonoBehaviour<BattleTutorialManager>.Instance.TriggerPart4Tut2();
            SingletonMonoBehaviour<BattleTutorialManager>.Instance.TriggerPart7Tut2();
            SingletonMonoBehaviour<BattleTutorialManager>.Instance.TriggerPart3Tut3();
        }
    }

    protected override void OnActiveUpdate() { }

    private void OnDisable()
    {
    }

    /// <summary>
    /// The list item removal runs as a separate coroutine that is not awaited; only a fixed 0.1
    /// second wait comes before temperance is applied to the hero ability pool. The pool is cleared
    /// after that, and the event is raised with a null payload.
    /// </summary>
    private IEnumerator ClearAblityPool()
    {
        StartCoroutine(_playerSkillsPanel.RemoveAllListItems());
        yield return new WaitForSeconds(0.1f);
        EffectHelper.ApplyTemperanceStatusEffect(_battleData.HeroesAbilityPool);
        _battleData.Hero.View.RefreshStatEffectsPanel();
        _battleData.ClearAbilityPool();
        EventCallbacks.EventSystem.RaiseEvent<EventCallbacks.EnterPlayerTurnStateEventInfo>(null);
    }

    protected override void OnDeactivate()
    {
        EventCallbacks.EventSystem.Unregister<EventCallbacks.CharacterClickedEventInfo>(OnCharacterClicked);
        EventCallbacks.EventSystem.Unregister<EventCallbacks.AbilityClickedEventInfo>(OnAbilityClicked);
        UnregisterInput();
        _redrawButton?.onClick.RemoveListener(RedrawCards);
        _redrawButton.interactable = false;
        // Stops the navigation and greeting coroutines if they are still waiting, so they cannot
        // act after the state has been left.
        StopAllCoroutines();
    }
}
