/*
 * Progress kept across runs: meta resources, defeated-enemy counts, unlocked sins, constructed
 * buildings, main base data, score and campaigns started. Changes raised by MetaResources are
 * re-raised as OnResourceChanged, then OnResourcesChanged, then OnDataChanged, and a new building
 * raises OnBuildingConstructed, then OnDataChanged. Initialize subscribes to MetaResources and
 * seeds starting buildings, and Unload drops every outside subscriber.
 */
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class PlayerMetaProgressionData
{
    public TutorialsData TutorialsData = new TutorialsData();
    public MetaResourcesCollection MetaResources = new MetaResourcesCollection();
    public SerializableDictionary<string, int> DefeatedEnemies = new SerializableDictionary<string, int>();
    public SinType[] UnlockedSins = new[] { SinType.Gluttony };
    public SinType LastUsedSinType = SinType.Gluttony;

    public SerializableDictionary<string, Buildings.BuildingData> ConstructedBuildings =
        new SerializableDictionary<string, Buildings.BuildingData>();

    public MainBaseData MainBaseData = new MainBaseData();
    public int Score;
    public int CampaignsStarted;

    /// <summary>
    /// NonSerialized on the backing fields keeps subscribers out of saved data.
    /// </summary>
    [field: NonSerialized] public event Action<ResourceType, int, int> OnResourceChanged;
    [field: NonSerialized] public event Action<PlayerMetaProgressionData> OnResourcesChanged;
    [field: NonSerialized] public event Action<Buildings.BuildingData> OnBuildingConstructed;
    [field: NonSerialized] public event Action<PlayerMetaProgressionData> OnDataChanged;

    /// <summary>
    /// Reads GameSettings, so building this, including through PlayerProfileData's field
    /// initializer, needs the GameSettings asset to be loadable.
    /// </summary>
    public PlayerMetaProgressionData()
    {
        MetaResources.AddAllResources(GameSettings.MainGameSettings.InitialMetaResources);
    }

    public void Initialize()
    {
        // Each call adds another subscription, so a second call on the same instance would raise
        // every resource event twice; PlayerProfileData guards its call with a flag.
        MetaResources.OnResourceChanged += MetaResourcesOnResourceChanged;

        foreach (var buildingDataHolder in GameSettings.MainBaseSettings.BuildingsConstructedAtTheBeginning)
        {
            // Only buildings missing by id are added, so running this on loaded data keeps their
            // stored state.
            if (!ConstructedBuildings.ContainsKey(buildingDataHolder.BuildingId))
                ConstructedBuildings[buildingDataHolder.BuildingId] = buildingDataHolder.CreateBuildingData();
        }
    }

    public void Unload()
    {
        OnResourceChanged = null;
        OnResourcesChanged = null;
        OnBuildingConstructed = null;
        OnDataChanged = null;
    }

    public void SaveData()
    {
    }

    public void ChangeResourceAmount(ResourceType resourceType, int valueDelta)
    {
        if (!ResourcesHelper.AllMetaResourceTypes.Contains(resourceType))
            return;

        MetaResources[resourceType] += valueDelta;
    }

    public void SetResource(ResourceType resourceType, int resourceAmount)
    {
        if (!ResourcesHelper.AllMetaResourceTypes.Contains(resourceType))
            return;

        // Written as a delta through the same += path as ChangeResourceAmount; with 40 held and 25
        // requested, the delta is -15 and the result is 25.
        var resourceDelta = resourceAmount - MetaResources[resourceType];
        MetaResources[resourceType] += resourceDelta;
    }

    public void AddConstructedBuilding(Buildings.BuildingData buildingData)
    {
        // Replaces any building already stored under the same id.
        ConstructedBuildings[buildingData.Id] = buildingData;

        RaiseEventOnBuildingConstructed(buildingData);
    }

    private void MetaResourcesOnResourceChanged(ResourceType resourceType, int newResourceAmount, int resourceAmountDelta)
    {
        RaiseEventOnResourceChanged(resourceType, newResourceAmount, resourceAmountDelta);
    }

    private void RaiseEventOnResourceChanged(ResourceType resourceType, int newResourceAmount, int resourceAmountDelta)
    {
        OnResourceChanged?.Invoke(resourceType, newResourceAmount, resourceAmountDelta);
        // OnResourcesChanged is passed as the extra event so that it fires just before
        // OnDataChanged.
        RaiseEventOnDataChanged(OnResourcesChanged);
    }

    private void RaiseEventOnBuildingConstructed(Buildings.BuildingData buildingData)
    {
        OnBuildingConstructed?.Invoke(buildingData);
        RaiseEventOnDataChanged();
    }

    private void RaiseEventOnDataChanged(Action<PlayerMetaProgressionData> additionalEvent = null)
    {
        additionalEvent?.Invoke(this);
        OnDataChanged?.Invoke(this);
    }

    internal void AssertData()
    {
        // Repairs loaded data: the enum's default value or Unspecified falls back to Gluttony.
        if (LastUsedSinType == default(SinType) || LastUsedSinType == SinType.Unspecified)
            LastUsedSinType = SinType.Gluttony;

        TutorialsData.AssertData();
    }
}
