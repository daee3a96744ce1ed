/*
 * Shows a tooltip from two localization keys, translated on each show, at the given position
 * through GlobalTooltip, and ignores the tracking transform.
 */
using Extensions;
using I2.Loc;
using UnityEngine;

public class SimpleTooltipTrigger : BaseTooltipTrigger
{
	[TermsPopup] public string TitleKey;
	[TermsPopup] public string ContentKey;

	protected override void ShowTooltip(Vector3 position, Transform trackingPos)
	{
		GlobalTooltip.ShowTooltip(TitleKey.Translate(), ContentKey.Translate(), position);
	}
}
