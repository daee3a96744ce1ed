/*
 * Runs the base one-time tutorial trigger only while the campaign hero has at least one active
 * damned.
 */
using UnityEngine;

public class BattleDamnedTutorialTrigger : OneTimeTutorialPopupTrigger
{
    protected override void OnEnable()
    {
        if (GameData.Current.CampaignData.Hero.ActiveDamned.Count <= 0)
        {
            return;
        }

        base.OnEnable();
    }
}
