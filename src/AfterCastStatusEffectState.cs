/*
 * Resolves the status effects that follow a cast ability as a coroutine-driven battle state.
 * OnActivate starts one coroutine that reads the ability result from stateData, runs the effect
 * helpers in a fixed order, and then hands the same result to OnEndTurnStatusEffectState, or to
 * EndBattleState once either side is dead. A stunned caster only gets a penalty based on mana
 * type. Otherwise bleeding, armor and buff effects, counters, decay and hero-only bonus damage are
 * applied in turn. The damage steps wait for hurt or death animations before going on, while
 * number pop-ups run as separate coroutines that are not awaited. Several caster-side ticks are
 * skipped on the enemy redraw turn.
 */
using System.Collections;
using CoreGame.Abilities;
using CoreGame.Characters;
using CoreGame.Data.Ability;
using CoreGame.Data.Characters;
using CoreGame.Data.Enumerations;
using DG.Tweening;
using I2.Loc;
using UnityEngine;

/// <summary>
/// Works on AbilityResultState.Data, whose abilityResult is the only input. Helpers read either
/// their argument or stateData.abilityResult, which are the same object when called from
/// OnActiveCoroutine.
/// </summary>
public class AfterCastStatusEffectState : GameStateWithData<AbilityResultState.Data>
{
    /// <summary>
    /// Duration handed to every armor, damage, block, bleeding and miss pop-up this state starts.
    /// </summary>
    [SerializeField] private float _statusEffctTextAnimationDuration;
    /// <summary>
    /// Extra pause in seconds, added after the hurt or death animation in the counter and decay
    /// steps. It defaults to 0.3.
    /// </summary>
    [SerializeField] private float _counterDelay = .3f;
    /// <summary>
    /// Read again from GameData.Current on every access rather than cached, so each step sees the
    /// battle data current at that moment.
    /// </summary>
    CoreGame.Data.Game.Tactic.BattleData _battleData => GameData.Current.BattleData;

    /// <summary>
    /// Only starts the coroutine. The state change happens at its end, so the state stays active
    /// while animations play and OnActiveUpdate has nothing to do.
    /// </summary>
    protected override void OnActivate()
    {
        StartCoroutine(OnActiveCoroutine());
    }


