/*
 * Shows the descend button's tooltip through GlobalTooltip, choosing the body text by the descent
 * healing amount, and hides that tooltip when the component is disabled.
 */
using CoreGame.Characters;
using CoreGame.Data.Characters;
using Extensions;
using I2.Loc;
using UnityEngine;

public class DescendButtonTooltipTrigger : SimpleTooltipTrigger
{
    [TermsPopup] public string ContentNoHealingKey = "UI/UI_Map_Descend_Body_no_healing";

	#region Overrides

	protected override void ShowTooltip(Vector3 position, Transform trackingPos = null)
    {
        string content;
        int healingAmount = CharacterStatHelper.GetDescentHealingAmount();

        // Zero or negative healing uses the no-healing text; otherwise the amount, for example 12,
        // is substituted into the ContentKey text.
        if (healingAmount <= 0)
        {
            content = ContentNoHealingKey.Translate();
        }
        else
        {
            content = ContentKey.TranslateAndReplace(new[] {healingAmount.ToString()});
        }

        GlobalTooltip.ShowTooltip(TitleKey.Translate(), content, position);
    }
	#endregion
	
	#region MonoBehaviour

	void OnDisable()
	{
		GlobalTooltip.HideTooltip();
	}
	#endregion
}
