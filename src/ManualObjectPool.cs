using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Manually released pool - you have to release instances manually after their use, popular object pool will reuse objects in sequence and it's not always the handy option
/// </summary>
/// <typeparam name="T"></typeparam>
public class ManualObjectPool<T> where T : Component
{
    // Single use stack with objects which are enabled and awaiting reuse
    Stack<T> _enabledObjects;
    // Single use stack with objects which are disabled and awaiting reuse
    Stack<T> _disabledObjects;
    // Prefab source for new instances
    T _prefab;
    // Pooled instances container
    Transform _parent;

    /// <summary>
    /// initialSize only presets stack capacity; no instances are created up front.
    /// </summary>
    public ManualObjectPool(T prefab, Transform parent = null, int initialSize = 100)
    {
        _prefab = prefab;

        _enabledObjects = new Stack<T>(initialSize);
        _disabledObjects = new Stack<T>(initialSize);

        _parent = parent;
    }

    public T GetInstance()
    {
        // There are no disabled objects available
        if (_disabledObjects.Count == 0)
        {
            // New instances stay active and are tracked as enabled at once; the pool never grows
            // the disabled stack on its own.
            var newObject =  Object.Instantiate(_prefab);
            newObject.transform.SetParent(_parent);

            _enabledObjects.Push(newObject);

            return newObject;
        }
        else
        {
            // Take the last used reference from stack
            var lastObject = _disabledObjects.Pop();
            // Set it active
            lastObject.gameObject.SetActive(true);
            // And marked it as used in enabled stack, so it won't be reused later
            _enabledObjects.Push(lastObject);
            return lastObject;
        }
    }

    public void ReturnToPool(T instance)
    {
        // Check if that instance was produced by this pool of it was collected
        if (_enabledObjects.Contains(instance))
        {
            // Stack(IEnumerable) pushes items in order, so the filtered list is reversed first to
            // keep the remaining instances in their original top-to-bottom order.
            var remaining = _enabledObjects.Where(enabledObject => enabledObject != instance).Reverse().ToList();
            _enabledObjects = new Stack<T>(remaining);
            _disabledObjects.Push(instance);
            instance.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Easy way to release all instances at once
    /// </summary>
    public void DisableAll()
    {
        // Popping every enabled instance empties the enabled stack, so later ReturnToPool calls
        // for these instances do nothing.
        while (_enabledObjects.Count > 0)
        {
            var lastObject = _enabledObjects.Pop();
            lastObject.gameObject.SetActive(false);
            _disabledObjects.Push(lastObject);
        }
    }

    public int EnabledCount => _enabledObjects.Count;

    public int DisabledCount => _disabledObjects.Count;

}
