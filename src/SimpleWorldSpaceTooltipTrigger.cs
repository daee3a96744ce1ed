using Extensions;
using UnityEngine;

public class SimpleWorldSpaceTooltipTrigger : SimpleTooltipTrigger
{
    /// <summary>
    /// Passes the translated keys and a world position; the manager converts the position to the
    /// tooltip container's space.
    /// </summary>
    protected override void ShowTooltip(Vector3 position, Transform trackingPos)
    {
        TooltipManager.ShowTooltipAtWorldSpace(TitleKey.Translate(), ContentKey.Translate(), position);
    }
}
