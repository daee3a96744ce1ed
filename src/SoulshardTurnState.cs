/*
 * Battle state that applies a soulshard's two abilities over two activations, then hands off to
 * the camera animation state. The first activation moves the selected card to the played position
 * and casts the blue ability. The next casts the red ability, starts a coroutine that moves the
 * matching double card to the discard pile, and applies two bonus effects. Progress lives in the
 * battle's SoulshardTurnData flags, not in this component.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CoreGame.Abilities;
using CoreGame.Data;
using CoreGame.Data.Ability;
using CoreGame.Data.Characters;
using CoreGame.Data.Game.Tactic;
using UnityEngine;

public class SoulshardTurnState : GameState
{
    [SerializeField] 
    private HandCardsInteractionManager _handCardsInteractionManager;
    [SerializeField] 
    private GameObject _interactionMask;

    /// <summary>
    /// Holds the latest cast result so that the transition in OnActivate can pass it on.
    /// </summary>
    private CoreGame.Abilities.AbilityResult result;
    
    private BattleData _battleData => GameData.Current.BattleData;
    private SoulshardTurnData _soulshardTurnData => _battleData.SoulshardTurnData;

    protected override void OnActivate()
    {
        if (!_soulshardTurnData.IsBlueAbilityApplyed)
        {
            SingletonMonoBehaviour<HandCardsManager>.Instance.SendCardToPlayedCardPosition(_battleData.SelectedCard);
            
            // The flag is set before casting, so the next activation takes the red branch.
            _soulshardTurnData.IsBlueAbilityApplyed = true;
            ApplySoulshardAbility(_soulshardTurnData.BlueAbility);
        }
        else if (!_soulshardTurnData.IsRedAbilityApplyed)
        {
            _soulshardTurnData.IsRedAbilityApplyed = true;
            ApplySoulshardAbility(_soulshardTurnData.RedAbility);
            
            StartCoroutine(RemoveListItemCoroutine());

            DamnedEffectHelper.ApplySoulshardBonus1Effect();
            DamnedEffectHelper.ApplySoulshardBonus2Effect();
        }
        
        // This runs on every activation; if both flags are already set, it passes on the result of
        // the previous cast, or null before any cast.
        stateMachine.GotoState<AnimuCameraState, AnimuCameraState.Data>(new AnimuCameraState.Data { abilityResult = result });
    }
    
    private void ApplySoulshardAbility(CoreGame.Data.Ability.Ability ability)
    {
        // Only the first possible target is used.
        var target = AbilityHelper.GetPossibleTargets(ability.PossibleTarget).FirstOrDefault();
        _handCardsInteractionManager.CancelCurrentDraggedCard();
        result = CastAbility(target.Character, ability);

        _battleData.Hero.View.RefreshStatEffectsPanel();

        // Each soulshard ability counts as a played card, so a full turn adds two.
        _battleData.CardsPlayed++;
    }
    
    private CoreGame.Abilities.AbilityResult CastAbility(Character target, CoreGame.Data.Ability.Ability ablity)
    {
        _battleData.LastPlayingAbility = ablity.ToString();

        // Скрываем тултип
        SingletonMonoBehaviour<CardTooltip>.Instance.HideTooltip();

        _ = _battleData.AbilityOwner;
        _battleData.AbilityTarget = target;

        var abilityResult = AbilityHelper.PerformAbility(ablity.Id, target);

        _battleData.LastPlayingHeroCardAbilityResult = abilityResult;

        return abilityResult;
    }

    protected override void OnActiveUpdate()
    {
    }

    protected override void OnDeactivate()
    {
    }

    private IEnumerator RemoveListItemCoroutine()
    {
        // The mask blocks interaction during the one-second wait and the removal from the list.
        _interactionMask.SetActive(true);
        
        yield return new WaitForSeconds(1);
        
        var targetCard = _battleData.HeroesAbilityPool
            .Where(x => x.Id == _soulshardTurnData.DoubleCardId)
            .FirstOrDefault();

        // With no matching card in the pool, it stops here after clearing SelectedCard and
        // deactivating the mask.
        if (targetCard == null)
        {
            _battleData.SelectedCard = null;
            _interactionMask.SetActive(false);
            yield break;
        }
        
        _battleData.HeroesDiscardPile.Add(targetCard);
        _battleData.HeroesAbilityPool.Remove(targetCard);
        
        // The coroutine waits for the panel to remove the selected card before clearing
        // SelectedCard.
        yield return SingletonMonoBehaviour<PlayerSkillsPanel>.Instance.RemoveListItem(_battleData.SelectedCard);
        
        _battleData.SelectedCard = null;
        
        yield return null;
        
        _interactionMask.SetActive(false);
    }
}
