using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Helper static class for creating weighted randomizer class instances
/// </summary>
public static class WeightedRandomizer
{
    /// <summary>
    /// Creates an instance of weighted randomizer class with provided weights.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="spawnRate">Dictionary containing weight for given objects. Higher weights imply higher chance of picking given object.</param>
    /// <returns></returns>
    public static WeightedRandomizer<T> CreateWeightedRandomizerInstance<T>(Dictionary<T, int> spawnRate)
    {
        return new WeightedRandomizer<T>(spawnRate);
    }
}

/// <summary>
/// Helper class for taking objects with higher weights. Higher weights imply higher chances of picking given object.
/// </summary>
public class WeightedRandomizer<T>
{
    /// <summary>
    /// Static random instance. There should be no concern about multiple instances generating pseudo-random weights.
    /// </summary>
    static Random _random = new Random();

    /// <summary>
    /// Weights used to make picking weighted randomizer/
    /// </summary>
    Dictionary<T, int> _weights;

    public WeightedRandomizer(Dictionary<T, int> weights)
    {
        _weights = weights;
    }

    /// <summary>
    /// Returns first available creature with weighted randomizer
    /// </summary>
    /// <returns></returns>
    public T TakeOne()
    {
        // An empty table yields default(T), which is null for reference types.
        if (_weights.Count == 0)
        {
            return default(T);
        }

        // Sort weights so it's easier to pick
        var sorted = Sort(_weights);

        // Calculate all weights summed up
        var sum = 0;
        foreach (var w in _weights)
        {
            sum += w.Value;
        }

        // Generate the random sum
        var value = _random.Next(0, sum);

        // Pick the last object as the one returned by default - it should not matter that much as the value should be generated to be in range
        var returned = sorted.Last().Key;

        // Go through the weights, substracting current value
        foreach (var pair in sorted)
        {
            if (value < pair.Value)
            {
                returned = pair.Key;
                break;
            }

            value -= pair.Value;
        }

        return returned;
    }

    /// <summary>
    /// Returns first available creatures with weighted randomizer, if exclusive, all creatures will be unique, otherwise it's possible to repeat creatures in set of returned creatures.
    /// </summary>
    /// <returns></returns>
    public IEnumerable<T> TakeSome(int count, bool exclusivePicksOnly = false)
    {
        // For zero count or an empty table, one default(T) is still yielded instead of an empty
        // sequence.
        if (count == 0 || _weights.Count == 0)
		{
            yield return default(T);
            yield break;
		}

        // Exclusive picks are capped at the number of keys, so the loop cannot run out of
        // candidates.
        if (exclusivePicksOnly && count > _weights.Count)
        {
            count = _weights.Count;
        }

        // Sort weights so it's easier to pick
        var sorted = Sort(_weights);

        // Calculate all weights summed up
        var sum = _weights.Sum(spawnRate => spawnRate.Value);

        for (int i = 0; i < count; i++)
        {
            // Generate the random sum
            var value = _random.Next(0, sum);

            // Pick the last available creature as the return type.
            var returned = sorted[sorted.Count - 1];

            // Go through the spawn rates, substracting current value
            foreach (var pair in sorted)
            {
                if (value < pair.Value)
                {
                    returned = pair;
                    break;
                }

                value -= pair.Value;
            }

            yield return returned.Key;

            if (exclusivePicksOnly)
            {
                // The picked pair is removed and its weight subtracted, so the remaining odds stay
                // proportional. For weights 1 and 3, picking the 3 leaves a sum of 1.
                sorted.Remove(returned);
                
                sum -= returned.Value;
            }

            returned = default(KeyValuePair<T, int>);
        }
    }

    public int ChangeWeight(T objectKey, int weightChange)
    {
        if (!_weights.ContainsKey(objectKey))
        {
            // Unknown keys start at 0, so a change adds to an implicit zero; the result can go
            // negative.
            _weights[objectKey] = 0;
        }
        _weights[objectKey] += weightChange;
        return _weights[objectKey];
    }

    public void SetWeight(T objectKey, int weight)
    {
        _weights[objectKey] = weight;
    }

    public int GetWeight(T objectKey)
    {
        int weight;
        // A missing key yields 0 from TryGetValue rather than throwing.
        _weights.TryGetValue(objectKey, out weight);
        return weight;
    }

    public void RemoveWeight(T objectKey)
    {
        _weights.Remove(objectKey);
    }

    /// <summary>
    /// Sorts given weights so they are ascending
    /// </summary>
    List<KeyValuePair<T, int>> Sort(Dictionary<T, int> weights)
    {
        // The list is a copy, so sorting and exclusive removals never touch the stored weights.
        var list = new List<KeyValuePair<T, int>>(weights);

        list.Sort((KeyValuePair<T, int> firstPair, KeyValuePair<T, int> nextPair) => {
            return firstPair.Value.CompareTo(nextPair.Value);
        });

        return list;
    }
}
