/*
 * Places an interactive marker on one part of a character's Spine skeleton. The marker follows the
 * part's bone and shows the part's hp, icon and localized name, and while hovered it shows a
 * tooltip and outlines the part's slot. Clicks go to HandCardsManager, and RaiseBodyPartClicked is
 * the path that fires the BodyPartClicked event. Initialize must run before any other member,
 * since every handler reads the body part and character view it stores; it also registers for
 * ability result events, which OnDestroy unregisters.
 */
using System;
using System.Collections;
using CoreGame.BodyParts;
using EventCallbacks;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Visuals.Characters;
using Visuals.Icons;

public class BodyPartView : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    private CharacterView _characterView;
    private BodyPart _bodyPart;
    private BoneFollower _boneFollower;
    [SerializeField] private GameObject _container;
    
    private Material _mouseOverMaterial;
    private Spine.Slot _slot;

    [SerializeField] private Slider _hpSlider;
    [SerializeField] private Button _btn;
    [SerializeField] private Image _icon;
    [SerializeField] private TextMeshProUGUI _bodyPartName;
    [SerializeField] private GameObject _targetIndicator;
    
    /// <summary>
    /// The part under the pointer across all instances; cleared on exit or destroy only when it
    /// still points at this instance.
    /// </summary>
    public static BodyPartView BodyPartHovered { get; private set; }

    public BodyPart Part => _bodyPart;
    
    public event Action<BodyPart> BodyPartClicked;
    
    private void Awake()
    {
        _btn.onClick.AddListener(OnBodyPartButtonClicked);
    }

    public void Initialize(BodyPart bodyPart, CharacterView characterView)
    {
        _bodyPart = bodyPart;
        _characterView = characterView;

        // Needs _characterView set first, because a part already at zero hp swaps its attachment
        // on the character's skeleton.
        HandleHpChange();
        
        _bodyPart.View = this;
        _boneFollower = gameObject.AddComponent<BoneFollower>();
        _boneFollower.skeletonRenderer = characterView.SkeletonAnimation;
        _boneFollower.SetBone(bodyPart.BoneName);
        _slot = characterView.SkeletonAnimation.skeleton.FindSlot(bodyPart.SlotName);
        
        BoxCollider2D boxCollider = gameObject.AddComponent<BoxCollider2D>();
        boxCollider.size = new Vector2(10, 10);

        // The hover material is a copy of the normal attachment's material with the tint shader,
        // so setting its colour does not touch the shared material.
        Material material = characterView.SkeletonAnimation.skeleton.GetAttachment(bodyPart.SlotName, bodyPart.AttachementNormalName).GetMaterial();
        _mouseOverMaterial = new Material(material);
        _mouseOverMaterial.shader = Shader.Find("Spine/Skeleton Tint");
        
        // Uses the default SetParent, so the marker keeps its world position when moved under the
        // character.
        transform.SetParent(characterView.transform);

        EventCallbacks.EventSystem.Register<EnteredAbilityResultStateEventInfo>(OnEnteredAbilityResultState);
        
        Sprite sprite = AbilityIconsDatabase.GetIcon(_bodyPart.IconId);
        if (sprite != null)
        {
            _icon.sprite = sprite;
        }

        string translation = I2.Loc.LocalizationManager.GetTranslation(_bodyPart.BodyPartName);
        // An empty translation falls back to the normal attachment name.
        if (String.IsNullOrEmpty(translation))
        {
            _bodyPartName.text = _bodyPart.AttachementNormalName;
        }
        else
        {
            _bodyPartName.text = translation;
        }
    }
    
    private void OnDestroy()
    {
        EventCallbacks.EventSystem.Unregister<EnteredAbilityResultStateEventInfo>(OnEnteredAbilityResultState);

        if (BodyPartHovered == this)
        {
            BodyPartHovered = null;
        }
    }
    
    private void OnEnteredAbilityResultState(EnteredAbilityResultStateEventInfo enteredAbilityResultStateEventInfo)
    {
        StartCoroutine(RefreshPartCoroutine());
    }

    private IEnumerator RefreshPartCoroutine()
    {
        // Waits one frame before reading hp, so changes applied later in the same frame as the
        // event are seen.
        yield return null;
        if (_bodyPart.CurrentHp <= 0)
        {
            _characterView.SkeletonAnimation.Skeleton.SetAttachment(_bodyPart.SlotName, _bodyPart.AttachementDamagedName);
        }
    }

    public void HandleHpChange()
    {
        _hpSlider.maxValue = _bodyPart.MaxHp;
        _hpSlider.value = _bodyPart.CurrentHp;
        // At zero or less hp the damaged attachment is shown, the child canvas is hidden and the
        // button below is disabled.
        if (_bodyPart.CurrentHp <= 0)
        {
            _characterView.SkeletonAnimation.Skeleton.SetAttachment(_bodyPart.SlotName, _bodyPart.AttachementDamagedName);
            GetComponentInChildren<Canvas>().enabled = false;
        }

        _btn.interactable = (_bodyPart.CurrentHp > 0);
    }
    
    public void OnPointerEnter(PointerEventData eventData)
    {
        BodyPartHovered = this;
        string bodyPartName = I2.Loc.LocalizationManager.GetTranslation(_bodyPart.BodyPartName);
        string bodyPartDescription = I2.Loc.LocalizationManager.GetTranslation(_bodyPart.BodyPartDescription);
        GlobalTooltip.Instance.Show(bodyPartName, bodyPartDescription, transform.position);

        ShowOutline();
        // The slab index is SteelNumber minus one, so steel number 1 outlines slab 0.
        SingletonMonoBehaviour<SacrumProfanumActionPanel>.Instance.ShowSlabOutline(_bodyPart.SteelNumber - 1);
    }
    
    public void ShowOutline(){
        _mouseOverMaterial.SetColor("_Color", GameSettings.UiSettings.CharacterOutlineColor);
        // CustomSlotMaterials overrides the material of this slot only, until HideOutline removes
        // the entry.
        _characterView.SkeletonAnimation.CustomSlotMaterials[_slot] = _mouseOverMaterial;
        Debug.Log("show");
    }
    
    public void HideOutline(){
        Debug.Log("hide");
        _characterView.SkeletonAnimation.CustomSlotMaterials.Remove(_slot);
    }
    
    public void OnPointerExit(PointerEventData eventData)
    {
        if (BodyPartHovered == this)
        {
            BodyPartHovered = null;
        }
        GlobalTooltip.Instance.Hide();
        HideOutline();
    }
    
    public void OnBodyPartButtonClicked()
    {
        // Parts at zero hp ignore clicks; the hand cards manager decides what a click does.
        if (_bodyPart.CurrentHp > 0)
        {
            SingletonMonoBehaviour<HandCardsManager>.Instance.TriggerBodyPartClick(this);
        }
    }
    
    public void RaiseBodyPartClicked()
    {
        if (_bodyPart.CurrentHp > 0)
        {
            BodyPartClicked?.Invoke(_bodyPart);
        }
    }

    public void HideBodyPartUI()
    {
        _container.gameObject.SetActive(false);
    }
    
    public void ShowBodyPartUI()
    {
        _container.gameObject.SetActive(true);
    }

    public void SetTargetIndicatorActive(bool active)
    {
        _targetIndicator.SetActive(active);
    }
}
