/*
 * Lists the campaign hero in a container using a pooled list item. Initialize builds the pool on
 * first use, returns every item to it and takes one item for the current campaign hero; it must
 * run before RefreshHeroesPanel, which updates the HP display of the active items.
 */
using System.Collections.Generic;
using CoreGame.Data.Characters;
using Tools.Pooling;
using UnityEngine;

public class HeroesPanel : MonoBehaviour 
{
	[SerializeField] private Transform _heroesContainer;
	[SerializeField] private HeroListItem _listItemPrefab;

	private ObjectPool<HeroListItem> _listItemsPool;

	public void Initialize()
	{
		// The pool is built once and reused, so calling Initialize again does not create a second
		// pool.
		if (_listItemsPool == null)
		{
			_listItemsPool = new ObjectPool<HeroListItem>(_listItemPrefab, _heroesContainer);
		}
		_listItemsPool.DisableAll();
		CreateListItems();
	}

	public void RefreshHeroesPanel()
	{
		// Iterates over a copy of the active objects, so the pool's own collection is not
		// enumerated directly.
		var listOfCurrentItems = new List<HeroListItem>(_listItemsPool.ActiveObjects);
		foreach (var heroListItem in listOfCurrentItems)
		{
			heroListItem.RefreshSlider();
		}
	}

	private void CreateListItems()
	{
		// Exactly one item is created, for the current campaign hero.
		var listItem = _listItemsPool.GetPooledObject();
		listItem.SetHeroData(GameData.Current.CampaignData.Hero);
	}
}
