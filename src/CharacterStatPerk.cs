/*
 * Perk that adds a bonus to one stat. Armor and max HP use their own localized templates. Every
 * other stat puts a localized stat label and the bonus into a shared stat template.
 */
using System.Text;
using CoreGame.Data.Enumerations;
using I2.Loc;
using UnityEngine;

[CreateAssetMenu(fileName = "Character Stat Perk", menuName = "Perk/Character Stat Perk", order = 1201)]
public class CharacterStatPerk : Perk
{
    public StatType StatTypes;
    public float Bonus;
    public override PerkType PerkType => PerkType.StatPerk;

    /// <summary>
    /// One builder per asset is reused and cleared at the start of each Description call.
    /// </summary>
    private StringBuilder sb = new StringBuilder();

    public override string Description()
    {
        sb.Clear();
        if (StatTypes == StatType.Armor)
        {
            var fullDescription = ScriptLocalization.UI.UI_SkillDesc_Armor;
            sb.AppendFormat(fullDescription, Bonus);
            return sb.ToString();
        }
        
        if (StatTypes == StatType.MaxHp)
        {
            var fullDescription = ScriptLocalization.UI.UI_SkillDesc_HP;
            sb.AppendFormat(fullDescription, Bonus);
            return sb.ToString();
        }

        // Holds the translated stat label that becomes the first argument of the shared template.
        var translationKey = "";
        if (StatTypes == StatType.Accuracy)
        {
            translationKey = ScriptLocalization.UI.UI_Statistic_Accuracy;
        }
        else if (StatTypes == StatType.Dodge)
        {
            translationKey = ScriptLocalization.UI.UI_Statistic_Dogde;
        }
        else if (StatTypes == StatType.Damage)
        {
            translationKey = ScriptLocalization.UI.UI_Statistic_Strength;
        }
        else if (StatTypes == StatType.CrytChance)
        {
            translationKey = ScriptLocalization.UI.UI_Statistic_Crit;
        }
        else if (StatTypes == StatType.Protection)
        {
            translationKey = ScriptLocalization.UI.UI_Statistic_Protection;
        }
        else if (StatTypes == StatType.Dexterity)
        {
            translationKey = ScriptLocalization.UI.UI_Statistic_Dexterity;
        }
        else if (StatTypes == StatType.Will)
        {
            translationKey = ScriptLocalization.UI.UI_Statistic_Will;
        }
        else if (StatTypes == StatType.Slavery)
        {
            var fullDescription = LocalizationManager.GetTranslation("Keyword/Slavery");
            // The Slavery label is built in sb itself, by formatting its keyword text with an
            // empty argument.
            translationKey = sb.AppendFormat(fullDescription, "").ToString();
        }
        else
        {
            // Any stat not matched above gets the domination label.
            translationKey = ScriptLocalization.UI.UI_Statistic_Domination;
        }
        
        // Needed because the Slavery branch has left its label in sb.
        sb.Clear();
        var fullStatDescription = ScriptLocalization.UI.UI_SkillDesc_Stat;
        sb.AppendFormat(fullStatDescription, translationKey, Bonus);

        return sb.ToString();
    }
}
