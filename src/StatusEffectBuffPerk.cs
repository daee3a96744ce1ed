/*
 * A perk asset that pairs one status effect with an integer Value and builds its description from
 * a localized template. Alongside it is a serializable plain-data class that holds the same effect
 * type and value pair.
 */
using System;
using System.Text;
using CoreGame.Data.Enumerations;
using I2.Loc;
using UnityEngine;

[CreateAssetMenu(fileName = "Stat Effect Buff Perk", menuName = "Perk/Stat Effect Buff", order = 1201)]
public class StatusEffectBuffPerk : Perk
{
	public StatusEffectType StatusEffectType;
	public int Value;

	public override PerkType PerkType => PerkType.StatusEffectBuffPerk;

	public override string Description()
	{
		var text = ScriptLocalization.UI.UI_SkillDesc_StatusEffect;
		var effectName = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(this.StatusEffectType);
		var stringBuilder = new StringBuilder();
		// Format item {0} takes the effect name and {1} takes Value.
		stringBuilder.AppendFormat(text, effectName, Value);
		return stringBuilder.ToString();
	}
}

/// <summary>
/// Serializable so Unity can store instances as fields inside other serialized objects.
/// </summary>
[Serializable]
public class StatusEffectBuffData
{
	public StatusEffectType StatusEffectType;

	public int Value;
}
