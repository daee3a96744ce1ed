/*
 * Drives one card widget in the UI, which shows either a single ability or a double card made of a
 * red half and a blue half. Setup with an Ability fills the icon, rarity vignette, cost, type,
 * name, description and mana visuals, then lets UpdatePlayableStateVisuals strip the cost and
 * indicators when the card cannot be played. Setup with a DoubleCard looks up both abilities and
 * hands each to its HalfCardLi, after which Refresh recolors the frame by mana. Pointer, click,
 * select and drag input from the card and its halves is funnelled into the card's own events and
 * its UiEventsPropagator, and Disable and Reset let a pool reuse the widget.
 */
using System;
using CoreGame;
using CoreGame.Abilities;
using CoreGame.Data.Ability;
using CoreGame.Data.Characters;
using DG.Tweening;
using Extensions;
using I2.Loc;
using Tools.Pooling;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Visuals.Icons;

public class CardLI : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler, IPoolable, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Drag events fire only while _draggable is set; see OnBeginDrag.
    /// </summary>
    public event Action<CardLI> OnBegunDrag;
    public event Action<CardLI> OnContinuedDrag;
    public event Action<CardLI> OnEndedDrag;
    /// <summary>
    /// These are plain delegate fields rather than events, so owners may assign them directly;
    /// Disable sets each back to null.
    /// </summary>
    public Action<CardLI, Ability, Character> OnPointerEnter;
    public Action<CardLI> OnPointerExit;
    public Action<CardLI> OnClick;

    /// <summary>
    /// Receives selection and pointer-down signals, including those forwarded from either half;
    /// Awake falls back to a component on the same object when none is assigned.
    /// </summary>
    public UiEventsPropagator UiEventsPropagator;

    [SerializeField] private Image _abilityIcon;
    [SerializeField] private Image _cardBaseImage;
    [SerializeField] private Image _rarityLevelVinette;
    [SerializeField] private Image _avatar;

    [SerializeField] private TMPro.TextMeshProUGUI _description;
    [SerializeField] private TMPro.TextMeshProUGUI _costText;
    [SerializeField] private TMPro.TextMeshProUGUI _abilityType;
    [SerializeField] private TMPro.TextMeshProUGUI _abilityName;

    [SerializeField] private Button _btn;

    [SerializeField] private Sprite _commonVinette;
    [SerializeField] private Sprite _rareVinette;
    [SerializeField] private Sprite _legendaryVinette;
    [SerializeField] private Sprite _unplayableCardVinette;

    [SerializeField] private AbilityCharge _chargePref;
    [SerializeField] private Transform _chargesContainer;

    [SerializeField] private Image _manaTypeImage;
    [SerializeField] private Sprite _redManaSprite;
    [SerializeField] private Sprite _blueManaSprite;

    [SerializeField] private Image _manaTypeVinette;
    [SerializeField] private Sprite _redManaVinetteSprite;
    [SerializeField] private Sprite _blueManaVinetteSprite;

    [SerializeField] private Image _interactableIndicator;
    [SerializeField] private Color _interactableIndicatorSacrumColor;
    [SerializeField] private Color _interactableIndicatorProfanumColor;

    [SerializeField] private SkillTooltip _tooltip;
    [SerializeField] private bool _draggable;
    [SerializeField] private CanvasGroup _canvasGroup;

    /// <summary>
    /// Charge markers are built from _chargePref in Awake; OnDisable returns every pooled marker.
    /// </summary>
    private ObjectPool<AbilityCharge> _objectPool;

    /// <summary>
    /// For a double card this holds the red ability after Setup, so Ability and IsPlayable refer to
    /// the red half.
    /// </summary>
    private Ability _ability;
    private DoubleCard _doubleCard;

    /// <summary>
    /// Only the single-ability Setup sets this; the double-card Setup leaves it unchanged.
    /// </summary>
    private Character _owner;

    public bool IsActive => gameObject.activeSelf;
    public bool IsInteractable => _btn.interactable;
    public bool IsPlayable => AbilityHelper.IsCardPlayable(_ability);
    public Ability Ability => _ability;
    public DoubleCard DoubleCard => _doubleCard;
    public Character AbilityOwner => _owner;
    public bool Draggable => _draggable;

    [Header("Double Cards")]
    [SerializeField] private HalfCardLi _blueCard;
    [SerializeField] private HalfCardLi _redCard;

    [SerializeField] private Image _doubleCardFrame;
    [SerializeField] private Image _doubleCardEtherealFrame;
    [SerializeField] private Image _doubleCardPenaltyFrame;
    [SerializeField] private Image _nonInteractableIndicator;

    /// <summary>
    /// Filled by the double-card Setup even when a lookup returns null; Refresh,
    /// ShowOutlineForSingleAbility and OnPointerClick read them.
    /// </summary>
    private Ability _redAbility;
    private Ability _blueAbility;

    private bool _isEtherealCard;
    private bool _isPenaltyCard;

    public HalfCardLi RedHalf => _redCard;
    public HalfCardLi BlueHalf => _blueCard;

    private void Awake()
    {
        // The cast to object makes this a plain reference check, bypassing Unity's overloaded null
        // comparison.
        if ((object)UiEventsPropagator == null)
        {
            UiEventsPropagator = GetComponent<UiEventsPropagator>();
        }

        _objectPool = new ObjectPool<AbilityCharge>(_chargePref);

        if (_btn != null)
        {
            // Button clicks raise OnClick with this card, and the null-conditional lets it run
            // with no handler attached.
            _btn.onClick.AddListener(() => OnClick?.Invoke(this));
        }

        // Both halves report pointer-down and submit as a click and mirror selection, so either
        // half acts for the whole card.
        if (_blueCard != null)
        {
            _blueCard.UiEventsPropagator.OnPointerDowned += OnHalfCardClicked;
            _blueCard.UiEventsPropagator.OnSubmitted += OnHalfCardClicked;

            _blueCard.UiEventsPropagator.OnSelected += OnHalfCardSelected;
            _blueCard.UiEventsPropagator.OnDeselected += OnHalfCardDeselected;
        }

        if (_redCard != null)
        {
            _redCard.UiEventsPropagator.OnPointerDowned += OnHalfCardClicked;
            _redCard.UiEventsPropagator.OnSubmitted += OnHalfCardClicked;

            _redCard.UiEventsPropagator.OnSelected += OnHalfCardSelected;
            _redCard.UiEventsPropagator.OnDeselected += OnHalfCardDeselected;
        }
    }

    private void OnHalfCardDeselected(GameObject obj)
    {
        // Raised with null event data, so the half that lost selection is not passed on.
        UiEventsPropagator.OnDeselect(null);
    }

    private void OnHalfCardSelected(GameObject obj)
    {
        UiEventsPropagator.OnSelect(null);
    }

    private void OnHalfCardClicked(GameObject obj)
    {
        // Builds fresh pointer data for the current EventSystem, so a submit on a half is reported
        // the same way as a mouse press.
        UiEventsPropagator.OnPointerDown(new PointerEventData(EventSystem.current));
    }

    public void ShowNonInteractableIndicator(float animDuration, float alpha)
    {
        // Tweens the indicator's alpha with DOTween; for example, alpha 0.5 and duration 0.2 fade
        // it to half opacity in a fifth of a second.
        _nonInteractableIndicator.DOFade(alpha, animDuration);
    }

    public void ShowOutlineForAllAbility()
    {
        _redCard.ShowHighlightAndOutline();
        _blueCard.ShowHighlightAndOutline();
    }

    public void ShowOutlineForSingleAbility(Ability ability)
    {
        if (ability == null)
        {
            return;
        }

        // This compares references with the stored red ability, so any other non-null ability,
        // including one from neither half, outlines the blue half.
        if ((object)_redAbility == ability)
        {
            _redCard.ShowHighlightAndOutline();
        }
        else
        {
            _blueCard.ShowHighlightAndOutline();
        }
    }

    public void ResetVisuals()
    {
        _redCard.HideHighlightAndOutline();
        _blueCard.HideHighlightAndOutline();
    }

    public void Setup(DoubleCard doubleCard, Character owner)
    {
        // Returns early and leaves the previous state untouched when either half view, the card or
        // the owner is missing.
        if (_redCard == null)
        {
            return;
        }

        if (_blueCard == null)
        {
            return;
        }

        if (doubleCard == null)
        {
            return;
        }

        if (owner == null)
        {
            return;
        }

        // _doubleCard is stored before the lookups, so Refresh still runs if a lookup below fails
        // and Setup returns early.
        _doubleCard = doubleCard;

        Ability redAbility = AbilityDatabase.GetAbilityById(doubleCard.RedAbilityId);
        Ability blueAbility = AbilityDatabase.GetAbilityById(doubleCard.BlueAbilityId);

        _redAbility = redAbility;
        _blueAbility = blueAbility;

        // If either ability is missing, the halves and frames keep whatever they showed before.
        if (redAbility == null || blueAbility == null)
        {
            return;
        }

        _redCard.Setup(redAbility, owner);
        _blueCard.Setup(blueAbility, owner);

        // The red half stands in as the card's primary ability for the Ability and IsPlayable
        // properties.
        _ability = redAbility;

        _isEtherealCard = AbilityHelper.IsEtherealCard(doubleCard);
        _isPenaltyCard = AbilityHelper.IsPenaltyCard(doubleCard.Id);

        // An ethereal card shows the ethereal frame in place of the normal one, while the penalty
        // frame is toggled on its own and can appear with either.
        _doubleCardEtherealFrame.gameObject.SetActive(_isEtherealCard);
        _doubleCardPenaltyFrame.gameObject.SetActive(_isPenaltyCard);

        _doubleCardFrame.gameObject.SetActive(!_isEtherealCard);
    }

    public void Refresh()
    {
        // Refresh does anything only after the double-card Setup; single-ability cards return
        // here.
        if (_doubleCard == null)
        {
            return;
        }

        _redCard.Refresh();
        _blueCard.Refresh();

        bool redAbilityIsPlayable = AbilityHelper.HasEnoughManaToBePlayed(_redAbility);
        bool blueAbilityIsPlayable = AbilityHelper.HasEnoughManaToBePlayed(_blueAbility);

        // The visible frame turns gray only when neither half has enough mana; one affordable half
        // keeps it white.
        if (!_isEtherealCard)
        {
            if (!redAbilityIsPlayable && !blueAbilityIsPlayable)
            {
                _doubleCardFrame.color = Color.gray;
            }
            else
            {
                _doubleCardFrame.color = Color.white;
            }
        }
        else
        {
            if (!redAbilityIsPlayable && !blueAbilityIsPlayable)
            {
                _doubleCardEtherealFrame.color = Color.gray;
            }
            else
            {
                _doubleCardEtherealFrame.color = Color.white;
            }
        }

        // Each half is then set to its own playability, whatever the frame color.
        _redCard.ChangeState(redAbilityIsPlayable);
        _blueCard.ChangeState(blueAbilityIsPlayable);
    }

    public void HighlightHalfCard(AbilityManaType abilityManaType)
    {
        // Any mana type other than Red highlights the blue half.
        if (abilityManaType == AbilityManaType.Red)
        {
            _redCard.ShowHighlightAndOutline();
        }
        else
        {
            _blueCard.ShowHighlightAndOutline();
        }
    }

    public void HideHighlightHalfCard()
    {
        // This calls HideHighlight rather than the HideHighlightAndOutline used by ResetVisuals.
        _redCard.HideHighlight();
        _blueCard.HideHighlight();
    }

    public void Setup(Ability ability, Character owner, Transform transform = null)
    {
        // Both arguments are required; if either is null nothing changes.
        if (ability == null || owner == null)
        {
            return;
        }

        _ability = ability;
        _owner = owner;

        // Each sprite lookup below replaces the image only when it returns something, so a missing
        // icon, vignette or base keeps the current sprite.
        Sprite icon = AbilityIconsDatabase.GetIcon(ability.Icon);

        if (icon != null)
        {
            _abilityIcon.sprite = icon;
        }

        Sprite viniette = GetViniette();

        if (viniette != null)
        {
            _rarityLevelVinette.sprite = viniette;
        }

        Sprite cardBaseIcon = GameSettings.UiSettings.GetCardBaseIcon(ability.AbilityType);

        if (cardBaseIcon != null)
        {
            _cardBaseImage.sprite = cardBaseIcon;
        }

        _abilityType.text = ability.AbilityType.ToString();
        _costText.text = ability.Cost.ToString();
        // The description is built for the owner and the ability's own possible target, with null
        // as the third argument.
        _description.text = ability.GetBaseInfo(owner, ability.PossibleTarget, null);
        _abilityName.text = LocalizationManager.GetTranslation(ability.Name);

        // Red abilities get the red mana sprite; every other mana type gets the blue one.
        _manaTypeImage.sprite = _ability.AbilityManaType == AbilityManaType.Red ? _redManaSprite : _blueManaSprite;

        // The mana vignette is optional and is set only when the image and both sprites are
        // assigned.
        if (_manaTypeVinette != null && _redManaVinetteSprite != null && _blueManaVinetteSprite != null)
        {
            _manaTypeVinette.sprite = _ability.AbilityManaType == AbilityManaType.Red ? _redManaVinetteSprite : _blueManaVinetteSprite;
        }

        if (_avatar != null)
        {
            _avatar.sprite = owner.Avatar;
            // Hides the avatar image when the owner has no avatar sprite, so no empty image is
            // shown.
            _avatar.enabled = _avatar.sprite != null;
        }

        if (transform != null)
        {
            // The optional parameter shadows the component's own transform, hence this.transform;
            // the card jumps to that world position.
            this.transform.position = transform.position;
        }

        // Red abilities take the profanum indicator color and all others the sacrum color.
        _interactableIndicator.color = _ability.AbilityManaType == AbilityManaType.Red ? _interactableIndicatorProfanumColor : _interactableIndicatorSacrumColor;

        // This runs last so the unplayable sprite can replace the sprites set above.
        UpdatePlayableStateVisuals();
    }

    public void UpdatePlayableStateVisuals()
    {
        bool isPlayable = AbilityHelper.IsCardPlayable(_ability);

        // When unplayable, the base image and the mana vignette switch to the unplayable sprite;
        // the cost, mana icon and interactable indicator show only while playable.
        if (!isPlayable)
        {
            if (_manaTypeVinette != null)
            {
                _manaTypeVinette.sprite = _unplayableCardVinette;
            }

            _cardBaseImage.sprite = _unplayableCardVinette;
        }

        _costText.gameObject.SetActive(isPlayable);
        _manaTypeImage.gameObject.SetActive(isPlayable);
        _interactableIndicator.gameObject.SetActive(isPlayable);
    }

    /// <summary>
    /// Maps rarity to one of three vignettes; any other rarity yields null, which Setup treats as
    /// keeping the current sprite.
    /// </summary>
    private Sprite GetViniette()
    {
        if (_ability.RarityLevel == AbilityRarityLevel.Common)
        {
            return _commonVinette;
        }

        if (_ability.RarityLevel == AbilityRarityLevel.Rare)
        {
            return _rareVinette;
        }

        if (_ability.RarityLevel == AbilityRarityLevel.Legendary)
        {
            return _legendaryVinette;
        }

        return null;
    }

    public void ShowTooltip()
    {
    }

    public void HideTooltip()
    {
        if (_tooltip != null)
        {
            _tooltip.Hide();
        }
    }

    public void TriggerOnPointerEnter()
    {
    }

    public void TriggerOnPointerExit()
    {
        // Listeners are notified before the tooltip, if assigned, is hidden.
        OnPointerExit?.Invoke(this);
        HideTooltip();
    }

    /// <summary>
    /// Explicit interface implementations avoid a clash with the OnPointerEnter and OnPointerExit
    /// delegate fields of the same name.
    /// </summary>
    void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
    {
        TriggerOnPointerEnter();
    }

    void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
    {
        TriggerOnPointerExit();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Soulshards come from the current campaign data; with none left and neither half
        // affordable, the player hears the cannot-play line.
        int amountOfSoulshards = GameData.Current.CampaignData.Soulshards;
        bool doubleCardIsUnplayable = !AbilityHelper.HasEnoughManaToBePlayed(_redAbility) && amountOfSoulshards <= 0 && !AbilityHelper.HasEnoughManaToBePlayed(_blueAbility) && amountOfSoulshards <= 0;

        if (doubleCardIsUnplayable)
        {
            BattleSpeechHelper.ShowPlayerSpeech(GameSettings.UiSettings.CannotPlayCardUnplayable);
        }

        // OnClick is raised whether or not the card is playable.
        OnClick?.Invoke(this);
    }

    private void OnDisable()
    {
        // Returns the charge markers to the pool whenever the card object is deactivated,
        // including through Disable.
        _objectPool.DisableAll();
    }

    public void Disable()
    {
        // Deactivates first, then drops every subscriber so a reused card does not call handlers
        // from its previous use.
        gameObject.SetActive(false);
        OnPointerEnter = null;
        OnPointerExit = null;
        OnClick = null;
        OnBegunDrag = null;
        OnContinuedDrag = null;
        OnEndedDrag = null;
    }

    public void Reset()
    {
        // Only reactivates the object; handlers must be attached again after a Disable.
        gameObject.SetActive(true);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!_draggable)
        {
            return;
        }

        // Stops the card from blocking raycasts while it is dragged so pointer events reach what
        // lies beneath; OnEndDrag restores it.
        _canvasGroup.blocksRaycasts = false;
        OnBegunDrag?.Invoke(this);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!_draggable)
        {
            return;
        }

        OnContinuedDrag?.Invoke(this);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!_draggable)
        {
            return;
        }

        _canvasGroup.blocksRaycasts = true;
        OnEndedDrag?.Invoke(this);
    }
}
