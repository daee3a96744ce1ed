using System;

/// <summary>
/// Mainly for the UI.
/// Contains a resource type and its amount.
/// </summary>
[Serializable]
public class ResourceTypeAmount
{
    public ResourceType Type;
    public int Amount;

    /// <summary>
    /// Parameterless constructor for deserialization.
    /// </summary>
    public ResourceTypeAmount()
    { }

    public ResourceTypeAmount(ResourceType resourceType, int resourceAmount)
    {
        Type = resourceType;
        Amount = resourceAmount;
    }

    public override string ToString()
    {
        return $"Resource type: {Type}, amount: {Amount}";
    }
}
