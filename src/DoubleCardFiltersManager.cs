/*
 * Keeps four toggle options, an All option and three cost options, consistent with each other and
 * mirrors them into one shared DoubleCardsFilterData, raising OnCardsFiltersUpdated after each
 * change. Selecting All clears the cost options, and selecting a cost option clears All.
 * Deselecting All selects all three cost options, and deselecting the last selected cost option
 * selects All again. Listeners then call FilterAbility on that data for each card.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CoreGame.Data.Ability;


public class DoubleCardFiltersManager : MonoBehaviour
{
	[SerializeField]
	private ObjectsFilterOptionBehaviour FilterAll;
	[SerializeField]
	private ObjectsFilterOptionBehaviour FilterCost1;
	[SerializeField]
	private ObjectsFilterOptionBehaviour FilterCost2;
	[SerializeField]
	private ObjectsFilterOptionBehaviour FilterCost3;

	private ObjectsFilterOptionBehaviour[] _allSpecificFilters;
	private bool _initialized;
	private bool _differentiateBetweenEquippedAndUnequipped;

	/// <summary>
	/// A single instance that is updated in place and passed with every event, so listeners holding
	/// it see later changes.
	/// </summary>
	public DoubleCardsFilterData CardsFilterData = new DoubleCardsFilterData();
	public event Action<DoubleCardsFilterData> OnCardsFiltersUpdated;
	
	/// <summary>
	/// Built on first access and cached after that.
	/// </summary>
	public IEnumerable<ObjectsFilterOptionBehaviour> AllSpecificFilters => _allSpecificFilters ?? (_allSpecificFilters = new[] { FilterCost1, FilterCost2, FilterCost3 });

	private void Awake()
	{
		FilterAll.OnSelected += FilterAllOnSelected;
		FilterAll.OnDeselected += FilterAllOnDeselected;

		FilterCost1.OnSelected += FilterSpecificOnSelected;
		FilterCost1.OnDeselected += FilterSpecificOnDeselected;
		
		FilterCost2.OnSelected += FilterSpecificOnSelected;
		FilterCost2.OnDeselected += FilterSpecificOnDeselected;
		
		FilterCost3.OnSelected += FilterSpecificOnSelected;
		FilterCost3.OnDeselected += FilterSpecificOnDeselected;
	}

	/// <summary>
	/// Runs once; later calls leave the user's current selection alone.
	/// </summary>
	public void Initialize()
	{
		if (_initialized) return;

		SetSelectionForFilters(true, FilterAll);
		UpdateCardsFilterData();
		
		_initialized = true;
	}

	public IEnumerable<ObjectsFilterOptionBehaviour> GetAllFilterListItems()
	{
		yield return FilterAll;
		foreach (var filterOptionBehaviour in AllSpecificFilters)
		{
			yield return filterOptionBehaviour;
		}
	}

	private void FilterAllOnSelected(ObjectsFilterOptionBehaviour cardsFilterOptionBehaviour)
	{
		SetSelectionForFilters(false, FilterCost1, FilterCost2, FilterCost3);
		UpdateCardsFilterData();
	}

	private void FilterAllOnDeselected(ObjectsFilterOptionBehaviour cardsFilterOptionBehaviour)
	{
		SetSelectionForFilters(true, FilterCost1, FilterCost2, FilterCost3);
		UpdateCardsFilterData();
	}

	private void FilterSpecificOnSelected(ObjectsFilterOptionBehaviour cardsFilterOptionBehaviour)
	{
		SetSelectionForFilters(false, FilterAll);
		UpdateCardsFilterData();
	}

	private void FilterSpecificOnDeselected(ObjectsFilterOptionBehaviour cardsFilterOptionBehaviour)
	{
		// Falls back to All so the filter never ends up with nothing selected.
		if (!IsAnyFilterOptionSelected(AllSpecificFilters))
		{
			SetSelectionForFilters(true, FilterAll);
		}
		UpdateCardsFilterData();
	}

	private bool IsAnyFilterOptionSelected(IEnumerable<ObjectsFilterOptionBehaviour> cardsFilterOptionBehaviours)
	{
		return cardsFilterOptionBehaviours.Any(cardsFilterOptionBehaviour => cardsFilterOptionBehaviour.IsSelected);
	}
	
	private void UpdateCardsFilterData()
	{
		CardsFilterData.All = FilterAll.IsSelected;
		CardsFilterData.Cost1 = FilterCost1.IsSelected;
		CardsFilterData.Cost2 = FilterCost2.IsSelected;
		CardsFilterData.Cost3 = FilterCost3.IsSelected;

		OnCardsFiltersUpdated?.Invoke(CardsFilterData);
	}
	
	private void SetSelectionForFilters(bool selection, params ObjectsFilterOptionBehaviour[] cardsFilterOptionBehaviours)
	{
		foreach (var cardsFilterOptionBehaviour in cardsFilterOptionBehaviours)
		{
			cardsFilterOptionBehaviour.SetSelection(selection);
		}
	}
}

public class DoubleCardsFilterData
{
	/// <summary>
	/// All lets every non-null card through. Otherwise, when the three cost flags are equal, every
	/// card also passes. In any other case a card passes only if its red and blue abilities share
	/// one cost whose flag is set. For example, with only Cost2 set, red 2 and blue 2 pass, while
	/// red 2 and blue 1 do not.
	/// </summary>
	public bool FilterAbility(DoubleCard doubleCard)
	{
		if(doubleCard == null) return false;

		var redAbility = AbilityDatabase.GetAbilityById(doubleCard.RedAbilityId);
		var blueAbility = AbilityDatabase.GetAbilityById(doubleCard.BlueAbilityId);
		
		bool FilterCostAbility()
		{
			if (!AnyCost)
			{
				if (redAbility.Cost == 1 && Cost1 && blueAbility.Cost == 1 && Cost1)
					return true;                   

				if (redAbility.Cost == 2 && Cost2 && blueAbility.Cost == 2 && Cost2)
					return true;

				return redAbility.Cost == 3 && Cost3 && blueAbility.Cost == 3 && Cost3;
			}

			return true;
		}

		return All || FilterCostAbility();
	}

	public bool All = true;
	public bool Cost1;
	public bool Cost2;
	public bool Cost3;
	/// <summary>
	/// True when the three flags match, whether none or all of them are set.
	/// </summary>
	public bool AnyCost => Cost1 == Cost2 && Cost1 == Cost3;
}
