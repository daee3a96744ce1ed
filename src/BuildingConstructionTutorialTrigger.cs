/*
 * Runs a two-stage tutorial that steers the player toward constructing one configured building
 * from the construction menu. Start does nothing further when no tutorial data is set, the
 * building is already built or the tutorial was seen; otherwise it subscribes to the menu and to
 * building construction. Showing or updating the menu shows the stage 1 text while the building
 * can be built and the menu is on screen, and hides it otherwise. Selecting that building hides
 * stage 1 and opens stage 2, and constructing it marks the tutorial seen.
 */
using System.Collections;
using Buildings;
using Extensions;
using I2.Loc;
using TMPro;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

public class BuildingConstructionTutorialTrigger : MonoBehaviour
{
    [SerializeField]
    private ConstructionMenuManager _constructionMenuManager;
    [SerializeField]
    private Transform _anchorTransform;
    [SerializeField]
    private BuildingConstructionTutorialDataHolder _buildingConstructionTutorialDataHolder;

    [SerializeField]
    private GameObject _mainContainer;
    [SerializeField]
    private TextMeshProUGUI _tutorialContentText;

    [SerializeField]
    private BuildingConstructionTutorialStage2Behaviour _buildingConstructionTutorialStage2Behaviour;


    /// <summary>
    /// Kept so a running instance can be stopped before a new one starts or when stage 1 hides.
    /// </summary>
    private IEnumerator AnchorRelativePositionMonitorCoroutine;
    private Vector3 _anchorRelativePosition;

    private PlayerMetaProgressionData PlayerMetaProgressionData => PlayerProfileData.Instance.PlayerMetaProgressionData;

    /// <summary>
    /// Null when no tutorial data holder is assigned.
    /// </summary>
    private BuildingDataHolder BuildingWithTheTutorial => _buildingConstructionTutorialDataHolder?.BuildingWithTheTutorial;


    private void Start()
    {
        _mainContainer.SetActive(false);

        // The null check runs first, so the later TutorialId read never happens without a data
        // holder.
        if (_buildingConstructionTutorialDataHolder == null || BuildingsHelper.IsBuildingBuilt(BuildingWithTheTutorial) || TutorialsHelper.HasTutorialBeenSeen(_buildingConstructionTutorialDataHolder.TutorialId))
        {
            return;
        }

        _constructionMenuManager.OnBuildingSelected += ConstructionMenuManagerOnBuildingSelected;
        _constructionMenuManager.OnConstructionMenuUpdated += ConstructionMenuManagerOnConstructionMenuUpdated;
        _constructionMenuManager.OnMenuHidden += ConstructionMenuManagerOnMenuHidden;
        // Menu shown uses the same handler as menu updated, so both re-evaluate stage 1.
        _constructionMenuManager.OnMenuShown += ConstructionMenuManagerOnConstructionMenuUpdated;
        PlayerMetaProgressionData.OnBuildingConstructed += PlayerMetaProgressionDataOnBuildingConstructed;
    }

    private IEnumerator AnchorRelativePositionCoroutine()
    {
        yield return null;
    }

    private void ShowTutorialStage1()
    {
        _mainContainer.SetActive(true);
        // In gamepad mode a key with the gamepad suffix is tried first; if no such translation
        // exists, the plain stage 1 key is used.
        if (InputHelper.IsGamepadMode() && LocalizationManager.TryGetTranslation(_buildingConstructionTutorialDataHolder.TutorialStage1TranslationKey + GameSettings.UiSettings.GamepadSpecificLocalizationsSuffix, out var translatedText))
        {
            _tutorialContentText.text = translatedText;
        }
        else
        {
            _tutorialContentText.text = _buildingConstructionTutorialDataHolder.TutorialStage1TranslationKey.TranslateNonEmpty();
        }

        if (AnchorRelativePositionMonitorCoroutine != null)
        {
            StopCoroutine(AnchorRelativePositionMonitorCoroutine);
        }

        AnchorRelativePositionMonitorCoroutine = AnchorRelativePositionCoroutine();
        StartCoroutine(AnchorRelativePositionMonitorCoroutine);
    }

    private void ShowTutorialStage2()
    {
        if (_buildingConstructionTutorialStage2Behaviour == null)
        {
            // Passing true lets FindObjectOfType also return an inactive instance; if none exists,
            // stage 2 is not shown.
            _buildingConstructionTutorialStage2Behaviour = FindObjectOfType<BuildingConstructionTutorialStage2Behaviour>(true);
        }
        _buildingConstructionTutorialStage2Behaviour?.ShowTutorial(_buildingConstructionTutorialDataHolder);
    }

    private void HideTutorialStage1()
    {
        if (AnchorRelativePositionMonitorCoroutine != null)
        {
            StopCoroutine(AnchorRelativePositionMonitorCoroutine);
            AnchorRelativePositionMonitorCoroutine = null;
        }

        _mainContainer.SetActive(false);
    }

    private void ConstructionMenuManagerOnBuildingSelected(BuildingNodeBehaviour buildingNodeBehaviour)
    {
        // Stage 1 hides on any selection; stage 2 opens only for the tutorial building while it
        // can still be built.
        HideTutorialStage1();
        if (buildingNodeBehaviour.BuildingDataHolder == BuildingWithTheTutorial && BuildingsHelper.CanBeBuilt(BuildingWithTheTutorial))
        {
            ShowTutorialStage2();
        }
    }

    private void ConstructionMenuManagerOnConstructionMenuUpdated()
    {
        if (!BuildingsHelper.CanBeBuilt(BuildingWithTheTutorial) || _constructionMenuManager.MenuOutsideScreen)
        {
            HideTutorialStage1();
            return;
        }

        ShowTutorialStage1();
    }

    private void ConstructionMenuManagerOnMenuHidden()
    {
        HideTutorialStage1();
    }

    private void PlayerMetaProgressionDataOnBuildingConstructed(BuildingData constructedBuildingData)
    {
        if (constructedBuildingData.DataHolder != BuildingWithTheTutorial)
        {
            return;
        }

        FinishTutorial();
    }

    private void FinishTutorial()
    {
        // The construction subscription is dropped and the tutorial recorded as seen, so Start
        // skips it next time.
        PlayerMetaProgressionData.OnBuildingConstructed -= PlayerMetaProgressionDataOnBuildingConstructed;
        TutorialsHelper.MarkTutorialAsSeen(_buildingConstructionTutorialDataHolder.TutorialId);

        _mainContainer.SetActive(false);
    }

    private void OnDestroy()
    {
        // Removing a handler that was never added is harmless, so this also covers the early
        // return in Start.
        PlayerMetaProgressionData.OnBuildingConstructed -= PlayerMetaProgressionDataOnBuildingConstructed;
    }
}
