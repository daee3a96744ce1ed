/*
 * A card-style list item for one ability. Init fills in the icon, the owner avatar, the translated
 * name, the description and the cost. Hide plays a dissolve over every child image and then
 * deactivates the object. The description is built against the given enemy target or, when none is
 * given, against every character the ability can currently target. Pointer enter and exit are
 * forwarded through the public delegates for a parent to handle.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CoreGame.Abilities;
using CoreGame.Data.Ability;
using CoreGame.Data.Characters;
using CoreGame.Data.Enumerations;
using CoreGame.Data.Game.Tactic;
using CoreGame.Data.Skin;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Visuals.Icons;

public class PlayerSkillListItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private Image _abilityImage;
    [SerializeField] private Image _abilityOwnerImage;
    [SerializeField] private TextMeshProUGUI _abilityName;
    [SerializeField] private TextMeshProUGUI _abilityDescriptionText;
    [SerializeField] private TextMeshProUGUI _abilityCostText;
    [SerializeField] private Button _btn;
    [SerializeField] private Material _dissolveMat;
    [SerializeField] private float _dissolveSpeed;
    [SerializeField] private AudioClip _usedAbilityAudio;
    
    private float _fade;
    private Material _dissolveMatInstance;
    /// <summary>
    /// Read on every access, so it reflects the current game's battle data at that moment.
    /// </summary>
    private BattleData _data => GameData.Current.BattleData;
    private Ability _ability;
    private Character _abilityOwner;
    public System.Action<PlayerSkillListItem> PointerEnter;
    public System.Action PointerExit;
    
    public Ability Ability => _ability;
    public Character AbilityOwner => _abilityOwner;

    private bool _clickEnable;

    private void Awake()
    {
        // Each item gets its own material copy, so its fade does not change other items that use
        // the same dissolve material.
        _dissolveMatInstance = Instantiate(_dissolveMat);
    }

    public void Init(Character abilityOwner, Ability ability,Character caster, Character enemyTarget, bool ClickEnable)
    {
        // A missing owner or ability leaves the item untouched, including any data from an earlier
        // Init.
        if (abilityOwner == null || ability == null)
        {
            return;
        }

        _clickEnable = ClickEnable;
        _ability = ability;
        _abilityOwner = abilityOwner;
        
        Sprite icon = AbilityIconsDatabase.GetIcon(_ability.Icon);
        // A missing icon or avatar keeps whatever sprite the image already had, for example one
        // from a previous Init.
        if (icon != null)
        {
            _abilityImage.sprite = icon;
        }
        
        Sprite avatar  = AvatarsDatabase.GetAvatar(_abilityOwner.AvatarId);
        if (avatar != null)
        {
            _abilityOwnerImage.sprite = avatar;
        }
        
        _abilityName.text = LocalizationManager.GetTranslation(_ability.Name);
        
        if (enemyTarget == null)
        {
            // Without a fixed enemy, targets come from the ability's possible targets. Null
            // entries and entries with no character are dropped, so the list may be empty.
            var target = AbilityHelper.GetPossibleTargets(_ability.Id).ToList();
            List<Character> characters = new();
            foreach (var cur in target)
            {
                if (cur != null && cur.Character != null)
                {
                    characters.Add(cur.Character);
                }
            }

            _abilityDescriptionText.text =
                _ability.GetBaseInfo(abilityOwner, _ability.PossibleTarget, characters);
        }
        else
        {
            // A given enemy becomes the only target used for the description.
            _abilityDescriptionText.text =  _ability.GetBaseInfo(abilityOwner, _ability.PossibleTarget, new List<Character>{enemyTarget});
        }

        _abilityCostText.text = _ability.Cost.ToString();
    }
    
    public IEnumerator Hide()
    {
        // Collects the images once, including any on this object itself. The same set receives the
        // dissolve material and later has it removed.
        Image[] images = GetComponentsInChildren<Image>();
        float t = 0f;

        if (images != null && images.Length > 0)
        {
            foreach (var image in images)
            {
                image.material = _dissolveMatInstance;
            }
        }
        
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySfx(_usedAbilityAudio);
        while (t < 1f)
        {
            // The fade falls from 1.5 toward 0 while t climbs by deltaTime times _dissolveSpeed.
            // At speed 1 the loop lasts about one second.
            _fade = Mathf.Lerp(1.5f, 0f, t);
            t += Time.deltaTime * _dissolveSpeed;
            _dissolveMatInstance.SetFloat("_fade", _fade);
            yield return null;
        }

        if (images != null && images.Length > 0)
        {
            foreach (var image in images)
            {
                image.material = null;
            }
        }

        // The materials are cleared before deactivation, so a reactivated item draws with its
        // normal materials.
        gameObject.SetActive(false);
    }
    
    public void OnPointerEnter(PointerEventData eventData)
    {
        PointerEnter?.Invoke(this);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        PointerExit?.Invoke();
    }
    
    
    private void OnDisable()
    {
    }
}
