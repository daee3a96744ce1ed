using System.Collections;

/// <summary>
/// Waits for any open popup to close, then hands control to the enemy turn.
/// </summary>
public class BeforeEnemyTurnState : GameState
{
    #region GameState Implementation

    protected override void OnActivate()
    {
        StartCoroutine(TutorialWaitingCoroutine());
    }

    /// <summary>
    /// Yields three frames first so popups opened during the player's last action are registered
    /// before HasOpenWindow is checked.
    /// </summary>
    private IEnumerator TutorialWaitingCoroutine()
    {
        yield return null;
        yield return null;
        yield return null;
        
        // if we have a window waiting to be closed, we want to wait until it's been closed
        // upon which the state machine needs to change to enemy turn state
        if (PopupManager.HasOpenWindow)
        {
            PopupManager.PopupClosed += PopupManagerOnPopupClosed;
            yield break;
        }
        
        stateMachine.GotoState<EnemyTurnState>();
    }

    private void PopupManagerOnPopupClosed(IPopup closedPopup)
    {
        // Several popups can be stacked; only the close that leaves none open moves on, and the
        // handler stays subscribed until then.
        if(PopupManager.HasOpenWindow)
            return;
        
        PopupManager.PopupClosed -= PopupManagerOnPopupClosed;
        stateMachine.GotoState<EnemyTurnState>();
    }

    protected override void OnActiveUpdate()
    {
    }

    protected override void OnDeactivate()
    {
        // Unsubscribes on leaving the state so a later popup close cannot jump to the enemy turn
        // from another state.
        PopupManager.PopupClosed -= PopupManagerOnPopupClosed;
    }

    #endregion
}
