/// <summary>
/// Enters InitBattleState from Unity's Start, so every battle begins there.
/// </summary>
public class BattleStateMachine : GameStateMachine
{
    void Start()
    {
        GotoState<InitBattleState>();
    }
}
