/*
 * Shows one character's HP and armor as bars and text on the floor screen, plays a timed healing
 * effect and shows a hover tooltip. Init stores the character and must run before the refresh
 * methods, which do nothing until a character is set. HP values come from the stored character,
 * while armor and the tooltip text come from the current campaign's hero. ShowHealingAnimation is
 * a coroutine, so the caller has to start it with StartCoroutine.
 */
using System.Collections;
using Assets.Scripts.CoreGame.Data;
using CoreGame.Characters;
using CoreGame.Data.Characters;
using CoreGame.Data.Enumerations;
using CoreGame.Data.Skin;
using Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FloorHeroListItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private Image _avatar;
    [SerializeField] private TextMeshProUGUI _hpText;
    [SerializeField] private Slider _hpSlider;
    [SerializeField] private Slider _armorSlider;
    [SerializeField] private TextMeshProUGUI _armorText;
    [SerializeField] private HealingVfx _healingVfx;
    [SerializeField] private AudioClip _healingSfx;
    [SerializeField] private Transform _tooltipAnchor;

    [SerializeField] private float _healingAnimationDuration;

    private Character _character;
    
    /// <summary>
    /// A null character returns at once and leaves any earlier character and display in place.
    /// </summary>
    public void Init(Character character)
    {
        if (character == null)
        {
            return;
        }
        
        _character = character;
        
        var avatarSprite = AvatarsDatabase.GetAvatar(_character.AvatarId);
        // The sprite is only replaced when the lookup finds one, so otherwise the sprite already
        // on the Image stays.
        if (avatarSprite != null)
        {
            _avatar.sprite = avatarSprite;
        }
        
        _hpSlider.maxValue = _character.ModifiedMaxHp;
        // The healing effect starts hidden; only ShowHealingAnimation turns it on.
        _healingVfx.gameObject.SetActive(false);

        RefreshHpInfo();
        RefreshArmorInfo();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // The tooltip names the campaign hero, not the character passed to Init, and it opens at
        // _tooltipAnchor's world position.
        var heroName = GameData.Current.CampaignData.Hero.Name.Translate();
        var heroDescription = GameData.Current.CampaignData.Hero.DescriptionKey.Translate();

        SingletonMonoBehaviour<GlobalTooltip>.Instance.Show(heroName,heroDescription, _tooltipAnchor.position, null);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        SingletonMonoBehaviour<GlobalTooltip>.Instance.Hide();
    }

    public void RefreshHpInfo()
    {
        if (_character == null)
        {
            return;
        }
        // Text reads current over max, e.g. 35 of 50 gives "35/50"; the maximum is set again so a
        // changed max HP rescales the bar.
        _hpText.text = string.Format("{0}/{1}", _character.CurrentHp, _character.ModifiedMaxHp);
        _hpSlider.maxValue = _character.ModifiedMaxHp;
        _hpSlider.value = _character.CurrentHp;
    }

    public void RefreshArmorInfo()
    {
        if (_character == null)
        {
            return;
        }
        
        // Armor is read from the campaign hero's stats rather than from _character, so the null
        // check above only gates the display.
        var armor = CharacterStatHelper.GetStatValue(GameData.Current.CampaignData.Hero, StatType.Armor, true);
        // No armor hides both the bar and its label instead of showing an empty bar.
        if (armor == 0)
        {
            _armorSlider.gameObject.SetActive(false);
            _armorText.gameObject.SetActive(false);
            return;
        }
        
        _armorSlider.gameObject.SetActive(true);
        _armorText.gameObject.SetActive(true);
        
        // Armor always shows as full, e.g. 4 gives "4/4" and a slider at its maximum.
        _armorText.text = string.Format("{0}/{1}", armor, armor);
        _armorSlider.maxValue = armor;
        _armorSlider.value = armor;
    }

    public IEnumerator ShowHealingAnimation(int hpToRestore)
    {
        _healingVfx.gameObject.SetActive(true);
        // hpToRestore only goes to the effect; this method changes no HP itself.
        _healingVfx.Setup(hpToRestore);
        SingletonMonoBehaviour<AudioManager>.Instance.PlayOneShotSfx(_healingSfx);
        yield return new WaitForSeconds(_healingAnimationDuration);
        _healingVfx.gameObject.SetActive(false);
        // The HP text and bar update only after the effect's duration, so the new numbers appear
        // as the effect ends.
        RefreshHpInfo();
    }
}
