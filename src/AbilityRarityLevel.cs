/// <summary>
/// Three ability rarity tiers, numbered 0 to 2 in declaration order.
/// </summary>
public enum AbilityRarityLevel
{
    Common,
    Rare,
    Legendary
}
