/*
 * Fills the hero's hand at the start of a player turn and animates the new cards into
 * PlayerSkillsPanel. It makes sure the piles exist and draws enough cards to bring the
 * non-ethereal hand count up to AbilityPoolSize. On turn 0 it also adds the cards the enemy
 * starter ability produced. Skill tooltips are off while cards are added. On an enemy redraw turn
 * control returns to EnterEnemyTurnState; otherwise the player-turn event is raised and
 * InitialReadrawState follows.
 */
using CoreGame.Abilities;
using CoreGame.Data.Game.Tactic;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*
 * Responsible for adding new abilities to player presentation(player skills panel) based on new abilities in  CoreGame.Data.Game.Tactic.BattleData class
 */
public class PickCardState : GameState
{

    [SerializeField]
    private PlayerSkillsPanel _skillPanel;

    private BattleData _battleData => GameData.Current.BattleData;

    [SerializeField]
    private float _waitTime = 0.3f;

    [SerializeField]
    private float _delay;

    protected override void OnActivate()
    {
        StartCoroutine(OnActiveCoroutine());
    }

    private IEnumerator OnActiveCoroutine()
    {
        GlobalSkillTooltip.IsTooltipActive = false;
        BattleData data = GameData.Current.BattleData;
        data.RefreshHandSize();
        _skillPanel.gameObject.SetActive(true);

        if (data.HeroesDrawPile == null)
        {
            data.InitPiles();
            CoreGame.Abilities.AbilityHelper.CreateDrawPile();
        }

        yield return new WaitForSeconds(_waitTime);
        // This is true only when a last played ability is recorded and the last played double card
        // is ethereal.
        bool isNextTurnLastCastWasEtherealEffect = false;
        if (!string.IsNullOrEmpty(_battleData.LastPlayingAbility))
        {
            isNextTurnLastCastWasEtherealEffect = CoreGame.Abilities.AbilityHelper.IsEtherealCard(DoubleCardDatabase.GetDoubleCard(_battleData.LastPlayingDoubleCard));
        }

        int numberOfCardEterealEffect = GetnumberOfCardEtherealEffect();

        // Ethereal cards in hand do not count towards the hand limit, so the draw happens only
        // when the counted hand is below AbilityPoolSize.
        if (data.HeroesAbilityPool.Count - numberOfCardEterealEffect < data.AbilityPoolSize)
        {
            // After an ethereal last cast nothing is drawn, unless it is an enemy redraw turn.
            if (!isNextTurnLastCastWasEtherealEffect || _battleData.IsEnemyRedrawTurn)
            {
                List<AbilityData> abilitiesList = new List<AbilityData>();

                // Example: with AbilityPoolSize 5 and a pool of 3 cards, 1 of them ethereal, 2
                // cards count and n = 3. An ethereal last cast on a redraw turn then lowers n to
                // 2.
                int n = Mathf.Clamp(data.AbilityPoolSize - (data.HeroesAbilityPool.Count - numberOfCardEterealEffect), 0, data.AbilityPoolSize);
                if (isNextTurnLastCastWasEtherealEffect)
                {
                    n--;
                }
                AbilityData ability = null;
                // The loop re-reads n on every pass, so each ethereal card drawn adds one more
                // draw, while a null draw still uses up a pass.
                for (int s = 0; s < n; s++)
                {
                    ability = CoreGame.Abilities.AbilityHelper.AddNewAbilityToAbilityPool();
                    if (ability != null)
                    {
                        ability.CardOrigin = CardOrigin.DrawPile;
                        ability.CardEndPosition = PileType.Hand;
                        abilitiesList.Add(ability);
                        if (CoreGame.Abilities.AbilityHelper.IsEtherealCard(DoubleCardDatabase.GetDoubleCard(ability.Id)))
                        {
                            n++;
                        }
                    }
                }
                // The starter ability result is replayed only on turn 0. Its discarded and
                // draw-pile cards are added to the list as they are, for the panel animation,
                // without changing their origin or end position.
                if (_battleData.EnemyStarterAbilityResult != null && _battleData.Turn == 0)
                {
                    foreach (var starterAbilityResult in _battleData.EnemyStarterAbilityResult.CharactersAbilityResult)
                    {
                        // Add new ability
                        for (int i = 0; i < starterAbilityResult.AdditionalSkillsCount; i++)
                        {
                            ability = CoreGame.Abilities.AbilityHelper.AddNewAbilityToAbilityPool();
                            // The draw pile can run out, so a null result is skipped, as in the
                            // normal draw loop.
                            if (ability == null)
                            {
                                continue;
                            }
                            ability.CardOrigin = CardOrigin.Enemy;
                            ability.CardEndPosition = PileType.Hand;
                            abilitiesList.Add(ability);
                        }

                        // Add drawn Skill to hand
                        foreach (var abilityDataItem in starterAbilityResult.DrawnSkillsToHand)
                        {
                            // Cards the starter ability drew straight to hand go into the pool
                            // directly rather than being drawn through AddNewAbilityToAbilityPool.
                            _battleData.HeroesAbilityPool.Add(abilityDataItem);
                            abilityDataItem.CardOrigin = CardOrigin.Enemy;
                            abilityDataItem.CardEndPosition = PileType.Hand;
                            abilitiesList.Add(abilityDataItem);
                        }


                        //Remot to discard pile
                        abilitiesList.AddRange(starterAbilityResult.DrawnSkillsToDiscard);

                        // Remove to draw pile
                        abilitiesList.AddRange(starterAbilityResult.DrawnSkills);
                    }
                }

                if (_battleData.Turn == 0)
                {
                    yield return new WaitForSeconds(_delay);
                }

                yield return _skillPanel.AddAbilitiesListItemsCoroutine(abilitiesList);
            }
        }

        GlobalSkillTooltip.IsTooltipActive = true;

        if (_battleData.IsEnemyRedrawTurn)
        {
            _battleData.CurrentFaction = CoreGame.Data.Enumerations.Faction.Enemy;
            stateMachine.GotoState<EnterEnemyTurnState>();
            yield break;
        }
        EventCallbacks.EventSystem.RaiseEvent<EventCallbacks.EnterPlayerTurnStateEventInfo>(null);

        stateMachine.GotoState<InitialReadrawState>();
    }

    protected override void OnActiveUpdate()
    {
    }

    protected override void OnDeactivate()
    {
    }

    /// <summary>
    /// Counts the pool entries whose double card is ethereal, skipping null entries and empty ids.
    /// </summary>
    private int GetnumberOfCardEtherealEffect()
    {
        int numberOfCardEterealEffect = 0;
        foreach (var ability in _battleData.HeroesAbilityPool)
        {
            if (ability != null && !string.IsNullOrEmpty(ability.Id))
            {
                if (CoreGame.Abilities.AbilityHelper.IsEtherealCard(DoubleCardDatabase.GetDoubleCard(ability.Id)))
                {
                    numberOfCardEterealEffect++;
                }
            }
        }
        return numberOfCardEterealEffect;
    }

}
