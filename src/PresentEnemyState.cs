/*
 * Plays the enemy introduction at the start of a battle and then hands over to the player's turn.
 * PresentationCoroutine hides the slabs, shows the localized enemy name over a background and
 * plays the presentation sound. If the enemy has a taunt, it plays that on a close-up camera and
 * waits for its length. Once the presentation is hidden and the enemy widget and slabs are set up,
 * OnTauntAnimEnd returns the camera, sets the enemy to idle and starts MonitorCameraLive. That
 * coroutine waits until the close-up camera is no longer live, then shows the body parts, sets the
 * enemy faction and moves to EnterPlayerTurnState.
 */
using System.Collections;
using Cinemachine;
using CoreGame.Data.Enumerations;
using DG.Tweening;
using I2.Loc;
using TMPro;
using Visuals.Characters;
using UnityEngine;
using UnityEngine.UI;

//Player State where the enemy presentation screen is displayed, and the present enemy coroutine is ran.
public class PresentEnemyState : GameState
{
    [SerializeField]
    private CinemachineVirtualCamera _enemyCloseUpCamera;
    
    [SerializeField]
    private CinemachineVirtualCamera _normalCamera;
    
    [SerializeField]
    private GameObject _enemyPresentationContainer;

    [SerializeField]
    private TextMeshProUGUI _enemyNameText;
    
    [SerializeField]
    private EnemyWidget _enemyWidget;
    
    [SerializeField]
    private GameObject _presentationBG;
    
    [SerializeField]
    private CombatLog _combatLog;
    
    [SerializeField]
    private float _bodypartPresentationDuratoion;
    
    [SerializeField]
    private BodyPartPresentationPanel _bodyPartPresentationPanel;

    private CoreGame.Data.Game.Tactic.BattleData _battleData => GameData.Current.BattleData;
    
    protected override void OnActivate()
    {
        StartCoroutine(OnActiveCoroutine());
    }

    private IEnumerator OnActiveCoroutine()
    {
        yield return PresentationCoroutine();
    }

    private IEnumerator PresentationCoroutine()
    {
        SingletonMonoBehaviour<SacrumProfanumActionPanel>.Instance.HideSlads();
        _presentationBG.SetActive(true);
        var enemy = GameData.Current.BattleData.CurrentEnemy;
        _enemyPresentationContainer.SetActive(true);
        _enemyNameText.text = LocalizationManager.GetTranslation(GameData.Current.BattleData.CurrentEnemy.Name);

        // The existence of the "taunt" animation decides whether the taunt plays, and its duration
        // sets the wait.
        var tauntAnimation = enemy.View.SkeletonAnimation.skeleton.Data.FindAnimation("taunt");
        

        SingletonMonoBehaviour<AudioManager>.Instance.PlaySfx(enemy.PresentationSfx);
        if (tauntAnimation != null)
        {
            enemy.View.PlayAnimation("taunt", false, OnTauntAnimEnd);
            // A priority of 10 lets the close-up camera take over from Cinemachine cameras with a
            // lower priority while the taunt plays.
            _enemyCloseUpCamera.Priority = 10;
            yield return new WaitForSeconds(tauntAnimation.Duration);
        }
        SingletonMonoBehaviour<CharacterViewManager>.Instance.RefreshStatBuffPanels();
        
        _presentationBG.SetActive(false);
        _enemyPresentationContainer.SetActive(false);
        
        _enemyWidget.Init();
        yield return SingletonMonoBehaviour<SacrumProfanumActionPanel>.Instance.SetupAnimationCoroutine();
        // Without a taunt, the callback runs only after the slab setup animation has finished.
        if (tauntAnimation == null)
        {
            OnTauntAnimEnd();
        }
    }

    protected override void OnActiveUpdate()
    {
    }

    protected override void OnDeactivate()
    {
    }

    /// <summary>
    /// Moving on to the player turn hangs on this callback; if the enemy has no taunt, it is called
    /// at the end of the presentation instead.
    /// </summary>
    private void OnTauntAnimEnd()
    {
        _enemyCloseUpCamera.Priority = 0;
        GameData.Current.BattleData.CurrentEnemy.View.PlayAnimation("idle", true);
        StartCoroutine(MonitorCameraLive());
    }
    
    private IEnumerator MonitorCameraLive()
    {
        // IsLive stays true while the camera is live or still blending, so this waits until the
        // cut back finishes before the body parts appear.
        while (_enemyCloseUpCamera.IsLive)
        {
            yield return null;
        }
        
        foreach (var bodyPart in GameData.Current.BattleData.CurrentEnemy.BodyParts)
        {
            bodyPart.View.gameObject.SetActive(true);
        }
        
        GameData.Current.BattleData.CurrentFaction = Faction.Enemy;
        var action = _battleData.CurrentAiAction;

        stateMachine.GotoState<EnterPlayerTurnState>();
    }
}
