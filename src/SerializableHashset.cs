using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

/// <summary>
/// HashSet wrapper serialized as a single array under "array".
/// </summary>
[System.Serializable]
public class SerializableHashset<T> : ISerializable
{
    private HashSet<T> _hashSet = new HashSet<T>();

    public SerializableHashset()
    {
        _hashSet = new HashSet<T>();
    }

    public bool Contains(T element)
    {
        return _hashSet.Contains(element);
    }

    public void Add(T element)
    {
        // Adding an element that is already present does nothing.
        _hashSet.Add(element);
    }

    public void Remove(T element)
    {
        _hashSet.Remove(element);
    }
    
    /// <summary>
    /// Rebuilt with the default comparer; duplicate entries in the array collapse into one.
    /// </summary>
    protected SerializableHashset(SerializationInfo info, StreamingContext context)
    {
        // Retrieve the array from serialization info
        T[] array = (T[])info.GetValue("array", typeof(T[]));

        // Initialize the hashset and add elements from array
        _hashSet = new HashSet<T>(array);
    }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        // Store hashset elements in an array
        info.AddValue("array", _hashSet.ToArray());
    }
}