    /// <summary>
    /// Runs the post-cast steps in order and ends by switching state. The order matters: each step
    /// that can kill a character is followed by a death check that jumps to EndBattleState and
    /// stops, so later steps never run after the battle is decided.
    /// </summary>
    private IEnumerator OnActiveCoroutine()
    {
        // apply status effect by ability result
        var caster = stateData.abilityResult.Caster;
        // A stunned caster skips every other effect and only gets Profanity or Desecrate from
        // ApplyStunEffects.
        if (stateData.abilityResult.CasterStunned)
        {
            ApplyStunEffects(stateData.abilityResult);
        }
        else
        {
            // Checked before any effect, so a cast that already ended the battle goes straight to
            // EndBattleState.
            if (BattleHelper.IsHeroDead() || BattleHelper.IsEnemyDead())
            {
                stateMachine.GotoState<EndBattleState>(); 
                yield break;
            }

            // Bleeding, Survivalist and Rust are caster-side ticks skipped on the enemy redraw
            // turn. Pinpoint and Fortress still run on that turn.
            if (!_battleData.IsEnemyRedrawTurn)
            {
                yield return ApplyBleedingCoroutine(stateData.abilityResult);
            }

            ApplyPinpointEffect(stateData.abilityResult);
            ApplyFortressEffect(stateData.abilityResult);

            if (!_battleData.IsEnemyRedrawTurn)
            {
                ApplySurvivalistStatusEffect(stateData.abilityResult);
            }

            if (!_battleData.IsEnemyRedrawTurn)
            {
                yield return ApplyRustCoroutine(stateData.abilityResult);
            }

            // Stillness goes to the caster on every cast that was not stunned.
            EffectHelper.ApplyStatusEffect(caster, StatusEffectType.Stillness, stateData.abilityResult);

            // Corossion only applies when the cast ability carries an Armor instant effect.
            if (AbilityHelper.IsAbilityContainsEffect(InstantEffectType.Armor, stateData.abilityResult.AblityId))
            {
                EffectHelper.ApplyStatusEffect(caster, StatusEffectType.Corossion, stateData.abilityResult);
            }

            ApplyBlurStatusEffect(stateData.abilityResult);

            // This block runs only when at least one target took true damage above zero.
            if (IsPlayedDamageDealigCard(stateData.abilityResult))
            {
                EffectHelper.ApplyStatusEffect(caster, StatusEffectType.Precise, stateData.abilityResult);
                ApplyShieldStatusEffect(stateData.abilityResult);
                ApplyWeakStatusEffect(stateData.abilityResult);
                ApplyBrutalityStatusEffect(stateData.abilityResult);
                ApplyMartyStatusEffect(stateData.abilityResult);
                // A counter hits the caster and may kill it, so a death check follows before
                // decay.
                yield return ApplyCounterEffectCorutine(stateData.abilityResult);
                if (BattleHelper.IsHeroDead() || BattleHelper.IsEnemyDead())
                {
                    stateMachine.GotoState<EndBattleState>(); 
                    yield break;
                }
                // Decay can bring a target to zero HP, so it gets its own death check.
                yield return ApplyDecayEffectCoroutine(stateData.abilityResult);

                if (BattleHelper.IsHeroDead() || BattleHelper.IsEnemyDead())
                {
                    stateMachine.GotoState<EndBattleState>(); 
                    yield break;
                }
            }

            // The remaining bonus effects run only for a Hero caster.
            if (caster is Hero)
            {
                ApplyCardForDamageEffect(stateData.abilityResult);
                // Profanum damage hits the current enemy and may kill it, hence the check before
                // debuff damage.
                yield return ApplyDmgForProfanumDamnedEffect();
                if (BattleHelper.IsHeroDead() || BattleHelper.IsEnemyDead())
                {
                    stateMachine.GotoState<EndBattleState>(); yield break;
                }
                yield return ApplyDmgForDebuff(stateData.abilityResult);
                DamnedEffectHelper.ApplyStatusCardBonusEffect(stateData.abilityResult);
                DamnedEffectHelper.ApplyStatusCardBonusEffect2(stateData.abilityResult);
                // The heal is applied only if the cast dealt damage. Its value comes from
                // DamnedEffectHelper and is passed to ApplyHpChange as is.
                if (IsPlayedDamageDealigCard(stateData.abilityResult))
                {
                    var healValue = DamnedEffectHelper.GetHealAfterCastDmg();
                    caster.ApplyHpChange(healValue);
                }
            }
        }

        // Panels are refreshed for the caster and every target after all steps, so they show the
        // final stacks.
        caster.View.RefreshStatEffectsPanel();
        foreach (var characterAbilityresult in stateData.abilityResult.CharactersAbilityResult)
        {
            characterAbilityresult.Target.Character.View.RefreshStatEffectsPanel();
        }

        // This final check also covers damage from ApplyDmgForDebuff and the heal, which have no
        // check of their own.
        if (BattleHelper.IsHeroDead() || BattleHelper.IsEnemyDead())
        {
            stateMachine.GotoState<EndBattleState>();
        }
        else
        {
            // Passes the same ability result on, so the end-of-turn state works on this cast.
            stateMachine.GotoState<OnEndTurnStatusEffectState, AbilityResultState.Data>(new AbilityResultState.Data
            {
                abilityResult = stateData.abilityResult,
            });
        }
    }

    protected override void OnActiveUpdate()
    {
    }

    protected override void OnDeactivate()
    {
    }

    //ApplyPinpoint
    private void ApplyPinpointEffect(AbilityResult result)
    {
        // Only targets that already carry Pinpoint get EffectHelper.ApplyStatusEffect for it.
        // Targets without it are left alone.
        foreach (var characterAbilityResult in result.CharactersAbilityResult)
        {
            var targetCharacter = characterAbilityResult.Target.Character;
            if (targetCharacter.GetStatusEffect(StatusEffectType.Pinpoint) != null)
            {
                EffectHelper.ApplyStatusEffect(targetCharacter, StatusEffectType.Pinpoint, result);
            }
        }

        var target = result.Target;
        if (target == null)
        {
            EffectHelper.ApplyStatusEffect(target, StatusEffectType.Pinpoint, result);
        }
    }

