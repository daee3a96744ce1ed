/*
 * Sets up a battle in one coroutine. It waits for BattleManager to initialise, binds the damned
 * views to the hero's active damned, and resets the base stats of the hero and the current enemy.
 * It then applies the damned effects, builds the AI ability queue and the slab panel, and hands
 * over to EnemyStatrterAbilityState. Stat effect panels are refreshed only after all damned
 * effects have been applied, so they show the combined result.
 */
using Assets.Scripts.CoreGame.Data.Souls;
using CoreGame.Battle;
using EventCallbacks;
using UnityEngine;
using UnityEngine.UI;

public class InitBattleState : GameState
{
    [SerializeField]
    private BattleManager _battleManager;

    [SerializeField]
    private Button _pauseButton;

    [SerializeField]
    private GameObject _topBar;

    private CoreGame.Data.Game.Tactic.BattleData _battleData => GameData.Current.BattleData;

    protected override void OnActivate()
    {
        StartCoroutine(InitBattleCoroutine());
    }

    private void InitAIAbilitiesAndTargets()
    {
        // Tutorial fights lock the pause button and hide the top bar when one is assigned.
        if (GameData.CurrentNodeType == CampaignMapNodeType.TutorialFight)
        {
            _pauseButton.interactable = false;
            if (_topBar != null)
            {
                _topBar.SetActive(false);
            }
        }

        AIHelper.GenerateAbilityQueue();
        _battleData.RefreshEnemyQueue();

        SingletonMonoBehaviour<SacrumProfanumActionPanel>.Instance.Setup();
        SingletonMonoBehaviour<SacrumProfanumActionPanel>.Instance.SetupAbilityCharges();
    }

    private System.Collections.IEnumerator InitBattleCoroutine()
    {
        yield return _battleManager.InitializeBattle();

        SingletonMonoBehaviour<DamnedView>.Instance.Init(_battleData.Hero.ActiveDamned);
        SingletonMonoBehaviour<TemperedDamnedView>.Instance.Init(_battleData.Hero.ActiveDamned);

        var iFighters = new System.Collections.Generic.List<CoreGame.Data.Characters.Character>();
        iFighters.Add(_battleData.Hero);
        iFighters.Add(_battleData.CurrentEnemy);
        _battleData.CurrentEnemy.ApplyHpChange(50000);

        foreach (var item in iFighters)
        {
            // Both fighters have their base stats reset before any of the damned effects below is
            // applied.
            item.ResetBaseStats();
        }

        DamnedEffectHelper.ApplyReduceArmoreSoulEffect();
        DamnedEffectHelper.ApplyHealSoulEffect();
        DamnedEffectHelper.ApplyHeroReadrawEffect();
        DamnedEffectHelper.ApplyEnemyReadrawEffect();

        DamnedEffectHelper.ApplyGainEnemyStatuslEffectDamnedEffect();
        DamnedEffectHelper.ApplyGainPlayerStatuslEffectDamnedEffect();

        foreach (var item in iFighters)
        {
            item.View.RefreshStatEffectsPanel();
        }

        _battleData.CurrentEnemy.View.RefreshStatEffectsPanel();

        InitAIAbilitiesAndTargets();

        stateMachine.GotoState<EnemyStatrterAbilityState>();

        // The hero becomes active fighter only after the transition to the starter-ability state
        // has been requested.
        GameData.Current.BattleData.ActiveFighter = GameData.Current.BattleData.Hero;
    }

    protected override void OnActiveUpdate()
    {
    }

    protected override void OnDeactivate()
    {
    }
}
