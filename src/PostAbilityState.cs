/*
 * Reads the ability result from its state data and decides where play goes next. It refreshes the
 * damned view and both characters' status effects. It swaps every enemy ability after an enemy
 * redraw turn, and it refreshes ability charges when the enemy faction is current. If the hero or
 * the enemy is dead it moves to EndBattleState; otherwise it updates the piles and damneds and
 * passes the same result to MuliganState.
 */
using UnityEngine;
using System.Collections.Generic;
using CoreGame.Abilities;
using CoreGame.Data;
using CoreGame.Data.Ability;
using CoreGame.Data.Ability.Effects;
using CoreGame.Data.Characters;
using CoreGame.Data.Enumerations;
using I2.Loc;
using TMPro;
using UnityEngine.Serialization;

//Player state that checks for victory and defeat conditions after an ability has been played.
public class PostAbilityState : GameStateWithData<AbilityResultState.Data>
{
    [SerializeField]
    private PlayerSkillsPanel _skillPanel;
    [SerializeField]
    private GameObject _interactionMask;

    private CoreGame.Data.Game.Tactic.BattleData _battleData => GameData.Current.BattleData;
    
    protected override void OnActivate()
    {
        DamnedView.Instance.Refresh();
        var ability = AbilityDatabase.GetAbilityById(stateData.abilityResult.AblityId);
        var caster = stateData.abilityResult.Caster;
        if (_battleData.IsEnemyRedrawTurn)
        {
            AIHelper.SwapAllEnemyAbilities();
        }
        
        _battleData.Hero.View.RefreshStatEffectsPanel();
        _battleData.CurrentEnemy.View.RefreshStatEffectsPanel();

        if(_battleData.CurrentFaction == Faction.Enemy)
        {
            AbilityHelper.RefreshAbilitiesCharges(ability.Id);
        }

        // Death is checked after effects and charges are refreshed; returning here skips the pile,
        // damned and mulligan steps.
        if (BattleHelper.IsHeroDead() || BattleHelper.IsEnemyDead())
        {
            stateMachine.GotoState<EndBattleState>();
            return;
        }
        
        _skillPanel.UpdatePilesPrefab();
        // Active damneds are recomputed from the hero and the banished pairs, and they replace the
        // view's contents.
        var newDamneds = _battleData.Hero.GetActiveDamneds(_battleData.BanishDamnedPairs);
        DamnedView.Instance.Init(newDamneds);
        stateMachine.GotoState<MuliganState, AbilityResultState.Data>(new AbilityResultState.Data
        {
            abilityResult = stateData.abilityResult
        });
    }

    protected override void OnActiveUpdate()
    {
    }

    protected override void OnDeactivate()
    {
    }

    private List<string> GetNewDamneds(AbilityResult abilityResult)
    {
        var damneds = new List<string>();
        if (abilityResult == null)
            return damneds;

        foreach (var character in abilityResult.CharactersAbilityResult)
        {
            foreach (var damned in character.Damneds)
            {
                damneds.Add(damned);
            }
            
        }

        return damneds;
    }
}
