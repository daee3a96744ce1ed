/*
 * Shows the current battle enemy's avatar, name and HP. The enemy is read from the game data on
 * every access. Init sets all values directly. While the widget exists, it listens for the
 * entered-ability-result event and then tweens the HP bar to the new value.
 */
using CoreGame.Data.Characters;
using CoreGame.Data.Skin;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using CoreGame.Data.Game.Tactic;
using CoreGame.Abilities;
using EventCallbacks;

public class EnemyWidget : MonoBehaviour
{
    #region Properties
    Enemy _enemy => GameData.Current.BattleData.CurrentEnemy;

    [SerializeField] Image _enemyImage;

    [SerializeField] Slider _hpSlider;

    [SerializeField] TextMeshProUGUI _hpText;

    [SerializeField] TextMeshProUGUI _nameText;
    #endregion

    #region Unity

    void Start()
    {
        // Registration in Start is paired with unregistration in OnDestroy, so a destroyed widget
        // receives no more events.
        EventSystem.Register<EnteredAbilityResultStateEventInfo>(OnEnterAbilityResultState);
    }

    void OnDestroy()
    {
        EventSystem.Unregister<EnteredAbilityResultStateEventInfo>(OnEnterAbilityResultState);
    }

    #endregion

    #region Public

    public void Init()
    {
        var avatar = AvatarsDatabase.GetAvatar(_enemy.AvatarId);
        _enemyImage.sprite = avatar;

        // The maximum is set before the value, so the value is not clamped against an older
        // maximum.
        _hpSlider.maxValue = _enemy.ModifiedMaxHp;
        _hpSlider.value = _enemy.CurrentHp;

        _hpText.text = $"{_enemy.CurrentHp}/{_enemy.ModifiedMaxHp}";

        _nameText.text = LocalizationManager.GetTranslation(_enemy.Name);
    }

    #endregion

    #region UpdateFunctions

    void OnEnterAbilityResultState(EnteredAbilityResultStateEventInfo enteredAbilityResultStateEventInfo)
    {
        UpdateStats();
    }

    public void UpdateStats()
    {
        // The slider tweens for 0.5 s with snapping on, so it moves in whole numbers. The text
        // below updates immediately.
        _hpSlider.DOValue(_enemy.CurrentHp, 0.5f, true);

        _hpText.text = $"{_enemy.CurrentHp}/{_enemy.ModifiedMaxHp}";
    }

    #endregion
}
