/*
 * Decides whether the player gets an opening mulligan before idle play. A mulligan happens only on
 * turn 0 with a positive redraw bonus from damned effects. In that case MulliganPanel opens with
 * that count, and the state waits for the panel to close. Every other case, and the panel closing,
 * raises EnterPlayerTurnStateEventInfo and goes to PlayerStateIdle.
 */
using EventCallbacks;

public class InitialReadrawState : GameState
{
    [UnityEngine.SerializeField]
    private MulliganPanel _mulliganPanel;

    private CoreGame.Data.Game.Tactic.BattleData _battleData => GameData.Current.BattleData;

    protected override void OnActivate()
    {
        if (_battleData.Turn != 0)
        {
            EventSystem.RaiseEvent<EnterPlayerTurnStateEventInfo>(null);
            stateMachine.GotoState<PlayerStateIdle>();
            return;

        }

        var redraw = DamnedEffectHelper.GetInitialRedrawBonus();

        if (redraw > 0)
        {
            _mulliganPanel.gameObject.SetActive(true);
            // The Closed handler is attached before Open and detached in OnDeactivate, so the
            // panel does not call back into this state after it is left.
            _mulliganPanel.Closed += ClosedMuliganPanel;
            _mulliganPanel.Open(redraw);
        }
        else
        {
            EventSystem.RaiseEvent<EnterPlayerTurnStateEventInfo>(null);
            stateMachine.GotoState<PlayerStateIdle>();

        }
    }

    private void ClosedMuliganPanel()
    {
        EventSystem.RaiseEvent<EnterPlayerTurnStateEventInfo>(null);
        stateMachine.GotoState<PlayerStateIdle>();

    }

    protected override void OnActiveUpdate()
    {
    }

    protected override void OnDeactivate()
    {
        _mulliganPanel.Closed -= ClosedMuliganPanel;
    }
}
