/*
 * Clears the hero's hand panel and ability pool, then removes ethereal cards found in the discard
 * pile from the playable pile. It then refreshes ability charges, clears the last played ability
 * and hands control to AfterReadrawStatusEffectState. Everything runs in one coroutine, so the
 * data changes happen only after the panel has finished removing its items.
 */
using System.Collections;
using CoreGame.Abilities;
using UnityEngine;

using CoreGame.Data.Ability;
using CoreGame.Data.Game.Tactic;

public class DiscardCardsState : GameState
{
    #region Properties

    private BattleData _battleData => GameData.Current.BattleData;

    #endregion

    #region GameState Implementation

    protected override void OnActivate()
    {
        RedrawCards();
    }

    private void RedrawCards()
    {
        StartCoroutine(RedrawCardsCoroutine());
    }

    private IEnumerator RedrawCardsCoroutine()
    {
        // Yielding the returned enumerator makes this coroutine wait until the panel has removed
        // all its items.
        yield return SingletonMonoBehaviour<PlayerSkillsPanel>.Instance.RemoveAllListItems();
        
        _battleData.ClearAbilityPool();

        // The discard pile is walked from the last entry to the first. Entries that are null or
        // have an empty id are skipped, and an entry is removed from the playable pile only when
        // its double card counts as ethereal.
        for (var index = _battleData.HeroesDiscardPile.Count - 1; index > -1; index--)
        {
            var ability = _battleData.HeroesDiscardPile[index];
            if (null != ability && !string.IsNullOrEmpty(ability.Id) && AbilityHelper.IsEtherealCard(DoubleCardDatabase.GetDoubleCard(ability.Id)))
            {
                // A fresh AbilityData carrying only the id and owner is passed, so removal goes by
                // those two values.
                _battleData.RemoveCardFromPlayablePile(new AbilityData() { Id  = ability.Id, Owner  = ability.Owner});
            }
        }
        SingletonMonoBehaviour<SacrumProfanumActionPanel>.Instance.SetupAbilityCharges();

        // The last played ability is cleared after the charges are set up, so nothing reads it as
        // still in play once the next state starts.
        _battleData.LastPlayingAbility = null;

        stateMachine.GotoState<AfterReadrawStatusEffectState>();
    }

    protected override void OnActiveUpdate() { }
    protected override void OnDeactivate() { }

    #endregion
}
