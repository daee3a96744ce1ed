/*
 * Shows a strength tooltip at the widget's position while the pointer is over it and hides it on
 * exit. The text lists the base Damage stat with any modifier, one line each for Rage and Weak
 * when the character has them, and a closing description. Setup must have bound a character before
 * the first hover.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using CoreGame.Characters;
using CoreGame.Data.Characters;
using CoreGame.Data.Enumerations;
using System.Text;
using CoreGame.Data.Ability;

public class StrenghtWidget : MonoBehaviour,
    IPointerEnterHandler,
    IPointerExitHandler
{
    private Character _character;

    public void Setup(Character character)
    {
        _character = character;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        string tooltipDescription = GetTooltipDescription();
        string tooltipTitle = GetTooltipTitle();

        GlobalTooltip.Instance.Show(tooltipTitle, tooltipDescription, transform.position);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        GlobalTooltip.Instance.Hide();
    }

    private string GetTooltipDescription()
    {
        StringBuilder tooltipContent = new StringBuilder();
        
        int baseDamage = CharacterStatHelper.GetStatValue(_character, StatType.Damage, returnModified: false);
        int damageMod = CharacterStatHelper.GetStatValue(_character, StatType.Damage, returnModified: true) - baseDamage;
        // The base is the unmodified Damage stat and the modifier is the modified value minus it.
        // Base 4 with modified 6 gives "4 + 2", equal values give just "4", and a modified value
        // of 2 gives "4 + -2".
        string baseDamageString = damageMod == 0 ? baseDamage.ToString() : $"{baseDamage} + {damageMod}";
        
        tooltipContent.AppendFormat(ScriptLocalization.Keyword.Keyword_Basic, baseDamageString);

        StatusEffect rage = _character.GetStatusEffect(StatusEffectType.Rage);
        StatusEffect weak = _character.GetStatusEffect(StatusEffectType.Weak);
        
        if (rage != null)
        {
            tooltipContent.AppendLine().AppendFormat(ScriptLocalization.Keyword.Keyword_Bonus, rage.Value,
                ScriptLocalization.Keyword.Keyword_Rage);
        }

        if (weak != null)
        {
            // Weak's value is negated so it appears as a penalty in the same bonus format as Rage.
            tooltipContent.AppendLine().AppendFormat(ScriptLocalization.Keyword.Keyword_Bonus,
                -weak.Value,
                ScriptLocalization.Keyword.Keyword_Weak);
        }

        // Each line after the first starts with AppendLine, so the text has no leading or trailing
        // blank line.
        tooltipContent.AppendLine().Append(ScriptLocalization.UI.UI_Statistic_Strength_descr);
        return tooltipContent.ToString();
    }

    private string GetTooltipTitle()
    {
        return ScriptLocalization.UI.UI_Statistic_Strength;
    }
    
}
