/// <summary>
/// Map event identifiers with None at 0, valued 0 to 12 by position; the trailing comma adds no
/// member.
/// </summary>
public enum CircleMapEvent
{
    None,
    Map_Notification_HP_Restored,
    Map_battle,
    Map_elite_battle,
    Map_shop,
    Map_character_development,
    Map_deck_change,
    Map_unknown,
    Map_Anvil,
    Map_not_implemented,
    Map_boss_battle,
    Map_Damned_reward,
    Map_Proper_Ascent,
}
