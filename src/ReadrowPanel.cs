/*
 * Shows a tooltip for a redraw ability while the pointer is over the panel, and hides it when the
 * pointer leaves or clicks.
 */
using CoreGame.Data.Ability;
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;

public class ReadrowPanel : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    [SerializeField] private ReadrawTooltip _tooltip;

    private Ability _redrawAbility;

    public void Setup(Ability redrawAbility)
    {
        _redrawAbility = redrawAbility;
        _tooltip.gameObject.SetActive(false);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Before Setup, or with a null ability, hovering does nothing.
        if (_redrawAbility == null)
            return;
        _tooltip.gameObject.SetActive(true);
        _tooltip.Setup(_redrawAbility);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (_redrawAbility == null)
            return;
        _tooltip.gameObject.SetActive(false);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // A click hides the tooltip even when no ability was set.
        _tooltip.gameObject.SetActive(false);
    }
}
