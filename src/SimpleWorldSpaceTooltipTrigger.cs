using UnityEngine;

public class SimpleWorldSpaceTooltipTrigger : SimpleTooltipTrigger
{
    /// <summary>
    /// Passes the raw keys and a world position; the manager converts the position to the tooltip
    /// container's space.
    /// </summary>
    protected override void ShowTooltip(Vector3 position, Transform trackingPos)
    {
        TooltipManager.ShowTooltipAtWorldSpace(TitleKey, ContentKey, position);
    }
}
