/// <summary>
/// Empty base type for payloads handed to GameStateWithData states on entry.
/// </summary>
public abstract class GameStateData
{
}
