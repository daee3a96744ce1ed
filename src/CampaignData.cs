/*
 * Serializable state of one campaign run: the hero, map progress, currencies, counters, seed, play
 * time and collected meta resources. The events are marked NonSerialized, so a loaded instance
 * starts with no subscribers. Initialize must run before relaying starts: it restarts the play
 * timer, forwards meta-resource changes and forwards the Hero's four events. After that, SetHero
 * moves those handlers to a new hero. Obol, soulshard and meta-resource changes all pass through
 * RaiseEventOnResourceChanged, which fires the currency-specific event and then the general
 * OnResourceChanged.
 */
using System;
using System.Collections.Generic;
using CoreGame.Data.Characters;
using Assets.Scripts.CoreGame.Data.Souls;
using Extensions;
using UnityEngine;

[Serializable]
public class CampaignData
{
    #region Events

    [field: NonSerialized]
    public event Action<string> OnHeroAbilityUnlocked;

    [field: NonSerialized]
    public event Action<string> OnHeroAvailableDamnedAdded;

    [field: NonSerialized]
    public event Action<string> OnHeroDamnedAdded;

    [field: NonSerialized]
    public event Action<string> OnHeroDamnedRemoved;

    [field: NonSerialized]
    public event Action<int, int> OnObolsChanged;

    [field: NonSerialized]
    public event Action<int, int> OnSoulshardsChanged;

    [field: NonSerialized]
    public event Action<ResourceType, int, int> OnResourceChanged;

    #endregion Events

    #region Props

    public CampaignMapData CampaignMapData;
    private MapProgressData _mapProgressData;
    public DoubleCardsData DoubleCardsData;

    public Hero Hero;

    public int Obols => _obols;
    
    public int Soulshards => _soulshards;

    public int BattlesFought;
    public int TotalXpEarned;


    private int _obols;
    private int _soulshards;

    #endregion Props
    public int CampaignSeed;
    /// <summary>
    /// Seconds of play banked so far; SaveData adds to it and SetCampaignDuration replaces it.
    /// </summary>
    private int _campaignDuration;


    /// <summary>
    /// Time.time in whole seconds at the point from which the current session is counted;
    /// Initialize and SaveData reset it, and it is not saved.
    /// </summary>
    [NonSerialized]
    private int _campaignStartTime;

    /// <summary>
    /// Not saved, so a loaded campaign counts as unhooked until Initialize runs with a non-null
    /// Hero.
    /// </summary>
    [NonSerialized]
    private bool _heroEventsHooked;

    /// <summary>
    /// Banked time plus the seconds since the start mark, without changing state. Example: 300
    /// banked, mark at 40, now 100, gives 360.
    /// </summary>
    public int CampaignDuration => _campaignDuration + Time.time.RoundToInt() - _campaignStartTime;

    public MapProgressData MapProgressData => _mapProgressData;

    public MetaResourcesCollection MetaResourcesCollected;

    public int NewRunPlusCount;

    #region Constructor

    /// <summary>
    /// CampaignMapData and Hero stay null here and must be assigned before Initialize and
    /// SetStartingDamned.
    /// </summary>
    public CampaignData()
    {
        _mapProgressData = new MapProgressData();
        DoubleCardsData = new DoubleCardsData();
        MetaResourcesCollected = new MetaResourcesCollection();
    }

    #endregion Constructor

    #region Mutation

    /// <summary>
    /// Call once per instance: each call adds the meta-resource handler again, and a second call
    /// would relay every change twice.
    /// </summary>
    public void Initialize()
    {
        _campaignStartTime = Time.time.RoundToInt();
        MetaResourcesCollected.OnResourceChanged += MetaResourcesCollectedOnResourceChanged;

        if (Hero != null)
        {
            Hero.OnAbilityUnlocked += HeroOnAbilityUnlocked;
            Hero.OnAvailableDamnedAdded += HeroOnAvailableDamnedAdded;
            Hero.OnDamnedAdded += HeroOnDamnedAdded;
            Hero.OnDamnedRemoved += HeroOnDamnedRemoved;
            _heroEventsHooked = true;
        }
        else
        {
            Debug.LogWarning("Campaign initialization with an empty Hero!");
        }
    }

    public void SaveData()
    {
        // Banks the elapsed seconds and moves the mark to now, so neither the next SaveData nor
        // CampaignDuration counts this span twice. Example: 300 banked, mark 40, now 100 leaves
        // 360 banked and the mark at 100.
        _campaignDuration += Time.time.RoundToInt() - _campaignStartTime;
        _campaignStartTime = Time.time.RoundToInt();
    }

