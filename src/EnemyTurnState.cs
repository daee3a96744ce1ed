/*
 * Plays one enemy action and hands the ability result to AnimuCameraState for presentation. On an
 * enemy redraw turn it applies a prepared redraw result. Otherwise it takes the next slab from
 * EnemyTurnActionQueue and casts its ability at the AI's picked target. It then updates the AI
 * queue entry if the ability switched, and swaps or rotates the slab. Both paths run as
 * coroutines, and their early exits end the coroutine without requesting a state change.
 */
using System.Collections.Generic;
using CoreGame.Data.Ability;
using CoreGame.Data.Characters;
using UnityEngine;
using CoreGame.Data.Enumerations;
using CoreGame.Data.Game.Tactic;
using CoreGame.Abilities;
using System.Collections;

public class EnemyTurnState : GameState
{
    [SerializeField]
    private CombatLog _combatLog;

    private BattleData _battleData => GameData.Current.BattleData;

    protected override void OnActivate()
    {
        // The enemy becomes both active fighter and ability owner before either coroutine starts.
        _battleData.ActiveFighter = _battleData.CurrentEnemy;
        _battleData.AbilityOwner = _battleData.CurrentEnemy;

        if (!_battleData.IsEnemyRedrawTurn)
        {
            StartCoroutine(EnemyTurnCoroutine());
        }
        else
        {
            StartCoroutine(EnemySpecialTurnCoroutine());
        }
    }

    IEnumerator EnemySpecialTurnCoroutine()
    {
        RedrawHelper.CreateRedrawResult();
        // The final result is kept in a local before both clear calls, so the log and the camera
        // state still receive it after the redraw data is cleared.
        var abilityResult = _battleData.RedrawResult.AbilityResultFinal;

        if (abilityResult == null)
        { yield break; }

        AbilityHelper.ApplyAbilityResult(abilityResult);

        _battleData.RedrawResult.ClearRedrawResult();
        _combatLog.ShowAbilityLog(abilityResult);
        _battleData.ClearRedrawResult();

        stateMachine.GotoState<AnimuCameraState, AnimuCameraState.Data>(new AnimuCameraState.Data
        {
            abilityResult = abilityResult
        });
    }


    IEnumerator EnemyTurnCoroutine()
    {
        // Dequeue consumes the action even when the enemy turns out to be dead just below.
        var selectedSlab = _battleData.EnemyTurnActionQueue.Dequeue();

        if (_battleData.CurrentEnemy.CurrentHp <= 0)
        {
            yield break;
        }

        // A null slab leaves the index at 0, and only a negative index from a real slab ends the
        // turn here.
        var slabIndex = 0;

        if (selectedSlab != null)
        {
            slabIndex = selectedSlab.Index;
        }


        if (slabIndex < 0)
        { yield break; }

        _battleData.SelectedSlab = new Slab()
        {
            Index = selectedSlab.Index,
            SelectedAbility = selectedSlab.SelectedAbility,
        };

        SingletonMonoBehaviour<SacrumProfanumActionPanel>.Instance.GetSlab(slabIndex).Enlarge();

        var pickedAbility = AbilityDatabase.GetAbilityById(selectedSlab.SelectedAbility);
        var target = _battleData.CurrentAiAction.PickedTarget;
        if (pickedAbility == null)
        { yield break; }

        // Self or own-group abilities hit the enemy itself. An Enemy-targeted ability whose
        // AI-picked target is itself an Enemy asks AIHelper for a target instead.
        if (pickedAbility.PossibleTarget == TargetType.None ||
           pickedAbility.PossibleTarget == TargetType.Caster_group || pickedAbility.PossibleTarget == TargetType.Caster_group_other)
        {
            target = _battleData.CurrentEnemy;
        }
        if (pickedAbility.PossibleTarget == TargetType.Enemy && (target is Enemy))
        {
            target = AIHelper.GetPossibleTarget(pickedAbility);
        }

        var result = AbilityHelper.PerformAbility(pickedAbility.Id, target);
        _battleData.LastPlayingEnemyCardAbilityResult = result;
        result.Caster = _battleData.CurrentEnemy;


        _combatLog.ShowAbilityLog(result);

        // When the cast reports a switch, the slab's switch effect is awaited first. The AI queue
        // entry at the same index then has its red or blue ability replaced, matching the half it
        // had picked.
        if (result.AbilityToSwitch != null)
        {
            yield return SingletonMonoBehaviour<SacrumProfanumActionPanel>.Instance.ListItems[slabIndex].SwitchVFx(result.AbilityToSwitch);
            if (_battleData.AIQueue[slabIndex].IsPickedRed)
            {
                _battleData.AIQueue[slabIndex].RedAbility = result.AbilityToSwitch;
            }
            else
            {
                _battleData.AIQueue[slabIndex].BlueAbility = result.AbilityToSwitch;
            }

            _battleData.AIQueue[slabIndex].PickedAbility = result.AbilityToSwitch;
        }

        if (selectedSlab != null)
        {
            // Without stealth, a non-dizzy selected ability swaps the enemy mana ability, while a
            // dizzy one rotates the slab. With stealth neither happens, but the chain hit
            // animation still plays.
            if (!AbilityHelper.IsHeroUsedDizzyCard(AbilityDatabase.GetAbilityById(selectedSlab.SelectedAbility)) && !_battleData.IsHeroUsedStealthAbility)
            {
                AIHelper.SwapEnemyManaAbility(pickedAbility, selectedSlab.Index);
            }
            else if (!_battleData.IsHeroUsedStealthAbility)
            {
                SingletonMonoBehaviour<SacrumProfanumActionPanel>.Instance.RotateSlab(selectedSlab.Index);
            }
            SingletonMonoBehaviour<SacrumProfanumActionPanel>.Instance.GetSlab(selectedSlab.Index).PlayChainHitAnimation();
        }

        SingletonMonoBehaviour<PlayerSkillsPanel>.Instance.RefreshLi();

        //Refresh ability charges 
        _battleData.SacrumProfanumData.ResetAbilityChargesValue(selectedSlab.Index, pickedAbility.AbilityManaType);
        // Charges for this slab and mana type are reset first, so the slab display shows the value
        // after the reset.
        SingletonMonoBehaviour<SacrumProfanumActionPanel>.Instance.GetSlab(slabIndex).RefreshAbilityCharges(_battleData.SacrumProfanumData.GetAbilityCHarges(selectedSlab.Index, pickedAbility.AbilityManaType), pickedAbility.AbilityManaType);

        stateMachine.GotoState<AnimuCameraState, AnimuCameraState.Data>(new AnimuCameraState.Data
        {
            abilityResult = result
        });
    }


    protected override void OnActiveUpdate()
    {
    }

    protected override void OnDeactivate()
    {
    }
}
