/*
 * Plays out a resolved ability on screen and applies its follow-up effects before handing control
 * to the next battle state. Activation starts one coroutine that does these steps in order: it
 * rebuilds the enemy redraw preview, shows damage numbers and sets idle or death animations, then
 * syncs the hero's tempered damneds with their limit and the newly gained ones. It then evokes
 * damned effects, consumes or removes damneds, triggers enemy speech, and files the played card
 * away. The evoke helpers share the damnedDamage and damnedDamageBlocked fields.
 * TriggerEvokeDamage writes them and TriggerDamned reads them afterwards to show armor and damage
 * numbers.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.CoreGame.Data.Souls;
using Visuals.Characters;
using CoreGame.Abilities;
using CoreGame.Data.Ability;
using CoreGame.Data.Characters;
using UnityEngine;

public class AbilityResultState : GameStateWithData<AbilityResultState.Data> {
    /// <summary>
    /// Time passed to each target's view when showing hit results, and waited once more after all
    /// results have been shown.
    /// </summary>
    [SerializeField] private float      _abilityResultSpawnTime;
    [SerializeField] private float      _abilityResultLifeTime;
    [SerializeField] private float      _revertIndicatorLifeTime;
    [SerializeField] private float      _timeBetweenStelasAnimationsIndicatorLifeTime;
    /// <summary>
    /// Enabled only while the played card is being removed from the skills panel, and disabled
    /// again once that finishes.
    /// </summary>
    [SerializeField] private GameObject _interactionMask;

    /// <summary>
    /// Outcome of the most recent evoke-damage effect: the HP part and the armor-absorbed part.
    /// Both are reset at the start of each TriggerEvokeDamage call.
    /// </summary>
    private int damnedDamage;
    private int damnedDamageBlocked;
    
    /// <summary>
    /// Read through GameData.Current on every access, so it always reflects the battle that is
    /// current at that moment.
    /// </summary>
    private CoreGame.Data.Game.Tactic.BattleData _battleData => GameData.Current.BattleData;

    /// <summary>
    /// If either side is already dead, this skips the whole result sequence and goes straight to
    /// the end of the battle.
    /// </summary>
    protected override void OnActivate() {
        if (BattleHelper.IsHeroDead() || BattleHelper.IsEnemyDead()) {
            stateMachine.GotoState<EndBattleState>();
            return;
        }
        
        StartCoroutine(StateCoroutine());
    }

    protected override void OnActiveUpdate() { }

    protected override void OnDeactivate() { }

    /// <summary>
    /// Main sequence for the state. Each yield waits for a visual step to finish, so game data
    /// changes and their animations happen in a fixed order.
    /// </summary>
    private IEnumerator StateCoroutine() {
        // The redraw result is rebuilt before the panel update, because UpdatePanel reads
        // BattleData.RedrawResult.
        RedrawHelper.CreateRedrawResult();
        RedrawPanel.Instance.UpdatePanel();
        EventCallbacks.EventSystem.RaiseEvent<EventCallbacks.EnteredAbilityResultStateEventInfo>(null);

        // With no selected slab the index stays 0. Only a selected slab with a negative index
        // stops the sequence here, and then no state transition happens.
        int slabIndex = 0;

        if (_battleData.SelectedSlab != null) {
            slabIndex = _battleData.SelectedSlab.Index;
        }

        if (slabIndex < 0) {
            yield break;
        }
        
        var target = stateData.abilityResult;
        var desecrate = target.Caster.GetStatusEffect(CoreGame.Data.Enumerations.StatusEffectType.Desecrate);
        var profanity = target.Caster.GetStatusEffect(CoreGame.Data.Enumerations.StatusEffectType.Profanity);

        // Damage numbers are skipped on the enemy's redraw turn, and also when the caster has
        // Desecrate or Profanity.
        if (!_battleData.IsEnemyRedrawTurn && desecrate == null && profanity == null) {
            yield return SpawnDamageNumbers(stateData.abilityResult);
        }

        // Done right after the numbers so dead targets switch to the death animation; this is
        // repeated later because the damned phases can change HP again.
        SetAnimationsForCharacters(stateData.abilityResult);
        RefreshCharactersStatPanel();

        #region Changed damneds phase

        var temperedDamneds = DamnedHelper.GetAllTemeperedDamnedsId(_battleData.Hero);
        // A negative difference means more tempered damneds than the limit allows. For example, a
        // limit of 3 with 5 tempered gives -2, so the first two tempered damneds, at view slots 0
        // and 1, are disabled and removed.
        var limitDiff = _battleData.Hero.TemperedDamnedsLimit - temperedDamneds.Count;
        var newDamneds = GetNewDamneds(stateData.abilityResult);

        if (limitDiff < 0) {
            limitDiff = Mathf.Abs(limitDiff);

            for (int i = 0; i < limitDiff; i++) {
                var li = TemperedDamnedView.Instance.GetLi(i);

                if (li == null) {
                    continue;
                }
                
                TemperedDamnedView.Instance.ShowDisableVFX(li.id);
                _battleData.Hero.ActiveDamned.Remove(temperedDamneds[i]);
            }
            yield return new WaitForSeconds(1f);
        }
        // The views are rebuilt first with newDamneds marked, then again 0.3s later with no new
        // set, so new entries get their own entry presentation before settling.
        var damneds = _battleData.Hero.GetActiveDamneds(_battleData.BanishDamnedPairs);
        DamnedView.Instance.Init(damneds);
        TemperedDamnedView.Instance.Init(damneds, newDamneds, false);
        
        if (newDamneds.Count > 0) {
            TemperedDamnedView.Instance.PlayOnEnableSfx();
        }
        
        yield return new WaitForSeconds(0.3f);
        damneds = _battleData.Hero.GetActiveDamneds(_battleData.BanishDamnedPairs);
        TemperedDamnedView.Instance.Init(damneds, null, true);
        

        yield return new WaitForSeconds(0.3f);
        
        // Plays the enable effect on the trailing slots, as many as there are new damneds. For
        // example, 5 active with 2 new gives slots 3 and 4.
        for (int i = damneds.Count - newDamneds.Count; i < damneds.Count; i++) {
            var li = TemperedDamnedView.Instance.GetLi(i);

            if (li == null) {
                continue;
            }

            TemperedDamnedView.Instance.ShowEnableVfx(li.id);
        }
        
        #endregion

        // Reloaded as temporary damneds; this list also controls the Count == 1 flag passed to the
        // scorch phase below.
        temperedDamneds = _battleData.Hero.GetAllTemporaryDamneds();
        //EvokeAll damneds
        if (temperedDamneds != null) {
            for (int i = temperedDamneds.Count - newDamneds.Count; i < damneds.Count; i++) {
                var li = TemperedDamnedView.Instance.GetLi(i);

                if (li == null) {
                    continue;
                }

                yield return TriggerDamned(li.DataHolder.SoulId, li.id, temperedDamneds.Count == 1);
                yield return new WaitForSeconds(1f);
            }
        }

        // Runs extra evoke rounds over all tempered damneds; the number of rounds comes from
        // EvokeValue.
        if (stateData.abilityResult.TriggerTemperedDamneds) {
            yield return TriggerTemperedDamneds();
        }

        #region Consume damneds phase

        // Each scorched damned fires its effects once before it is disabled and taken out of
        // ActiveDamned. The view slot is always read from index 0.
        if (stateData.abilityResult.ScorchDamneds.Count > 0) {
            foreach (var damnedId in stateData.abilityResult.ScorchDamneds) {
                var li = TemperedDamnedView.Instance.GetLi(0);

                if (li == null) {
                    continue;
                }

                yield return TriggerDamned(damnedId, li.id, temperedDamneds.Count == 1);
                yield return new WaitForSeconds(1f);

                TemperedDamnedView.Instance.ShowDisableVFX(li.id);
                TemperedDamnedView.Instance.PlayOnDisableSfx();
                _battleData.Hero.ActiveDamned.Remove(damnedId);
               
            }

            yield return new WaitForSeconds(1f);
            damneds = _battleData.Hero.GetActiveDamneds(_battleData.BanishDamnedPairs);
            TemperedDamnedView.Instance.Init(damneds, newDamneds, false);
        }

        // Removal works like scorching, but no effects are triggered first.
        if (stateData.abilityResult.DamnedsToRemove.Count > 0) {
            foreach (var damnedId in stateData.abilityResult.DamnedsToRemove) {
                var li = TemperedDamnedView.Instance.GetLi(0);
                
                if (li == null) {
                    continue;
                }
                
                TemperedDamnedView.Instance.ShowDisableVFX(li.id);
                TemperedDamnedView.Instance.PlayOnDisableSfx();
                _battleData.Hero.ActiveDamned.Remove(damnedId);
            }
            yield return new WaitForSeconds(1f);
            damneds = _battleData.Hero.GetActiveDamneds(_battleData.BanishDamnedPairs);
            TemperedDamnedView.Instance.Init(damneds, newDamneds, false);
        }

        #endregion

        // Animations and stat panels are refreshed again, because evoked damneds may have killed
        // or damaged the enemy.
        SetAnimationsForCharacters(stateData.abilityResult);
        SingletonMonoBehaviour<SacrumProfanumActionPanel>.Instance.GetSlab(slabIndex).ReduseSize();

        RefreshCharactersStatPanel();


        // Only one speech line is chosen, in priority order. With ModifiedMaxHp 100, for example,
        // HP 0 or below is dying, HP 1 to 30 is low health, and otherwise a hit on an enemy target
        // that dealt or was blocked speaks the first-damage line.
        if (AbilityHelper.BattleData.CurrentEnemy.CurrentHp <= 0) {
            BattleSpeechHelper.SpeakEnemyDying();
        }
        else if (AbilityHelper.BattleData.CurrentEnemy.CurrentHp <= AbilityHelper.BattleData.CurrentEnemy.ModifiedMaxHp * 0.3f) {
            BattleSpeechHelper.SpeakEnemyLowHealth();
        }
        else if (stateData.abilityResult.Target is Enemy) {
            if (stateData.abilityResult.CharactersAbilityResult.Any(characterAbilityResult => characterAbilityResult.DamageTaken > 0 || characterAbilityResult.DamageWasBlocked)) {
                BattleSpeechHelper.SpeakEnemyFirstDamageDealt();
            }
        }

        yield return null;

        #region I.S.T.A.R.E

        // The pause is longer when a side has died, giving death animations time to play before
        // the state changes.
        float waitTime = 0.5f;

        if (BattleHelper.IsHeroDead() || BattleHelper.IsEnemyDead()) {
            waitTime = 2f;
        }

        yield return new WaitForSeconds(waitTime);

        // Only hero casts have a played card to file away.
        if (stateData.abilityResult.Caster is Hero) {
            yield return RemoveListItemCoroutine();
        }

        #endregion // I.S.T.A.R.E

        // Only enemy death leads to EndBattleState here; every other outcome moves on to
        // PostAbilityState with the same ability result.
        if (BattleHelper.IsEnemyDead()) {
            stateMachine.GotoState<EndBattleState>();
        } else {
            stateMachine.GotoState<PostAbilityState, Data>(new Data {
                abilityResult = stateData.abilityResult
            });
        }
    }

    /// <summary>
    /// Shows hit results or miss results for each affected character, one after another, waiting
    /// for each view's coroutine. After that it waits the spawn time once more.
    /// </summary>
    private IEnumerator SpawnDamageNumbers(AbilityResult abilityResult) {
        if (GameData.Current.BattleData == null) {
            yield break;
        }

        if (abilityResult.IsHit) {
            foreach (var result in abilityResult.CharactersAbilityResult) {
                yield return result.Target.Character.View.ShowAbilityResultInfo(result, _abilityResultLifeTime,
                    _abilityResultSpawnTime);
            }
        }
        else {
            foreach (var result in abilityResult.CharactersAbilityResult) {
                yield return result.Target.Character.View.ShowMissResult(_abilityResultLifeTime);
            }
        }


        yield return new WaitForSeconds(_abilityResultSpawnTime);
    }

    /// <summary>
    /// A character at 0 HP or below gets a non-looping death animation and its status panel is
    /// hidden; everyone else loops idle. This covers every affected character and then the caster.
    /// </summary>
    private void SetAnimationsForCharacters(AbilityResult abilityResult) {
        foreach (var result in abilityResult.CharactersAbilityResult) {
            if (result.Target.Character.CurrentHp <= 0) {
                var target = result.Target.Character;
                target.View.PlayAnimation("death", false, null);
                target.View.HideStatEffectPanel();
            }
            else {
                result.Target.Character.View.PlayAnimation("idle", true, null);
            }
        }

        var casterView = abilityResult.Caster.View;

        if (abilityResult.Caster.CurrentHp <= 0) {
            casterView.PlayAnimation("death", false, null);
            abilityResult.Caster.View.HideStatEffectPanel();
        }
        else {
            casterView.PlayAnimation("idle", true, null);
        }
    }

    private void RefreshCharactersStatPanel() {
        _battleData.Hero.View.RefreshStatEffectsPanel();
        _battleData.CurrentEnemy.View.RefreshStatEffectsPanel();
    }

    /// <summary>
    /// Moves the played double card out of the hero's ability pool. It stops early with no game
    /// data, on a soulshard turn, or when no card or owner is selected. SelectedDoubleCard is
    /// cleared even if no matching ability is found.
    /// </summary>
    private IEnumerator RemoveListItemCoroutine() {
        if (GameData.Current == null) {
            yield break;
        }

        if (_battleData.SoulshardTurnData != null && _battleData.SoulshardTurnData.IsSoulshardTurn) {
            yield break;
        }

        if (_battleData.SelectedDoubleCard == null || _battleData.AbilityOwner == null) {
            yield break;
        }

        _interactionMask.SetActive(true);

        // The card is matched on both id and owner, so a card with the same id from a different
        // owner is not taken.
        var ability = _battleData.HeroesAbilityPool.Where(x => x.Id == _battleData.SelectedDoubleCard && x.Owner == _battleData.AbilityOwner).FirstOrDefault();

        _battleData.SelectedDoubleCard = null;

        if (ability == null) {
            yield break;
        }

        _battleData.HeroesAbilityPool.Remove(ability);

        // A normal card goes to the discard pile. An ethereal one is dismantled in the deck. A
        // non-ethereal card flagged CardMustBeRemovedAfterUsed only leaves the pool and lands
        // nowhere.
        if (!AbilityHelper.IsDobleCardContainsEtherealAbility(_battleData.LastPlayingDoubleCard) && !stateData.abilityResult.CardMustBeRemovedAfterUsed) {
            _battleData.HeroesDiscardPile.Add(ability);
        }
        else {
            if (AbilityHelper.IsDobleCardContainsEtherealAbility(_battleData.LastPlayingDoubleCard)) {
                _battleData.Hero.DismantleDoubleCardInDeck(ability.Id, false);
            }
        }

        // The panel animation is awaited before the mask is lifted and the selection is cleared,
        // so input stays blocked until the list item is gone.
        yield return SingletonMonoBehaviour<PlayerSkillsPanel>.Instance.RemoveListItem(_battleData.SelectedCard);
        yield return null;

        _interactionMask.SetActive(false);
        _battleData.SelectedCard = null;
        _battleData.ActiveCard = null;
    }

    /// <summary>
    /// Evokes every tempered damned once per point of EvokeValue. For example, EvokeValue 2 with 3
    /// tempered damneds gives 6 triggers. Only the last damned in each pass is flagged as last.
    /// </summary>
    private IEnumerator TriggerTemperedDamneds() {
        var temperedDamneds = DamnedHelper.GetAllTemeperedDamnedsId(_battleData.Hero);

        //Evoke all damneds
        for (int i = 0; i < stateData.abilityResult.EvokeValue; i++) {
            for (int j = 0; j < temperedDamneds.Count; j++) {
                var li = TemperedDamnedView.Instance.GetLi(j);

                if (li == null) {
                    continue;
                }

                yield return TriggerDamned(temperedDamneds[j], li.id, j == temperedDamneds.Count - 1);
            }
        }

        yield return null;
    }

    /// <summary>
    /// Damned damage goes through armor first, with Decay's value added on top. For example, armor
    /// 5 and damage 3 gives armor -3 and blocked 3. Armor 5 and damage 8 gives armor -8, HP -3,
    /// blocked 5 and damage 3. Equal values are fully blocked.
    /// </summary>
    private IEnumerator TriggerEvokeDamage(SoulsEffect soulsEffect, SoulDataHolder soulData) {
        var    enemy = _battleData.CurrentEnemy;
        damnedDamage = 0;
        damnedDamageBlocked = 0;
        
        int damage = DamnedEffectHelper.ActivateEvokeDmgEffect(soulData);
        var decayStatusEffect = enemy.GetStatusEffect(CoreGame.Data.Enumerations.StatusEffectType.Decay);

        if (decayStatusEffect != null) {
            damage += (int)decayStatusEffect.Value;
        }
        
        int enemyArmor = CoreGame.Characters.CharacterStatHelper.GetStatValue(enemy, CoreGame.Data.Enumerations.StatType.Armor, true);
        
        if (enemyArmor - damage > 0 || enemyArmor - damage == 0) {
            enemy.ApplyArmorChange(-damage);
            damnedDamageBlocked = damage;
        }

        if (enemyArmor - damage < 0) {
            enemy.ApplyArmorChange(-damage);
            enemy.ApplyHpChange(enemyArmor - damage);
            damnedDamageBlocked = enemyArmor;
            damnedDamage = damage - enemyArmor;
        }
        
        CoreGame.Abilities.EffectHelper.ApplyMartyr(enemy, stateData.abilityResult);

        enemy.View.RefreshStatEffectsPanel();
        yield return null;
    }

    /// <summary>
    /// The armor regen popup is started as its own coroutine, so the caller does not wait for it.
    /// </summary>
    private IEnumerator TriggerEvokeArmorRegen(SoulsEffect soulsEffect, SoulDataHolder soulData) {
        int regenValue = DamnedEffectHelper.ActivateEvokeArmorEffect(soulData);
        
        _battleData.Hero.View.RefreshStatEffectsPanel();
        StartCoroutine(_battleData.Hero.View.ShowArmorRegenEffect(regenValue, 0.4f));
        yield return null;
    }

    private IEnumerator TriggerEvokeStatusEffect(SoulsEffect soulsEffect, SoulDataHolder soulData) {
        DamnedEffectHelper.ActivateEvokeStatusEffectEffect(soulData);
        
        _battleData.Hero.View.RefreshStatEffectsPanel();
        yield return null;
    }
    
    private IEnumerator TriggerEvokeHeal(SoulsEffect soulsEffect, SoulDataHolder soulData) {
        int healValue = DamnedEffectHelper.ActivateEvokeHealEffect(soulData);
        
        _battleData.Hero.View.RefreshStatEffectsPanel();
        StartCoroutine(_battleData.Hero.View.ShowHealEffect(healValue, 0.4f));
        yield return null;
    }

    /// <summary>
    /// Plays the damned's animation, then runs each of its effects in list order. Effect types that
    /// are not matched are skipped. If the enemy reaches 0 HP, it returns at once, skipping the
    /// remaining effects, the hit animation and the 1.5s wait.
    /// </summary>
    private IEnumerator TriggerDamned(string damnedId, string id, bool lastDamned) {
        SoulDataHolder damned = SoulsDatabase.GetDamnedDataHolderById(damnedId);
        bool       triggeredDamageEffect = false;
        TemperedDamnedView.Instance.PlayAnimation(id);

        foreach (var soulsEffect in damned.SoulsEffects) {
            if (_battleData.CurrentEnemy.CurrentHp <= 0) {
                yield break;
            }
            
            if (soulsEffect.EffectType == Assets.Scripts.CoreGame.Enumerations.SoulEffectType.EvokeDamage) {
                triggeredDamageEffect = true;
                yield return TriggerEvokeDamage(soulsEffect, damned);
            }
            else if(soulsEffect.EffectType == Assets.Scripts.CoreGame.Enumerations.SoulEffectType.EvokeArmor) {
                yield return TriggerEvokeArmorRegen(soulsEffect, damned);
            }
            else if(soulsEffect.EffectType == Assets.Scripts.CoreGame.Enumerations.SoulEffectType.EvokeHeal) {
                yield return TriggerEvokeHeal(soulsEffect, damned);
            }
            else if(soulsEffect.EffectType == Assets.Scripts.CoreGame.Enumerations.SoulEffectType.EvokeStatusEffect) {
                yield return TriggerEvokeStatusEffect(soulsEffect, damned);
            }
        }

        // Once a damage effect has run, the enemy plays death or hurt, and after hurt it goes back
        // to looping idle. The numbers come from the shared fields, so they show only the last
        // damage effect's split.
        if (triggeredDamageEffect) {
            var enemy = _battleData.CurrentEnemy;

            if (enemy.CurrentHp <= 0) {
                enemy.View.PlayAnimation("death", false, null);
                enemy.View.HideStatEffectPanel();
            } else {
                enemy.View.PlayAnimation("hurt", false, () => {
                    enemy.View.PlayAnimation("idle", true, null);
                });
            }

            if (damnedDamageBlocked > 0) {
                yield return enemy.View.ShowArmorEffect(damnedDamageBlocked, 0.5f);
            }

            if (damnedDamage > 0) {
                yield return enemy.View.ShowDmgEffect(damnedDamage, 0.5f);
            }
        }

        yield return new WaitForSeconds(1.5f);
    }

    /// <summary>
    /// Flattens the damned ids from every character result, in order and keeping duplicates. A null
    /// result gives an empty list.
    /// </summary>
    private List<string> GetNewDamneds(AbilityResult abilityResult) {
        List<string> damneds = new List<string>();
        
        if (abilityResult == null) {
            return damneds;
        }

        foreach (var result in abilityResult.CharactersAbilityResult) {
            foreach (var damned in result.Damneds) {
                damneds.Add(damned);
            }
        }
        
        return damneds;
    }

    /// <summary>
    /// State payload; the same ability result is passed on to PostAbilityState.
    /// </summary>
    public class Data : GameStateData {
        public AbilityResult abilityResult;
    }
}
