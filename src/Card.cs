/*
 * Displays one ability as a clickable card and can dissolve it away. Init fills the icon, owner
 * avatar, localized name, description, cost and button state from an Ability and its owner. The
 * description is built from the characters of the ability's possible targets. Hide is a coroutine
 * that swaps every child Image onto a private copy of the dissolve material, animates its "_fade"
 * value, plays a sound and then deactivates the card. Awake must run before Hide, because Hide
 * needs that material copy.
 */
using UnityEngine;
using System.Linq;
using CoreGame.Data.Characters;
using CoreGame.Abilities;
using CoreGame;
using CoreGame.Data.Game.Tactic;
using System.Collections.Generic;
using CoreGame.Data.Ability;
using CoreGame.Data.Skin;
using TMPro;
using UnityEngine.UI;
using I2.Loc;
using Visuals.Icons;
using System.Collections;
using Extensions;

using CoreGame.Data;

public class Card : MonoBehaviour
{
    #region Properties
    [SerializeField] Image _abilityImage;
    [SerializeField] Image _abilityOwnerImage;
    [SerializeField] TextMeshProUGUI _abilityName;
    [SerializeField] TextMeshProUGUI _abilityDescriptionText;
    [SerializeField] TextMeshProUGUI _abilityCostText;
    [SerializeField] Button _btn;

    #region VFX
    [SerializeField] Material _dissolveMat;
    [SerializeField] float _dissolveSpeed;

    [SerializeField] AudioClip _usedAbilityAudio;
    #endregion

    float _fade = 0f;
    Material _dissolveMatInstance;

    BattleData _data => GameData.Current.BattleData;
    
    Ability _ability;
    public Ability Ability => _ability;
    
    Character _abilityOwner;
    public Character AbilityOwner => _abilityOwner;
    #endregion
    
    #region Unity
    void Awake()
    {
        _btn.onClick.AddListener(OnClick);
        // Each card gets its own copy of the material, so fading one card does not fade other
        // cards that use the same asset.
        _dissolveMatInstance = Instantiate(_dissolveMat);
    }
    
    #endregion

    #region Private

    void OnClick()
    {
        AbilityHelper.HasEnoughManaToBePlayed(_ability);
    }
    #endregion
    
    #region Public
    /// <summary>
    /// Initialize card with ability data.
    /// </summary>
    /// <param name="ability">Given Ability object.</param>
    public void Init(Character abilityOwner, Ability ability, Character caster)
    {
        // If either argument is null, the method returns before any field is set, so the card
        // keeps whatever it showed before.
        if (abilityOwner == null || ability == null)
            return;

        _ability = ability;
        _abilityOwner = abilityOwner;

        var ab = AbilityIconsDatabase.GetIcon(_ability.Icon);
        if (ab != null)
            _abilityImage.sprite = ab;

        var abOwner = AvatarsDatabase.GetAvatar(_abilityOwner.AvatarId);
        if (abOwner != null)
            _abilityOwnerImage.sprite = abOwner;

        _abilityName.text = LocalizationManager.GetTranslation(_ability.Name);

        // Only targets that are non-null and have a Character are kept, so the description lists
        // characters only.
        List<IAbilityTarget> possibleTargets = AbilityHelper.GetPossibleTargets(_ability.Id).ToList();
        List<Character> casteTargets = new List<Character>();
        foreach (IAbilityTarget t in possibleTargets)
        {
            if (t != null)
            {
                if (t.Character != null)
                {
                    casteTargets.Add(t.Character);
                }

            }
        }

        _abilityDescriptionText.text = _ability.GetBaseInfo(abilityOwner, _ability.PossibleTarget, casteTargets);

        _abilityCostText.text = _ability.Cost.ToString();

        // The button is enabled or disabled once, at Init time, from the current mana check.
        _btn.interactable = AbilityHelper.HasEnoughManaToBePlayed(_ability);
    }
    
    public IEnumerator Hide()
    {
        var images = GetComponentsInChildren<Image>();
        float t = 0f;
        foreach (var image in images)
        {
           image.material = _dissolveMatInstance;
        }
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySfx(_usedAbilityAudio);
        
        // _fade goes from 1.5 down toward 0 as t goes from 0 to 1. With a _dissolveSpeed of 2, t
        // reaches 1 after about 0.5 s of frame time.
        while (t < 1)
        {
            _fade = Mathf.Lerp(1.5f, 0.0f, t);
            t += Time.deltaTime * _dissolveSpeed;
            _dissolveMatInstance.SetFloat("_fade", _fade);
            yield return null;
        }
        
        // Setting the material back to null returns each image to the default UI material before
        // the card is hidden.
        foreach (var image in images)
        {
            image.material = null;
        }
        
        gameObject.SetActive(false);
    }

    #endregion
}
