/// <summary>
/// Resource kinds with Undefined at 0 and Relics at 8.
/// </summary>
public enum ResourceType
{
    Undefined,
    Unspecified,
    Obols,
    Soulshards,
    Skulls,
    Filth,
    Desires,
    Idols,
    Relics
}
