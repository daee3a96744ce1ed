using UnityEngine;

/// <summary>
/// Classic singleton cache. Upon awake, the instance of the monobehaviour is stored,
/// if it gets instantiated again, it deletes itself. Persists between scenes through
/// Unity's DontDestroyOnLoad.
/// </summary>
/// <typeparam name="T"></typeparam>
public class SingletonPersistentMonoBehaviour<T> : SingletonMonoBehaviour<T> where T : Component
{
    protected override void Awake()
    {
        base.Awake();
        // DontDestroyOnLoad still runs on a duplicate that base.Awake just scheduled for
        // destruction; the destruction still happens at the end of the frame.
        DontDestroyOnLoad(this);
    }
}
