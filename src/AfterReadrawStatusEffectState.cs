/*
 * Runs once after a redraw and completes inside OnActivate. It updates the redraw panel and
 * applies two redraw effects from DamnedEffectHelper. It strips Panic, Encircle and Intimidation
 * from both the hero and the current enemy, unlocks all damned, refreshes the views and moves
 * straight to PickCardState.
 */
using CoreGame.Abilities;
using CoreGame.Data.Enumerations;
using UnityEngine;

public class AfterReadrawStatusEffectState : GameState
{
    CoreGame.Data.Game.Tactic.BattleData _battleData => GameData.Current.BattleData;

    protected override void OnActivate()
    {
        SingletonMonoBehaviour<RedrawPanel>.Instance.UpdatePanel();
        DamnedEffectHelper.ApplyRegenArmorAfterReadrawSoulEffect();
        DamnedEffectHelper.ApplyRemoveDebuffReadrawAfterRedrawEffect();


        //remove status effect
        var hero = _battleData.Hero;
        var enemy = _battleData.CurrentEnemy;
        hero.RemoveStatusEffect(StatusEffectType.Panic);
        hero.RemoveStatusEffect(StatusEffectType.Encircle);
        hero.RemoveStatusEffect(StatusEffectType.Intimidation);
        
        enemy.RemoveStatusEffect(StatusEffectType.Panic);
        enemy.RemoveStatusEffect(StatusEffectType.Encircle);
        enemy.RemoveStatusEffect(StatusEffectType.Intimidation);

        // Unlocking comes before the DamnedView refresh, so the panel shows the unlocked state.
        _battleData.UnlockAllDamned();
        
        SingletonMonoBehaviour<DamnedView>.Instance.Refresh();
        hero.View.RefreshStatEffectsPanel();
        enemy.View.RefreshStatEffectsPanel();
        // Nothing here waits, so the next state starts in the same call.
        stateMachine.GotoState<PickCardState>();
    }

    protected override void OnActiveUpdate()
    {
    }

    protected override void OnDeactivate()
    {
    }
}