    /// <summary>
    /// Moves the hero event handlers over to the new hero once Initialize has attached them.
    /// </summary>
    public void SetHero(Hero startingHero)
    {
        // Before Initialize the new hero is only stored; Initialize later hooks whichever Hero is
        // set then.
        if (_heroEventsHooked)
        {
            Hero.OnAbilityUnlocked -= HeroOnAbilityUnlocked;
            Hero.OnAvailableDamnedAdded -= HeroOnAvailableDamnedAdded;
            Hero.OnDamnedAdded -= HeroOnDamnedAdded;
            Hero.OnDamnedRemoved -= HeroOnDamnedRemoved;
            startingHero.OnAbilityUnlocked += HeroOnAbilityUnlocked;
            startingHero.OnAvailableDamnedAdded += HeroOnAvailableDamnedAdded;
            startingHero.OnDamnedAdded += HeroOnDamnedAdded;
            startingHero.OnDamnedRemoved += HeroOnDamnedRemoved;
        }

        Hero = startingHero;
        // Runs on every assignment, including the first.
        Hero.ResetBaseStats();
    }

    public void SetStartingDamned()
    {
        // Stops early on a null or empty pool. Otherwise it picks StartingRandomDamneds random
        // entries and passes each non-null one's SoulId, with the current Hero, to DamnedHelper.
        List<SoulDataHolder> damnedDataHolders = DamnedHelper.GetRandomDamnedsBuildingsDataHolders();

        if (damnedDataHolders == null || damnedDataHolders.Count == 0)
        {
            return;
        }

        List<SoulDataHolder> soulsDataToProcess = damnedDataHolders.GetRandomElements(GameSettings.MainGameSettings.StartingRandomDamneds);

        foreach (SoulDataHolder soulDataHolder in soulsDataToProcess)
        {
            if (soulDataHolder != null)
            {
                DamnedHelper.AddCharactersActiveDamnedIfPossible(Hero, soulDataHolder.SoulId);
            }
        }
    }

    private void SetRandomAbilities(Hero hero)
    {
    }
    
    public void AddObols(int obolsToAdd)
    {
        // The result never goes below 0, but the event still gets the requested amount. Example: 5
        // obols plus -8 stores 0 and reports a delta of -8.
        _obols = Mathf.Clamp(_obols + obolsToAdd, 0, int.MaxValue);
        RaiseEventOnResourceChanged(ResourceType.Obols, _obols, obolsToAdd);
    }

    public void AddSoulshards(int soulshardsToAdd)
    {
        _soulshards = Mathf.Clamp(_soulshards + soulshardsToAdd, 0, int.MaxValue);
        RaiseEventOnResourceChanged(ResourceType.Soulshards, _soulshards, soulshardsToAdd);
    }

    public void SetObols(int obolsAmount)
    {
        // Set methods store the value without clamping and report the difference. Example: going
        // from 10 to 4 reports -6.
        int valueDelta = obolsAmount - _obols;
        _obols = obolsAmount;
        
        RaiseEventOnResourceChanged(ResourceType.Obols, _obols, valueDelta);
    }

    public void SetSoulshards(int soulshardsAmount)
    {
        int valueDelta = soulshardsAmount - _soulshards;
        _soulshards = soulshardsAmount;
        
        RaiseEventOnResourceChanged(ResourceType.Soulshards, _soulshards, valueDelta);
    }

    public void SetCampaignDuration(int newCampaignDuration)
    {
        // Only the banked time changes; the start mark stays, so CampaignDuration still adds the
        // seconds since the last Initialize or SaveData.
        _campaignDuration = newCampaignDuration;
    }

    #region EventHandlers

    /// <summary>
    /// The four hero handlers re-raise the hero's string id on this class's matching event, so
    /// listeners subscribe once here and keep working after SetHero swaps heroes.
    /// </summary>
    private void HeroOnAbilityUnlocked(string abilityId)
    {
        OnHeroAbilityUnlocked?.Invoke(abilityId);
    }

    private void HeroOnAvailableDamnedAdded(string abilityId)
    {
        OnHeroAvailableDamnedAdded?.Invoke(abilityId);
    }

    private void HeroOnDamnedAdded(string abilityId)
    {
        OnHeroDamnedAdded?.Invoke(abilityId);
    }

    private void HeroOnDamnedRemoved(string abilityId)
    {
        OnHeroDamnedRemoved?.Invoke(abilityId);
    }

    private void MetaResourcesCollectedOnResourceChanged(ResourceType resourceType, int newResourceAmount, int resourceAmountDelta)
    {
        // Meta-resource changes use the same dispatcher, so if the collection reports Obols or
        // Soulshards, those specific events fire as well.
        RaiseEventOnResourceChanged(resourceType, newResourceAmount, resourceAmountDelta);
    }

    #endregion EventHandlers

    #endregion Mutation

    #region Other

    public void AssertData()
    {
        // Passes validation to the map progress and does nothing when it is null.
        _mapProgressData?.AssertData();
    }

    private void RaiseEventOnResourceChanged(ResourceType resourceType, int newResourceAmount, int resourceAmountDelta)
    {
        // The specific event fires first, then OnResourceChanged fires for every type, so a
        // currency change reaches both kinds of listener.
        if (resourceType == ResourceType.Obols)
        {
            OnObolsChanged?.Invoke(newResourceAmount, resourceAmountDelta);
        }
        else if (resourceType == ResourceType.Soulshards)
        {
            OnSoulshardsChanged?.Invoke(newResourceAmount, resourceAmountDelta);
        }
        OnResourceChanged?.Invoke(resourceType, newResourceAmount, resourceAmountDelta);
    }

    #endregion Other
}
