/*
 * Serializable wallet of five meta resources stored as ints: filth, skulls, desires, idols and
 * relics. Writes through the typed properties or the indexer raise OnResourceChanged with the
 * type, new amount and delta, then OnDataChanged, and only when the value actually changes.
 * MultiplyAllResources and AddAllResources write the fields directly. They raise OnResourceChanged
 * once per resource, even for a zero delta, and OnDataChanged once at the end. The two text
 * builders render each resource as an inline icon followed by its amount.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Extensions;
using UnityEngine;

[Serializable]
public class MetaResourcesCollection
{
    /// <summary>
    /// The field target marks the backing delegate fields NonSerialized, so subscribers are not
    /// written out with the data.
    /// </summary>
    [field: NonSerialized]
    public event Action<ResourceType, int, int> OnResourceChanged;
    [field: NonSerialized]
    public event Action<MetaResourcesCollection> OnDataChanged;

    /// <summary>
    /// Serialized field names: renaming any of these drops values saved under the old name.
    /// _desired backs the Desires property.
    /// </summary>
    [SerializeField] private int _filth;
    [SerializeField] private int _skulls;
    [SerializeField] private int _desired;
    [SerializeField] private int _idols;
    [SerializeField] private int _relics;

    public int this[ResourceType resourceType]
    {
        get
        {
            // Reads map the five meta types to their properties, and any other type reads as 0.
            switch (resourceType)
            {
                case ResourceType.Filth:
                    return Filth;
                case ResourceType.Skulls:
                    return Skulls;
                case ResourceType.Desires:
                    return Desires;
                case ResourceType.Idols:
                    return Idols;
                case ResourceType.Relics:
                    return Relics;
                case ResourceType.Undefined:
                default:
                    return 0;
            }
        }

        set
        {
            // Writes to any non-meta type are silently dropped. Meta writes go through the
            // properties, so the change events fire.
            switch (resourceType)
            {
                case ResourceType.Undefined:
                case ResourceType.Unspecified:
                case ResourceType.Obols:
                case ResourceType.Soulshards:
                default:
                    break;
                case ResourceType.Filth:
                    Filth = value;
                    break;
                case ResourceType.Skulls:
                    Skulls = value;
                    break;
                case ResourceType.Desires:
                    Desires = value;
                    break;
                case ResourceType.Idols:
                    Idols = value;
                    break;
                case ResourceType.Relics:
                    Relics = value;
                    break;
            }
        }
    }

    public IEnumerable<ResourceTypeAmount> AllMetaResources
    {
        // Yields the five resources in a fixed order that the text builders follow. Because the
        // iterator is lazy, each amount is read at the moment its item is yielded.
        get
        {
            yield return new ResourceTypeAmount { Type = ResourceType.Filth, Amount = Filth };
            yield return new ResourceTypeAmount { Type = ResourceType.Skulls, Amount = Skulls };
            yield return new ResourceTypeAmount { Type = ResourceType.Desires, Amount = Desires };
            yield return new ResourceTypeAmount { Type = ResourceType.Idols, Amount = Idols };
            yield return new ResourceTypeAmount { Type = ResourceType.Relics, Amount = Relics };
        }
    }
    
    public int Filth
    {
        get => _filth;
        set
        {
            // An equal value skips both the write and the events. For example, setting Filth from
            // 10 to 7 stores 7 and reports a change of -3.
            if (_filth != value)
            {
                int change = value - _filth;
                _filth = value;
                RaiseEventOnResourceChanged(ResourceType.Filth, _filth, change);
            }
        }
    }

    public int Skulls
    {
        get => _skulls;
        set
        {
            if (_skulls != value)
            {
                int change = value - _skulls;
                _skulls = value;
                RaiseEventOnResourceChanged(ResourceType.Skulls, _skulls, change);
            }
        }
    }

    public int Desires
    {
        get => _desired;
        set
        {
            if (_desired != value)
            {
                int change = value - _desired;
                _desired = value;
                RaiseEventOnResourceChanged(ResourceType.Desires, _desired, change);
            }
        }
    }

    public int Idols
    {
        get => _idols;
        set
        {
            if (_idols != value)
            {
                int change = value - _idols;
                _idols = value;
                RaiseEventOnResourceChanged(ResourceType.Idols, _idols, change);
            }
        }
    }

    public int Relics
    {
        get => _relics;
        set
        {
            if (_relics != value)
            {
                int change = value - _relics;
                _relics = value;
                RaiseEventOnResourceChanged(ResourceType.Relics, _relics, change);
            }
        }
    }

    /// <summary>
    /// True when at least one resource is positive; negative amounts do not count.
    /// </summary>
    public bool AnyResource => Filth > 0 || Skulls > 0 || Desires > 0 || Idols > 0 || Relics > 0;

    public void MultiplyAllResources(float multiplier)
    {
        // Each product is floored, so results round toward negative infinity. For example, 7 × 0.5
        // = 3.5 becomes 3, and -7 × 0.5 = -3.5 becomes -4.
        int newAmount = Mathf.FloorToInt(_filth * multiplier);
        int change = newAmount - _filth;
        _filth = newAmount;
        OnResourceChanged?.Invoke(ResourceType.Filth, _filth, change);
        
        newAmount = Mathf.FloorToInt(_skulls * multiplier);
        change = newAmount - _skulls;
        _skulls = newAmount;
        OnResourceChanged?.Invoke(ResourceType.Skulls, _skulls, change);
        
        newAmount = Mathf.FloorToInt(_desired * multiplier);
        change = newAmount - _desired;
        _desired = newAmount;
        OnResourceChanged?.Invoke(ResourceType.Desires, _desired, change);
        
        newAmount = Mathf.FloorToInt(_idols * multiplier);
        change = newAmount - _idols;
        _idols = newAmount;
        OnResourceChanged?.Invoke(ResourceType.Idols, _idols, change);
        
        newAmount = Mathf.FloorToInt(_relics * multiplier);
        change = newAmount - _relics;
        _relics = newAmount;
        OnResourceChanged?.Invoke(ResourceType.Relics, _relics, change);
        
        OnDataChanged?.Invoke(this);
    }
    
    public void AddAllResources(MetaResourcesCollection metaResourcesCollection)
    {
        // The reported change is the other collection's amount for that type, and the event fires
        // even when that amount is 0.
        _filth += metaResourcesCollection.Filth;
        OnResourceChanged?.Invoke(ResourceType.Filth, _filth, metaResourcesCollection.Filth);
        _skulls += metaResourcesCollection.Skulls;
        OnResourceChanged?.Invoke(ResourceType.Skulls, _skulls, metaResourcesCollection.Skulls);
        _desired += metaResourcesCollection.Desires;
        OnResourceChanged?.Invoke(ResourceType.Desires, _desired, metaResourcesCollection.Desires);
        _idols += metaResourcesCollection.Idols;
        OnResourceChanged?.Invoke(ResourceType.Idols, _idols, metaResourcesCollection.Idols);
        _relics += metaResourcesCollection.Relics;
        OnResourceChanged?.Invoke(ResourceType.Relics, _relics, metaResourcesCollection.Relics);
        OnDataChanged?.Invoke(this);
    }

    public string GetTextWithIcons(bool includeZeroValues = true, string delimiter = " ")
    {
        StringBuilder builder = new StringBuilder();
        // The output starts and ends with a line break. With includeZeroValues false and all
        // amounts at zero, only the two line breaks remain.
        builder.AppendLine();

        foreach (ResourceTypeAmount resourceTypeAmount in AllMetaResources)
        {
            if (resourceTypeAmount.Amount != 0 || includeZeroValues)
            {
                // The leading line break is at most two characters, so the first entry gets no
                // delimiter. Later entries get one once the text exceeds five characters.
                if (builder.Length > 5)
                {
                    builder.Append(delimiter);
                }

                builder.Append(GameSettings.UiSettings.GetInlineResourceIcon(resourceTypeAmount.Type));
                builder.Append(resourceTypeAmount.Amount);
            }
        }

        builder.AppendLine();

        return builder.ToString();
    }

    public string GetTextWithIconsColored(MetaResourcesCollection availableMetaResources, Color negativeAmountColor, Color positiveAmountColor, bool includeZeroValues = true, string delimiter = " ")
    {
        StringBuilder builder = new StringBuilder();
        builder.AppendLine();

        foreach (ResourceTypeAmount resourceTypeAmount in AllMetaResources)
        {
            if (resourceTypeAmount.Amount != 0 || includeZeroValues)
            {
                if (builder.Length > 5)
                {
                    builder.Append(delimiter);
                }

                Color amountColor;
                // An amount covered by the same type in availableMetaResources uses
                // positiveAmountColor. For example, a cost of 5 skulls with 3 available is drawn
                // in negativeAmountColor.
                if (availableMetaResources[resourceTypeAmount.Type] >= resourceTypeAmount.Amount)
                {
                    amountColor = positiveAmountColor;
                }
                else
                {
                    amountColor = negativeAmountColor;
                }

                builder.Append(GameSettings.UiSettings.GetInlineResourceIcon(resourceTypeAmount.Type));
                builder.Append(resourceTypeAmount.Amount.ToString().WrapInColorTag(amountColor));
            }
        }

        builder.AppendLine();

        return builder.ToString();
    }

    /// <summary>
    /// Shared by the property setters: the per-resource event fires first, then the
    /// whole-collection event.
    /// </summary>
    private void RaiseEventOnResourceChanged(ResourceType resourceType, int newResourceAmount, int resourceAmountDelta)
    {
        OnResourceChanged?.Invoke(resourceType, newResourceAmount, resourceAmountDelta);
        OnDataChanged?.Invoke(this);
    }
}
