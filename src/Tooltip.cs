/*
 * Shows the global tooltip at this object's position with translated title and description when
 * hovered or selected, and hides it on exit or deselect. The selection handlers pass null to the
 * pointer handlers, which never read their event argument.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;

public class Tooltip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
{
	[SerializeField] private string _titleTranslationKey;
	[SerializeField] private string _decriptionTranslationKey;

	public void OnDeselect(BaseEventData eventData)
	{
		OnPointerExit(null);
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		var _title = LocalizationManager.GetTranslation(_titleTranslationKey);
		var _description = LocalizationManager.GetTranslation(_decriptionTranslationKey);
		GlobalTooltip.Instance.Show(_title, _description, gameObject.transform.position);
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		GlobalTooltip.Instance.Hide();
	}

	public void OnSelect(BaseEventData eventData)
	{
		OnPointerEnter(null);
	}

}
