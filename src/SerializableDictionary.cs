/*
 * Wraps a Dictionary so that ISerializable-based serializers can write it, and forwards the usual
 * dictionary operations to the inner dictionary. GetObjectData stores keys and values as two
 * parallel arrays, named "keys" and "values". The protected constructor reads them back and
 * re-adds the pairs by index. The arrays line up because Keys and Values of one unchanged
 * dictionary enumerate in matching order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

[System.Serializable]
public class SerializableDictionary<K, V> : ISerializable, IEnumerable<KeyValuePair<K, V>>
{
    /// <summary>
    /// Public field, so callers can mutate or replace the inner dictionary directly.
    /// </summary>
    public Dictionary<K, V> InternalDictionary = new();

    public Dictionary<K, V>.KeyCollection Keys => InternalDictionary.Keys;
    public Dictionary<K, V>.ValueCollection Values => InternalDictionary.Values;

    public V this[K key]
    {
        // The getter throws KeyNotFoundException for a missing key; the setter adds or overwrites,
        // whereas Add throws on a duplicate key.
        get => InternalDictionary[key];
        set => InternalDictionary[key] = value;
    }

    public SerializableDictionary()
    {
    }

    public SerializableDictionary(Dictionary<K, V> internalDictionary)
    {
        // Copies the entries, so later changes to the source do not show here; the copy uses the
        // default comparer, not the source's.
        InternalDictionary = new Dictionary<K, V>(internalDictionary);
    }

    protected SerializableDictionary(SerializationInfo info, StreamingContext context)
    {
        var keys = (K[])info.GetValue("keys", typeof(K[]));
        var values = (V[])info.GetValue("values", typeof(V[]));

        for (int i = 0; i < keys.Length; ++i)
        {
            // A duplicate key throws, and so does a values array shorter than the keys array.
            InternalDictionary.Add(keys[i], values[i]);
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public IEnumerator<KeyValuePair<K, V>> GetEnumerator()
    {
        return InternalDictionary.GetEnumerator();
    }

    public void Add(K key, V value)
    {
        InternalDictionary.Add(key, value);
    }

    public bool ContainsKey(K key)
    {
        return InternalDictionary.ContainsKey(key);
    }

    public bool Remove(K key)
    {
        return InternalDictionary.Remove(key);
    }

    public V GetValue(K key)
    {
        return InternalDictionary[key];
    }

    public bool TryGetValue(K key, out V value)
    {
        return InternalDictionary.TryGetValue(key, out value);
    }

    #region Public Methods
    public void Clear()
    {
        InternalDictionary.Clear();
    }
    #endregion

    #region ISerializable Members
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("keys", InternalDictionary.Keys.ToArray());
        info.AddValue("values", InternalDictionary.Values.ToArray());
    }
    #endregion
}
