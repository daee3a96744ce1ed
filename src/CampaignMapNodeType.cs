/// <summary>
/// Campaign map node kinds, Unspecified at 0 through ProperAscent at 11.
/// </summary>
public enum CampaignMapNodeType
{
    Unspecified,
    RegularFight,
    EliteFight,
    BossFight,
    Shop,
    DeckChange,
    CharacterDevelopment,
    DamnedAnvil,
    RandomEvent,
    SoulReward,
    TutorialFight,
    ProperAscent
}
