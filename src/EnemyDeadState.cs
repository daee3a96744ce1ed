/*
 * A state whose activate, update and deactivate hooks do nothing; only OnResultPanelClosed moves
 * the machine on, to EndBattleState.
 */
using UnityEngine;

using CoreGame.Data.Game.Tactic;

public class EnemyDeadState : GameState
{
    #region Properties

    public BattleResultPanel ResultPanel;

    private BattleData _battleData => GameData.Current.BattleData;

    #endregion

    #region GameState Implementation

    protected override void OnActivate() {}
    protected override void OnActiveUpdate() {}
    protected override void OnDeactivate() {}

    #endregion

    private void OnResultPanelClosed()
    {
        stateMachine.GotoState<EndBattleState>();
    }
}
