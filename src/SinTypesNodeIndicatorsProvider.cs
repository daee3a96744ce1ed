/*
 * Maps sin types to indicator GameObjects set in the inspector and hides all of them on Awake. A
 * lookup returns the first entry whose type matches, or null when none does, and the indexer is a
 * shorthand for it.
 */
using System;
using UnityEngine;

[Serializable]
public class SinTypeGameObjectIndicator
{
    public SinType Type;
    public GameObject GameObject;
}

[Serializable]
public class SinTypesNodeIndicatorsProvider : MonoBehaviour
{
    public SinTypeGameObjectIndicator[] SinTypesIndicators;

    public GameObject this[SinType sinType] => GetSinTypePrefab(sinType);

    private void Awake()
    {
        foreach (var sinTypeIndicator in SinTypesIndicators)
        {
            // Each entry needs a GameObject assigned, since SetActive is called on it.
            sinTypeIndicator.GameObject.SetActive(false);
        }
    }

    public GameObject GetSinTypePrefab(SinType sinType)
    {
        foreach (var sinType1 in SinTypesIndicators)
        {
            if (sinType1.Type == sinType)
            {
                return sinType1.GameObject;
            }
        }

        return null;
    }
}
