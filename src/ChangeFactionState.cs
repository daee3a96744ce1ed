/*
 * Decides which side acts next once an ability has resolved, stores that faction in the shared
 * battle data and moves the state machine to the matching turn-entry state. A stealth ability used
 * by the hero keeps the turn with the player. Otherwise queued enemy actions hand the turn to the
 * enemy, and an empty queue gives it back to the player.
 */
using CoreGame.Data.Enumerations;
using CoreGame.Data.Game.Tactic;
using UnityEngine;

public class ChangeFactionState : GameStateWithData<AbilityResultState.Data>
{
    #region Properties

    [SerializeField] private PlayerSkillsPanel _skillPanel;

    private BattleData _battleData => GameData.Current.BattleData;

    #endregion

    #region GameState Implementation

    protected override void OnActivate()
    {
        // The enemy redraw flag is cleared on every entry, before either branch below picks the
        // next turn.
        _battleData.IsEnemyRedrawTurn = false;
        SingletonMonoBehaviour<SacrumProfanumActionPanel>.Instance.HideSlabsOutline();
        // The stealth check runs only while the player is the current faction, and its early
        // return skips the queue test even if enemy actions are still waiting.
        if (_battleData.CurrentFaction == Faction.Player)
        {
            var usedAbility = CoreGame.Data.Ability.AbilityDatabase.GetAbilityById(_battleData.LastPlayingAbility);
            var selectedAbility = CoreGame.Data.Ability.AbilityDatabase.GetAbilityById(_battleData.SelectedSlab.SelectedAbility);

            // if the hero used a stealth ability, return player to his turn
            if (_battleData.IsHeroUsedStealthAbility)
            {
                _battleData.CurrentFaction = Faction.Player;
                stateMachine.GotoState<EnterPlayerTurnState>();
                return;
            }
        }
        
        // faction is enemy if there are still actions in queue, otherwise player
        if (_battleData.EnemyTurnActionQueue.Count > 0)
        {
            _battleData.CurrentFaction = Faction.Enemy;
            stateMachine.GotoState<EnterEnemyTurnState>();
        }
        else
        {
            _battleData.CurrentFaction = Faction.Player;
            stateMachine.GotoState<EnterPlayerTurnState>();
        }
    }

    protected override void OnActiveUpdate() { }
    protected override void OnDeactivate() { }
    #endregion
}
