/*
 * Runs the delayed roulette effects of the ability on the selected slab before turn-start status
 * effects are processed. With no selected slab, or an ability that has no delayed RouletteEffect,
 * it goes straight to OnStartTurnStatusEffectState. Otherwise a coroutine waits for the slab
 * rotation and the hero's attack animation, swaps all enemy abilities, calls Setup on the action
 * panel and then makes the same transition.
 */
using System.Collections;
using UnityEngine;

using CoreGame.Data.Ability.Effects;
using CoreGame.Data.Game.Tactic;

public class DelayingEffectsState : GameState
{
    #region Properties

    private BattleData _battleData => GameData.Current.BattleData;

    #endregion

    #region GameState Implementation

    protected override void OnActivate()
    {
        // Without a selected slab there is no ability to inspect, so the delay step is skipped.
        if (_battleData.SelectedSlab == null)
        {
            stateMachine.GotoState<OnStartTurnStatusEffectState>();
            return;
        }
        
        var abilityData =
            CoreGame.Data.Ability.AbilityDatabase.GetAbilityById(_battleData.SelectedSlab.SelectedAbility);

        var hasDelayedEffect = false;
        // The loop stops at the first RouletteEffect flagged IsDelayed, because one such effect is
        // enough to start the coroutine.
        foreach (var effect in abilityData.Effects)
        {
            if (effect is RouletteEffect && (effect as RouletteEffect).IsDelayed)
            {
                hasDelayedEffect = true;
                break;
            }
        }

        if (hasDelayedEffect)
        {
            StartCoroutine(RevertCoroutine());
        }
        else
        {
            stateMachine.GotoState<OnStartTurnStatusEffectState>();
        }
    }

    private IEnumerator RevertCoroutine()
    {
        // The slab rotation is waited out first, so the attack animation starts only after it.
        yield return new WaitForSeconds(SingletonMonoBehaviour<SacrumProfanumActionPanel>.Instance.SlabRotationAnimation);

        var caster = _battleData.Hero;
        // The clip length is read before playing so the coroutine can wait exactly that long, and
        // the completion callback puts the hero back into a looping idle.
        var attackAnimationDuration = caster.View.GetAnimationDuration("attack1");

        caster.View.PlayAnimation("attack1", false, () =>
        {
            caster.View.PlayAnimation("idle", true);
        });
        
        yield return new WaitForSeconds(attackAnimationDuration);
        
        // Enemy abilities are swapped only after the attack wait ends, and the panel's Setup
        // follows the swap.
        AIHelper.SwapAllEnemyAbilities();
        SingletonMonoBehaviour<SacrumProfanumActionPanel>.Instance.Setup();
        
        stateMachine.GotoState<OnStartTurnStatusEffectState>();
    }

    protected override void OnActiveUpdate() { }
    protected override void OnDeactivate() { }

    #endregion
}