    /// <summary>
    /// Chooses the penalty by the ability's mana type: Red gives the caster Profanity, Blue gives
    /// Desecrate, and any other type gives nothing. The caster is read from stateData rather than
    /// from the argument.
    /// </summary>
    private void ApplyStunEffects(AbilityResult abilityResult)
    {
        var ability = AbilityDatabase.GetAbilityById(abilityResult.AblityId);
        var caster = stateData.abilityResult.Caster;
        if (ability.AbilityManaType == AbilityManaType.Red)
        {
            EffectHelper.ApplyStatusEffect(caster, StatusEffectType.Profanity, abilityResult);
        }

        if (ability.AbilityManaType == AbilityManaType.Blue)
        {
            EffectHelper.ApplyStatusEffect(caster, StatusEffectType.Desecrate, abilityResult);
        }
    }

    /// <summary>
    /// Fortress is applied once per target that gained any armor from this cast, whatever the
    /// amount.
    /// </summary>
    private void ApplyFortressEffect(AbilityResult abilityResult)
    {
        foreach (var characterResult in abilityResult.CharactersAbilityResult)
        {
            if (characterResult.AddedArmorPoints > 0)
            {
                EffectHelper.ApplyStatusEffect(characterResult.Target.Character, StatusEffectType.Fortress, abilityResult);
            }
        }
    }
    /// <summary>
    /// Shielded is applied once per shield the target used, so a target that used two shields gets
    /// two calls.
    /// </summary>
    private void ApplyShieldStatusEffect(AbilityResult abilityResult)
    {
        foreach (var characterResult in abilityResult.CharactersAbilityResult)
        {
            var count = characterResult.UsedShieldCount;
            for (int i = 0; i < count; i++)
            {
                EffectHelper.ApplyStatusEffect(characterResult.Target.Character, StatusEffectType.Shielded, abilityResult);
            }
        }
    }

    /// <summary>
    /// Follows the same pattern as shields: one Blur call per recorded Blur use on each target, and
    /// none when the count is zero.
    /// </summary>
    private void ApplyBlurStatusEffect(AbilityResult abilityResult)
    {
        foreach (var characterResult in abilityResult.CharactersAbilityResult)
        {
            var count = characterResult.GetEffectUsedData(StatusEffectType.Blur);
            for (int i = 0; i < count; i++)
            {
                EffectHelper.ApplyStatusEffect(characterResult.Target.Character, StatusEffectType.Blur, abilityResult);
            }
        }
    }

    /// <summary>
    /// Weak goes to the caster, once for each target with positive true damage, so hitting two
    /// targets calls it twice.
    /// </summary>
    private void ApplyWeakStatusEffect(AbilityResult result)
    {
        foreach (var characterResult in result.CharactersAbilityResult)
        {
            if (characterResult.TrueDamage > 0)
            {
                EffectHelper.ApplyStatusEffect(result.Caster, StatusEffectType.Weak, result);
            }
        }
    }

