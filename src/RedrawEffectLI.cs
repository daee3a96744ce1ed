/*
 * One line of the redraw panel. Setup stores the effect, caster and ability id, classifies the
 * target as either the caster or an enemy, and writes the effect text with an arrow through the
 * ability's formatting helper. Hovering shows a local tooltip and hands the effect to the global
 * skill tooltip. Damage, piercing damage and crush effects use the damage display, and every other
 * effect uses the generic one. Leaving the line hides the global tooltip.
 */
using System.Text;
using CoreGame.Data.Characters;
using CoreGame.Data.Ability.Effects;
using CoreGame.Data.Enumerations;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class RedrawEffectLI : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private TextMeshProUGUI _text;
    [SerializeField] private SkillTooltip _skillTooltip;
    
    private CoreGame.Data.Ability.Effects.Effect _effect;
    private CoreGame.Data.Characters.Character _caster;
    private TargetType _possibleTarget;
    private string _abilityId;
    
    private StringBuilder _sb = new StringBuilder();
    
    public void Setup(CoreGame.Data.Ability.Effects.Effect effect, Character caster, Character target, string abilityId, bool isDelay)
    {
        _effect = effect;
        _caster = caster;
        _abilityId = abilityId;
        // The lookup may give no ability, and that case is handled below.
        var ability = CoreGame.Data.Ability.AbilityDatabase.GetAbilityById(abilityId);
        TargetType possibleTarget = TargetType.Caster;
        // Only two kinds are distinguished: the caster itself, and any other character, which
        // counts as an enemy.
        if (caster == target)
            possibleTarget = TargetType.Caster;
        else
            possibleTarget = TargetType.Enemy;
        
        _possibleTarget = possibleTarget;

        if(ability == null)
            _text.text = CoreGame.Data.Ability.Ability.GetEffectInfoWithArrow(possibleTarget, null, effect, caster, null, isDelay);
        else
            _text.text = CoreGame.Data.Ability.Ability.GetEffectInfoWithArrow(possibleTarget, ability, effect, caster, null, isDelay);
    }
    
    public void OnPointerEnter(PointerEventData eventData)
    {
        _skillTooltip.gameObject.SetActive(true);
        _skillTooltip.Initialize(_skillTooltip.gameObject.transform, 4);
        // Damage-type effects go to the damage tooltip along with the ability id; the rest go to
        // the generic tooltip, keyed by effect type.
        if (_effect is CoreGame.Data.Ability.Effects.DamageEffect || _effect is PiercingDamageEffect || _effect is CrushEffect)
        {
            SingletonMonoBehaviour<GlobalSkillTooltip>.Instance.ShowDMGTooltip(_effect, _caster, _abilityId,
                _skillTooltip.gameObject.transform, _possibleTarget);
        }
        else
        {
            SingletonMonoBehaviour<GlobalSkillTooltip>.Instance.Show(_effect.EffectType,
                _skillTooltip.gameObject.transform, _effect, null, _caster, null, _possibleTarget);
        }
    }
    
    public void OnPointerExit(PointerEventData eventData)
    {
        // Only the global tooltip is hidden; the local tooltip object stays active.
        SingletonMonoBehaviour<GlobalSkillTooltip>.Instance.Hide();
    }
}
