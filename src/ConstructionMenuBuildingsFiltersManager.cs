/*
 * Keeps the building filter toggles consistent and publishes their state. The All option and the
 * three specific options (buildable, not buildable and built) exclude each other: selecting All
 * clears the specific ones, selecting a specific one clears All, and deselecting All, or the last
 * specific one, switches the other side back on. After each change the toggle states are copied
 * into BuildingsFilterData and OnFiltersUpdated is raised. Initialize also sets the count shown on
 * each option.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ConstructionMenuBuildingsFiltersManager : MonoBehaviour
{
    public BuildingMenuBuildingsFilterData BuildingsFilterData = new BuildingMenuBuildingsFilterData();

    public event Action<BuildingMenuBuildingsFilterData> OnFiltersUpdated;

    /// <summary>
    /// Builds and caches the three specific options on first use, reading the serialized fields at
    /// that moment, so they must be assigned by then.
    /// </summary>
    public IEnumerable<ObjectsFilterOptionBehaviour> AllSpecificFilters => _allSpecificFilters ?? (_allSpecificFilters = new[] {FilterBuildable, FilterNotBuildable, FilterBuilt});

    [SerializeField]
    private ObjectsFilterOptionBehaviour FilterAll;
    [SerializeField]
    private ObjectsFilterOptionBehaviour FilterBuildable;
    [SerializeField]
    private ObjectsFilterOptionBehaviour FilterNotBuildable;
    [SerializeField]
    private ObjectsFilterOptionBehaviour FilterBuilt;

    private ObjectsFilterOptionBehaviour[] _allSpecificFilters;
    private bool _initialized;

    private void Awake()
    {
        FilterAll.OnSelected += FilterAllOnSelected;
        FilterAll.OnDeselected += FilterAllOnDeselected;

        foreach (var specificFilter in AllSpecificFilters)
        {
            specificFilter.OnSelected += FilterSpecificOnSelected;
            specificFilter.OnDeselected += FilterSpecificOnDeselected;
        }
    }

    public void Initialize(Buildings.BuildingDataHolder[] buildingDataHoldersCollection)
    {
        UpdateObjectsAmounts(buildingDataHoldersCollection);

        // Counts refresh on every call, but the default selection of All and the first filter
        // update happen only once.
        if (_initialized)
            return;

        SetSelectionForFilters(true, FilterAll);
        UpdateCardsFilterData();
        _initialized = true;
    }

    private void UpdateObjectsAmounts(Buildings.BuildingDataHolder[] buildingDataHoldersCollection)
    {
        int allObjectsAmount = 0;
        int buildableObjectsAmount = 0;
        int notBuildableObjectsAmount = 0;

        foreach (var c in buildingDataHoldersCollection)
        {
            bool isBuilt = Buildings.BuildingsHelper.IsBuildingBuilt(c);
            // Each unbuilt building lands in one bucket: buildable if it can be built, otherwise
            // not buildable. Built buildings are counted only as the remainder below; for example
            // 10 buildings with 3 buildable and 4 not buildable give 3 built.
            if (!isBuilt && Buildings.BuildingsHelper.CanBeBuilt(c))
            {
                buildableObjectsAmount += 1;
            }
            else if (!isBuilt)
            {
                notBuildableObjectsAmount += 1;
            }

            allObjectsAmount += 1;
        }

        FilterAll.SetObjectsAmount(allObjectsAmount);
        FilterBuildable.SetObjectsAmount(buildableObjectsAmount);
        FilterNotBuildable.SetObjectsAmount(notBuildableObjectsAmount);
        FilterBuilt.SetObjectsAmount(allObjectsAmount - buildableObjectsAmount - notBuildableObjectsAmount);
    }

    private void FilterAllOnSelected(ObjectsFilterOptionBehaviour cardsFilterOptionBehaviour)
    {
        SetSelectionForFilters(false, FilterBuildable, FilterNotBuildable, FilterBuilt);
        UpdateCardsFilterData();
    }

    private void FilterAllOnDeselected(ObjectsFilterOptionBehaviour cardsFilterOptionBehaviour)
    {
        // Deselecting All selects every specific option.
        SetSelectionForFilters(true, FilterBuildable, FilterNotBuildable, FilterBuilt);
        UpdateCardsFilterData();
    }

    private void FilterSpecificOnSelected(ObjectsFilterOptionBehaviour cardsFilterOptionBehaviour)
    {
        SetSelectionForFilters(false, FilterAll);
        UpdateCardsFilterData();
    }

    private void FilterSpecificOnDeselected(ObjectsFilterOptionBehaviour cardsFilterOptionBehaviour)
    {
        // When no specific option is left selected, All is selected again.
        if (!IsAnyFilterOptionSelected(AllSpecificFilters))
        {
            SetSelectionForFilters(true, FilterAll);
        }

        UpdateCardsFilterData();
    }

    private bool IsAnyFilterOptionSelected(IEnumerable<ObjectsFilterOptionBehaviour> objectsFilterOptionBehaviours)
    {
        return objectsFilterOptionBehaviours.Any(objectsFilterOptionBehaviour => objectsFilterOptionBehaviour.IsSelected);
    }

    private void UpdateCardsFilterData()
    {
        BuildingsFilterData.All = FilterAll.IsSelected;
        BuildingsFilterData.Buildable = FilterBuildable.IsSelected;
        BuildingsFilterData.NotBuildable = FilterNotBuildable.IsSelected;
        BuildingsFilterData.Built = FilterBuilt.IsSelected;

        // The same BuildingsFilterData instance is passed each time, so listeners holding it see
        // later changes to it.
        OnFiltersUpdated?.Invoke(BuildingsFilterData);
    }

    private void SetSelectionForFilters(bool selection, params ObjectsFilterOptionBehaviour[] objectsFilterOptionBehaviours)
    {
        foreach (var objectsFilterOptionBehaviour in objectsFilterOptionBehaviours)
        {
            objectsFilterOptionBehaviour.SetSelection(selection);
        }
    }
}
