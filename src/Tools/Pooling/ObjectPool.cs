/*
 * Keeps every instance it creates in one list and hands out the first inactive one. It
 * instantiates a new one only when all of them are active. Whether an instance counts as active,
 * and how it is switched on and off, comes from IPoolable when T implements it and from the
 * GameObject's active flag otherwise. Instances leave the list only through DestroyAll.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Tools.Pooling
{
    /// <summary>
    /// Pool of instances of a single prefab, created under an optional parent. Components implementing
    /// IPoolable track their own active state; others use GameObject.activeSelf.
    /// </summary>
    public class ObjectPool<T> where T : Component
    {
        private readonly T _prefab;

        private readonly Transform _parent;

        private readonly bool _isPoolable;

        private readonly List<T> _instances = new();

        public ObjectPool(T prefab, Transform parent = null)
        {
            _prefab = prefab;
            _parent = parent;
            // Decided once from the type T, so every instance is handled the same way.
            _isPoolable = typeof(IPoolable).IsAssignableFrom(typeof(T));
        }

        /// <summary>
        /// This is evaluated lazily. Calling GetPooledObject while enumerating can add to the list,
        /// and List&lt;T&gt; then throws.
        /// </summary>
        public IEnumerable<T> ActiveObjects => _instances.Where(IsActive);

        public T GetPooledObject()
        {
            foreach (T instance in _instances)
            {
                if (!IsActive(instance))
                {
                    ResetPoolableComponent(instance);

                    return instance;
                }
            }

            // A new instance is put through the same reset as a reused one, so callers get the
            // same state either way.
            T newInstance = Object.Instantiate(_prefab, _parent);
            _instances.Add(newInstance);
            ResetPoolableComponent(newInstance);

            return newInstance;
        }

        public void Populate(int count)
        {
            for (int i = 0; i < count; i++)
            {
                T instance = Object.Instantiate(_prefab, _parent);
                _instances.Add(instance);
                // Instances are created disabled so that GetPooledObject treats them as free.
                DisablePoolableComponent(instance);
            }
        }

        public void DisableAll()
        {
            foreach (T instance in _instances)
            {
                DisablePoolableComponent(instance);
            }
        }

        public void DestroyAll()
        {
            foreach (T instance in _instances)
            {
                // Instances destroyed elsewhere compare equal to null under Unity's equality, so
                // they are skipped here.
                if (instance != null)
                {
                    Object.Destroy(instance.gameObject);
                }
            }

            _instances.Clear();
        }

        public void DisablePoolableComponent(T target)
        {
            if (_isPoolable)
            {
                ((IPoolable)target).Disable();
            }
            else
            {
                target.gameObject.SetActive(false);
            }
        }

        private bool IsActive(T target)
        {
            return _isPoolable ? ((IPoolable)target).IsActive : target.gameObject.activeSelf;
        }

        private void ResetPoolableComponent(T target)
        {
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
