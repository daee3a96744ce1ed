/*
 * Holds a pool and a list of ability list items. Removing an item by ability id plays that item's
 * dissolve coroutine. The hover handlers show an info panel filled from the current battle's
 * active fighter and enemy, and the unhover handler hides it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Tools.Pooling;
using UnityEngine;

public class HeroAbilityPanel : MonoBehaviour
{
	[SerializeField] private HeroAbilityPanelListItem _listItem;
	[SerializeField] private Transform _container;
	[SerializeField] private AbilityInfoPanel _infoPanel;
	private ObjectPool<HeroAbilityPanelListItem> pool;
	private List<HeroAbilityPanelListItem> _listItems;

	private void Awake()
	{
		pool = new ObjectPool<HeroAbilityPanelListItem>(_listItem, _container);
		// The info panel starts hidden and is shown only by the hover handler.
		_infoPanel.gameObject.SetActive(false);
		_listItems = new();
	}

	public IEnumerator RemoveListItem(string abilityId)
	{
		HeroAbilityPanelListItem liToRemove = GetListItemToRemove(abilityId);
		if (liToRemove != null)
		{
			// The caller's yield lasts until the whole dissolve has finished.
			yield return DissolveListItemCoroutine(liToRemove);
		}
	}
	
	public IEnumerator DissolveListItemCoroutine(HeroAbilityPanelListItem li)
	{
		// Waits one frame before starting the item's own Hide coroutine.
		yield return null;
		yield return li.Hide();
	}

	private void OnAbilityUnhover() 
		=> _infoPanel.gameObject.SetActive(false);

	private void OnAbilityHover(CoreGame.Data.Ability.Ability ability)
	{
		_infoPanel.gameObject.SetActive(true);
		_infoPanel.SetData(ability, GameData.Current.BattleData.ActiveFighter, GameData.Current.BattleData.CurrentEnemy);
	}

	private HeroAbilityPanelListItem GetListItemToRemove(string abilityId)
	{
		// Matches on ability id. If several items share the id, the first in list order is
		// returned, and null is returned when none match.
		var itemsToRemove = _listItems.Where(x => x.AbilityId == abilityId).ToList();
		if (itemsToRemove == null || itemsToRemove.Count == 0)
		{
			return null;
		}
		return itemsToRemove.First();
	}
}
