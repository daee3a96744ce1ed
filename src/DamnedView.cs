/*
 * Lists the damned souls currently active, one pooled list item per soul id, and passes refresh
 * and animation requests on to those items. Init rebuilds the list from ids and skips empty ids,
 * unknown souls and tempered damned. Refresh and PlayAnimation then act only on the items made by
 * the latest Init.
 */
using System.Collections.Generic;
using Assets.Scripts.CoreGame.Data.Souls;
using Tools.Pooling;
using UnityEngine;

public class DamnedView : SingletonMonoBehaviour<DamnedView>
{
    [SerializeField] private Transform _container;
    [SerializeField] private DamnedListItem _listItem;

    private ObjectPool<DamnedListItem> _objectPool;
    private List<DamnedListItem> _listItems = new List<DamnedListItem>();

    /// <summary>
    /// Reads the pool's active objects, so it relies on the pool that Awake builds.
    /// </summary>
    public IEnumerable<DamnedListItem> ListItems => _objectPool.ActiveObjects;

    public void Init(List<string> activeDamned)
    {
        if (activeDamned is null) return;
        if (_objectPool is null)
        {
            _objectPool = new ObjectPool<DamnedListItem>(_listItem, _container);
        }
        
        _objectPool.DisableAll();
        _listItems.Clear();

        foreach (var soulId in activeDamned)
        {
            if(string.IsNullOrEmpty(soulId))continue;
            var soulData = SoulsDatabase.GetDamnedDataHolderById(soulId);
            // Tempered damned are never listed here, even when their id is active.
            if(soulData == null || soulData.IsTemperedDamned) continue;
            var item = _objectPool.GetPooledObject();
            item.gameObject.SetActive(true);
            item.Setup(soulData);
            _listItems.Add(item);
        }
    }

    public void Refresh()
    {
        foreach (var listItem in _listItems)
        {
            listItem.Refresh();
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // Because Awake builds the pool, the null check in Init only matters if Init runs before
        // Awake.
        _objectPool = new ObjectPool<DamnedListItem>(_listItem, _container);
    }

    public void PlayAnimation(SoulsEffect soulEffect)
    {
        if (_listItems is null) return;
        foreach (var item in _listItems)
        {
            // SoulsEffect does not override Equals, so this matches by reference: an item animates
            // only when its soul holds that exact effect object.
            if (item.DataHolder.SoulsEffects.Contains(soulEffect))
            {
                item.PlayeAnimation();
            }
        }
    }
}
