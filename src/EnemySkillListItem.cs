/*
 * One row in the enemy skill list. Init shows an ability's icon, localized name and description,
 * plus one activated avatar icon per target taken from a pool. It also toggles the marker that
 * flags the enemy's next action. The description is always built with the current battle enemy as
 * the caster.
 */
using CoreGame.Data.Ability;
using CoreGame.Data.Characters;
using I2.Loc;
using TMPro;
using Tools.Pooling;
using UnityEngine;
using UnityEngine.UI;
using Visuals.Icons;
using System.Collections.Generic;

public class EnemySkillListItem : MonoBehaviour
{
    [SerializeField] Image _abilityImage;

    [SerializeField] TextMeshProUGUI _abilityName;

    [SerializeField] TextMeshProUGUI _abilityDescriptionText;

    [SerializeField] TargetListItem _targetListItemPref;

    [SerializeField] ObjectPool<TargetListItem> _targetsObjectPool;

    [SerializeField] Transform _targetsContainer;

    [SerializeField] GameObject _nextAbilityIndicator;

    Ability _ability;

    #region Unity

    void Awake()
    {
        _targetsObjectPool = new ObjectPool<TargetListItem>(_targetListItemPref);
    }

    #endregion

    #region Public

    public void Init(Ability ability, List<Character> targets, bool isNextAction)
    {
        // A null ability leaves every field, including the next-action marker, as it was.
        if (ability == null)
        {
            return;
        }
        _ability = ability;

        var ab = AbilityIconsDatabase.GetIcon(_ability.Icon);
        if (ab != null)
            _abilityImage.sprite = ab;

        _abilityName.text = LocalizationManager.GetTranslation(_ability.Name);

        // The caster comes from the current battle's enemy, not from a parameter, so this row
        // describes that enemy's ability.
        _abilityDescriptionText.text = _ability.GetBaseInfo(GameData.Current.BattleData.CurrentEnemy, _ability.PossibleTarget, targets);

        // targets must be non-null, because it is enumerated here.
        InstantiateTargetsListItems(targets);
        _nextAbilityIndicator.SetActive(isNextAction);
    }
    #endregion

    #region Private

    void InstantiateTargetsListItems(List<Character> targets)
    {
        // Clearing the pool before each fill keeps exactly one icon per target.
        _targetsObjectPool.DestroyAll();

        foreach (var target in targets)
        {
            var targetListItem = _targetsObjectPool.GetPooledObject();
            targetListItem.SetIcon(target.AvatarId);
            targetListItem.transform.SetParent(_targetsContainer, false);
            // Each pooled item is activated explicitly after it is reparented.
            targetListItem.gameObject.SetActive(true);
        }
    }
    #endregion
}
