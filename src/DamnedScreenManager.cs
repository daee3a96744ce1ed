/*
 * Drives a screen where the hero's damned cards are split between an active slot group, capped by
 * Domination, and an available slot group, and are moved between them by drag, right click or
 * gamepad. Show rebuilds everything from campaign data in order: will indicators, slot rows and
 * pooled cards, the will state, then input and navigation. Attach and detach events from the two
 * slot managers write each move back to the hero and refresh the will indicators.
 * _currentDamnedSlotSelected is shared by OnSelected, the navigation coroutine and
 * TryMoveCurrentCard. Awake must run before Show because it creates the pools and subscriptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.CoreGame.Data;
using Assets.Scripts.CoreGame.Data.Souls;
using CoreGame.Characters;
using CoreGame.Data.Characters;
using Extensions;
using I2.Loc;
using Rewired;
using TMPro;
using Tools.Pooling;
using Tools.uGUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DamnedScreenManager : MonoBehaviour {

	public event Action OnBackButtonClicked;

	/// <summary>
	/// Passed to both slot managers' Initialize and returned by the default
	/// CanDamnedCardBehaviourBeMoved, which derived classes may override per card.
	/// </summary>
	[SerializeField] private bool _allowDamnedSwitching = true;
	/// <summary>
	/// Localization key that is translated and shown when a card reports an action it is not
	/// allowed to take.
	/// </summary>
	[SerializeField][TermsPopup("")] private string _damnedSwitchBlockedKey = "UI/UI_DamnedBlocked";
	[SerializeField] protected GameObject _mainContainer;
	[SerializeField] protected Button _backButton;
	[SerializeField] protected Button _anvilActionButton;
	[SerializeField] private MiniMessageBehaviour _miniMessageBehaviour;

	[SerializeField][Space] private Image _damnedImage;
	[SerializeField] private TextMeshProUGUI _damnedNameText;
	[SerializeField] private TextMeshProUGUI _damnedValueText;
	[SerializeField] private TextMeshProUGUI _damnedDescriptionText;
	[SerializeField] private GameObject[] _damnedWillCostIcons = new GameObject[0];
	
	[SerializeField][Space] protected DamnedCardSlotsManager _activeDamnedCardSlotsManager;
	[SerializeField] protected DamnedCardSlotsManager _availableDamnedCardSlotsManager;
	[SerializeField] protected Transform _availableDamnedCardSlotsRowsContainer;
	[SerializeField] protected Transform _availableDamnedCardSlotsRowPrefab;
	/// <summary>
	/// Slots per row, used to work out how many rows the available group needs.
	/// </summary>
	[SerializeField] protected int _availableDamnedCardSlotsRowSlotsCount = 6;
	[SerializeField] private Transform _damnedCardsDragContainer;
	[SerializeField] private Transform _willIndicatorsContainer;
	[SerializeField] private WillIndicatorBehaviour _willIndicatorBehaviourPrefab;
	[SerializeField] private Canvas _canvas;
	
	[SerializeField][Space] private DamnedCardBehaviour _damnedCardPrefab;
	/// <summary>
	/// Set only by OnSelected and never cleared here, so after Hide and Show it still points at the
	/// last chosen slot, which the navigation coroutine then reselects.
	/// </summary>
	protected DamnedCardSlotBehaviour _currentDamnedSlotSelected;

	protected ObjectPool<DamnedCardBehaviour> _damnedCardsPool;
	private ObjectPool<WillIndicatorBehaviour> _willIndicatorsBehavioursPool;
	
	/// <summary>
	/// Holds one indicator per point of the hero's Will, and is rebuilt on every Show.
	/// </summary>
	private WillIndicatorBehaviour[] _availableWillIndicatorBehaviours = new WillIndicatorBehaviour[0];
	
	private ObjectPool<Transform> _damnedCardSlotsRowsPool;
	
	protected Rewired.Player _player;
	protected UiInputContext _inputContext;
	/// <summary>
	/// Reflects the container, not this gameObject, because Hide deactivates only the container.
	/// </summary>
	public bool IsActive => _mainContainer.activeInHierarchy;

	protected virtual void Awake() {
		_mainContainer.SetActive(false);

		// Card and row pools are created here, so Show cannot work before Awake has run.
		_damnedCardsPool = new ObjectPool<DamnedCardBehaviour>(_damnedCardPrefab, _mainContainer.transform);
		_willIndicatorsBehavioursPool = new ObjectPool<WillIndicatorBehaviour>(_willIndicatorBehaviourPrefab, _willIndicatorsContainer);
		_damnedCardSlotsRowsPool = new ObjectPool<Transform>(_availableDamnedCardSlotsRowPrefab, _availableDamnedCardSlotsRowsContainer);
		
		_backButton.onClick.AddListener(BackButtonOnClicked);

		_activeDamnedCardSlotsManager.OnDamnedCardBehaviourDetached += ActiveDamanedCardSlotsManagerOnDamnedCardBehaviourDetached;
		_activeDamnedCardSlotsManager.OnDamnedCardBehaviourAttached += ActiveDamanedCardSlotsManagerOnDamnedCardBehaviourAttached;
		_activeDamnedCardSlotsManager.OnErrorMessage += DamanedCardSlotsManagerOnErrorMessage;
		
		_availableDamnedCardSlotsManager.OnDamnedCardBehaviourDetached += AvailableDamanedCardSlotsManagerOnDamnedCardBehaviourDetached;
		_availableDamnedCardSlotsManager.OnDamnedCardBehaviourAttached += AvailableDamanedCardSlotsManagerOnDamnedCardBehaviourAttached;
		_availableDamnedCardSlotsManager.OnErrorMessage += DamanedCardSlotsManagerOnErrorMessage;

		// If ReInput.players is null, _player stays null.
		_player = ReInput.players?.GetPlayer(0);
	}

	public virtual void Show() {
		gameObject.SetActive(true);
		_mainContainer.SetActive(true);

		// The indicators must exist before UpdateAvailableWill walks them, and the slots must be
		// set up before navigation collects their buttons.
		SetupIntialWillIndicators();
		SetupDamned();
		UpdateAvailableWill();
		
		RegisterInput();
		RebuildGamepadNavigation();
	}

	public virtual void Hide() {
		// The gameObject itself stays active, so IsActive becomes false while components on it
		// keep running.
		_mainContainer.SetActive(false);
		
		_miniMessageBehaviour.ResetMessage();
		
		UnregisterInput();
	}

	private void SetupIntialWillIndicators() {
		var characterWill = CharacterStatHelper.CampaignHero.Will;
		// Earlier indicators go back to the pool before new ones are taken, so a Will of 5 always
		// ends with exactly five visible indicators.
		_willIndicatorsBehavioursPool.DisableAll();
		_availableWillIndicatorBehaviours = new WillIndicatorBehaviour[characterWill];
		for(var i = 0; i < characterWill; i++) {
			_availableWillIndicatorBehaviours[i] = CreateWillIndicatorBehaviour();
		}
	}

	protected virtual void SetupDamned() {
		var hero = GameData.Current.CampaignData.Hero;
		
		// Domination caps the active group, while the available group is given int.MaxValue.
		var maximumActiveDamned = hero.Domination;
		// The total count of damned sets how many rows of available slots are built.
		SetupAvailableDamnedSlots(hero.AllDamned.Count());
		
		_activeDamnedCardSlotsManager.Initialize(_allowDamnedSwitching, true, maximumActiveDamned);
		_availableDamnedCardSlotsManager.Initialize(_allowDamnedSwitching, false, int.MaxValue);
		
		// One list is reused: it is filled with active cards and handed to the active manager,
		// then cleared and refilled with available cards.
		var damnedCardBehaviours = new List<DamnedCardBehaviour>(4);
		// The details panel shows the first active damned, otherwise the first available one,
		// otherwise it is cleared with null.
		var detailsDisplayed = false;
		// Cards from a previous Show go back to the pool before being reused here.
		_damnedCardsPool.DisableAll();
		
		foreach(var activeDamnedId in hero.ActiveDamned) {
			var damnedSoulDataHolder = SoulsDatabase.GetDamnedDataHolderById(activeDamnedId);
			var damnedCardBehaviour = CreateDamnedCard(damnedSoulDataHolder, CanDamnedCardBehaviourBeMoved(damnedSoulDataHolder));
			damnedCardBehaviours.Add(damnedCardBehaviour);

			if(!detailsDisplayed) {
				DisplayDamnedDetails(damnedSoulDataHolder);
				detailsDisplayed = true;
			}
		}
		
		_activeDamnedCardSlotsManager.AttachDamnedCardBehaviours(damnedCardBehaviours);
		
		damnedCardBehaviours.Clear();

		foreach(var availableDamenedId in hero.AvailableDamned) {
			var damnedSoulDataHolder = SoulsDatabase.GetDamnedDataHolderById(availableDamenedId);
			var damnedCardBehaviour = CreateDamnedCard(damnedSoulDataHolder, CanDamnedCardBehaviourBeMoved(damnedSoulDataHolder));
			damnedCardBehaviours.Add(damnedCardBehaviour);

			if(!detailsDisplayed) {
				DisplayDamnedDetails(damnedSoulDataHolder);
				detailsDisplayed = true;
			}
		}

		if(!detailsDisplayed) {
			DisplayDamnedDetails(null);
		}
		
		_availableDamnedCardSlotsManager.AttachDamnedCardBehaviours(damnedCardBehaviours);

		// Every slot in both groups reports selection to OnSelected.
		for(var i = 0; i < _activeDamnedCardSlotsManager.DamnedCardSlots.Length; i++) {
			_activeDamnedCardSlotsManager.DamnedCardSlots[i].OnSelected += OnSelected;
		}
		
		for(var i = 0; i < _availableDamnedCardSlotsManager.DamnedCardSlots.Length; i++) {
			_availableDamnedCardSlotsManager.DamnedCardSlots[i].OnSelected += OnSelected;
		}
	}

	protected void UpdateAvailableWill() {
		// Indicators from index availableWill upward are marked used. For example, with 5
		// indicators and 3 available will, indices 0 to 2 are free and 3 to 4 are used; 0 or less
		// marks all of them used.
		var availableWill = CharacterStatHelper.GetAvailableWill();

		for(var i = 0; i < _availableWillIndicatorBehaviours.Length; i++) {
			_availableWillIndicatorBehaviours[i].SetUsedState(i >= availableWill);
		}
	}

	protected void DisplayDamnedDetails(SoulDataHolder damnedDataHolder) {
		// Every widget is optional. A null holder hides and blanks each widget that is present.
		var isDataNull = damnedDataHolder == null;
		
		if(_damnedImage != null) {
			_damnedImage.gameObject.SetActive(!isDataNull);
			_damnedImage.sprite = damnedDataHolder?.AvatarSprite;
		}
		
		if(_damnedNameText != null) {
			_damnedNameText.gameObject.SetActive(!isDataNull);
			// The translated name is used when there is one; otherwise the raw key is shown.
			_damnedNameText.text = damnedDataHolder?.NameTranslation ?? damnedDataHolder?.NameKey;
		}
		
		if(_damnedValueText != null) {
			_damnedValueText.gameObject.SetActive(!isDataNull);
			_damnedValueText.text = damnedDataHolder?.Value.ToString();
		}
		
		if(_damnedDescriptionText != null) {
			_damnedDescriptionText.gameObject.SetActive(!isDataNull);
			_damnedDescriptionText.text = damnedDataHolder?.EffectsDescriptionTranslation ?? damnedDataHolder?.DescriptionKey;
		}

		for(var i = 0; i < _damnedWillCostIcons.Length; i++) {
			var damnedWillCostIcon = _damnedWillCostIcons[i];
			if(damnedWillCostIcon == null)
				continue;

			var index = i;
			// willCost is a nullable int, so a null holder makes the comparison false and hides
			// every icon. With a WillCost of 2, only icons 0 and 1 are shown.
			var willCost = damnedDataHolder?.WillCost;
			damnedWillCostIcon.SetActive(index < willCost && !isDataNull);
		}
	}

	private void SetupAvailableDamnedSlots(int damnedCount) {
		
		// Cards still attached to the old slots are moved under the main container and disabled,
		// so they survive when the rows holding those slots are destroyed.
		foreach(var slotBehaviour in _availableDamnedCardSlotsManager.GetDamnedCardSlotBehaviours())
		{
			if(slotBehaviour.AttachedDamnedCardBehaviour != null)
			{
				slotBehaviour.AttachedDamnedCardBehaviour.transform.SetParent(_mainContainer.transform);
				slotBehaviour.AttachedDamnedCardBehaviour.Disable();
			}
		}
		
		_damnedCardSlotsRowsPool.DestroyAll();
		
		// Rows = ceil(count / slots per row), with a minimum of 1. For example, 13 damned at 6 per
		// row gives ceil(2.17) = 3 rows, and 0 damned still gives 1 row.
		var requiredUiRowsCount = Mathf.Clamp(Mathf.Ceil((float) damnedCount / _availableDamnedCardSlotsRowSlotsCount), 1, int.MaxValue);
		
		for(var i = 0; i < requiredUiRowsCount; i++) {
			CreateDamnedCardSlotsRow();
		}
	}

	private Transform CreateDamnedCardSlotsRow() {
		return _damnedCardSlotsRowsPool.GetPooledObject();
	}

	/// <summary>
	/// Takes a pooled card, parents it (by default under the main container), initializes it and
	/// subscribes this screen to its drag, click, blocked-action and selection events.
	/// </summary>
	protected virtual DamnedCardBehaviour CreateDamnedCard(SoulDataHolder damnedData, bool allowDamnedCardMove, Transform optionalParent = null) {
		if(optionalParent == null)
			optionalParent = _mainContainer.transform;
		
		var damnedCardBehaviour = _damnedCardsPool.GetPooledObject();
		damnedCardBehaviour.transform.SetParent(optionalParent);
		
		damnedCardBehaviour.Initialize(damnedData, allowDamnedCardMove);
		damnedCardBehaviour.OnBegunDrag += DamnedCardBehaviourOnBegunDrag;
		damnedCardBehaviour.OnContinuedDrag += DamnedCardBehaviourOnContinuedDrag;
		damnedCardBehaviour.OnEndedDrag += DamnedCardBehaviourOnEndedDrag;
		damnedCardBehaviour.OnLeftClicked += DamnedCardBehaviourOnLeftClicked;
		damnedCardBehaviour.OnRightClicked += DamnedCardBehaviourOnRightClicked;
		damnedCardBehaviour.OnUnallowadActionTried += DamnedCardBehaviourOnUnallowedActionTried;
		
		damnedCardBehaviour.OnAttachedSlotSelected += OnSelected;
		
		return damnedCardBehaviour;
	}

	protected WillIndicatorBehaviour CreateWillIndicatorBehaviour() {
		return _willIndicatorsBehavioursPool.GetPooledObject();
	}

	protected void OnSelected(DamnedCardSlotBehaviour damnedCardSlotBehaviour) {

		// An empty selected slot highlights itself, and an occupied one highlights its card
		// instead. Every other slot and card is unhighlighted, and the details panel shows the
		// selected card or clears when the slot is empty.
		_currentDamnedSlotSelected = damnedCardSlotBehaviour;

		var allSlots = GetAllSlots();
		for(var i = 0; i < allSlots.Count; i++) {
			var slot = allSlots[i];
			var isCurrentlySelected = slot == _currentDamnedSlotSelected;
			
			slot.SetSelectedState(isCurrentlySelected && slot.AttachedDamnedCardBehaviour == null);
			
			//If there is no card attached to this slot, highlight it as being selected (it's been selected, but not attached yet)
			if(slot.AttachedDamnedCardBehaviour != null)
				slot.AttachedDamnedCardBehaviour.SetSelectedState(isCurrentlySelected);//If there is, highlight the card as being selected instead
		}
		
		DisplayDamnedDetails(damnedCardSlotBehaviour.AttachedDamnedCardBehaviour?.DamnedData);
	}

	/// <summary>
	/// Active slots come before available ones, which sets both the navigation order and the
	/// default first selection.
	/// </summary>
	protected virtual List<DamnedCardSlotBehaviour> GetAllSlots() {
		var slots = new List<DamnedCardSlotBehaviour>();
		slots.AddRange(_activeDamnedCardSlotsManager.DamnedCardSlots);
		slots.AddRange(_availableDamnedCardSlotsManager.DamnedCardSlots);
		return slots;
	}

	protected virtual void RebuildGamepadNavigation() {
		// The coroutine runs on this MonoBehaviour, so the gameObject must be active; Show
		// activates it first.
		StartCoroutine(SetupNavigationCoroutine());
	}

	private IEnumerator SetupNavigationCoroutine()
	{
		//Force a canvas update so that the layout groups get setup - otherwise the navigation spawns in the wrong places.
		Canvas.ForceUpdateCanvases();
		
		// Waiting until the end of the frame lets layout settle before slot positions are read for
		// explicit navigation.
		yield return new WaitForEndOfFrame();
		
		var selectables = GetAllSlots().Select(b => b.Button).Where(selectable => selectable != null).ToList<Selectable>();

		ControlsNavigationHelper.SetupExplicitNavigationForSelectables(selectables);

		// The first slot button is the default, but the remembered selection takes precedence.
		var firstToSelect = selectables.Count > 0 ? selectables[0] : null;

		if(_currentDamnedSlotSelected != null)
		{
			firstToSelect = _currentDamnedSlotSelected.Button;
		}
		
		// Selection is only pushed when an input context exists; Show creates one in RegisterInput
		// before this coroutine resumes.
		if(_inputContext != null)
		{
			_inputContext.FirstToSelect = firstToSelect.gameObject;
			_inputContext.LastSelected = _inputContext.FirstToSelect;
			 
			EventSystem.current.SetSelectedGameObject(firstToSelect.gameObject);
		}
	}
	
	protected virtual void TryMoveCurrentCard(DamnedCardBehaviour c)
	{
		// Moves the selected slot's card to the first empty slot that is active in the hierarchy
		// in the other group; if there is none, nothing moves. Only one of the two blocks can
		// match, because a slot belongs to one group.
		if(_activeDamnedCardSlotsManager.DamnedCardSlots.Contains(_currentDamnedSlotSelected))
		{
			var slotToDropCard = _availableDamnedCardSlotsManager.DamnedCardSlots.ToList().Find(x=> x.gameObject.activeInHierarchy && x.AttachedDamnedCardBehaviour == null);
			if(slotToDropCard != null) slotToDropCard.DropCard(_currentDamnedSlotSelected.AttachedDamnedCardBehaviour);
		}
		
		if(_availableDamnedCardSlotsManager.DamnedCardSlots.Contains(_currentDamnedSlotSelected))
		{
			var slotToDropCard = _activeDamnedCardSlotsManager.DamnedCardSlots.ToList().Find(x=> x.gameObject.activeInHierarchy && x.AttachedDamnedCardBehaviour == null);
			if(slotToDropCard != null) slotToDropCard.DropCard(_currentDamnedSlotSelected.AttachedDamnedCardBehaviour);
		}
		
		// Re-fires the selected slot's click and keeps gamepad focus on that slot.
		_currentDamnedSlotSelected.GetButton().onClick.Invoke();
		EventSystem.current.SetSelectedGameObject(_currentDamnedSlotSelected.GetButton().gameObject);
	}

	protected virtual bool CanDamnedCardBehaviourBeMoved(SoulDataHolder damnedCardDataHolder) {
		return _allowDamnedSwitching;
	}
	
	protected virtual void BackButtonOnClicked() {
		// Subscribers take over the back action, and Hide runs only when there are none.
		if(OnBackButtonClicked == null)
			Hide();
		else
			OnBackButtonClicked?.Invoke();
	}
	
	private void DamnedCardBehaviourOnBegunDrag(DamnedCardBehaviour damnedCardBehaviour) {
		// The card is reparented to the drag container while keeping its world position, then
		// snapped to the container's origin.
		damnedCardBehaviour.transform.SetParent(_damnedCardsDragContainer, true);
		damnedCardBehaviour.transform.localPosition = Vector3.zero;
	}
	
	private void DamnedCardBehaviourOnContinuedDrag(DamnedCardBehaviour damnedCardBehaviour) {
		// The mouse screen point is converted to a canvas-local point through the canvas camera
		// and then back to world space, so the card follows the cursor.
		RectTransformUtility.ScreenPointToLocalPointInRectangle(_canvas.transform as RectTransform,
			Input.mousePosition, _canvas.worldCamera, out var pos);
		
		damnedCardBehaviour.transform.position = _canvas.transform.TransformPoint(pos);
	}
	
	private void DamnedCardBehaviourOnEndedDrag(DamnedCardBehaviour damnedCardBehaviour) {
		// On release the card returns under whichever slot it is attached to at that moment, which
		// may be a new one if the drop reattached it.
		damnedCardBehaviour.transform.SetParent(damnedCardBehaviour.AttachedDamnedCardSlotBehaviour.transform);
		damnedCardBehaviour.transform.localPosition = Vector3.zero;
	}

	protected virtual void DamnedCardBehaviourOnLeftClicked(DamnedCardBehaviour damnedCardBehaviour) {
		DisplayDamnedDetails(damnedCardBehaviour.DamnedData);
	}

	protected virtual void DamnedCardBehaviourOnRightClicked(DamnedCardBehaviour damnedCardBehaviour) {
		DamnedCardSlotsManager manager;

		//Determine which manager to query (moving damned from one active slot to the first available one, or from available slot to the active one).
		if(_activeDamnedCardSlotsManager.HasDamnedCardBehaviour(damnedCardBehaviour))
			manager = _availableDamnedCardSlotsManager;
		else
			manager = _activeDamnedCardSlotsManager;

		//If the other manager contains an empty slot for this card, attach it.
		var availableDamnedCardSlotBehaviour = manager.FindAvailableDamnedCardSlotBehaviour();
		if(availableDamnedCardSlotBehaviour != null)
			manager.AttachDamnedCardBehaviourToSlot(availableDamnedCardSlotBehaviour, damnedCardBehaviour);
		//Otherwise play unhappy audio
		else
			SingletonMonoBehaviour<AudioManager>.Instance.PlayOneShotSfx(GameSettings.GeneralAudioSettings.UiErrorSFX, 0f);
	}

	protected void DamnedCardBehaviourOnUnallowedActionTried()
	{
		// Plays the same error sound used for a failed right-click move, plus the translated
		// blocked message.
		SingletonMonoBehaviour<AudioManager>.Instance.PlayOneShotSfx(GameSettings.GeneralAudioSettings.UiErrorSFX, 0f);
		_miniMessageBehaviour.ShowMessage(_damnedSwitchBlockedKey.Translate(true));
	}

	private void ActiveDamanedCardSlotsManagerOnDamnedCardBehaviourDetached(DamnedCardSlotBehaviour damnedCardSlotBehaviour, 
		DamnedCardBehaviour damnedCardBehaviour) {
		// Active-group events pass false and available-group events pass true, so a move between
		// groups becomes a remove from one and an add to the other with matching flags. Each
		// change then refreshes the will indicators.
		GameData.Current.CampaignData.Hero.RemoveDamned(damnedCardBehaviour.DamnedData.SoulId, false);
		UpdateAvailableWill();
	}
	
	private void ActiveDamanedCardSlotsManagerOnDamnedCardBehaviourAttached(DamnedCardSlotBehaviour damnedCardSlotBehaviour, 
		DamnedCardBehaviour damnedCardBehaviour) {
		GameData.Current.CampaignData.Hero.AddDamned(damnedCardBehaviour.DamnedData.SoulId, false);
		UpdateAvailableWill();
	}

	private void AvailableDamanedCardSlotsManagerOnDamnedCardBehaviourDetached(DamnedCardSlotBehaviour damnedCardSlotBehaviour, 
		DamnedCardBehaviour damnedCardBehaviour) {
		GameData.Current.CampaignData.Hero.RemoveDamned(damnedCardBehaviour.DamnedData.SoulId, true);
		UpdateAvailableWill();
	}
	
	private void AvailableDamanedCardSlotsManagerOnDamnedCardBehaviourAttached(DamnedCardSlotBehaviour damnedCardSlotBehaviour, 
		DamnedCardBehaviour damnedCardBehaviour) {
		GameData.Current.CampaignData.Hero.AddDamned(damnedCardBehaviour.DamnedData.SoulId, true);
		UpdateAvailableWill();
	}

	/// <summary>
	/// Both slot managers send their error text to the same mini message.
	/// </summary>
	private void DamanedCardSlotsManagerOnErrorMessage(DamnedCardSlotsManager damnedCardSlotsManager, string errorMessage) {
		_miniMessageBehaviour.ShowMessage(errorMessage);
	}

	protected virtual void RegisterInput()
	{
		// The context is built once and reused on later Shows. Cancel invokes the back button's
		// click, so it follows the same path as BackButtonOnClicked.
		if(_inputContext == null)
		{
			_inputContext = new UiInputContext(
				hideCursor: true,
				null,
				7
			);

			_inputContext.RegisterInputAction(InputActions.Cancel, _backButton.onClick.Invoke);
			// The tab and pause actions are registered with no handler.
			_inputContext.RegisterInputAction(InputActions.UIPreviousTab, null);
			_inputContext.RegisterInputAction(InputActions.UINextTab, null);
			_inputContext.RegisterInputAction(InputActions.PauseGamepad, null);
		}
		
		UiInputListener.RegisterContext(_inputContext);
	}
	
	private void UnregisterInput()
	{
		// The same context instance is unregistered and kept for the next RegisterInput.
		UiInputListener.UnregisterContext(_inputContext);
	}
}
