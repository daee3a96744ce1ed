using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Shows an icon and amount for one resource, either as a fixed local value or bound to a global
/// source that pushes updates. Each initialization records the resource type and raises
/// OnResourceAssigned. For obols and soulshards, the global path reads the current campaign. If
/// there is no campaign yet, it waits for new game data and then retries. Meta resources are read
/// from meta progression in the MainBase scene and from the campaign's collected amounts elsewhere.
/// Disable and Reset, for pooling, both clear the global binding.
/// </summary>
public class ResourceAmountIndicatorBehaviour : MonoBehaviour, IPoolable
{
    [SerializeField]
    private Image _resourceIcon = default;

    [SerializeField]
    private TextMeshProUGUI _resourceAmountText = default;

    [SerializeField]
    private ResourceType _connectToGlobalResourceType = ResourceType.Undefined;

    /// <summary>
    /// Stays white until Awake copies the text's authored color, which then serves as the fallback
    /// color.
    /// </summary>
    private Color _defaultAmountTextColor = Color.white;
    private ResourceType _lastAssignedResourceType;

    public event System.Action<ResourceAmountIndicatorBehaviour, ResourceType> OnResourceAssigned;

    public bool IsActive => gameObject.activeSelf;
    public ResourceType LastAssignedResourceType => _lastAssignedResourceType;

    private void Awake()
    {
        _defaultAmountTextColor = _resourceAmountText.color;
    }

    private void Start()
    {
        // Both Undefined and Unspecified mean "not bound", so only an indicator given a real type
        // in the inspector binds itself on Start.
        if(_connectToGlobalResourceType != ResourceType.Undefined && _connectToGlobalResourceType != ResourceType.Unspecified)
        {
            InitializeWithGlobalResource(_connectToGlobalResourceType);
        }
    }

    public void InitializeWithLocalResource(ResourceType resourceType, int amount, Color amountTextColor = default)
    {
        _lastAssignedResourceType = resourceType;
        // The event fires before the icon and text are updated.
        OnResourceAssigned?.Invoke(this, resourceType);

        // default(Color) is transparent black (0,0,0,0), so passing that color explicitly also
        // falls back to the default color.
        if (amountTextColor == default)
        {
            amountTextColor = _defaultAmountTextColor;
        }
        _resourceIcon.overrideSprite = GameSettings.UiSettings.GetResourceTypeIcon(resourceType);
        _resourceAmountText.text = amount.ToString();
        _resourceAmountText.color = amountTextColor;
    }

    public void InitializeWithGlobalResource(ResourceType resourceType)
    {
        _connectToGlobalResourceType = resourceType;
        _lastAssignedResourceType = _connectToGlobalResourceType;
        OnResourceAssigned?.Invoke(this, resourceType);
        _resourceIcon.overrideSprite = GameSettings.UiSettings.GetResourceTypeIcon(_connectToGlobalResourceType);
        // Every global binding restores the default text color, undoing any color set by a local
        // initialization.
        _resourceAmountText.color = _defaultAmountTextColor;
        if (_connectToGlobalResourceType == ResourceType.Obols)
        {
            if (CampaignHelper.CampaignData != null)
            {
                _resourceAmountText.text = CampaignHelper.CampaignData.Obols.ToString();
                CampaignHelper.CampaignData.OnResourceChanged += CampaignDataOnResourceChanged;
            }
            else
            {
                // The handler unsubscribes itself and calls this method again once a new campaign
                // is assigned.
                PlayerProfileData.Instance.OnNewGameDataAssigned += PlayerProfileDataOnNewGameDataAssigned;
            }

            return;
        }
        
        if(_connectToGlobalResourceType == ResourceType.Soulshards)
        {
            if (CampaignHelper.CampaignData != null)
            {
                _resourceAmountText.text = CampaignHelper.CampaignData.Soulshards.ToString();
                CampaignHelper.CampaignData.OnResourceChanged += CampaignDataOnResourceChanged;
            }
            else
            {
                PlayerProfileData.Instance.OnNewGameDataAssigned += PlayerProfileDataOnNewGameDataAssigned;
            }
            return;
        }

        // Any other type, such as Undefined, only gets its icon and color set, with no text change
        // and no subscription.
        if(_connectToGlobalResourceType == ResourceType.Skulls || _connectToGlobalResourceType == ResourceType.Filth || _connectToGlobalResourceType == ResourceType.Desires || _connectToGlobalResourceType == ResourceType.Idols || _connectToGlobalResourceType == ResourceType.Relics)
        {
            if(SingletonMonoBehaviour<SceneLoader>.Instance.IsTargetSceneCurrentScene("MainBase"))
            {
                // In MainBase the persistent meta totals are shown. Elsewhere it shows only what
                // the current campaign has collected. The same handler serves both sources because
                // the event signatures match.
                _resourceAmountText.text = PlayerProfileHelper.PlayerMetaProgressionData.MetaResources[resourceType].ToString();
                PlayerProfileHelper.PlayerMetaProgressionData.OnResourceChanged += CampaignDataOnResourceChanged;
            }
            else
            {
                _resourceAmountText.text = CampaignHelper.CampaignData.MetaResourcesCollected[resourceType].ToString();
                CampaignHelper.CampaignData.OnResourceChanged += CampaignDataOnResourceChanged;
            }
        }
    }

    private void CampaignDataOnResourceChanged(ResourceType resourceType, int newResourceAmount, int resourceAmountDelta)
    {
        // A single handler hears every resource change from its source and keeps only the bound
        // type. After Disable or Reset sets the binding to Undefined, changes to real resources no
        // longer update the text.
        if (resourceType != _connectToGlobalResourceType)
        {
            return;
        }
        _resourceAmountText.text = newResourceAmount.ToString();
    }

    private void PlayerProfileDataOnNewGameDataAssigned(GameData newGameData)
    {
        // Unsubscribing first makes the retry happen once per assignment. If the campaign is still
        // null, the retry subscribes again.
        PlayerProfileData.Instance.OnNewGameDataAssigned -= PlayerProfileDataOnNewGameDataAssigned;
        InitializeWithGlobalResource(_connectToGlobalResourceType);
    }

    public void Disable()
    {
        gameObject.SetActive(false);
        _connectToGlobalResourceType = ResourceType.Undefined;
    }

    public void Reset()
    {
        gameObject.SetActive(true);
        _connectToGlobalResourceType = ResourceType.Undefined;
    }

    private void OnDestroy() 
    {
        // All possible sources are unsubscribed, and removing a handler that was never added has
        // no effect.
        PlayerProfileData.Instance.OnNewGameDataAssigned -= PlayerProfileDataOnNewGameDataAssigned;
        PlayerProfileHelper.PlayerMetaProgressionData.OnResourceChanged -= CampaignDataOnResourceChanged;
        if(CampaignHelper.CampaignData != null)
        {
            CampaignHelper.CampaignData.OnResourceChanged -= CampaignDataOnResourceChanged;
        }
    }
}
