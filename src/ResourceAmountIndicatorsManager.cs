/*
 * Decides which of seven resource indicators are visible. Setup is deferred to the end of the
 * frame in which Start runs. In the MainBase scene every indicator is shown. Elsewhere, each one
 * is shown only while the campaign holds more than zero of its resource, and campaign resource
 * changes then switch the matching indicator on or off. The seven indicators are gathered into one
 * array on first use.
 */
using Tools;
using UnityEngine;

public class ResourceAmountIndicatorsManager : MonoBehaviour
{
    [SerializeField]
    private ResourceAmountIndicatorBehaviour _obolsResourceAmountIndicatorBehaviour = default;

    [SerializeField]
    private ResourceAmountIndicatorBehaviour _soulshardsResourceAmountIndicatorBehaviour = default;

    [SerializeField]
    private ResourceAmountIndicatorBehaviour _skullsResourceAmountIndicatorBehaviour = default;

    [SerializeField]
    private ResourceAmountIndicatorBehaviour _filthResourceAmountIndicatorBehaviour = default;

    [SerializeField]
    private ResourceAmountIndicatorBehaviour _desiresResourceAmountIndicatorBehaviour = default;

    [SerializeField]
    private ResourceAmountIndicatorBehaviour _idolsResourceAmountIndicatorBehaviour = default;

    [SerializeField]
    private ResourceAmountIndicatorBehaviour _relicsResourceAmountIndicatorBehaviour = default;

    private ResourceAmountIndicatorBehaviour[] AllResourceAmountIndicatorBehaviours
    {
        get
        {
            // ??= builds the array on first access only and then reuses it.
            return _allResourceAmountIndicatorBehaviours ??= new[]
            {
                _obolsResourceAmountIndicatorBehaviour, _soulshardsResourceAmountIndicatorBehaviour, _skullsResourceAmountIndicatorBehaviour, _filthResourceAmountIndicatorBehaviour, _desiresResourceAmountIndicatorBehaviour, _idolsResourceAmountIndicatorBehaviour, _relicsResourceAmountIndicatorBehaviour 
            };
        }
    }

    private ResourceAmountIndicatorBehaviour[] _allResourceAmountIndicatorBehaviours;

    private void Start()
    {
        // By the end of the frame, the Start calls of that frame have run, including the
        // indicators' own global binding that sets LastAssignedResourceType.
        CoroutinesHelper.SheduleActionForEndOfFrame(SetupResourcesIndicators);
    }

    private void SetupResourcesIndicators()
    {
        if (SingletonMonoBehaviour<SceneLoader>.Instance.IsTargetSceneCurrentScene("MainBase"))
        {
            foreach (var resourceIndicator in AllResourceAmountIndicatorBehaviours)
            {
                // In MainBase every indicator stays shown, and no change subscription is made.
                resourceIndicator.gameObject.SetActive(true);
            }
        }
        else
        {
            foreach (var resourceIndicator in AllResourceAmountIndicatorBehaviours)
            {
                // For example, a campaign with 12 obols and 0 skulls shows the obols indicator and
                // hides the skulls one.
                resourceIndicator.gameObject.SetActive(ResourcesHelper.GetCampaignCurrentResourceAmount(resourceIndicator.LastAssignedResourceType) > 0);
            }
            // Only this branch subscribes, which assumes a campaign exists outside MainBase.
            CampaignHelper.CampaignData.OnResourceChanged += CampaignDataOnResourceChanged;
        }
    }

    private void CampaignDataOnResourceChanged(ResourceType resourceType, int newResourceAmount, int resourceAmountDelta)
    {
        HandleResourceAmountIndicator(resourceType);
    }

    private void HandleResourceAmountIndicator(ResourceType resourceType)
    {
        var indicatorToManage = GetResourceAmountIndicatorBehaviour(resourceType);
        // The amount is fetched before the null check, and types with no indicator then return
        // without changes.
        var campaignCurrentResourceAmount = ResourcesHelper.GetCampaignCurrentResourceAmount(resourceType);

        if (indicatorToManage == null)
        {
            return;
        }
        
        // The indicator is chosen by the event's resource type, not by its
        // LastAssignedResourceType. It hides when the amount falls to 0 and reappears once the
        // amount goes back above 0.
        indicatorToManage.gameObject.SetActive(campaignCurrentResourceAmount > 0);
    }

    private void OnDestroy() 
    {
        // The null check allows for a scene with no campaign, such as MainBase, where no
        // subscription was made.
        if(CampaignHelper.CampaignData != null)
        {
            CampaignHelper.CampaignData.OnResourceChanged -= CampaignDataOnResourceChanged;
        }
    }

    private ResourceAmountIndicatorBehaviour GetResourceAmountIndicatorBehaviour(ResourceType resourceType)
    {
        // Every type outside the seven listed ones maps to null.
        return resourceType switch
        {
            ResourceType.Obols => _obolsResourceAmountIndicatorBehaviour,
            ResourceType.Soulshards => _soulshardsResourceAmountIndicatorBehaviour,
            ResourceType.Skulls => _skullsResourceAmountIndicatorBehaviour,
            ResourceType.Filth => _filthResourceAmountIndicatorBehaviour,
            ResourceType.Desires => _desiresResourceAmountIndicatorBehaviour,
            ResourceType.Idols => _idolsResourceAmountIndicatorBehaviour,
            ResourceType.Relics => _relicsResourceAmountIndicatorBehaviour,
            _ => null,
        };
    }
}
