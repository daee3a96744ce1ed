using UnityEngine;

/// <summary>
/// Inherits from SingletonPersistentMonoBehaviour. The only difference
/// is in how the singleton instance is created - this class instantiates a prefab
/// version of the singleton instead of spawning an empty GameObject with the selected Component
/// </summary>
/// <typeparam name="T"></typeparam>
public class SingletonPersistentPrefabedMonoBehaviour<T> : SingletonPersistentMonoBehaviour<T> where T : Component
{
    /// <summary>
    /// Hides the base Instance, whose getter reaches only the base GetInstance: a missing instance
    /// is made here from the prefab.
    /// </summary>
    public static new T Instance
    {
        get
        {
            if (_instance is null && !_applicationQuitting)
            {
                SingletonMonoBehaviour<T>.Instance = GetInstance();
            }
            return SingletonMonoBehaviour<T>.Instance;
        }
    }

    /// <summary>
    /// "new" hides the base method; the Instance above calls this one.
    /// </summary>
    protected static new T GetInstance()
    {
        // Find the prefab from Resources folders
        var singletonPrefab = Resources.LoadAll<T>(string.Empty);
        // No prefab found
        if (singletonPrefab.Length == 0)
        {
            Debug.LogWarning($"No prefab available for singleton of type {typeof(T)} in any Resources folders, creating regular Singleton");
            return SingletonMonoBehaviour<T>.GetInstance();
        }

        // Warning of there are multiple prefabs in Resources
        if (singletonPrefab.Length > 1)
        {
            Debug.LogWarning($"Too many prefabs for singleton of type {typeof(T)}, only {singletonPrefab[0].name} will be used");
        }

        // Instantiate prefab and give it a defined name
        var singletonInstance = Instantiate(singletonPrefab[0]);
        singletonInstance.name = $"{typeof(T)} singleton";
        return singletonInstance;
    }
}
