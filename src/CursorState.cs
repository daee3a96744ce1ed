/// <summary>
/// Two cursor states, Idle as 0 and Clicked as 1.
/// </summary>
public enum CursorState
{
    Idle,
    Clicked
}
