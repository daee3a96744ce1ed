/*
 * A perk asset tied to one damned soul by id, whose description fills the localized damned-perk
 * template with that soul's translated name.
 */
using System.Text;
using Assets.Scripts.CoreGame.Data.Souls;
using I2.Loc;
using UnityEngine;

[CreateAssetMenu(fileName = "Specific Damned Perk", menuName = "Perk/Specific Damned Perk", order = 1201)]
public class SpecificDamnedPerk : Perk
{
	public string DamnedId;

	public override PerkType PerkType => PerkType.SpecificDamned;

	public override string Description()
	{
		var text = ScriptLocalization.UI.UI_SkillDesc_Damned;
		// For an unknown DamnedId the ?. operator yields null, which is then passed as the
		// translation key.
		var name = LocalizationManager.GetTranslation(SoulsDatabase.GetDamnedDataHolderById(DamnedId)?.NameKey);
		var stringBuilder = new StringBuilder();
		stringBuilder.AppendFormat(text, name);
		return stringBuilder.ToString();
	}
}