    /// <summary>
    /// True as soon as any target result has true damage above zero. An empty result list gives
    /// false.
    /// </summary>
    private bool IsPlayedDamageDealigCard(AbilityResult result)
    {
        foreach (var characterResult in result.CharactersAbilityResult)
        {
            if (characterResult.TrueDamage > 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Rust changes the caster's armor by minus its value, plays the hurt animation and waits for
    /// it, then calls ApplyStatusEffect for Rust. It returns at once if the caster has no Rust.
    /// </summary>
    private IEnumerator ApplyRustCoroutine(AbilityResult result)
    {
        var caster = stateData.abilityResult.Caster;


        var rust = caster.GetStatusEffect(StatusEffectType.Rust);
        if (rust == null) yield break;
        // The armor pop-up runs on its own coroutine and is not awaited.
        StartCoroutine(caster.View.ShowArmorEffect((int)rust.Value, _statusEffctTextAnimationDuration));
        caster.ApplyArmorChange((int)(-rust.Value));
        var characterName = LocalizationManager.GetTranslation(caster.Name);

        var hurtDuration = 0f;

        hurtDuration = caster.View.GetAnimationDuration("hurt");
        caster.View.PlayAnimation("hurt", false, () =>
        {
            caster.View.PlayAnimation("idle", true, null);
        });
        // Waits the length of the hurt clip so the next step starts after the animation. The
        // callback restores the looping idle.
        yield return new WaitForSeconds(hurtDuration);
        caster.View.RefreshStatEffectsPanel();
        EffectHelper.ApplyStatusEffect(caster, StatusEffectType.Rust, result);
    }

    /// <summary>
    /// For each target, repeats once per recorded Decay use. If the target still has Decay and
    /// ApplyStatusEffect returns true, the Decay value is taken from armor first and any excess
    /// from HP.
    /// </summary>
    private IEnumerator ApplyDecayEffectCoroutine(AbilityResult result)
    {
        foreach (var characterResult in result.CharactersAbilityResult)
        {
            var targetCharacter = characterResult.Target.Character;
            var decayCaount = characterResult.GetEffectUsedData(StatusEffectType.Decay);

            for (int i = 0; i < decayCaount; i++)
            {
                // Fetched on every pass. A pass does nothing once the target no longer has Decay.
                var decay = targetCharacter.GetStatusEffect(StatusEffectType.Decay);
                if (decay != null)
                {
                    if (EffectHelper.ApplyStatusEffect(targetCharacter, StatusEffectType.Decay, result))
                    {
                        var decayDmg = 0;
                        decayDmg += (int)decay.Value;

                        // Armor is read before the change. Example: armor 3 and Decay 5 give 3 - 5
                        // = -2, so armor changes by -5, HP by -2, and a decay pop-up of -2 shows.
                        // With armor 6, only armor drops by 5.
                        var targetArmor = CharacterStatHelper.GetStatValue(targetCharacter, StatType.Armor, true);
                        if (targetArmor - decayDmg > 0 || targetArmor - decayDmg == 0)
                        {
                            targetCharacter.ApplyArmorChange(-decayDmg);
                            StartCoroutine(targetCharacter.View.ShowArmorEffect(decayDmg, _statusEffctTextAnimationDuration));
                        }
                        if (targetArmor - decayDmg < 0)
                        {
                            
                            targetCharacter.ApplyArmorChange(-decayDmg);
                            targetCharacter.ApplyHpChange(targetArmor - decayDmg);
                            StartCoroutine(targetCharacter.View.ShowDecayDmgEffect(targetArmor - decayDmg, _statusEffctTextAnimationDuration));
                        }
                        EffectHelper.ApplyMartyr(targetCharacter,  result);
        
                        var hurtDuration = 0f;
                        
                        // A target at zero HP or below plays death and hides its panel. The wait
                        // then covers the death clip plus the configured extra display time.
                        if (targetCharacter.CurrentHp <= 0)
                        {
                            hurtDuration = targetCharacter.View.GetAnimationDuration("death") + GameSettings.CombatSettings.DeathAnimationExtraDisplayTime;
                            targetCharacter.View.PlayAnimation("death", false, null);
                            targetCharacter.View.HideStatEffectPanel();
                        }
                        else
                        {
                            hurtDuration = targetCharacter.View.GetAnimationDuration("hurt");
                            targetCharacter.View.PlayAnimation("hurt", false, () =>
                            {
                                targetCharacter.View.PlayAnimation("idle", true, null);
                            });
                        }
        
                        // _counterDelay is added after each Decay hit so consecutive ticks don't
                        // overlap on screen.
                        yield return new WaitForSeconds(hurtDuration + _counterDelay);
                            targetCharacter.View.RefreshStatEffectsPanel();
                    }
                }
            }
            // Stops moving on to further targets once either side is dead. The check runs after
            // each target, not after each tick.
            if (BattleHelper.IsHeroDead() || BattleHelper.IsEnemyDead())break;
        }
    }

    /// <summary>
    /// For each target other than the caster, every damage entry with positive true damage that was
    /// not missed, while the target holds Counter, triggers a counter on the caster. A roll on
    /// GetHitChance decides between damage and a miss pop-up. In both cases Counter is applied to
    /// the counter-caster and Blur to the caster.
    /// </summary>
    private IEnumerator ApplyCounterEffectCorutine(AbilityResult result)
    {
        for (int i = 0; i < result.CharactersAbilityResult.Count; i++)
        {
            var targetResult = result.CharactersAbilityResult[i];
            var targetCharacter = targetResult.Target.Character;
            if (result.Caster != targetCharacter)
            {
                foreach (var damageData in targetResult.DamageDatas)
                {
                    if (damageData.TrueDamage > 0 && targetCharacter.GetStatusEffect(StatusEffectType.Counter) != null&&!damageData.Missed)
                    {
                        var source = result.Caster;
                        var counterCaster = targetCharacter;
                        var counterDataResult = EffectHelper.GetCharacterAbilityResult(result, result.Caster);
                        if (EffectHelper.CanUseEffect(EffectHelper.GetHitChance(counterCaster, source)))
                        {
                            counterDataResult.UseStatusEffect(StatusEffectType.Decay);
                            //1. calc damage
                            var counterDamageValue = (int)Mathf.Ceil(damageData.TrueDamage / 2f);
                            var counterDmg = 0;
                            counterDmg += counterDamageValue;

                            var characterName = LocalizationManager.GetTranslation(targetCharacter.Name);
                            // The caster's armor, read before the change. Example: armor 2 and
                            // counter 4 change armor by -4 and HP by -2. An armor pop-up of -2
                            // shows, then after 0.3 s a damage pop-up of 2.
                            var targetArmor = CharacterStatHelper.GetStatValue(source, StatType.Armor, true);
                            if (targetArmor - counterDmg > 0 || targetArmor - counterDmg == 0)
                            {
                                source.ApplyArmorChange(-counterDmg);
                                StartCoroutine(source.View.ShowArmorEffect(counterDmg, _statusEffctTextAnimationDuration));
                            }
                            if (targetArmor - counterDmg < 0)
                            {
                                source.ApplyArmorChange(-counterDmg);
                                source.ApplyHpChange(targetArmor - counterDmg);
                                // The armor pop-up is skipped when the caster had no armor left.
                                if (targetArmor > 0)
                                {
                                    StartCoroutine(source.View.ShowArmorEffect(-targetArmor, _statusEffctTextAnimationDuration));
                                }
                                // A fixed 0.3 s gap separates the armor and damage pop-ups,
                                // independent of _counterDelay.
                                yield return new WaitForSeconds(.3f);
                                StartCoroutine(source.View.ShowDmgEffect(counterDmg - targetArmor, _statusEffctTextAnimationDuration));
            
                            }
                            EffectHelper.ApplyMartyr(source, result);
                            
                            // The log gets the countering target's translated name and the full
                            // counter amount.
                            CombatLog.Instance.ShowAttackCounteredLog(characterName, counterDmg);
                            
                            source.View.RefreshStatEffectsPanel();

                            var hurtDuration = 0f;
                            // The counter-caster plays attack1 while the caster reacts with hurt
                            // or death below.
                            counterCaster.View.PlayAnimation("attack1", false, () => { counterCaster.View.PlayAnimation("idle", true, null); });
                            if (source.CurrentHp <= 0)
                            {
                                hurtDuration = source.View.GetAnimationDuration("death") + GameSettings.CombatSettings.DeathAnimationExtraDisplayTime;
                                source.View.PlayAnimation("death", false, null);
                                source.View.HideStatEffectPanel();
                            }
                            else
                            {
                                hurtDuration = source.View.GetAnimationDuration("hurt");
                                source.View.PlayAnimation("hurt", false, () =>
                                {
                                    source.View.PlayAnimation("idle", true, null);
                                });
                            }

                            yield return new WaitForSeconds(hurtDuration + _counterDelay);    
                        }
                        else
                        {
                            StartCoroutine(source.View.ShowMissResult(_statusEffctTextAnimationDuration));
                        }

                        EffectHelper.ApplyStatusEffect(counterCaster, StatusEffectType.Counter, result);
                        EffectHelper.ApplyStatusEffect(source, StatusEffectType.Blur, result);
                    }

                    // Checked after each damage entry, so a fatal counter stops all remaining
                    // counters.
                    if (BattleHelper.IsHeroDead() || BattleHelper.IsEnemyDead()) yield break;
                }
            }
        }
    }

    /// <summary>
    /// Survivalist adds its value to the caster's armor, calls ApplyStatusEffect for it and logs
    /// the regained armor. Nothing happens without the effect.
    /// </summary>
    private void ApplySurvivalistStatusEffect(AbilityResult result)
    {
        var caster = result.Caster;
        var survivalistEffect = caster.GetStatusEffect(StatusEffectType.Survivalist);
        if (survivalistEffect == null) return;
        
        // The value is cast to int, so a fractional value loses its fraction here and in the log.
        caster.ApplyArmorChange((int)survivalistEffect.Value);
        EffectHelper.ApplyStatusEffect(caster, StatusEffectType.Survivalist, result);
        
        caster.View.RefreshStatEffectsPanel();
        var characterName = LocalizationManager.GetTranslation(caster.Name);
        CombatLog.Instance.ShowRegainArmorLog(characterName, (int)survivalistEffect.Value);
    }

    /// <summary>
    /// Same as Survivalist but keyed on Brutality and without a panel refresh. It runs only on
    /// casts that dealt damage.
    /// </summary>
    private void ApplyBrutalityStatusEffect(AbilityResult result)
    {
        var caster = result.Caster;
        var brutalityEffect = caster.GetStatusEffect(StatusEffectType.Brutality);
        if (brutalityEffect == null) return;
        
        caster.ApplyArmorChange((int)brutalityEffect.Value);
        EffectHelper.ApplyStatusEffect(caster, StatusEffectType.Brutality, result);
        
        var characterName = LocalizationManager.GetTranslation(caster.Name);
        CombatLog.Instance.ShowRegainArmorLog(characterName, (int)brutalityEffect.Value);
    }

    /// <summary>
    /// Martyr is applied to each target that took positive true damage.
    /// </summary>
    private void ApplyMartyStatusEffect(AbilityResult abilityResult)
    {
        foreach (var characterResult in abilityResult.CharactersAbilityResult)
        {
            if (characterResult.TrueDamage > 0)
            {
                EffectHelper.ApplyMartyr(characterResult.Target.Character, abilityResult);
            }
        }
    }

    /// <summary>
    /// Bleeding hurts the caster by its value, logs it, plays hurt or death and waits for the clip,
    /// then calls ApplyStatusEffect for Bleeding. It returns at once without Bleeding.
    /// </summary>
    private IEnumerator ApplyBleedingCoroutine(AbilityResult result)
    {
        var caster = stateData.abilityResult.Caster;
        var bleedingEffect = caster.GetStatusEffect(StatusEffectType.Bleeding);
        if(bleedingEffect == null)
        {
            yield break;
        }
        
        var targetResult = EffectHelper.GetCharacterAbilityResult(result, caster);
        targetResult.UseStatusEffect(StatusEffectType.Decay);
        
        StartCoroutine(caster.View.ShowBleedingDmgEffect((int)bleedingEffect.Value, _statusEffctTextAnimationDuration));
        // The HP change is the negated value and does not go through armor, unlike decay and
        // counter.
        caster.ApplyHpChange((int)(-bleedingEffect.Value));
            
        var characterName = LocalizationManager.GetTranslation(caster.Name);
        CombatLog.Instance.ShowDamageEffectLog(characterName, (int)bleedingEffect.Value, StatusEffectType.Bleeding);

        var hurtDuration = 0f;

            
        // Checked after the HP change, so a fatal bleed plays death instead of hurt.
        if (caster.CurrentHp <= 0)
        {
            hurtDuration = caster.View.GetAnimationDuration("death") + GameSettings.CombatSettings.DeathAnimationExtraDisplayTime;
            caster.View.PlayAnimation("death", false, null);
            caster.View.HideStatEffectPanel();
        }
        else
        {
            hurtDuration = caster.View.GetAnimationDuration("hurt");
            caster.View.PlayAnimation("hurt", false, () =>
            {
                caster.View.PlayAnimation("idle", true, null);
            });
        }

        // Martyr is applied before the wait, while the animation is still playing.
        EffectHelper.ApplyMartyr(caster,  result);
        yield return new WaitForSeconds(hurtDuration);
        caster.View.RefreshStatEffectsPanel();
        EffectHelper.ApplyStatusEffect(caster, StatusEffectType.Bleeding, result);
    }

    /// <summary>
    /// Deals the Profanum bonus damage to the current enemy. A Shielded enemy blocks all of it: a
    /// block pop-up shows, ApplyStatusEffect is called for Shielded, and the method returns without
    /// animation. Otherwise armor absorbs first and HP takes the excess.
    /// </summary>
    private IEnumerator ApplyDmgForProfanumDamnedEffect()
    {
        var dmg = DamnedEffectHelper.GetDmgForProfanum();
        // Zero or negative damage skips the step entirely.
        if (dmg <= 0) yield break;

        var enemyCharacter = _battleData.CurrentEnemy;
        if (enemyCharacter.GetStatusEffect(StatusEffectType.Shielded) != null)
        {
            StartCoroutine(enemyCharacter.View.ShowBlockEffect(dmg, _statusEffctTextAnimationDuration));
            EffectHelper.ApplyStatusEffect(enemyCharacter, StatusEffectType.Shielded, stateData.abilityResult);
            yield break;
        }
        var enemyArmor = CharacterStatHelper.GetStatValue(_battleData.CurrentEnemy, StatType.Armor, true);
        // Example: armor 2 and damage 5 change armor by -5 and HP by -3. The armor pop-up shows 2
        // and the damage pop-up 5. With armor 0, the armor pop-up is skipped.
        if (enemyArmor - dmg > 0 || enemyArmor - dmg == 0)
        {
            enemyCharacter.ApplyArmorChange(-dmg);
            StartCoroutine(enemyCharacter.View.ShowArmorEffect(dmg, _statusEffctTextAnimationDuration));
        }
        if (enemyArmor - dmg < 0)
        {
            enemyCharacter.ApplyArmorChange(-dmg);
            if (enemyArmor != 0)
            {
                StartCoroutine(enemyCharacter.View.ShowArmorEffect(enemyArmor, _statusEffctTextAnimationDuration));
            }
            enemyCharacter.ApplyHpChange(enemyArmor - dmg);
            if (dmg != 0)
            {
                StartCoroutine(enemyCharacter.View.ShowDmgEffect(dmg, _statusEffctTextAnimationDuration));
            }
        }
        var hurtDuration = 0f;

        if (enemyCharacter.CurrentHp <= 0)
        {
            hurtDuration = enemyCharacter.View.GetAnimationDuration("death") + GameSettings.CombatSettings.DeathAnimationExtraDisplayTime;
            enemyCharacter.View.PlayAnimation("death", false, null);
            enemyCharacter.View.HideStatEffectPanel();
        }
        else
        {
            hurtDuration = enemyCharacter.View.GetAnimationDuration("hurt");
            enemyCharacter.View.PlayAnimation("hurt", false, () =>
            {
                enemyCharacter.View.PlayAnimation("idle", true, null);
            });
        }

        EffectHelper.ApplyMartyr(enemyCharacter,  stateData.abilityResult);
        yield return new WaitForSeconds(hurtDuration);

    }

    /// <summary>
    /// Uses the same armor-then-HP split as the Profanum damage, but with no Shielded block and an
    /// unconditional damage pop-up. The amount comes from the ability result through
    /// DamnedEffectHelper.
    /// </summary>
    private IEnumerator ApplyDmgForDebuff(AbilityResult result)
    {
        var dmg = DamnedEffectHelper.GetDmgForDebuff(result);
        if (dmg <= 0) yield break;

        var enemyCharacter = _battleData.CurrentEnemy;
        var enemyArmor = CharacterStatHelper.GetStatValue(_battleData.CurrentEnemy, StatType.Armor, true);
        if (enemyArmor - dmg > 0 || enemyArmor - dmg == 0)
        {
            enemyCharacter.ApplyArmorChange(-dmg);
            StartCoroutine(enemyCharacter.View.ShowArmorEffect(dmg, _statusEffctTextAnimationDuration));
        }
        if (enemyArmor - dmg < 0)
        {
            enemyCharacter.ApplyArmorChange(-dmg);
            enemyCharacter.ApplyHpChange(enemyArmor - dmg);
            StartCoroutine(enemyCharacter.View.ShowDmgEffect(dmg, _statusEffctTextAnimationDuration));
        }
        var hurtDuration = 0f;

        if (enemyCharacter.CurrentHp <= 0)
        {
            hurtDuration = enemyCharacter.View.GetAnimationDuration("death") + GameSettings.CombatSettings.DeathAnimationExtraDisplayTime;
            enemyCharacter.View.PlayAnimation("death", false, null);
            enemyCharacter.View.HideStatEffectPanel();
        }
        else
        {
            hurtDuration = enemyCharacter.View.GetAnimationDuration("hurt");
            enemyCharacter.View.PlayAnimation("hurt", false, () =>
            {
                enemyCharacter.View.PlayAnimation("idle", true, null);
            });
        }

        EffectHelper.ApplyMartyr(enemyCharacter,  stateData.abilityResult);
        yield return new WaitForSeconds(hurtDuration);

    }

    /// <summary>
    /// Cards returned for the damage go both into the hero ability pool in BattleData and onto the
    /// skills panel, keeping the two in step. An empty list changes nothing.
    /// </summary>
    private void ApplyCardForDamageEffect(AbilityResult result)
    {
        var cards = DamnedEffectHelper.GetCardsForDmg(result);
        if (cards.Count > 0)
        {
            _battleData.HeroesAbilityPool.AddRange(cards);
            PlayerSkillsPanel.Instance.AddAbilitiesListItems(cards);
        }
    }
}
