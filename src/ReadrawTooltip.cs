/*
 * Fills a tooltip for an ability using the current battle's enemy and the ability's possible
 * target. This covers the base info text and the skill tooltip shown at its own transform. A null
 * ability changes nothing.
 */
using CoreGame.Data;
using CoreGame.Data.Ability;
using TMPro;
using UnityEngine;
public class ReadrawTooltip : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _descriptionText;
    [SerializeField] private SkillTooltip _skillTooltip;

    private CoreGame.Data.Game.Tactic.BattleData _battleData => GameData.Current.BattleData;

    public void Setup(Ability ability)
    {
        if (ability == null)
            return;

        var ctx = _battleData.CurrentEnemy;
        _descriptionText.text = ability.GetBaseInfo(ctx, ability.PossibleTarget);

        _skillTooltip.Show(ability, _skillTooltip.gameObject.transform, ctx, null, ability.PossibleTarget);
    }
}
