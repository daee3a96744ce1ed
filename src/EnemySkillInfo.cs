/*
 * Fills a panel with an ability's base description and one avatar icon per target. SetData builds
 * the text from the caster and the targets, then rebuilds the icon list from the pool.
 */
using CoreGame.Data.Ability;
using CoreGame.Data.Characters;
using I2.Loc;
using TMPro;
using Tools.Pooling;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class EnemySkillInfo : MonoBehaviour
{
    #region Properties
    [SerializeField] TargetListItem _targetListItemPref;

    [SerializeField] Transform _targetsContainer;

    [SerializeField] ObjectPool<TargetListItem> _targetsObjectPool;

    [SerializeField] TextMeshProUGUI _baseInfo;

    [SerializeField] AbilityInfoPanelRuleEffect _additionalInfoPrefab;
    #endregion

    #region Unity

    void Awake()
    {
        // This replaces any pool set in the Inspector. The pool has no parent here, so each item
        // is reparented when it is used.
        _targetsObjectPool = new ObjectPool<TargetListItem>(_targetListItemPref);
    }

    #endregion

    #region Public

    public void SetData(Ability ability, Character caster, List<Character> targets)
    {
        _baseInfo.text = ability.GetBaseInfo(caster, ability.PossibleTarget, targets);

        InstantiateTargetsListItems(targets);
    }
    #endregion

    #region Private

    void InstantiateTargetsListItems(List<Character> targets)
    {
        // The pool is cleared first, so repeated SetData calls do not add up icons.
        _targetsObjectPool.DestroyAll();

        foreach (var target in targets)
        {
            var targetListItem = _targetsObjectPool.GetPooledObject();
            // A null entry in targets throws here.
            targetListItem.SetIcon(target.AvatarId);
            // Passing false keeps the item's local layout values instead of preserving its world
            // position.
            targetListItem.transform.SetParent(_targetsContainer, false);
        }
    }
    #endregion
}
