/*
 * Component that only holds serialized name and amount text references.
 */
using TMPro;
using UnityEngine;
using Visuals.Icons;

public class SkillEffectPanelListItem : MonoBehaviour
{
	[SerializeField]
	private TextMeshProUGUI _name;

	[SerializeField]
	private TextMeshProUGUI _amount;
}
