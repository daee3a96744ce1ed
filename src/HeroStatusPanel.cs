/*
 * Shows a character's name, avatar, health, armor and strength, along with its status-effect
 * panel. SetData binds the character and must run before any refresh. UpdateStats then runs again
 * each time the battle enters an ability-result or player-turn state, through handlers registered
 * in Start and removed in OnDestroy. Bar widths grow with the values up to caps set in the
 * inspector, and the strength number is tinted by its difference from the Damage stat.
 */
using CoreGame.Characters;
using CoreGame.Data.Characters;
using CoreGame.Data.Enumerations;
using EventCallbacks;
using I2.Loc;
using Tools;
using UnityEngine;
using UnityEngine.UI;

public class HeroStatusPanel : MonoBehaviour
{
    [SerializeField] private TMPro.TextMeshProUGUI _nameText = default;
    [SerializeField] private TMPro.TextMeshProUGUI _hpText = default;
    [SerializeField] private Slider _hpSlider = default;
    [SerializeField] private LayoutElement _hpLayoutElement = default;
    [SerializeField] private int _maxHealthValue = 1000;
    [SerializeField] private TMPro.TextMeshProUGUI _armorText = default;
    [SerializeField] private Slider _armorSlider = default;
    [SerializeField] private LayoutElement _armorLayoutElement = default;
    [SerializeField] private int _maxArmorValue = 1000;
    [SerializeField] private TMPro.TextMeshProUGUI _strengthText = default;
    [SerializeField] private StrenghtWidget _strenghtWidget;
    [SerializeField] private StatEffectPanel _statusEffectPanel = default;
    [SerializeField] private GameObject _tcCounter = default;
    [SerializeField] private Image _avatar = default;

    private Character _character;
    private float _maxHealthSliderSize;
    private float _maxArmorSliderSize;
    private Color _defaultStrengthTextColor;
    
    public StatEffectPanel StatEffectPanel => _statusEffectPanel;
    
    private void Awake()
    {
        // The minWidth set in the inspector is taken as the full bar width, so the bars must be at
        // full size when Awake runs, before UpdateStats first changes them.
        _maxHealthSliderSize = _hpLayoutElement.minWidth;
        _maxArmorSliderSize = _armorLayoutElement.minWidth;
        _defaultStrengthTextColor = _strengthText.color;
    }

    private void Start()
    {
        EventSystem.Register<EnteredAbilityResultStateEventInfo>(OnEnterAbilityResultState);
        EventSystem.Register<EnterPlayerTurnStateEventInfo>(OnEnterPlayerState);
    }

    private void OnDestroy()
    {
        EventSystem.Unregister<EnteredAbilityResultStateEventInfo>(OnEnterAbilityResultState);
        EventSystem.Unregister<EnterPlayerTurnStateEventInfo>(OnEnterPlayerState);
    }

    public void SetData(Character character)
    {
        _character = character;
        _nameText.text = LocalizationManager.GetTranslation(_character.Name);
        _statusEffectPanel.Init(_character);
        _tcCounter.SetActive(false);

        if (_avatar != null)
        {
            _avatar.sprite = _character.Avatar;
            // The avatar Image is disabled when the character has no avatar sprite.
            _avatar.enabled = _avatar.sprite != null;
        }

        _strenghtWidget.Setup(_character);
        
        UpdateStats();
    }

    private void OnEnterAbilityResultState(EnteredAbilityResultStateEventInfo eventInfo)
    {
        UpdateStats();
    }

    private void OnEnterPlayerState(EnterPlayerTurnStateEventInfo obj)
    {
        UpdateStats();
    }

    public void UpdateStats()
    {
        // maxValue is set before the value, so the slider does not clamp a value above the old
        // max.
        _hpSlider.maxValue = _character.ModifiedMaxHp;
        _hpSlider.value = _character.CurrentHp;
        _hpText.text = string.Format("{0}/{1}", _character.CurrentHp, _character.ModifiedMaxHp);
        _armorSlider.maxValue = _character.CurrentArmor;
        _armorSlider.value = _character.CurrentArmor;
        _armorText.text = string.Format("{0}", _character.CurrentArmor);

        if (_hpLayoutElement != null)
        {
            // Max HP divided by _maxHealthValue, clamped to 0..1, is the eased ratio between zero
            // and the full width. With the default cap of 1000, a max HP of 1500 clamps to 1 and
            // 500 gives 0.5. The cast to float keeps the integer division from truncating to 0.
            float hpSizeRatio = Mathf.Clamp01((float)_character.ModifiedMaxHp / _maxHealthValue);
            float hpValue = FloatInterpolations.EaseOutSine(0f, _maxHealthSliderSize, hpSizeRatio);
            _hpLayoutElement.minWidth = hpValue;
        }

        if (_armorLayoutElement != null)
        {
            // Same scheme as the health bar, using current armor against _maxArmorValue.
            float armorSizeRatio = Mathf.Clamp01((float)_character.CurrentArmor / _maxArmorValue);
            float armorValue = FloatInterpolations.EaseOutSine(0f, _maxArmorSliderSize, armorSizeRatio);
            _armorLayoutElement.minWidth = armorValue;
        }

        int strengthWithoutRageAndWeak = CharacterStatHelper.GetStatValue(_character, StatType.Damage);
        // The difference between total strength and the Damage stat picks the tint. A Damage stat
        // of 5 with strength 7 gives +2 and the positive color, strength 3 gives -2 and the
        // negative color, and equal values keep the color captured in Awake.
        int rageWeakFlatDamage = CharacterStatHelper.GetStrength(_character) - strengthWithoutRageAndWeak;

        Color strengthTextColor = _defaultStrengthTextColor;
        if (rageWeakFlatDamage > 0)
        {
            strengthTextColor = GameSettings.UiSettings.PositiveColor;
        }
        else if (rageWeakFlatDamage < 0)
        {
            strengthTextColor = GameSettings.UiSettings.NegativeColor;
        }

        _strengthText.color = strengthTextColor;
        // The number shown is the total strength, not the Damage stat value.
        _strengthText.text = CharacterStatHelper.GetStrength(_character).ToString();
    }
}
