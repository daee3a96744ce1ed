/// <summary>
/// Fifteen action kinds valued by position, from None as 0 to Event as 14.
/// </summary>
public enum ActionType
{
    None,
    Fight,
    EliteFight,
    Shop,
    DeckChange,
    BossFight,
    CharacterDevelopment,
    AddVirgin,
    AddPoet,
    AddLeader,
    SoulReward,
    BattleTutorial,
    CardReward,
    Anvil,
    Event
}
