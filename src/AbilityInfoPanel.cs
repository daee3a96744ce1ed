/*
 * Fills an ability tooltip with the localized name (only if a name field is assigned), the cost,
 * and the base info computed for caster and target. It also fills a rule-effect sub-panel with the
 * first effect that carries a rule, and hides that sub-panel when there is none.
 */
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using Tools;
using UnityEngine;

using Ability = CoreGame.Data.Ability.Ability;
using Character = CoreGame.Data.Characters.Character;

using CoreGame.Data.Ability.Effects;
using CoreGame.Data.Enumerations;

public class AbilityInfoPanel : MonoBehaviour
{
    [SerializeField] private TMPro.TextMeshProUGUI _abilityName = default;
    [SerializeField] private TMPro.TextMeshProUGUI _baseInfo = default;
    [SerializeField] private AbilityInfoPanelRuleEffect _additionalInfoPrefab = default;
    [SerializeField] private TMPro.TextMeshProUGUI _costText;

    public void SetData(Ability ability, Character caster, Character target = null)
    {
        if(_abilityName != null)
        {
            _abilityName.text = LocalizationManager.GetTranslation(ability.Name);
        }
        
        _costText.text = ability.Cost.ToString();
        // The target list always has exactly one entry, which is null when SetData is called
        // without a target.
        _baseInfo.text = ability.GetBaseInfo(caster, ability.PossibleTarget, new List<Character> {target});

        // DefaultIfEmpty yields a single null for an empty Effects list and the Where drops it, so
        // effect is null both then and when no effect has an EffectRule.
        Effect effect = ability.Effects.DefaultIfEmpty(null).Where(e => e != null && e.EffectRule != null).FirstOrDefault();
        
        if (effect != null)
        {
            _additionalInfoPrefab.SetData(ability, effect, caster, target);
        }
        
        _additionalInfoPrefab.gameObject.SetActive(effect != null);
    }
}
