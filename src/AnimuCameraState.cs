/*
 * Plays the cast presentation for an ability result, then passes that result to
 * AbilityResultState. Unless the caster was stunned, it plays the caster's attack sound when the
 * cast damages someone else. It then runs the camera manager's attack animation for a crit, or a
 * short lunge otherwise, and plays the target's hit sound if the target survived. A stunned caster
 * skips all of this and moves on at once.
 */
using System.Collections;
using System.Linq;
using CompoundAudio;
using CoreGame.Abilities;
using CoreGame.Data.Characters;
using DG.Tweening;
using UnityEngine;

public class AnimuCameraState : GameStateWithData<AnimuCameraState.Data>
{
    [SerializeField] private AnimuCameraManager _animuCameraManager;

    protected override void OnActivate()
    {
        StartCoroutine(AbilityCastRoutine(stateData.abilityResult));
    }

    protected override void OnActiveUpdate()
    {
    }

    protected override void OnDeactivate()
    {
    }
    
    /// <summary>
    /// Public coroutine started from OnActivate. Its last step always switches to
    /// AbilityResultState with stateData's result.
    /// </summary>
    public IEnumerator AbilityCastRoutine(AbilityResult result)
    {
        if (!result.CasterStunned)
        {
            if (result.Caster != result.Target)
            {
                // Damage is summed over all target results, and only a positive total plays the
                // attack sound.
                if (result.CharactersAbilityResult.Sum(characterAbilityResult => characterAbilityResult.TrueDamage) > 0)
                {
                    BaseAudioEvent audioEvent = null;
                    var heroCaster = result.Caster as Hero;
                    var enemyCaster = result.Caster as Enemy;
                    // A caster that is neither Hero nor Enemy leaves audioEvent null, and no sound
                    // plays.
                    if (heroCaster != null)
                    {
                        audioEvent = heroCaster.AttackAudioEvent;
                    }
                    else
                    {
                        if (enemyCaster != null)
                        {
                            audioEvent = enemyCaster.AttackAudioEvent;
                        }
                    }

                    if (audioEvent != null)
                    {
                        AudioManager.PlayOneShotSfxStatic(audioEvent);
                    }
                }
            }

            // Any critical target result selects AnimateAttack. Both branches are awaited before
            // the hit audio.
            if (result.CharactersAbilityResult.Any(r => r.IsCrit))
            {
                yield return _animuCameraManager.AnimateAttack(result);
            }
            else
            {
                yield return HandleInOutAnimation(result);
            }

            //Hit Audio
            if (result.Caster != result.Target && result.Target.CurrentHp > 0)
            {
                // The hit sound plays only when the target is not the caster, still has HP above
                // zero after the animations, and the total true damage is positive.
                if (result.CharactersAbilityResult.Sum(characterAbilityResult => characterAbilityResult.TrueDamage) > 0)
                {
                    BaseAudioEvent audioEvent = null;
                    var heroTarget = result.Target as Hero;
                    var enemyTarget = result.Target as Enemy;
                    if (heroTarget != null)
                    {
                        audioEvent = heroTarget.HitAudioEvent;
                    }
                    else
                    {
                        if (enemyTarget != null)
                        {
                            audioEvent = enemyTarget.HitAudioEvent;
                        }
                    }

                    if (audioEvent != null)
                    {
                        AudioManager.PlayOneShotSfxStatic(audioEvent);
                    }
                }
            }
        }

        stateMachine.GotoState<AbilityResultState, AbilityResultState.Data>(new AbilityResultState.Data
        {
            abilityResult = stateData.abilityResult,
        });
    }

    /// <summary>
    /// Moves the caster to local X -4 for a Hero or 4 for anything else in 0.1 s. It then spawns fx
    /// and plays sfx, holds 0.35 s, and returns to X 0 in 0.1 s. The coroutine waits for the whole
    /// 0.55 s sequence.
    /// </summary>
    private IEnumerator HandleInOutAnimation(AbilityResult result)
    {
        //fx
        _animuCameraManager.PlayAnimations(result);

        //animation
        var moveDistanceX = 0f;
        if (result.Caster is Hero)
        {
            moveDistanceX = -4;
        }
        else
        {
            moveDistanceX = 4;
        }

        var seq = DOTween.Sequence();
        seq.Append(result.Caster.View.transform.DOLocalMoveX(moveDistanceX, 0.1f));
        seq.AppendCallback(() => { _animuCameraManager.SpawnFx(result); });
        seq.AppendCallback(() => { SingletonMonoBehaviour<AudioManager>.Instance.PlayOneShotSfx(result); });
        seq.AppendInterval(0.35f);
        seq.Append(result.Caster.View.transform.DOLocalMoveX(0, 0.1f));
        yield return seq.WaitForCompletion();
    }
    
    /// <summary>
    /// Carries the ability result into this state from the GotoState call.
    /// </summary>
    public class Data : GameStateData
    {
        public AbilityResult abilityResult;
    }
}
