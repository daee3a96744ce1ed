/*
 * Shows a tooltip with this card's data while the pointer is over it and hides it on exit. The
 * card comes from a parent DamnedCardBehaviour found in Awake, and if no anchor is assigned the
 * tooltip uses this object's own transform.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DamnedCardTooltipManager : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
	[SerializeField] private DamnedTooltip _damnedCardTooltip;
	[SerializeField] private Transform _optionalTooltipLocation;

	private DamnedCardBehaviour _damnedCardBehaviour;
	
	private void Awake()
	{
		_damnedCardBehaviour = GetComponentInParent<DamnedCardBehaviour>();
	}

	public void OnPointerEnter(PointerEventData eventData) {
		if(_optionalTooltipLocation == null)
			_optionalTooltipLocation = transform;
		
		_damnedCardTooltip.Show(_damnedCardBehaviour.DamnedData, _optionalTooltipLocation);
	}
	
	public void OnPointerExit(PointerEventData eventData)
	{
		_damnedCardTooltip.Hide();
	}
}
