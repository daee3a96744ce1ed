using System;
using UnityEngine;

/// <summary>
/// Classic singleton cache. Upon awake, the instance of the monobehaviour is stored,
/// and if it gets instantiated again, it deletes itself.
/// </summary>
/// <typeparam name="T"></typeparam>
public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : Component
{
    public static Action<T> NewInstanceAssigned;

    protected static T _instance;
    protected static bool _applicationQuitting;

    public static bool IsInstantiated => (_instance != null) && !_applicationQuitting;

    /// <summary>
    /// Returns the current instance of this singleton. If there is no instance, an existing one in the loaded
    /// scenes is looked up; if none can be found, an empty component is generated on a new GameObject.
    /// </summary>
    public static T Instance
    {
        get
        {
            // During quit a null is returned so that nothing is created while scenes are being
            // torn down.
            if (_applicationQuitting)
            {
                return null;
            }
            var instance = _instance;
            // The "is" check bypasses Unity's overloaded null, so a destroyed but still referenced
            // instance is returned as it stands rather than replaced.
            if (instance is null)
            {
                instance = GetInstance();
                Instance = instance;
            }
            return instance;
        }
        protected set
        {
            _instance = value;
            NewInstanceAssigned?.Invoke(_instance);
        }
    }

    protected virtual void Awake()
    {
        // A second copy destroys its whole GameObject, not just this component.
        if (IsInstantiated && (_instance != this))
        {
            Destroy(gameObject);
            return;
        }

        // Assigning the field directly skips NewInstanceAssigned, which fires only when Instance
        // itself creates or finds the object.
        _instance = this.GetComponent<T>();
    }

    protected virtual void OnDestroy()
    {
        // Only the registered instance clears the cache, so destroying a rejected duplicate leaves
        // the original in place.
        if (IsInstantiated && (_instance == this))
        {
            _instance = null;
        }
    }

    protected virtual void OnApplicationQuit()
    {
        _applicationQuitting = true;
    }

    /// <summary>
    /// Clear the cached instance, will generate a new one if Instance gets accessed.
    /// </summary>
    public static void ClearInstance()
    {
        if (IsInstantiated)
        {
            _instance = null;
        }
    }

    protected static T GetInstance()
    {
        // An object already in a loaded scene is preferred over creating a new one.
        T singletonInstance = FindObjectOfType<T>();
        if (singletonInstance != null) return singletonInstance;

        GameObject singletonGameObject = new GameObject($"{typeof(T)} singleton");
        singletonInstance = singletonGameObject.AddComponent<T>();
        return singletonInstance;
    }
}
