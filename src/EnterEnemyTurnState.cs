/*
 * Starts the enemy's turn by switching the faction to Enemy, filling the AI actions to cast
 * through AIHelper and hiding every aggro indicator. It then waits _waitTime seconds before moving
 * to OnStartTurnStatusEffectState. The wait is a countdown reduced by frame time in
 * OnActiveUpdate.
 */
using CoreGame.Data.Enumerations;
using CoreGame.Data.Game.Tactic;
using UnityEngine;
using Visuals.Characters;
using static AIHelper;

public class EnterEnemyTurnState : GameState
{
    [SerializeField]
    private GameObject _enemyTurnIndicator;

    [SerializeField]
    private float _waitTime = 1.5f;

    [SerializeField]
    private TMPro.TextMeshProUGUI _enemyTurnText;

    private BattleData _battleData => GameData.Current.BattleData;
    private float currTime;

    protected override void OnActivate()
    {
        _battleData.CurrentFaction = Faction.Enemy;

        FillAIActionsToCast();

        SingletonMonoBehaviour<CharacterViewManager>.Instance.HideAllAggroIndicators();

        currTime = _waitTime;
    }

    protected override void OnActiveUpdate()
    {
        currTime -= Time.deltaTime;

        // With the default 1.5 s at 60 frames per second, the countdown drops below zero after
        // about 90 frames.
        if (currTime < 0)
        {
            stateMachine.GotoState<OnStartTurnStatusEffectState>();
        }
    }

    protected override void OnDeactivate()
    {
        _enemyTurnIndicator.SetActive(false);
    }

    private void OnDisable()
    {
    }
}
