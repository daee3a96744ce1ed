/*
 * Keeps an ability list's filter toggles consistent and republishes their state. Awake wires every
 * toggle to one of four handlers. Initialize sets the counts and, on its first call only, selects
 * "All". After that, each toggle change runs a handler that adjusts the other toggles and then
 * UpdateCardsFilterData. That method copies every toggle's IsSelected into CardsFilterData and
 * raises OnCardsFiltersUpdated. "All" and the specific toggles exclude each other: picking either
 * side clears the other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGame.Abilities;
using CoreGame.Data.Ability;
using UnityEngine;

/// <summary>
/// The "All" toggle and the specific toggles (equip state, mana type, rarity, cost) of an ability
/// list, kept mutually consistent and published as CardsFilterData. Each toggle shows how many of
/// the given abilities it matches.
/// </summary>
public class CardsFiltersManager : MonoBehaviour
{
    [SerializeField]
    private ObjectsFilterOptionBehaviour FilterAll;
    [SerializeField]
    private ObjectsFilterOptionBehaviour FilterEquipped;
    [SerializeField]
    private ObjectsFilterOptionBehaviour FilterUnequipped;
    [SerializeField]
    private ObjectsFilterOptionBehaviour FilterSacrum;
    [SerializeField]
    private ObjectsFilterOptionBehaviour FilterProfanum;
    [SerializeField]
    private ObjectsFilterOptionBehaviour FilterCommon;
    [SerializeField]
    private ObjectsFilterOptionBehaviour FilterRare;
    [SerializeField]
    private ObjectsFilterOptionBehaviour FilterLegendary;
    [SerializeField]
    private ObjectsFilterOptionBehaviour FilterCost1;
    [SerializeField]
    private ObjectsFilterOptionBehaviour FilterCost2;
    [SerializeField]
    private ObjectsFilterOptionBehaviour FilterCost3;

    /// <summary>
    /// Built on the first read of AllSpecificFilters and then cached; it holds the ten specific
    /// toggles, hidden ones included.
    /// </summary>
    private ObjectsFilterOptionBehaviour[] _allSpecificFilters;
    private bool _initialized;

    /// <summary>
    /// The object is overwritten in place by each update and passed to every subscriber, so a
    /// listener that keeps it also sees later changes.
    /// </summary>
    public CardsFilterData CardsFilterData = new CardsFilterData();
    public event Action<CardsFilterData> OnCardsFiltersUpdated;

    public IEnumerable<ObjectsFilterOptionBehaviour> AllSpecificFilters => _allSpecificFilters ?? (_allSpecificFilters = new[]
    {
        FilterEquipped, FilterUnequipped, FilterSacrum, FilterProfanum, FilterCommon, FilterRare, FilterLegendary,
        FilterCost1, FilterCost2, FilterCost3
    });

    public ObjectsFilterOptionBehaviour FirstFilter => FilterAll;

    /// <summary>
    /// Hidden toggles (the equip-state pair when Initialize turned them off) are left out. They are
    /// never switched on when "All" is deselected, and they never count as the last selection.
    /// </summary>
    private IEnumerable<ObjectsFilterOptionBehaviour> ShownSpecificFilters => AllSpecificFilters.Where(filter => filter.gameObject.activeSelf);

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

    /// <summary>
    /// Counts and the equip-state toggles' visibility are refreshed on every call; the default
    /// selection ("All") is applied only the first time, so the player's choice survives.
    /// </summary>
    public void Initialize(Ability[] abilities, bool differentiateBetweenEquippedAndUnequipped)
    {
        // Both equip-state toggles follow the flag. When hidden, they still get counts below and
        // still feed Equipped and Unequipped in the published data.
        FilterEquipped.gameObject.SetActive(differentiateBetweenEquippedAndUnequipped);
        FilterUnequipped.gameObject.SetActive(differentiateBetweenEquippedAndUnequipped);

        FilterAll.SetObjectsAmount(abilities.Length);
        // Example: cards costing 1, 1, 3 and 4 give All 4, Cost1 2, Cost2 0 and Cost3 1; the
        // cost-4 card is counted only by All. Throws on a null array.
        FilterEquipped.SetObjectsAmount(abilities.Count(AbilityHelper.IsAbilityEquipped));
        FilterUnequipped.SetObjectsAmount(abilities.Count(ability => !AbilityHelper.IsAbilityEquipped(ability)));
        FilterSacrum.SetObjectsAmount(abilities.Count(ability => ability.AbilityManaType == AbilityManaType.Blue));
        FilterProfanum.SetObjectsAmount(abilities.Count(ability => ability.AbilityManaType == AbilityManaType.Red));
        FilterCommon.SetObjectsAmount(abilities.Count(ability => ability.RarityLevel == AbilityRarityLevel.Common));
        FilterRare.SetObjectsAmount(abilities.Count(ability => ability.RarityLevel == AbilityRarityLevel.Rare));
        FilterLegendary.SetObjectsAmount(abilities.Count(ability => ability.RarityLevel == AbilityRarityLevel.Legendary));
        FilterCost1.SetObjectsAmount(abilities.Count(ability => ability.Cost == 1));
        FilterCost2.SetObjectsAmount(abilities.Count(ability => ability.Cost == 2));
        FilterCost3.SetObjectsAmount(abilities.Count(ability => ability.Cost == 3));

        // Later calls stop here: the current selection is kept and no update event is raised.
        if (_initialized) return;

        SetSelectionForFilters(true, FilterAll);
        UpdateCardsFilterData();
        _initialized = true;
    }

    private void FilterAllOnSelected(ObjectsFilterOptionBehaviour filterOptionBehaviour)
    {
        // Hidden specific toggles are cleared too, so a selection left on a toggle that was later
        // hidden cannot survive next to "All".
        SetSelectionForFilters(false, AllSpecificFilters.ToArray());
        UpdateCardsFilterData();
    }

    private void FilterAllOnDeselected(ObjectsFilterOptionBehaviour filterOptionBehaviour)
    {
        // Deselecting "All" turns every shown toggle on, so some filter always stays selected.
        SetSelectionForFilters(true, ShownSpecificFilters.ToArray());
        UpdateCardsFilterData();
    }

    /// <summary>
    /// Picking a specific toggle only drops "All"; other specific toggles stay on, so several can
    /// be active together.
    /// </summary>
    private void FilterSpecificOnSelected(ObjectsFilterOptionBehaviour filterOptionBehaviour)
    {
        SetSelectionForFilters(false, FilterAll);
        UpdateCardsFilterData();
    }

    private void FilterSpecificOnDeselected(ObjectsFilterOptionBehaviour filterOptionBehaviour)
    {
        // When the last shown toggle is turned off, selection falls back to "All" so the data
        // never has nothing selected; hidden toggles are cleared as well.
        if (!ShownSpecificFilters.Any(filter => filter.IsSelected))
        {
            SetSelectionForFilters(false, AllSpecificFilters.ToArray());
            SetSelectionForFilters(true, FilterAll);
        }
        UpdateCardsFilterData();
    }

    private void UpdateCardsFilterData()
    {
        CardsFilterData.All = FilterAll.IsSelected;
        CardsFilterData.Equipped = FilterEquipped.IsSelected;
        CardsFilterData.Unequipped = FilterUnequipped.IsSelected;
        CardsFilterData.Sacrum = FilterSacrum.IsSelected;
        CardsFilterData.Profanum = FilterProfanum.IsSelected;
        CardsFilterData.Common = FilterCommon.IsSelected;
        CardsFilterData.Rare = FilterRare.IsSelected;
        CardsFilterData.Legendary = FilterLegendary.IsSelected;
        CardsFilterData.Cost1 = FilterCost1.IsSelected;
        CardsFilterData.Cost2 = FilterCost2.IsSelected;
        CardsFilterData.Cost3 = FilterCost3.IsSelected;

        OnCardsFiltersUpdated?.Invoke(CardsFilterData);
    }

    private void SetSelectionForFilters(bool selection, params ObjectsFilterOptionBehaviour[] filterOptionBehaviours)
    {
        foreach (var filterOptionBehaviour in filterOptionBehaviours)
        {
            filterOptionBehaviour.SetSelection(selection);
        }
    }
}
