/*
 * Opens the player's turn after waiting _waitTime seconds. It hides the turn indicator, refreshes
 * the enemy ability queue, makes the player the current faction and initialises turn data. It then
 * routes the turn: the unfinished red half of a soulshard turn goes to SoulshardTurnState, a turn
 * with a slab still selected goes to DelayingEffectsState, and any other turn goes to
 * OnStartTurnStatusEffectState.
 */
using System.Collections;
using UnityEngine;

public class EnterPlayerTurnState : GameState
{
    [SerializeField]
    private GameObject _playerTurnIndicator;

    [SerializeField]
    private TMPro.TextMeshProUGUI _playerTurnText;
    [SerializeField]
    private float _waitTime;

    private CoreGame.Data.Game.Tactic.BattleData _battleData => GameData.Current.BattleData;

    protected override void OnActivate()
    {
        StartCoroutine(OnActive());
    }

    private IEnumerator OnActive()
    {
        yield return new WaitForSeconds(_waitTime);

        _playerTurnIndicator.SetActive(false);

        SingletonMonoBehaviour<EnemyAbilitiesQueuePanel>.Instance.RefreshQueueAnimated();
        GameData.Current.BattleData.CurrentFaction = CoreGame.Data.Enumerations.Faction.Player;
        _battleData.InitTurnData();
        // During a soulshard turn the slabs are not reset: its red half follows the blue one,
        // then the turn goes on.
        if (!_battleData.SoulshardTurnData.IsSoulshardTurn)
        {
            SingletonMonoBehaviour<SacrumProfanumActionPanel>.Instance.HideSlabsOutline();
            SingletonMonoBehaviour<SacrumProfanumActionPanel>.Instance.Setup();
        }
        else if (!_battleData.SoulshardTurnData.IsRedAbilityApplyed)
        {
            stateMachine.GotoState<SoulshardTurnState>();
            yield break;
        }
        else
        {
            _battleData.ClearSoulshardTurnData();
        }

        // This check comes after the soulshard branch, so a finished soulshard turn clears its
        // data and can still be routed to delaying effects.
        if (_battleData.SelectedSlab != null)
        {
            stateMachine.GotoState<DelayingEffectsState>();
            yield break;
        }

        stateMachine.GotoState<OnStartTurnStatusEffectState>();

        // Slab visuals are reset only on the path to start-of-turn effects, after that transition
        // has been requested.
        SingletonMonoBehaviour<SacrumProfanumActionPanel>.Instance.ResetSlabsVisuals();
    }

    protected override void OnActiveUpdate()
    {
    }

    protected override void OnDeactivate()
    {
    }
}
