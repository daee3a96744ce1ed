/*
 * Shows a tutorial popup only when ShowTutorial is called. ShowTutorial checks the prerequisite
 * tutorial and, if _showOnlyOnce is set, whether this tutorial was already seen. When the
 * prerequisite is unmet, it can listen to PopupManager.PopupClosed and retry each time a
 * TutorialPopup closes. Once ready, it waits two frames and opens the shared TutorialPopup window
 * with the holder's pages. That window's callback records the tutorial id as seen.
 */
using System.Collections;
using UnityEngine;

public class ManualTutorialPopupTrigger : MonoBehaviour
{
    [Tooltip("Some popup needs to be closed before this one is shown automatically. But this trigger can be called OnEnable, so it would not be displayed at all by this. This variable ignores those situations and keeps waiting for the prerequisite, so this trigger will be activated when the player SHOWS the prerequisite popup, and closes it.")]
    [SerializeField] private bool _keepCheckingForPrerequisite = true;
    [SerializeField] private string _prerequisiteTutorialId;
    [SerializeField] private TutorialDataHolder _tutorialDataHolder;
    [SerializeField] private bool _showOnlyOnce;

    public void ShowTutorial()
    {
        if (_tutorialDataHolder == null)
        {
            return;
        }

        // An empty prerequisite id counts as met.
        bool prerequisiteTutorialIsMet = string.IsNullOrEmpty(_prerequisiteTutorialId)
                                         || (PlayerProfileHelper.TutorialsData.HasTutorialBeenSeen(
                                             _prerequisiteTutorialId));

        // Without _showOnlyOnce, this seen check is skipped, so every call can show the popup
        // again even though completion is still recorded.
        if (_showOnlyOnce && PlayerProfileHelper.TutorialsData.HasTutorialBeenSeen(_tutorialDataHolder.TutorialId))
        {
            return;
        }

        if (prerequisiteTutorialIsMet == false)
        {
            if (_keepCheckingForPrerequisite)
            {
                // Removing first keeps a single subscription, so repeated calls before the
                // prerequisite is seen schedule the popup only once.
                PopupManager.PopupClosed -= CheckPrerequisites;
                PopupManager.PopupClosed += CheckPrerequisites;
            }

            return;
        }

        ScheduleShowTutotialPopup();
    }
    /// <summary>
    /// Ignores closures of other popup types. Once the prerequisite is seen, it unsubscribes before
    /// scheduling, so later closures do nothing.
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
            ScheduleShowTutotialPopup();
        }
    }

    private void ScheduleShowTutotialPopup()
    {
        StartCoroutine(DelayShowTutorialPopupCoroutine());
    }

    /// <summary>
    /// Yields two frames before opening the popup. StartCoroutine requires this component's
    /// GameObject to be active.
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

    private void MarkTutorialAsSeen()
    {
        PlayerProfileHelper.TutorialsData.MarkTutorialAsSeen(_tutorialDataHolder.TutorialId);
    }

    /// <summary>
    /// Drops the static event subscription so a destroyed trigger is no longer called back.
    /// </summary>
    private void OnDestroy()
    {
        PopupManager.PopupClosed -= CheckPrerequisites;
    }
}
