/*
 * Runs the current enemy's starter ability at battle start, entered from InitBattleState, and
 * every path in OnActivate ends by going to PresentEnemyState. It marks the enemy start-ability
 * turn and builds the card piles if none exist. It then casts the ability under the enemy faction
 * and switches the faction back to the player. The cast result is kept as
 * EnemyStarterAbilityResult, which PickCardState reads on turn 0 to show the cards the ability
 * moved.
 */
using CoreGame.Data.Ability;
using CoreGame.Data.Enumerations;
using CoreGame.Data.Game.Tactic;

public class EnemyStatrterAbilityState : GameState
{
    private BattleData _battleData => GameData.Current.BattleData;
    protected override void OnActivate()
    {
        _battleData.IsEnemyStartAbilityTurn = true;
        var abilityid = _battleData.CurrentEnemy.StarterAbility;
        // If no starter ability is set, or (below) the database does not know the id, the state
        // skips straight to presenting the enemy.
        if (string.IsNullOrEmpty(abilityid)){
            stateMachine.GotoState<PresentEnemyState>();
            return;
        }

        if (_battleData.HeroesDrawPile == null)
        {
            _battleData.InitPiles();
            CoreGame.Abilities.AbilityHelper.CreateDrawPile();
        }

        _battleData.CurrentFaction = Faction.Enemy;

        var ability = AbilityDatabase.GetAbilityById(abilityid);

        // The target defaults to the hero, but ability types aimed at no one or at the caster's
        // own group retarget the enemy itself.
        CoreGame.Data.Characters.Character target = _battleData.Hero;

        if (ability == null)
        {
            stateMachine.GotoState<PresentEnemyState>();
            return;
        }


      
            if (ability.PossibleTarget == TargetType.None || ability.PossibleTarget == TargetType.Caster_group ||
                ability.PossibleTarget == TargetType.Caster_group_dead || ability.PossibleTarget == TargetType.Caster_group_other)
            {
                target = _battleData.CurrentEnemy;
            }

        

        var result = CoreGame.Abilities.AbilityHelper.PerformAbility(abilityid, target);

        _battleData.EnemyStarterAbilityResult = result;
        
        _battleData.CurrentFaction = Faction.Player;
        _battleData.CurrentEnemy.View.RefreshStatEffectsPanel();
        _battleData.Hero.View.RefreshStatEffectsPanel();
        SingletonMonoBehaviour<SacrumProfanumActionPanel>.Instance.Setup();
        
        stateMachine.GotoState<PresentEnemyState>();
    }

    protected override void OnActiveUpdate()
    {
    }

    protected override void OnDeactivate()
    {
    }
}
