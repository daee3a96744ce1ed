/// <summary>
/// State that receives a typed data payload, which GameStateMachine sets before activation.
/// </summary>
public abstract class GameStateWithData<T> : GameState where T : GameStateData
{
    protected T stateData { get; private set; }

    public void SetData(T data)
    {
        this.stateData = data;
    }
}
