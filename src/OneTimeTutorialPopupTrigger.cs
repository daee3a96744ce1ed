/*
 * Tries to show its tutorial popup each time the component is enabled, and stops once the tutorial
 * id is recorded as seen. If a prerequisite tutorial is set but not yet seen, it can listen to
 * PopupManager.PopupClosed and retry whenever a TutorialPopup closes; disabling removes that
 * listener. When ready, it waits two frames and opens the shared TutorialPopup window with the
 * holder's pages. The window's completion callback marks the tutorial as seen. Subclasses can
 * override OnEnable to add conditions before calling the base.
 */
using System.Collections;
using UnityEngine;

public class OneTimeTutorialPopupTrigger : MonoBehaviour
{
    [Tooltip("Some popup needs to be closed before this one is shown automatically. But this trigger can be called OnEnable, so it would not be displayed at all by this. This variable ignores those situations and keeps waiting for the prerequisite, so this trigger will be activated when the player SHOWS the prerequisite popup, and closes it.")]
    [SerializeField] private bool _keepCheckingForPrerequisite = true;
    [SerializeField] private string _prerequisiteTutorialId;
    [SerializeField] private TutorialDataHolder _tutorialDataHolder;

    protected virtual void OnEnable()
    {
        if (_tutorialDataHolder == null)
        {
            return;
        }

        // An empty prerequisite id counts as met.
        bool prerequisiteTutorialIsMet = string.IsNullOrEmpty(_prerequisiteTutorialId)
                                         || PlayerProfileData.Instance.PlayerMetaProgressionData.TutorialsData.HasTutorialBeenSeen(_prerequisiteTutorialId);

        // Checked on every enable, so the popup stops appearing only after the window's callback
        // has recorded the id.
        if (PlayerProfileHelper.TutorialsData.HasTutorialBeenSeen(_tutorialDataHolder.TutorialId))
        {
            return;
        }

        if (prerequisiteTutorialIsMet == false)
        {
            if (_keepCheckingForPrerequisite)
            {
                // Unsubscribed in OnDisable. A trigger that is enabled again while still waiting
                // subscribes again here.
                PopupManager.PopupClosed += CheckPrerequisites;
            }

            return;
        }

        ScheduleSHowTutotialPopup();
    }

    private void OnDisable()
    {
        PopupManager.PopupClosed -= CheckPrerequisites;
    }

    /// <summary>
    /// Ignores closures of other popup types. Once the prerequisite is seen, it unsubscribes before
    /// scheduling, so the popup is scheduled once per subscription.
    /// </summary>
    private void CheckPrerequisites(IPopup closedPopup)
    {
        if (closedPopup is TutorialPopup == false)
        {
            return;
        }

        if (PlayerProfileHelper.TutorialsData.HasTutorialBeenSeen(_prerequisiteTutorialId))
        {
            PopupManager.PopupClosed -= CheckPrerequisites;
            ScheduleSHowTutotialPopup();
        }
    }

    private void ScheduleSHowTutotialPopup()
    {
        StartCoroutine(DelayShowTutorialPopupCoroutine());
    }

    /// <summary>
    /// Deactivating the GameObject during the two-frame wait stops the coroutine, so no popup
    /// appears. Because nothing is marked seen, the next OnEnable tries again.
    /// </summary>
    private IEnumerator DelayShowTutorialPopupCoroutine()
    {
        yield return null;
        yield return null;
        ShowTutorialPopup();
    }

    private void ShowTutorialPopup()
    {
        SingletonMonoBehaviour<PopupManager>.Instance.GetWindow<TutorialPopup>().ShowPopup(MarkTutorialAsSeen, _tutorialDataHolder.TutorialsData);
    }

    /// <summary>
    /// Runs as the popup callback, which TutorialPopup invokes only when it is closed on its last
    /// page.
    /// </summary>
    private void MarkTutorialAsSeen()
    {
        PlayerProfileHelper.TutorialsData.MarkTutorialAsSeen(_tutorialDataHolder.TutorialId);
    }
}
