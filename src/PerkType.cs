/// <summary>
/// Six perk kinds valued 0 to 5 in declaration order.
/// </summary>
public enum PerkType
{
    StatPerk,
    CardUpgrade,
    CardReward,
    SpecificDamned,
    RemoveCard,
    StatusEffectBuffPerk
}
