/*
 * A battle rewards popup that lists each resource the current enemy grants, plus one card, and
 * closes once every listed reward has been clicked. Show fills each indicator with its base amount
 * and its bonus. Only indicators with a positive modified amount become clickable and take part in
 * navigation. Each click removes that indicator, plays a particle animation at its position and
 * rebuilds vertical navigation over the rest. When none remain, the popup invokes OnClosed, hides
 * and unregisters its input.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CoreGame.Data.Enumerations;
using DG.Tweening;
using I2.Loc;
using TMPro;
using Tools.uGUI;
using UnityEngine;
using UnityEngine.UI;

public class RewardsPopup : MonoBehaviour
{
    public Action OnClosed;
    
    [SerializeField] private Animator _particle;
    [SerializeField] private GameObject _mainContainer;
    [SerializeField] private RewardResourceAmountIndicatorBehaviour _obolsAmountText;
    [SerializeField] private RewardResourceAmountIndicatorBehaviour _soulshardsAmountText;
    [SerializeField] private RewardResourceAmountIndicatorBehaviour _skullsAmountText;
    [SerializeField] private RewardResourceAmountIndicatorBehaviour _filthAmountText;
    [SerializeField] private RewardResourceAmountIndicatorBehaviour _desiresAmountText;
    [SerializeField] private RewardResourceAmountIndicatorBehaviour _idolsAmountText;
    [SerializeField] private RewardResourceAmountIndicatorBehaviour _relicsAmountText;
    [SerializeField] private RewardResourceAmountIndicatorBehaviour _cardsAmountText;

    private List<RewardResourceAmountIndicatorBehaviour> _activeRewardsIndicators = new();
    /// <summary>
    /// One input context is used for the popup's whole lifetime. SetupNavigation fills in its
    /// selection targets.
    /// </summary>
    private UiInputContext _inputContext = new UiInputContext(true, null, 7);
    
    private void Awake()
    {
        _mainContainer.SetActive(false);
    }

    private void Hide()
    {
        // OnClosed runs before the container is hidden and input is unregistered.
        OnClosed?.Invoke();
        _mainContainer.SetActive(false);
        UnregisterInput();
    }

    public void Show()
    {
        _mainContainer.SetActive(true);
        
        // Without reward data, only the card reward is set up.
        var rewardsData = GameData.Current.BattleData.CurrentEnemy.BattleRewardData;
        if (rewardsData != null)
        {
            InitializeResourceAmount(_obolsAmountText, rewardsData[ResourceType.Obols], ResourcesHelper.GetModifiedBattleRewardResourceAmount(rewardsData, ResourceType.Obols));
            InitializeResourceAmount(_soulshardsAmountText, rewardsData[ResourceType.Soulshards], ResourcesHelper.GetModifiedBattleRewardResourceAmount(rewardsData, ResourceType.Soulshards));
            InitializeResourceAmount(_skullsAmountText, rewardsData[ResourceType.Skulls], ResourcesHelper.GetModifiedBattleRewardResourceAmount(rewardsData, ResourceType.Skulls));
            InitializeResourceAmount(_filthAmountText, rewardsData[ResourceType.Filth], ResourcesHelper.GetModifiedBattleRewardResourceAmount(rewardsData, ResourceType.Filth)); 
            InitializeResourceAmount(_desiresAmountText, rewardsData[ResourceType.Desires], ResourcesHelper.GetModifiedBattleRewardResourceAmount(rewardsData, ResourceType.Desires));
            InitializeResourceAmount(_idolsAmountText, rewardsData[ResourceType.Idols], ResourcesHelper.GetModifiedBattleRewardResourceAmount(rewardsData, ResourceType.Idols));
            InitializeResourceAmount(_relicsAmountText, rewardsData[ResourceType.Relics], ResourcesHelper.GetModifiedBattleRewardResourceAmount(rewardsData, ResourceType.Relics));
        }

        // The card reward is always one with no bonus, so it is always added as clickable.
        InitializeResourceAmount(_cardsAmountText, 1, 1);
        SetupNavigation();
        RegisterInput();
    }

    private void RegisterInput()
    {
        UiInputListener.RegisterContext(_inputContext);
    }

    private void UnregisterInput()
    {
        UiInputListener.UnregisterContext(_inputContext);
    }

    private void SetupNavigation()
    {
        // With no indicators left there is nothing to select, so the previous selection targets
        // are kept.
        if (_activeRewardsIndicators.Count == 0)
        {
            return;
        }
        
        // Links the remaining indicators' Selectable components in list order. The first indicator
        // is set as both FirstToSelect and LastSelected.
        _activeRewardsIndicators.Select(li => li.GetComponent<Selectable>()).SetupControlsVerticalNavigation();
        _inputContext.FirstToSelect = _activeRewardsIndicators[0].gameObject;
        _inputContext.LastSelected = _inputContext.FirstToSelect;

        if (InputHelper.IsGamepadMode())
        {
            // Only gamepad mode moves the event system's selection. Otherwise nothing is
            // preselected here.
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(_inputContext.FirstToSelect);
        }
    }

    private void InitializeResourceAmount(RewardResourceAmountIndicatorBehaviour rewardResourceAmountIndicatorBehaviour, int baseAmount, int modifiedAmount)
    {
        // Base 10 and modified 15 give a bonus of 5. A modified amount of 0 or less leaves the
        // indicator unsubscribed and out of the active list.
        var bonusAmount = modifiedAmount - baseAmount;
        rewardResourceAmountIndicatorBehaviour.InitializeResourceAmount(baseAmount, bonusAmount);
        if (modifiedAmount > 0)
        {
            rewardResourceAmountIndicatorBehaviour.OnClick += ResourceAmountIndicatorOnClicked;
            _activeRewardsIndicators.Add(rewardResourceAmountIndicatorBehaviour);
        }
    }

    private void ResourceAmountIndicatorOnClicked(RewardResourceAmountIndicatorBehaviour rewardIndicator)
    {
        // Stopping coroutines cuts short any particle animation still running, so the next one
        // starts cleanly at the new position.
        StopAllCoroutines();
        _particle.gameObject.SetActive(false);
        _activeRewardsIndicators.Remove(rewardIndicator);
        if (_activeRewardsIndicators.Count == 0)
        {
            // After the last reward Hide runs, but the particle still plays, and SetupNavigation
            // returns early on the empty list.
            Hide();
        }
        
        StartCoroutine(ParticlesCoroutine(rewardIndicator.transform.position));
        SetupNavigation();
    }

    private IEnumerator ParticlesCoroutine(Vector3 position)
    {
        _particle.gameObject.SetActive(true);
        _particle.transform.position = position;
        // Waits for the length of the first clip in the particle's animator controller, then hides
        // the particle.
        var animationLength = _particle.runtimeAnimatorController.animationClips[0].length;
        yield return new WaitForSeconds(animationLength);
        _particle.gameObject.SetActive(false);

    }
}
