/*
 * Runs end-of-turn status effects. Taunt and then Temperance are applied to each character
 * EffectHelper returns as a status effect target, refreshing that character's stat effects panel.
 * The same ability result is then passed on to ChangeFactionState.
 */
using System.Collections;
using System.Collections.Generic;
using CoreGame.Abilities;
using CoreGame.Data.Ability;
using CoreGame.Data.Characters;
using CoreGame.Data.Enumerations;
using CoreGame.Data.Game.Tactic;

using UnityEngine;

public class OnEndTurnStatusEffectState : GameStateWithData<AbilityResultState.Data>
{
    private BattleData _battleData => GameData.Current.BattleData;

    protected override void OnActivate()
    {
        StartCoroutine(OnActiveCoroutine());
    }

    private IEnumerator OnActiveCoroutine()
    {
        ApplyStatusEffect(StatusEffectType.Taunt);
        ApplyStatusEffect(StatusEffectType.Temperance);

        stateMachine.GotoState<ChangeFactionState, AbilityResultState.Data>(new AbilityResultState.Data{abilityResult = stateData.abilityResult});

        // StartCoroutine runs up to the first yield immediately, so the effects and the transition
        // request all happen inside OnActivate.
        yield return null;
    }

    protected override void OnActiveUpdate()
    {
    }

    protected override void OnDeactivate()
    {
    }

    private void ApplyStatusEffect(StatusEffectType statusEffectType)
    {
        var targets = EffectHelper.GetStatusEffectTargets();

        // A null target list skips that effect without error, and an empty list simply does
        // nothing.
        if (targets == null)
        {
            return;
        }

        foreach (var target in targets)
        {
            EffectHelper.ApplyStatusEffect(target, statusEffectType);
            target.View.RefreshStatEffectsPanel();
        }
    }


}
