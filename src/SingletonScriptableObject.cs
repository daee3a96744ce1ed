using UnityEngine;

/// <summary>
/// Base for singleton objects with access to MonoBehaviour
/// </summary>
public class SingletonScriptableObject : MonoBehaviour
{
}
