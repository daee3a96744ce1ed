/*
 * Exposes one shared Component pool through the singleton instance, and casts the result back with
 * as, so a mismatched type yields null.
 */
using UnityEngine;
using Assets.Scripts.Tools;

public class GlobalObjectPool : SingletonMonoBehaviour<GlobalObjectPool>
{
    public static T GetPooledObject<T>(T prefab) where T : Component
    {
        return Instance._pool.GetPooledObject(prefab) as T;
    }

    private ObjectPool<Component> _pool = new ObjectPool<Component>();
}
