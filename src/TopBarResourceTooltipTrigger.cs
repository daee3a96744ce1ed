/*
 * Builds a resource's tooltip title and body on the first show and rebuilds them whenever the
 * localization language changes, then shows them through GlobalTooltip along with the tracking
 * transform. The resource type is read from the ResourceAmountIndicatorBehaviour when the texts
 * are built, so the texts follow the type assigned at that moment, not at each show. Top-bar
 * instances add an annotation to the description that depends on whether the MainBase scene is
 * current.
 */
using Extensions;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ResourceAmountIndicatorBehaviour))]
public class TopBarResourceTooltipTrigger : BaseTooltipTrigger
{
    [SerializeField]
    private bool _isTopBarResource;

    /// <summary>
    /// Guards the one-time text build and the single subscription to the localize event.
    /// </summary>
    private bool _isInitialized;
    private string _resourceTooltipTitle;
    private string _resourceTooltipContent;
    #region INITIALIZATION
    
    private void Initialize()
    {
        if (_isInitialized)
        {
            return;
        }

        UpdateTooltipTexts();
        LocalizationManager.OnLocalizeEvent += UpdateTooltipTexts;
        _isInitialized = true;
    }

    private void UpdateTooltipTexts()
    {
        ResourceType resourceType = GetComponentInParent<ResourceAmountIndicatorBehaviour>().LastAssignedResourceType;
        bool isInMainBase = SceneLoader.Instance.IsTargetSceneCurrentScene("MainBase");

        if (!_isTopBarResource)
        {
            _resourceTooltipTitle = LocalizationHelper.GetResourceTypeNameLocalizationTag(resourceType)
                .Translate();
            _resourceTooltipContent = LocalizationHelper
                .GetResourceTypeDescriptionLocalizationTag(resourceType).Translate() ?? "";
        }
        else
        {
            string resourceAnnotationLocalizationTag;
            // Obols and Soulshards use the regular-resource annotations; every other resource type
            // uses the meta-resource ones.
            if (resourceType == ResourceType.Obols || resourceType == ResourceType.Soulshards)
            {
                resourceAnnotationLocalizationTag = isInMainBase
                    ? GameSettings.UiSettings.RegularResourceAnnotationAtMainBase
                    : GameSettings.UiSettings.RegularResourceAnnotationDuringCampaign;
            }
            else
            {
                resourceAnnotationLocalizationTag = isInMainBase
                    ? GameSettings.UiSettings.MetaResourceAnnotationAtMainBase
                    : GameSettings.UiSettings.MetaResourceAnnotationDuringCampaign;
            }

            _resourceTooltipTitle = LocalizationHelper.GetResourceTypeNameLocalizationTag(resourceType)
                .Translate();
            // The description and the annotation are separated by a blank line.
            _resourceTooltipContent =
                $"{LocalizationHelper.GetResourceTypeDescriptionLocalizationTag(resourceType).Translate()}\n\n{resourceAnnotationLocalizationTag.Translate()}";
        }
    }
    #endregion
    #region Overrides

    protected override void ShowTooltip(Vector3 position, Transform trackingPos)
    {
        Initialize();
        GlobalTooltip.Instance.Show(_resourceTooltipTitle, _resourceTooltipContent, position, trackingPos);
    }
    #endregion

    private void OnDestroy()
    {
        // Removes the subscription added in Initialize so the localize event stops calling into
        // this destroyed component; removing a handler that was never added has no effect.
        LocalizationManager.OnLocalizeEvent -= UpdateTooltipTexts;
    }
}
