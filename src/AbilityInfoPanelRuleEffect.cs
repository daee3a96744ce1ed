/*
 * Holds the rule and effect text fields of the sub-panel that AbilityInfoPanel passes the ability,
 * its first rule-bearing effect, the caster and the target.
 */
using CoreGame.Data.Ability;
using CoreGame.Data.Ability.Effects;
using CoreGame.Data.Characters;
using CoreGame.Data.Enumerations;
using Tools;
using UnityEngine;

public class AbilityInfoPanelRuleEffect : MonoBehaviour
{
    [SerializeField] private TMPro.TextMeshProUGUI _rule = default;
    [SerializeField] private TMPro.TextMeshProUGUI _effect = default;
    
    public void SetData(Ability ability, Effect effect, Character caster, Character target)
    {
    }
}
