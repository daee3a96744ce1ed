/*
 * Shows one ability as a card half and reacts to pointer, drag and selection input. Setup fills in
 * the name, description, icon, rarity, cost pips, background, and highlight and outline colours
 * from the ability and its owning character, choosing sprites and colours by mana type. It must
 * run before the input handlers, which read Ability. Pointer enter highlights the item, raises
 * OnEnter, may highlight the matching action-panel slab and schedules the shared skill tooltip
 * after a delay; pointer exit reverses this. Gamepad selection reuses the pointer handlers, and
 * drag events pass through only while the item is draggable. Disable drops all subscribers and
 * hides the item, and Reset shows it again.
 */
using System;
using System.Collections.Generic;
using CoreGame.Data.Ability;
using CoreGame.Data.Characters;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class HalfCardLi : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, ISelectHandler, IDeselectHandler, IPoolable
{
    public event Action<HalfCardLi> OnBegunDrag;
    public event Action<HalfCardLi> OnContinuedDrag;
    public event Action<HalfCardLi> OnEndedDrag;
    public event Action<HalfCardLi> OnEnter;
    public event Action<HalfCardLi> OnExit;

    [SerializeField]
    private TextMeshProUGUI _nameText;
    [SerializeField]
    private TextMeshProUGUI _descrText;
    [SerializeField]
    private Image _abilityIllustration;
    [SerializeField]
    private Image _abilityRarityLevelIcon;
    [SerializeField]
    private Image _bg;
    
    [SerializeField]
    private List<Image> _costGameObjects;
    
    [SerializeField]
    private GameObject _highlightedIndicator;
    [SerializeField]
    private Image _outlineIndicator;

    [SerializeField]
    private GameObject _unavalibleIndicator;

    [SerializeField]
    private Transform _tooltipContanerBlue;
    [SerializeField]
    private Transform _tooltipCardContanerBlue;
    [SerializeField]
    private Transform _tooltipContanerRed;
    [SerializeField]
    private Transform _tooltipCardContanerRed;
    /// <summary>
    /// Seconds between pointer enter and the tooltip request.
    /// </summary>
    [SerializeField]
    private float _tooltipDelay = 0.3f;

    [SerializeField] 
    private bool _draggable;
    
    [SerializeField]
    private UiEventsPropagator _uiEventsPropagator;
    
    [SerializeField]
    private Color _redAbilityHighlight;
    
    [SerializeField]
    private Color    _blueAbilityHighlight;
    
    [SerializeField]
    private Color    _redAbilityOutline;
    
    [SerializeField]
    private Color    _blueAbilityOutline;
    
    /// <summary>
    /// When set, pointer enter skips highlighting the slab for this ability.
    /// </summary>
    [SerializeField] private bool _blockSlabActivation;

    /// <summary>
    /// Preview list items also scale up when selected and back down when deselected.
    /// </summary>
    [SerializeField] private bool _isAbilitiesPreviewListItem;

    public UiEventsPropagator UiEventsPropagator => _uiEventsPropagator;

    public bool Draggable
    {
        get { return _draggable; }
        set { _draggable = value; }
    }
    
    public Ability Ability => _ability;

    public bool Interactable
    {
        get { return _interactable; }
        set { _interactable = value; }
    }
    
    public bool IsActive => gameObject.activeSelf;

    /// <summary>
    /// Read by ShowHighlight, and set together with _draggable in ChangeState.
    /// </summary>
    private bool _interactable = true;
    /// <summary>
    /// Tracks whether the pointer is still over the item, so the delayed tooltip can tell whether
    /// an exit happened during the delay.
    /// </summary>
    private bool _mouseOnUI = false;
    /// <summary>
    /// Added on the first drag only and kept for later drags.
    /// </summary>
    private CanvasGroup _canvasGroup;
    private Ability _ability;
    private Character _character;

    public void Setup(Ability ability, Character     owner)
    {
        _ability = ability;
        _character = owner;
        
        Sprite costSprite = null;
        // Only Blue uses the Sacrum cost icon; every other mana type gets the Profanum icon. All
        // cost images get the same sprite before SetCost chooses which ones are shown.
        if (Ability.AbilityManaType == AbilityManaType.Blue)
        {
	        costSprite = GameSettings.UiSettings.SacrumCostIcon;
        }
        else
        {
	        costSprite = GameSettings.UiSettings.ProfanumCostIcon;
        }
        
        for (int i = 0; i <= _costGameObjects.Count - 1; i++)
        {
	        _costGameObjects[i].sprite = costSprite;
        }
        
        SetName(Ability.Name);
        SetDescription(Ability, _character);
        SetIllustration(Ability.Icon);
        SetRarityIcon(Ability.RarityLevel);
        SetCost(Ability.Cost);
        SetBg(Ability.AbilityManaType);
        SetupOutline();
        SetupHighlight();

        // Colours are applied first, then both indicators start hidden, so a reused item does not
        // keep an earlier highlight.
        HideOutline();
        HideHighlight();
    }
    
    private void SetupHighlight()
    {
	    var highlightImage = _highlightedIndicator.GetComponent<Image>();
	    if (highlightImage != null)
	    {
		    if (_ability.AbilityManaType == AbilityManaType.Red)
		    {
			    highlightImage.color = _redAbilityHighlight;			    
		    }
		    else
		    {
			    highlightImage.color = _blueAbilityHighlight;
		    }
	    }
    }
    
    private void SetupOutline()
    {
	    if (_outlineIndicator != null)
	    {
		    if (_ability.AbilityManaType == AbilityManaType.Red)
		    {
			    _outlineIndicator.color = _redAbilityOutline;			    
		    }
		    else
		    {
			    _outlineIndicator.color = _blueAbilityOutline;
		    }
	    }
    }
    
    /// <summary>
    /// Leaves the previous text in place when the key or its translation is empty.
    /// </summary>
    private void SetName(string nameKey)
    {
        if (string.IsNullOrEmpty(nameKey)) return;
        if (_nameText == null) return;

        var locSring = LocalizationManager.GetTranslation(nameKey);

        if (string.IsNullOrEmpty(locSring))
        {
            return;
        }

        _nameText.text = locSring;
    }

    /// <summary>
    /// The text is built from both the ability and its owner, which is why Refresh reruns only this
    /// step.
    /// </summary>
    private void SetDescription(Ability ability, Character owner)
    {
        if (ability == null) return;
        if (owner == null) return;
        if (_descrText == null) return;
        
        var description = ability.GetBaseInfo(owner, ability.PossibleTarget, null);

        if (string.IsNullOrEmpty(description))
        {
            return;
        }

        _descrText.text = description;
    }

    private void SetIllustration(string illustraionId)
    {
        if (string.IsNullOrEmpty(illustraionId)) return;
        if (_abilityIllustration == null) return;

        var sprite = Visuals.Icons.AbilityIconsDatabase.GetIcon(illustraionId);

        if (sprite == null) return;

        _abilityIllustration.sprite = sprite;
    }

    private void SetRarityIcon(AbilityRarityLevel rarityLevel)
    {
        if (_abilityRarityLevelIcon == null) return;
        
        var sprite = GameSettings.UiSettings.GetRarityIcon(rarityLevel);

        if (sprite == null) return;

        _abilityRarityLevelIcon.sprite = sprite;
    }

    private void SetCost(int cost)
    {
	    for (int i = 0; i < _costGameObjects.Count-1; i++)
	    {
		    var image = _costGameObjects[i];
		    if(image == null) return;

		    bool activeImage = i < cost-1;
		    image.gameObject.SetActive(activeImage);
	    }
    }

    private void SetBg(AbilityManaType abilityManaType)
    {
        if(_bg == null) return;

        Sprite sprite;

        // Only Red uses the Profanum background; every other mana type gets the Sacrum one.
        if (abilityManaType == AbilityManaType.Red)
        {
            sprite = GameSettings.UiSettings.ProfanumBackground;
        }
        else
        {
            sprite = GameSettings.UiSettings.SacrumBackground;
        }

        _bg.sprite = sprite;
    }

    public void Refresh()
    {
	    SetDescription(Ability, _character);
    }

    /// <summary>
    /// An unavailable ability shows the indicator and can be neither dragged nor highlighted.
    /// </summary>
    public void ChangeState(bool abilityAvalible)
	{
		_unavalibleIndicator?.SetActive(!abilityAvalible);
		_draggable = abilityAvalible;
		_interactable = abilityAvalible;
	}
    
    public void HideOutline()
    {
	    if (_outlineIndicator != null) _outlineIndicator.gameObject.SetActive(false);
    }
    
    public void HideHighlight()
    {
	    _highlightedIndicator?.SetActive(false);
    }

    void ShowOutline()
    {
	    _outlineIndicator?.gameObject?.SetActive(true);
    }
    
    /// <summary>
    /// The highlight is suppressed for non-interactable items, while the outline is not gated this
    /// way.
    /// </summary>
    void ShowHighlight()
    {
	    if (_interactable)
	    {
		    _highlightedIndicator?.SetActive(true);		    
	    }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        ShowHighlight();

        OnEnter?.Invoke(this);
        
        _mouseOnUI = true;

        // While a double card is selected in battle, the highlight and OnEnter still happen, but
        // the slab highlight and the tooltip are skipped.
        if (GameData.Current != null && GameData.Current.BattleData != null && GameData.Current.BattleData.SelectedDoubleCard != null)
        {
            return;
        }

        if(SacrumProfanumActionPanel.IsInstantiated && !_blockSlabActivation)
	        SacrumProfanumActionPanel.Instance.HighligthtSlabForAbility(Ability);
        
        // The tooltip is requested after _tooltipDelay seconds, 0.3 by default. If the pointer
        // leaves within that time, ShowTooltip hides the tooltip instead of showing it.
        DOTween.Sequence().PrependInterval(_tooltipDelay).onComplete += ()=>
        {
	        ShowTooltip();
        };
    }

    private void ShowTooltip()
    {
        if (!_mouseOnUI)
        {
            GlobalSkillTooltip.Instance.Hide();
            return;
        }
        
        // The blue containers are the default; only Red abilities use the red pair.
        var tooltipTransform = _tooltipContanerBlue;
        var tooltipCardContanerTransform= _tooltipCardContanerBlue;
        
        if (Ability.AbilityManaType == AbilityManaType.Red)
        {
	        tooltipTransform = _tooltipContanerRed;
	        tooltipCardContanerTransform = _tooltipCardContanerRed;
        }
                
        GlobalSkillTooltip.Instance.Show(Ability, tooltipTransform, tooltipCardContanerTransform, _character, tooltipTransform.transform);

        // Checked again after Show, so the tooltip is hidden if the flag reads false at that
        // point.
        if (!_mouseOnUI)
            GlobalSkillTooltip.Instance.Hide();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Clearing the flag first makes any pending delayed tooltip hide rather than show.
        _mouseOnUI = false;
        GlobalSkillTooltip.Instance.Hide();

        OnExit?.Invoke(this);
        
        HideHighlight();

        // Slab visuals are reset only in battle with no double card selected. Like
        // OnPointerEnter, this checks GameData.Current for null first.
        if (GameData.Current == null || GameData.Current.BattleData == null || GameData.Current.BattleData.SelectedDoubleCard != null)
        {
	        return;
        }

        if(SacrumProfanumActionPanel.IsInstantiated)
	        SacrumProfanumActionPanel.Instance.ResetSlabsVisuals();
    }

    public void ShowHighlightAndOutline()
    {
	    ShowHighlight();
	    ShowOutline();
    }

    public void HideHighlightAndOutline()
    {
	    HideOutline();
	    HideHighlight();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!_draggable) return;

        // Turning off blocksRaycasts lets pointer raycasts pass through the dragged item to
        // whatever lies under it; OnEndDrag turns it back on.
        if (_canvasGroup == null)
            _canvasGroup = gameObject.AddComponent<CanvasGroup>();

        _canvasGroup.blocksRaycasts = false;
		
		HideHighlightAndOutline();

        OnBegunDrag?.Invoke(this);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!_draggable)
            return;

	    HideHighlightAndOutline();
        OnContinuedDrag?.Invoke(this);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!_draggable) return;

        // Relies on OnBeginDrag having created the CanvasGroup.
        _canvasGroup.blocksRaycasts = true;

        OnEndedDrag?.Invoke(this);
    }

    public void OnDeselect(BaseEventData eventData)
    {
        // Selection reuses the pointer handlers with null event data, which they do not read.
        OnPointerExit(null);

        if (_isAbilitiesPreviewListItem)
        {
	        // Killing the running tween first stops a quick select and deselect from running two
	        // scale tweens at once.
	        gameObject.transform.DOKill();
	        gameObject.transform.DOScale(1, 0.2f);
        }
        HideOutline();
    }

    public void OnSelect(BaseEventData eventData)
    {	    
	    OnPointerEnter(null);
	    
	    if (_isAbilitiesPreviewListItem)
	    {
		    gameObject.transform.DOKill();
		    gameObject.transform.DOScale(1.1f, 0.2f);
	    }
	    
	    // The outline marks the focused item only in gamepad mode; mouse hover shows the highlight
	    // alone.
	    if (InputHelper.IsGamepadMode())
	    {
		    ShowOutline();
	    }
    }
    
    /// <summary>
    /// Hides the shared tooltip when the item is deactivated, for example by Disable, so it does
    /// not stay open. The IsInstantiated check skips this when no tooltip instance exists.
    /// </summary>
    void OnDisable()
    {
        if (GlobalSkillTooltip.IsInstantiated)
        {
            GlobalSkillTooltip.Instance.Hide();
        }
    }

    /// <summary>
    /// Dropping every subscriber keeps a pooled item from calling the handlers of its previous
    /// user.
    /// </summary>
    public void Disable()
    {
        OnBegunDrag = null;
        OnContinuedDrag = null;
        OnEndedDrag = null;
        OnEnter = null;
        OnExit = null;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Only reactivates the object; its content comes from the next Setup call.
    /// </summary>
    public void Reset()
    {
        gameObject.SetActive(true);
    }
}
