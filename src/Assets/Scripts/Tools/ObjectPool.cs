/*
 * Pools instances of Unity components, keyed by the prefab they were cloned from, so each prefab
 * has its own list of instances. An instance is free when its IsActive is false, for types
 * implementing IPoolable, or otherwise when its GameObject is inactive. GetPooledObject hands out
 * the first free instance or clones the prefab. PopulatePool pre-creates disabled instances,
 * DisableAll returns all instances to the free state, and DestroyAll destroys them and forgets
 * every prefab.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Tools
{
    public class ObjectPool<T> where T : Component
    {
        /// <summary>
        /// Set in the constructor from T alone, so every instance in one pool is reset and disabled
        /// the same way.
        /// </summary>
        private bool _isPoolable;

        private Dictionary<T, List<T>> _pooledObjects = new();

        public ObjectPool()
        {
            _isPoolable = typeof(IPoolable).IsAssignableFrom(typeof(T));
        }

        /// <summary>
        /// The search runs from the start of the prefab's list, so the earliest free instance is
        /// reused first. Example: with three instances where only the second is free, the second is
        /// reset and returned. If none are free, a new clone is appended and the list grows to
        /// four.
        /// </summary>
        public T GetPooledObject(T prefab)
        {
            List<T> prefabInstances;

            if (_pooledObjects.ContainsKey(prefab))
            {
                prefabInstances = _pooledObjects[prefab];
            }
            else
            {
                prefabInstances = new List<T>();

                // An unseen prefab gets an empty list, which sends it straight to cloning below.
                _pooledObjects[prefab] = prefabInstances;
            }

            for (int i = 0; i < prefabInstances.Count; i++)
            {
                if (_isPoolable)
                {
                    if (!((IPoolable)prefabInstances[i]).IsActive)
                    {
                        ResetPoolableComponent(prefabInstances[i]);

                        return prefabInstances[i];
                    }
                }
                else
                {
                    if (!prefabInstances[i].gameObject.activeSelf)
                    {
                        // This is the same activation that ResetPoolableComponent applies to types
                        // that are not IPoolable.
                        prefabInstances[i].gameObject.SetActive(true);

                        return prefabInstances[i];
                    }
                }
            }

            T newInstance = GetNewInstance(prefab);

            prefabInstances.Add(newInstance);

            return newInstance;
        }

        private T GetNewInstance(T prefab)
        {
            // The clone is created without a parent, at the prefab's own position and rotation.
            T newInstance = Object.Instantiate(prefab);

            ResetPoolableComponent(newInstance);

            return newInstance;
        }
        
        public void PopulatePool(T[] prefabs, int count)
        {
            // Applies the same count to every prefab. Example: three prefabs with count 2 create
            // six instances.
            for (int i = 0; i < prefabs.Length; i++)
            {
                PopulatePool(prefabs[i], count);
            }
        }

        // Pool initial instances
        public void PopulatePool(T prefab, int count)
        {
            List<T> prefabInstances;

            if (_pooledObjects.ContainsKey(prefab))
            {
                prefabInstances = _pooledObjects[prefab];
            }
            else
            {
                prefabInstances = new List<T>(count);

                _pooledObjects[prefab] = prefabInstances;
            }

            // Instances are always appended, so a second call for the same prefab adds count more
            // rather than topping the list up to count.
            for (int i = 0; i < count; i++)
            {
                T prefabInstance = Object.Instantiate(prefab);
                prefabInstances.Add(prefabInstance);

                // Pre-created instances start disabled, so GetPooledObject sees them as free.
                DisablePoolableComponent(prefabInstance);
            }
        }

        public void DisableAll()
        {
            // Instances stay in their lists, so all of them become available to GetPooledObject
            // again.
            foreach (List<T> prefabInstances in _pooledObjects.Values)
            {
                for (int i = 0; i < prefabInstances.Count; i++)
                {
                    DisablePoolableComponent(prefabInstances[i]);
                }
            }
        }

        public void DestroyAll()
        {
            foreach (List<T> prefabInstances in _pooledObjects.Values)
            {
                for (int i = 0; i < prefabInstances.Count; i++)
                {
                    Object.Destroy(prefabInstances[i].gameObject);
                }
            }

            // Afterwards the pool knows no prefabs, and the next request for any prefab clones it
            // afresh.
            _pooledObjects.Clear();
        }

        private void DisablePoolableComponent(T target)
        {
            // For IPoolable types the component's own Disable decides what inactive means;
            // otherwise the GameObject is switched off.
            if (_isPoolable)
            {
                ((IPoolable)target).Disable();
            }
            else
            {
                target.gameObject.SetActive(false);
            }
        }

        private void ResetPoolableComponent(T target)
        {
            // For IPoolable types the component's own Reset prepares it for reuse; otherwise the
            // GameObject is switched on.
            if (_isPoolable)
            {
                ((IPoolable)target).Reset();
            }
            else
            {
                target.gameObject.SetActive(true);
            }
        }
    }
}
