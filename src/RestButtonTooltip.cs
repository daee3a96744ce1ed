/*
 * On hover, shows the global tooltip at this object with a translated title. Its {0} is replaced
 * by the descent healing amount, so "Heal {0}" with 25 reads "Heal 25". The tooltip hides on exit.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;

public class RestButtonTooltip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	[SerializeField] private string _titleTranslationKey;

	public void OnPointerEnter(PointerEventData eventData)
	{
		var name = LocalizationManager.GetTranslation(_titleTranslationKey);
		float val = CoreGame.Characters.CharacterStatHelper.GetDescentHealingAmount();
		name = name.Replace("{0}", val.ToString());
		GlobalTooltip.Instance.Show(name, null, gameObject.transform.position);
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		GlobalTooltip.Instance.Hide();
	}
}
