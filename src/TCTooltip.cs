/*
 * Hides the shared global tooltip when the pointer leaves this object; entering does nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TCTooltip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public void OnPointerEnter(PointerEventData eventData)
    {
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        GlobalTooltip.Instance.Hide();
    }
}
