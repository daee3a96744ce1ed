/*
 * Builds a double card from one red and one blue ability, either as a new card or by editing an
 * existing one. Init fills pooled list items from the hero's unlocked abilities, split by mana
 * type, and can seed the creation section with the two abilities of an existing double card.
 * Dragging, double-clicking or submitting moves an item into the creation section's slots. The
 * section's events send displaced or removed items back to the lists. When a card is created or
 * edited, the view waits for the VFX clip, flies a card to the deck and returns the two slotted
 * items to their pools. Each change ends in RefreshListItems, which re-sorts the lists, restores
 * item states and rebuilds gamepad navigation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CoreGame.Data;
using CoreGame.Data.Ability;
using CoreGame.Data.Characters;
using DG.Tweening;
using I2.Loc;
using Tools;
using Tools.Pooling;
using Tools.uGUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CraftingView : MonoBehaviour
{
    [SerializeField] private Transform _redAbilityContainer;
    [SerializeField] private Transform _blueAbilityContainer;
    /// <summary>
    /// Parent for an item while it is dragged, which takes it out of its list container during the
    /// drag.
    /// </summary>
    [SerializeField] private Transform _abilityCardsDragContainer;
    [SerializeField] private HalfCardLi _abilityPrefRed;
    [SerializeField] private HalfCardLi _abilityPrefBlue;
    [SerializeField] private CardCreationSection _cardCreationSection;
    [SerializeField] private Button _backButton;
    /// <summary>
    /// One reused card instance that flies from the start point to the end point after each craft.
    /// It is hidden on enable and again when its scale tween ends.
    /// </summary>
    [SerializeField] private CardLI _animPref;
    [SerializeField] private Transform _animStartPos;
    [SerializeField] private Transform _animEndPos;
    [SerializeField] private float _animDuration;
    [SerializeField] private Vector3 _animNormalScale;
    [SerializeField] private Vector3 _animMinScale;
    /// <summary>
    /// The length of this animator's first clip sets the delay before the crafted card flies to the
    /// deck.
    /// </summary>
    [SerializeField] private Animator _creationVfx;
    [SerializeField] private GameObject _blueText;
    [SerializeField] private GameObject _redText;
    [SerializeField] private Canvas _canvas;
    
    private ObjectPool<HalfCardLi> _redAbilitiesPool;
    private ObjectPool<HalfCardLi> _blueAbilitiesPool;
    private Character _hero;
    /// <summary>
    /// Id of the double card being edited. When it is null or empty, SetupDoubleCard starts an
    /// empty card instead.
    /// </summary>
    private string _selectedDoubleCard;
    /// <summary>
    /// Set by Init and reset by OnDisable, so the lists are rebuilt only on the first Init after
    /// the panel is shown.
    /// </summary>
    private bool _initialized;
    
    /// <summary>
    /// Items currently sitting in the blue list and counted as available. An item placed in a slot
    /// is removed, and it is added back when it returns.
    /// </summary>
    private List<HalfCardLi> _unlockedBlueAbilities = new List<HalfCardLi>();
    private List<HalfCardLi> _unlockedRedAbilities = new List<HalfCardLi>();
    private List<Ability> _redAbilities;
    private List<Ability> _blueAbilities;
    /// <summary>
    /// Read through _hero, so Init must have set the hero before SetupAbilities runs.
    /// </summary>
    private IEnumerable<string> _unlockedAbilities => _hero.UnlockedAbilities;
    private List<string> _doubleCards => _hero.DoubeCards;
    /// <summary>
    /// Created on first use in RegisterInput and then reused for every later registration.
    /// </summary>
    private UiInputContext _inputContext;

    public event Action OnClosed;

    /// <summary>
    /// Pools and event subscriptions are made once here. Init calls the pools, so Awake must run
    /// before the first Init.
    /// </summary>
    private void Awake()
    {
        _redAbilities = new List<Ability>();
        _blueAbilities = new List<Ability>();
        _redAbilitiesPool = new ObjectPool<HalfCardLi>(_abilityPrefRed, _redAbilityContainer);
        _blueAbilitiesPool = new ObjectPool<HalfCardLi>(_abilityPrefBlue, _blueAbilityContainer);
        // The back button goes through the confirmation check rather than closing directly.
        _backButton.onClick.AddListener(ShowGenericPopup);

        _cardCreationSection.AbilityRemoved += CardAbilityRemoved;
        _cardCreationSection.CardDropped += OnCardDropped;
        _cardCreationSection.ChangedAbility += CardCreationOnAbilityChanged;
        _cardCreationSection.CreatedDoubleCard += CreateNewDoubleCard;
        _cardCreationSection.EditedDoubleCard += EditDoubleCard;
    }

    private void OnEnable()
    {
        _animPref.gameObject.SetActive(false);
    }

    /// <summary>
    /// Sorts each list by ascending Cost and applies that order to the sibling indices, so the
    /// layout shows the cheapest items first. For example, costs 3, 1, 2 end up at sibling indices
    /// 0, 1, 2 as 1, 2, 3. InitHalfCards creates items in descending order, but the refresh in Init
    /// re-sorts them this way.
    /// </summary>
    private void SortListItems()
    {
        if (_unlockedBlueAbilities != null && _unlockedBlueAbilities.Count > 0)
        {
            _unlockedBlueAbilities = _unlockedBlueAbilities.OrderBy(x => x.Ability.Cost).ToList();
            for (var i = 0; i < _unlockedBlueAbilities.Count; i++)
            {
                if (_unlockedBlueAbilities[i] != null)
                {
                    _unlockedBlueAbilities[i].transform.SetSiblingIndex(i);
                }
            }
        }

        if (_unlockedRedAbilities != null && _unlockedRedAbilities.Count > 0)
        {
            _unlockedRedAbilities = _unlockedRedAbilities.OrderBy(x => x.Ability.Cost).ToList();
            for (var i = 0; i < _unlockedRedAbilities.Count; i++)
            {
                if (_unlockedRedAbilities[i] != null)
                {
                    _unlockedRedAbilities[i].transform.SetSiblingIndex(i);
                }
            }
        }
    }

    /// <summary>
    /// Puts every listed item back into its enabled state. It then locks dragging on the red slot's
    /// item, or on the blue one only when no red item is slotted. RefreshListItems afterwards locks
    /// both slots.
    /// </summary>
    private void UnlockAllAbilities()
    {
        foreach (var ability in _unlockedRedAbilities)
        {
            if (ability != null)
            {
                ability.ChangeState(true);
            }
        }

        foreach (var ability in _unlockedBlueAbilities)
        {
            if (ability != null)
            {
                ability.ChangeState(true);
            }
        }

        if (_cardCreationSection.SelectedRedListItem != null)
        {
            _cardCreationSection.SelectedRedListItem.Draggable = false;
        }
        else if (_cardCreationSection.SelectedBlueListItem != null)
        {
            _cardCreationSection.SelectedBlueListItem.Draggable = false;
        }
    }

    /// <summary>
    /// The order is: re-enable the items, hide slot highlights, sort, lock both slotted items,
    /// rebuild navigation, then set the hint texts.
    /// </summary>
    private void RefreshListItems()
    {
        UnlockAllAbilities();
        _cardCreationSection.HideSlotsHighliht();
        SortListItems();
        
        if (_cardCreationSection.SelectedRedListItem != null)
        {
            _cardCreationSection.SelectedRedListItem.Draggable = false;
        }
        
        if (_cardCreationSection.SelectedBlueListItem != null)
        {
            _cardCreationSection.SelectedBlueListItem.Draggable = false;
        }
        
        SetupGamepadNavigation();
        // Each slot's hint text is shown only while that slot is empty.
        _redText.SetActive(_cardCreationSection.SelectedRedListItem == null);
        _blueText.SetActive(_cardCreationSection.SelectedBlueListItem == null);
    }
    
    /// <summary>
    /// Waits one full length of the first clip playing on layer 0 of the VFX animator before
    /// sending the card to the deck. If the animator has no clip, the card is sent without waiting.
    /// </summary>
    private IEnumerator CreateCardSfxCoroutine(DoubleCard doubleCard, HalfCardLi redAbility, HalfCardLi blueAbility)
    {
        _creationVfx.gameObject.SetActive(true);
        // Evaluates the animator right after activation, so the clip info read next describes the
        // state it has just entered.
        _creationVfx.Update(0f);
        var clipInfo = _creationVfx.GetCurrentAnimatorClipInfo(0);
        var waitTime = clipInfo.Length > 0 ? clipInfo[0].clip.length : 0f;
        yield return new WaitForSeconds(waitTime);
        // Only after the wait does the card fly to the deck and the two slotted items return to
        // their pools.
        SendCardToDeck(doubleCard);
        ClearCraftingSection(redAbility, blueAbility);
        _creationVfx.gameObject.SetActive(false);
        _cardCreationSection.HideSlotsHighliht();
    }

    /// <summary>
    /// The card is drawn with the campaign hero from GameData, not with the _hero passed to Init.
    /// </summary>
    private void SendCardToDeck(DoubleCard doubleCard)
    {
        _animPref.Setup(doubleCard, GameData.Current.CampaignData.Hero);
        _animPref.transform.localPosition = _animStartPos.localPosition;
        _animPref.transform.localScale = _animNormalScale;
        _animPref.gameObject.SetActive(true);
        // The end point is reached in world space, unlike the start point, which is read in
        // local space.
        _animPref.transform.DOMove(_animEndPos.position, _animDuration);
        // Both tweens use _animDuration, so the card is hidden exactly when it reaches the end
        // point at minimum scale.
        _animPref.transform.DOScale(_animMinScale, _animDuration).onComplete += () => _animPref.gameObject.SetActive(false);
    }

    /// <summary>
    /// DoubleCardHelper produces the edited card from the ids of the two slotted abilities. The
    /// slotted items stay in place until the VFX coroutine clears them.
    /// </summary>
    private void EditDoubleCard(DoubleCard doubleCard, HalfCardLi redAbility, HalfCardLi blueAbility)
    {
        var newDoubleCard = DoubleCardHelper.EditDoubleCard(doubleCard, redAbility.Ability.Id, blueAbility.Ability.Id);
        UnlockAllAbilities();
        StartCoroutine(CreateCardSfxCoroutine(newDoubleCard, redAbility, blueAbility));
        _cardCreationSection.HideSlotsHighliht();
    }

    /// <summary>
    /// Clears the edited-card id, then has DoubleCardHelper build a new card from the two slotted
    /// ability ids.
    /// </summary>
    private void CreateNewDoubleCard(HalfCardLi redAbility, HalfCardLi blueAbility)
    {
        _selectedDoubleCard = null;
        var doubleCard = DoubleCardHelper.CreateDoubleCard(redAbility.Ability.Id, blueAbility.Ability.Id, true);
        UnlockAllAbilities();
        StartCoroutine(CreateCardSfxCoroutine(doubleCard, redAbility, blueAbility));
        _cardCreationSection.HideSlotsHighliht();
    }

    /// <summary>
    /// Handlers are removed before the items go back to their pools. CreateListItem subscribes
    /// again with += when it reuses an item, so leaving them attached would run each handler twice.
    /// </summary>
    private void ClearCraftingSection(HalfCardLi redAbility, HalfCardLi blueAbility)
    {
        RemoveEventsListenetrs(redAbility);
        RemoveEventsListenetrs(blueAbility);
        
        _redAbilitiesPool.DisablePoolableComponent(redAbility);
        _blueAbilitiesPool.DisablePoolableComponent(blueAbility);
    }
    
    /// <summary>
    /// An item pushed out of a slot returns to the container of its colour and to that colour's
    /// list. SetParent with false keeps local values, so the position is reset to the container
    /// origin next.
    /// </summary>
    private void CardCreationOnAbilityChanged(HalfCardLi listItem)
    {
        if (listItem.Ability.AbilityManaType == AbilityManaType.Red)
        {
            listItem.transform.SetParent(_redAbilityContainer, false);
            _unlockedRedAbilities.Add(listItem);
        }
        else
        {
            listItem.transform.SetParent(_blueAbilityContainer, false);
            _unlockedBlueAbilities.Add(listItem);
        }

        listItem.transform.localPosition = Vector3.zero;
        RefreshListItems();
    }

    /// <summary>
    /// Reparents the dropped item to the target transform and centres it there.
    /// </summary>
    private void OnCardDropped(Transform arg1, HalfCardLi arg2)
    {
        arg2.transform.SetParent(arg1);
        arg2.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// A null item means nothing went back to a list, so only the view is refreshed. Otherwise the
    /// item can be dragged again and returns to its colour's list.
    /// </summary>
    private void CardAbilityRemoved(HalfCardLi listItem)
    {
        if (listItem == null)
        {
            RefreshListItems();
            return;
        }
        
        listItem.Draggable = true;
        
        if (listItem.Ability.AbilityManaType == AbilityManaType.Red)
        {
            listItem.transform.SetParent(_redAbilityContainer, false);
            _unlockedRedAbilities.Add(listItem);
        }
        else
        {
            listItem.transform.SetParent(_blueAbilityContainer, false);
            _unlockedBlueAbilities.Add(listItem);
        }
        
        RefreshListItems();
    }

    /// <summary>
    /// An unmodified card closes at once with index 0. Otherwise a Yes/No popup passes the chosen
    /// index to HidePanel, which acts only on 0.
    /// </summary>
    private void ShowGenericPopup()
    {
        if (!_cardCreationSection.CardModified)
        {
            HidePanel(0);
            return;
        }
        
        PopupManager.ShowGenericPopup(ScriptLocalization.UI.UI_DeckChange_CardCreation_Cancel, null, HidePanel, 
            PopupGenericButtonType.Yes, PopupGenericButtonType.No);
    }

    /// <summary>
    /// Deactivating the object runs OnDisable, which resets _initialized, so the next Init rebuilds
    /// everything. Input is unregistered last.
    /// </summary>
    private void HidePanel(int optionIndex)
    {
        if (optionIndex != 0)
        {
            return;
        }
        
        _cardCreationSection.ClearCard();
        OnClosed?.Invoke();
        gameObject.SetActive(false);
        UnregisterInput();
    }

    private void OnDisable()
    {
        _initialized = false;
    }

    /// <summary>
    /// The hero and card id are stored before the _initialized check. A second Init while the panel
    /// is active therefore updates them without rebuilding the lists.
    /// </summary>
    public void Init(string doubleCardId, Character character)
    {
        _hero = character;
        _selectedDoubleCard = doubleCardId;
        
        if (_initialized)
        {
            return;
        }

        // Old pooled items are discarded and the listed items are unhooked before SetupAbilities
        // and SetupDoubleCard create new ones.
        _redAbilitiesPool.DestroyAll();
        _blueAbilitiesPool.DestroyAll();
        
        DisableAllListItems();
        SetupAbilities();
        SetupDoubleCard();
        RefreshListItems();
        RegisterInput();
        _initialized = true;
    }

    private void SetupGamepadNavigation()
    {
        StartCoroutine(SetupNavigationCoroutine());
    }

    /// <summary>
    /// Layout and canvas are forced to update and the coroutine waits for the end of the frame, so
    /// explicit navigation is built from final item positions. The selectable set is the active
    /// pooled items minus the two slotted ones, plus each remove button that is visible.
    /// </summary>
    private IEnumerator SetupNavigationCoroutine()
    {
        LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
        Canvas.ForceUpdateCanvases();
        yield return new WaitForEndOfFrame();
        var opennedSelectables = new List<Selectable>();
        opennedSelectables.AddRange(_redAbilitiesPool.ActiveObjects.Select(a => a.GetComponent<Selectable>()));
        opennedSelectables.AddRange(_blueAbilitiesPool.ActiveObjects.Select(a => a.GetComponent<Selectable>()));

        if (_cardCreationSection.SelectedBlueListItem != null)
        {
            opennedSelectables.Remove(_cardCreationSection.SelectedBlueListItem.GetComponent<Selectable>());
        }

        if (_cardCreationSection.SelectedRedListItem != null)
        {
            opennedSelectables.Remove(_cardCreationSection.SelectedRedListItem.GetComponent<Selectable>());
        }

        if (_cardCreationSection.RemoveRedButton.gameObject.activeSelf)
        {
            opennedSelectables.Add(_cardCreationSection.RemoveRedButton);
        }
        
        if (_cardCreationSection.RemoveBlueButton.gameObject.activeSelf)
        {
            opennedSelectables.Add(_cardCreationSection.RemoveBlueButton);
        }
        
        ControlsNavigationHelper.SetupExplicitNavigationForSelectables(opennedSelectables);
        
        if (opennedSelectables.Count > 0 && _inputContext != null)
        {
            // Red items are added first, so when any unslotted red item is active, the first
            // selection is a red item.
            _inputContext.FirstToSelect = opennedSelectables[0].gameObject;
            _inputContext.LastSelected = _inputContext.FirstToSelect;
            EventSystem.current.SetSelectedGameObject(_inputContext.FirstToSelect);
        }
        
        // Registers the input context again after every rebuild, as well as from Init.
        RegisterInput();
    }

    /// <summary>
    /// Does nothing for a null item. Otherwise it detaches this view's handlers and hides the item.
    /// </summary>
    private void RemoveEventsListenetrs(HalfCardLi halfCardLi)
    {
        if (halfCardLi == null)
        {
            return;
        }
        
        halfCardLi.OnBegunDrag -= CardListItemOnBegunDrag;
        halfCardLi.OnEndedDrag -= CardListItemOnEndDrag;
        halfCardLi.OnContinuedDrag -= CardListItemOnContinueDrag;
        halfCardLi.OnEnter -= CardListItemOnEnter;
        halfCardLi.OnExit -= CardListItemOnExit;
        halfCardLi.UiEventsPropagator.OnPointerDoubleClicked -= CardListItemClicked;
        
        halfCardLi.gameObject.SetActive(false);
    }

    /// <summary>
    /// Called by Init and again at the start of SetupAbilities. In both cases every listed item is
    /// unhooked before the pools are disabled.
    /// </summary>
    private void DisableAllListItems()
    {
        foreach (var halfCardLi in _unlockedRedAbilities)
        {
            RemoveEventsListenetrs(halfCardLi);
        }
        
        foreach (var halfCardLi in _unlockedBlueAbilities)
        {
            RemoveEventsListenetrs(halfCardLi);
        }

        _redAbilitiesPool.DisableAll();
        _blueAbilitiesPool.DisableAll();
    }

    /// <summary>
    /// Resolves each unlocked id through AbilityDatabase and skips ids that are empty or not found.
    /// For example, ids "a", "" and an unknown "x" yield only "a". Any ability whose type is not
    /// Blue goes to the red group.
    /// </summary>
    private void SetupAbilities()
    {
        DisableAllListItems();
        
        if (_unlockedAbilities == null)
        {
            return;
        }
        
        var redAbilities = new List<Ability>();
        var blueAbilities = new List<Ability>();
        
        foreach (var id in _unlockedAbilities)
        {
            if (string.IsNullOrEmpty(id))
            {
                continue;
            }
            
            var ability = AbilityDatabase.GetAbilityById(id);
            
            if (ability == null)
            {
                continue;
            }
            
            if (ability.AbilityManaType == AbilityManaType.Blue)
            {
                blueAbilities.Add(ability);
            }
            else
            {
                redAbilities.Add(ability);
            }
        }
        
        InitHalfCards(redAbilities);
        InitHalfCards(blueAbilities);
    }

    private void InitHalfCards(List<Ability> abilities)
    {
        abilities = abilities.OrderByDescending(x => x.Cost).ToList();

        foreach (var ability in abilities)
        {
            CreateListItem(ability, true, true);
        }
    }

    /// <summary>
    /// Returns null for a null ability. Otherwise it takes an item from the pool of the ability's
    /// colour. An unlocked item gets the drag, double-click and submit handlers, joins its colour's
    /// list and takes the given drag flag. A locked item is greyed out and made non-interactable.
    /// Hover handlers are attached in both cases.
    /// </summary>
    private HalfCardLi CreateListItem(Ability ability, bool isUnlocked, bool IsDraggable)
    {
        if (ability == null)
        {
            return null;
        }

        HalfCardLi listItem = null;

        if (ability.AbilityManaType == AbilityManaType.Red)
        {
            listItem = _redAbilitiesPool.GetPooledObject();
        }       
        else
        {
            listItem = _blueAbilitiesPool.GetPooledObject();
        }

        listItem.gameObject.SetActive(true);
        listItem.Setup(ability, _hero);

        if (isUnlocked)
        {
            listItem.OnBegunDrag += CardListItemOnBegunDrag;
            listItem.OnEndedDrag += CardListItemOnEndDrag;
            listItem.OnContinuedDrag += CardListItemOnContinueDrag;
            listItem.UiEventsPropagator.OnPointerDoubleClicked += CardListItemClicked;
            listItem.UiEventsPropagator.OnSubmitted += CardListItemClicked;
            
            if (ability.AbilityManaType == AbilityManaType.Red)
            {
                _unlockedRedAbilities.Add(listItem);
            }
            else
            {
                _unlockedBlueAbilities.Add(listItem);
            }

            listItem.Draggable = IsDraggable;
        }
        else
        {
            listItem.ChangeState(false);
            listItem.Interactable = false;
        }
        
        listItem.OnEnter += CardListItemOnEnter;
        listItem.OnExit += CardListItemOnExit;

        return listItem;
    }

    /// <summary>
    /// Double-click or submit sends the item to its colour's slot. Non-interactable items and items
    /// already in a slot are ignored. CardListItemOnEndDrag then treats the item as slotted if the
    /// section now reports it as selected, and otherwise returns it to its list.
    /// </summary>
    private void CardListItemClicked(GameObject obj)
    {
        Debug.LogError("DoubleClick");
        var list = obj.GetComponent<HalfCardLi>();
        
        if(list == null || list.Interactable == false)
        {
            return;
        }
        
        if (list == _cardCreationSection.SelectedBlueListItem || list == _cardCreationSection.SelectedRedListItem)
        {
            return;
        }
        
        if (list.Ability.AbilityManaType == AbilityManaType.Red)
        {
            _cardCreationSection.DropCardToRedSlot(list);
        }
        else
        {
            _cardCreationSection.DropCardToBlueSlot(list);
        }

        CardListItemOnEndDrag(list);
    }

    private void CardListItemOnContinueDrag(HalfCardLi obj)
    {
        // Converts the mouse's screen position to a point in canvas space using the canvas camera,
        // then to world space for the dragged item.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(_canvas.transform as RectTransform, 
            Input.mousePosition, _canvas.worldCamera, out var point);
        obj.transform.position = _canvas.transform.TransformPoint(point);
    }

    /// <summary>
    /// Two error messages are possible. A listed item that cannot be dragged and is not in a slot
    /// shows the cost message. An item that is not listed, not in a slot and not draggable shows
    /// the other-card message. Every other item shows nothing.
    /// </summary>
    private void CardListItemOnEnter(HalfCardLi obj)
    {
        if ((_unlockedRedAbilities.Contains(obj) || _unlockedBlueAbilities.Contains(obj)) && !obj.Draggable)
        {
            if (obj != _cardCreationSection.SelectedBlueListItem && obj != _cardCreationSection.SelectedRedListItem)
            {
                var text = LocalizationManager 
                    .GetTranslation("UI/UI_DeckChange_CardCreation_CostBlockAbility");
                _cardCreationSection.ShowWErrorText(text);
                return;
            }
        }
        
        if (!_unlockedRedAbilities.Contains(obj) && !_unlockedBlueAbilities.Contains(obj) &&
            obj != _cardCreationSection.SelectedRedListItem && obj != _cardCreationSection.SelectedBlueListItem && !obj.Draggable)
        {
            var text = LocalizationManager .GetTranslation("UI/UI_DeckChange_CardCreation_OtherCardBlockAbility");
            _cardCreationSection.ShowWErrorText(text);
        }
    }

    private void CardListItemOnExit(HalfCardLi listItem)
    {
        _cardCreationSection.HideErrorText();
    }

    private void CardListItemOnEndDrag(HalfCardLi listItem)
    {
        Debug.LogError("END");
        // An item that ended up in a slot is locked and removed from its list. Any other item goes
        // back to its container.
        if (listItem == _cardCreationSection.SelectedRedListItem || listItem == _cardCreationSection.SelectedBlueListItem)
        {
            listItem.Draggable = false;
            
            if (listItem.Ability.AbilityManaType == AbilityManaType.Red)
            {
                _unlockedRedAbilities.Remove(listItem);
            }
            else
            {
                _unlockedBlueAbilities.Remove(listItem);
            }

            RefreshListItems();
            return;
        }

        if (listItem.Ability.AbilityManaType == AbilityManaType.Red)
        {
            // SetParent here keeps the world position, so the local position reset below is what
            // snaps the item into the container.
            listItem.transform.SetParent(_redAbilityContainer);
        }
        else
        {
            listItem.transform.SetParent(_blueAbilityContainer);
        }

        listItem.transform.localPosition = Vector3.zero;
        _cardCreationSection.HideSlotsHighliht();
        RefreshListItems();
    }
    
    private void CardListItemOnBegunDrag(HalfCardLi listItem)
    {
        Debug.LogError("START");
        // The item leaves its list for the drag container, and the slot matching its mana type is
        // highlighted.
        listItem.transform.SetParent(_abilityCardsDragContainer);
        listItem.transform.localPosition = Vector3.zero;
        _cardCreationSection.ShowSlotHighliht(listItem.Ability.AbilityManaType);
    }

    /// <summary>
    /// With no id, the section gets an empty base card and view. An id not found in
    /// DoubleCardDatabase leaves the section cleared with no base card. A found card gets new,
    /// non-draggable items for its two abilities, and both hint texts are hidden.
    /// </summary>
    private void SetupDoubleCard()
    {
        _cardCreationSection.ClearCard();
        
        if (string.IsNullOrEmpty(_selectedDoubleCard))
        {
            _cardCreationSection.SetupBaseCard(null, null, null);
            _cardCreationSection.RefreshView(null, null);
            return;
        }

        var doubleCard = DoubleCardDatabase.GetDoubleCard(_selectedDoubleCard);
        
        if (doubleCard == null)
        {
            return;
        }

        var redAbility = AbilityDatabase.GetAbilityById(doubleCard.RedAbilityId);
        var blueAbility = AbilityDatabase.GetAbilityById(doubleCard.BlueAbilityId);
        
        var redListItem = CreateListItem(redAbility, true, false);
        var blueListItem = CreateListItem(blueAbility, true, false);

        _cardCreationSection.SetupBaseCard(redListItem, blueListItem, doubleCard);
        
        if (redListItem != null)
        {
            redListItem.Draggable = false;
        }
        
        if (blueListItem != null)
        {
            blueListItem.Draggable = false;
        }
        _redText.SetActive(false);
        _blueText.SetActive(false);
    }

    private void RegisterInput()
    {
        if (_inputContext == null)
        {
            // Cancel is routed through the back button, so closing by input also goes through the
            // unsaved-change confirmation.
            _inputContext = new UiInputContext(true, null, 9);
            _inputContext.RegisterInputAction(InputActions.Cancel, _backButton.onClick.Invoke);
            _inputContext.RegisterInputAction(InputActions.CraftingViewCraft, null);
            _inputContext.RegisterInputAction(InputActions.PauseGamepad, null);
            _inputContext.RegisterInputAction(InputActions.UIOpenDeck, 
                CircleMapManager.Instance.FloorInputController.ShowDeckPreviewScreen);
        }
        
        UiInputListener.RegisterContext(_inputContext);
    }

    private void UnregisterInput()
    {
        UiInputListener.UnregisterContext(_inputContext);
    }
}
