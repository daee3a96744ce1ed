/*
 * Manages a two-slot card editor: ability list items dropped on the red or blue slot become the
 * current selection, and the create button reports both to listeners as a new card or as an edit
 * of the base card given to SetupBaseCard. Awake wires the slot and button events. Each slot
 * change goes through RefreshView, which shows a remove button per filled slot and enables create
 * only when both slots are filled. Drops and removals set CardModified; setup and creation clear
 * it.
 */
using System;
using System.Text;
using CoreGame.Data.Ability;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CardCreationSection : MonoBehaviour
{

    [SerializeField]
    private Transform _redAbilityTransform;
    [SerializeField]
    private Transform _blueAbilityTransform;
    [SerializeField]
    private TextMeshProUGUI _redAbilityDragText;
    [SerializeField]
    private TextMeshProUGUI _blueAbilityDragText;
    [SerializeField]
    private Button _removeRedAbilityBtn;
    [SerializeField]
    private Button _removeBlueAbilityBtn;

    [SerializeField]
    private ButtonInteractableHandler _createBtn;

    [SerializeField]
    private CardDropHandler _redCardSlot;
    [SerializeField]
    private CardDropHandler _blueCardSlot;

    [SerializeField]
    private GameObject _redSlotHighlight;
    [SerializeField]
    private GameObject _blueSlotHighlight;

    [SerializeField]
    private TextMeshProUGUI _errorText;

    /// <summary>
    /// Current occupants of the two slots; both must be non-null for the create button to become
    /// interactable.
    /// </summary>
    private HalfCardLi _selectedRedListItem;
    public HalfCardLi SelectedRedListItem { get { return _selectedRedListItem; } }
    private HalfCardLi _selectedBlueListItem;
    public HalfCardLi SelectedBlueListItem { get { return _selectedBlueListItem; } }
    /// <summary>
    /// Card being edited; null means a new card is being built, which decides whether CreateCard
    /// raises CreatedDoubleCard or EditedDoubleCard.
    /// </summary>
    private DoubleCard _baseDoubleCard;
    public DoubleCard BaseDoubleCard { get { return _baseDoubleCard; } }
    public bool CardModified;

    /// <summary>
    /// Reused by SetupText and cleared before each format, because AppendFormat appends to whatever
    /// is already there.
    /// </summary>
    private StringBuilder _sb = new StringBuilder();

    public Button RemoveRedButton
    {

        get { return _removeRedAbilityBtn; }
    }
    public Button RemoveBlueButton
    {

        get { return _removeBlueAbilityBtn; }
    }
    public Button CreateButton
    {

        get { return _createBtn.Button; }
    }

    public event Action<HalfCardLi> AbilityRemoved;
    public event Action<Transform, HalfCardLi> CardDropped;
    public event Action<HalfCardLi> ChangedAbility;
    public event Action<HalfCardLi, HalfCardLi> CreatedDoubleCard;
    public event Action<DoubleCard, HalfCardLi, HalfCardLi> EditedDoubleCard;

    void Awake()
    {
        SetupText();
        _removeRedAbilityBtn.onClick.AddListener(RemoveRedAbility);
        _removeBlueAbilityBtn.onClick.AddListener(RemoveBlueAbility);

        _redCardSlot.OnAbilityCardBehaviourDropped += OnAbilityCardBehaviourDroppedToRedSlot;
        _blueCardSlot.OnAbilityCardBehaviourDropped += OnAbilityCardBehaviourDroppedToBlueSlot;

        _createBtn.Button.onClick.AddListener(CreateCard);
        _createBtn.OnEnter += OnCreateButtonEnter;
        _createBtn.OnExit += OnCreateButtonExit;
    }

    private void SetCreateBtnInteractable(bool state)
    {

        _createBtn.Button.interactable = state;
    }

    void OnCreateButtonExit()
    {
        _errorText.gameObject.SetActive(false);
    }

    void OnCreateButtonEnter()
    {
        // With both slots filled there is nothing to warn about, so the error text is left as it
        // is.
        if (_selectedBlueListItem != null && _selectedRedListItem != null) return;
        _errorText.gameObject.SetActive(true);
        var text = ScriptLocalization.UI.UI_DeckChange_CardCreation_EmpyAbilitiesError;
        _errorText.text = text;    
       
        _errorText.gameObject.SetActive(true);
    }

    void CreateCard()
    {
        if (_baseDoubleCard == null)
        {
            CreatedDoubleCard?.Invoke(_selectedRedListItem, _selectedBlueListItem);
        }
        else
        {
            EditedDoubleCard?.Invoke(_baseDoubleCard, _selectedRedListItem, _selectedBlueListItem);
        }
        // After notifying listeners the editor resets: create is disabled and the slots and base
        // card are cleared, so a second click cannot resend the same pair.
        SetCreateBtnInteractable(false);
        CardModified = false;
        ClearCard();
    }
    public void ClearCard()
    {

        // Fields are nulled first so that RefreshView inside SetupBaseCard sees empty slots;
        // SetupBaseCard then returns early on the null items, which hides both remove buttons,
        // disables create and drops the base card while leaving CardModified untouched.
        _selectedBlueListItem = null;
        _selectedRedListItem = null;
        SetupBaseCard(null, null, null);
    }

    void OnAbilityCardBehaviourDroppedToBlueSlot(CardDropHandler cardDropHandler, HalfCardLi listItem)
    {
        DropCardToBlueSlot(listItem);
    }

    void OnAbilityCardBehaviourDroppedToRedSlot(CardDropHandler cardDropHandler, HalfCardLi listItem)
    {
        DropCardToRedSlot(listItem);
    }

    public void DropCardToBlueSlot(HalfCardLi halfCardLi)
    {
        // Any ability that is not red mana is accepted. CardDropped fires before the slot changes
        // so listeners get the target transform, then ChangedAbility hands back the item being
        // replaced, if there is one.
        if (halfCardLi.Ability.AbilityManaType == AbilityManaType.Red) return;
        CardDropped?.Invoke(_blueAbilityTransform, halfCardLi);
        if (_selectedBlueListItem != null)
        {
            ChangedAbility?.Invoke(_selectedBlueListItem);
        }

        _selectedBlueListItem = halfCardLi;
        RefreshView(_selectedRedListItem, _selectedBlueListItem);
        CardModified = true;
    }

    public void DropCardToRedSlot(HalfCardLi halfCardLi)
    {
        // Mirror of the blue slot: only blue-mana abilities are refused.
        if (halfCardLi.Ability.AbilityManaType == AbilityManaType.Blue) return;
        CardDropped?.Invoke(_redAbilityTransform, halfCardLi);
        if (_selectedRedListItem != null)
        {
            ChangedAbility?.Invoke(_selectedRedListItem);
        }
  
        _selectedRedListItem = halfCardLi;
        RefreshView(_selectedRedListItem, _selectedBlueListItem);
        CardModified = true;
    }

    private void OnDisable()
    {

        // Disabling the section empties both slots through the normal removal path, so
        // AbilityRemoved listeners get the items back.
        RemoveRedAbility();
        RemoveBlueAbility();
    }

    void RemoveBlueAbility()
    {
        // An empty slot is a no-op; otherwise listeners are told before the field is cleared so
        // they still receive the item.
        if (SelectedBlueListItem == null) return;
        AbilityRemoved?.Invoke(SelectedBlueListItem);
        _selectedBlueListItem = null;

        RefreshView(SelectedRedListItem, SelectedBlueListItem);
        SetCreateBtnInteractable(SelectedBlueListItem != null && SelectedRedListItem != null);
        Destroy(SelectedBlueListItem);
        CardModified = true;
        AbilityRemoved?.Invoke(SelectedBlueListItem);
    }

    void RemoveRedAbility()
    {
        // Same sequence as RemoveBlueAbility, applied to the red slot.
        if (SelectedRedListItem == null) return;

        AbilityRemoved?.Invoke(SelectedRedListItem);
        _selectedRedListItem = null;

        RefreshView(SelectedRedListItem, SelectedBlueListItem);
        SetCreateBtnInteractable(SelectedBlueListItem != null && SelectedRedListItem != null);
        Destroy(_selectedRedListItem);
        CardModified = true;
        AbilityRemoved?.Invoke(SelectedRedListItem);
    }

    public void SetupBaseCard(HalfCardLi redAbilityLi, HalfCardLi blueAbilityLi, DoubleCard doubleCard)
    {
        // Remove buttons follow the passed items, but create interactivity follows the stored
        // selection, which is updated below only when both items are given.
        RefreshView(redAbilityLi, blueAbilityLi);
        _baseDoubleCard = doubleCard;
        if (redAbilityLi == null || blueAbilityLi == null) return;
        _selectedRedListItem = redAbilityLi;
        _selectedBlueListItem = blueAbilityLi;

        // Passing false for worldPositionStays makes the items take the slot anchor's layout
        // instead of keeping their list position.
        redAbilityLi.transform.SetParent(_redAbilityTransform, false);
        blueAbilityLi.transform.SetParent(_blueAbilityTransform, false);
        redAbilityLi.gameObject.SetActive(true);
        blueAbilityLi.gameObject.SetActive(true);
        // A freshly loaded card counts as unmodified, so create stays disabled until a later drop
        // refreshes the view.
        SetCreateBtnInteractable(false);
        CardModified = false;
    }

    void SetupText()
    {
        _sb.Clear();
        // One localized drag template, filled with a different label per slot: Sacrum for blue,
        // Profanum for red.
        var drag = _sb.AppendFormat(
            ScriptLocalization.UI.UI_DeckChange_CardCreation_Drag,
            ScriptLocalization.UI.UI_Deck_preview_Cards_filter_option_Sacrum).ToString();

        _blueAbilityDragText.text = drag;
        _sb.Clear();
        var drag2 = _sb.AppendFormat(
            ScriptLocalization.UI.UI_DeckChange_CardCreation_Drag,
            ScriptLocalization.UI.UI_Deck_preview_Cards_filter_option_Profanum).ToString();

        _redAbilityDragText.text = drag2;
    }

    public void ShowDragText()
    {
        _blueAbilityDragText.gameObject.SetActive(true);
        _redAbilityDragText.gameObject.SetActive(true);
    }

    public void RefreshView(HalfCardLi redListItem, HalfCardLi blueListItem)
    {
        _removeBlueAbilityBtn.gameObject.SetActive(blueListItem != null);
        _removeRedAbilityBtn.gameObject.SetActive(redListItem != null);
        SetCreateBtnInteractable(SelectedBlueListItem != null && SelectedRedListItem != null);
    }


    public void ShowWErrorText(string text)
    {
        _errorText.text = text;
        _errorText.gameObject.SetActive(true);
    }

    public void HideErrorText()
    {
        _errorText.gameObject.SetActive(false);
    }

    public void ShowSlotHighliht(AbilityManaType abilitymanatype)
    {

        // Every type other than Red lights the blue slot highlight.
        if (abilitymanatype == AbilityManaType.Red)
            _redSlotHighlight.gameObject.SetActive(true);
        else
            _blueSlotHighlight.gameObject.SetActive(true);

    }

    public void HideSlotsHighliht()
    {
        // Restores the idle state, with both highlights off and both drag hints visible.
        _redSlotHighlight.gameObject.SetActive(false);
        _blueSlotHighlight.gameObject.SetActive(false);
        ShowDragText();

    }

}
