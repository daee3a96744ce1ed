using UnityEngine;
using UnityEngine.EventSystems ;

[RequireComponent(typeof(RectTransform))]
public abstract class BaseTooltipTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] RectTransform _optionalContainer;

    /// <summary>
    /// Receives the point to show at and the transform the tooltip may follow; subclasses may
    /// ignore the latter.
    /// </summary>
    protected abstract void ShowTooltip(Vector3 position, Transform trackingPos);

    #region IPointerEnterHandler, IPointerExitHandler
    public virtual void OnPointerEnter(PointerEventData eventData)
    {
        // Check if the buttons has an optional container to show a custom tooltip
        Vector3 showPosition = _optionalContainer ? _optionalContainer.position : transform.position;
        Transform trackingPos = _optionalContainer ? _optionalContainer : transform;

        ShowTooltip(showPosition, trackingPos);
    }

    #region IPointerExitHandler
    public virtual void OnPointerExit(PointerEventData eventData)
    {
        // Every trigger hides the shared tooltips (the global and the world-space one), so leaving
        // any one of them clears whatever is showing.
        GlobalTooltip.HideTooltip();
        TooltipManager.HideTooltip();
    }
    #endregion
	#endregion
}
