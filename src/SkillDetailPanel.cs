/*
 * Shows an ability's icon, localized name, cost and info panel for a character, or hides all of
 * them when the ability is null.
 */
using CoreGame.Data.Ability;
using CoreGame.Data.Characters;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SkillDetailPanel : MonoBehaviour
{
	[SerializeField]
	private Image _icon;

	[SerializeField]
	private TextMeshProUGUI _skillName;

	[SerializeField]
	private TextMeshProUGUI _skillCost;

	[SerializeField]
	private AbilityInfoPanel _abilityInfoPanel;

	public void SetData(Ability ability, int cost, Character character)
	{
		if (ability == null)
		{
			Enable(false);
			return;
		}
		_icon.sprite = ability.IconSprite;
		_skillName.text = LocalizationManager.GetTranslation(ability.Name);
		_skillCost.text = cost.ToString();
		Enable(true);
		// Enable turns the cost on first, so a negative cost such as -1 then hides only the cost
		// text.
		_skillCost.enabled = cost >= 0;
		_abilityInfoPanel.SetData(ability, character);
	}

	public void Enable(bool enable)
	{
		_icon.enabled = enable;
		_skillName.enabled = enable;
		_skillCost.enabled = enable;
		_abilityInfoPanel.gameObject.SetActive(enable);
	}
}
