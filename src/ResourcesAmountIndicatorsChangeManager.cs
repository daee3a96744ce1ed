/*
 * Shows resource-change popups one at a time for each resource type. Resource events from
 * meta-progression and campaign data are turned into colored, signed labels, placed in a per-type
 * queue, and played on the indicator registered for that type. When an indicator's animation
 * finishes, the next queued entry for its type is requested. Requests are deferred to the end of
 * the frame and run together by one coroutine. Changes queued before Start are kept and flushed
 * once the indicators are registered.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Extensions;
using Tools;
using UnityEngine;
using Visuals;

public class ResourcesAmountIndicatorsChangeManager : SingletonMonoBehaviour<ResourcesAmountIndicatorsChangeManager>
{
    /// <summary>
    /// For each type, a FIFO of icon, rich-text label and positive flag still waiting to play.
    /// </summary>
    private Dictionary<ResourceType, Queue<Tuple<Sprite, string, bool>>> _queuedResourcesChanges =
        new Dictionary<ResourceType, Queue<Tuple<Sprite, string, bool>>>();

    private Dictionary<ResourceType, ResourceAmountIndicatorChangeBehaviour> _resourceTypeAmountIndicatorChangeBehaviours =
        new Dictionary<ResourceType, ResourceAmountIndicatorChangeBehaviour>();

    private Action _sheduledEndOfFrameActions;
    private IEnumerator _sheduledEndOfFrameActionsCoroutine;

    #region Unity lifecycle

    /// <summary>
    /// Indicators are registered before the event subscriptions, so no change can arrive with an
    /// empty map; PlayAllQueuedChanges then starts anything queued earlier.
    /// </summary>
    private void Start()
    {
        InitializeResourceAmountIndicatorChangeBehaviours();
        PlayerProfileData.Instance.PlayerMetaProgressionData.OnResourceChanged +=
            ResourceDataOnResourceChanged;
        PlayerProfileData.Instance.GameData.CampaignData.OnResourceChanged +=
            ResourceDataOnResourceChanged;
        PlayAllQueuedChanges();
    }
    #endregion

    private void InitializeResourceAmountIndicatorChangeBehaviours()
    {
        // Includes inactive children. Each indicator is keyed by its last assigned type, so when
        // two share a type, the later one overwrites the earlier.
        var resourceAmountIndicatorChangeBehaviours = GetComponentsInChildren<ResourceAmountIndicatorChangeBehaviour>(true);
        foreach (var changeBehaviour in resourceAmountIndicatorChangeBehaviours)
        {
            var sourceBehaviour = changeBehaviour.GetComponent<ResourceAmountIndicatorBehaviour>();
            var assignedResourceType = sourceBehaviour.LastAssignedResourceType;
            _resourceTypeAmountIndicatorChangeBehaviours[assignedResourceType] = changeBehaviour;
            sourceBehaviour.OnResourceAssigned += ResourceAmountIndicatorBehaviourOnResourceAssigned;

            changeBehaviour.OnAnimationFinished +=
                ResourceAmountIndicatorChangeBehaviourOnAnimationFinished;
        }
    }

    /// <summary>
    /// Moves the indicator's entry to its new type, replacing any indicator already mapped there.
    /// Returning straight after changing the dictionary matters, because enumerating on after
    /// adding a key throws.
    /// </summary>
    private void ResourceAmountIndicatorBehaviourOnResourceAssigned(ResourceAmountIndicatorBehaviour resourceAmountIndicatorBehaviour,
                                                                    ResourceType assignedResourceType)
    {
        var changeBehaviour = resourceAmountIndicatorBehaviour.GetComponent<ResourceAmountIndicatorChangeBehaviour>();
        foreach (var keyValuePair in _resourceTypeAmountIndicatorChangeBehaviours)
        {
            if (keyValuePair.Value == changeBehaviour)
            {
                _resourceTypeAmountIndicatorChangeBehaviours.Remove(keyValuePair.Key);
                _resourceTypeAmountIndicatorChangeBehaviours[assignedResourceType] = changeBehaviour;
                return;
            }
        }
    }

    private void ResourceAmountIndicatorChangeBehaviourOnAnimationFinished(ResourceAmountIndicatorChangeBehaviour
                                                                               resourceAmountIndicatorChangeBehaviour)
    {
        var resourceType = GetResourceTypeFromBehaviour(resourceAmountIndicatorChangeBehaviour);
        // Unspecified is what GetResourceTypeFromBehaviour returns for an unmapped indicator, so
        // such indicators request nothing.
        if (resourceType == ResourceType.Undefined || resourceType == ResourceType.Unspecified)
            return;

        SheduleActionForEndOfFrame(() => ShowNextResourceChangeFromTheQueue(resourceType));
    }

    public void QueueResourceChangeDisplay(ResourceType resourceType,
                                           int resourceChangeAmount,
                                           bool positive)
    {
        var icon = GameSettings.UiSettings.GetResourceTypeIcon(resourceType);
        if (!_queuedResourcesChanges.ContainsKey(resourceType))
        {
            _queuedResourcesChanges[resourceType] = new Queue<Tuple<Sprite, string, bool>>();
        }

        // The color follows the positive flag, while the sign comes from the amount. For an amount
        // of -5, the label holds GetSignString's text for -5, then 5 from Mathf.Abs, wrapped in
        // the chosen color tag.
        var valueColor = positive ? GameSettings.UiSettings.PositiveColor : GameSettings.UiSettings.NegativeColor;
        var sign       = TextToolbox.GetSignString(resourceChangeAmount, 0f);
        var tag        = $"{TextToolbox.GetColorOpeningTag(valueColor)}{sign}{Mathf.Abs(resourceChangeAmount)}{TextToolbox.ColorClosingTag}";
        _queuedResourcesChanges[resourceType].Enqueue(new Tuple<Sprite, string, bool>(icon,
            tag,
            positive));

        // Without an instance, the entry stays queued until Start's PlayAllQueuedChanges picks it
        // up.
        if (IsInstantiated)
            Instance.SheduleActionForEndOfFrame(() => ShowNextResourceChangeFromTheQueue(resourceType));
    }

    /// <summary>
    /// Plays at most one entry per call. If the type has no indicator or an animation is running,
    /// the queue is left intact, and the animation-finished callback pulls the next entry later.
    /// </summary>
    private void ShowNextResourceChangeFromTheQueue(ResourceType resourceType)
    {
        if (!_resourceTypeAmountIndicatorChangeBehaviours.ContainsKey(resourceType))
        {
            Debug.Log($"Resource amount indicator change manager doesn't have a behaviour for resource type: {resourceType.ToString().WrapInDebugColorTag(Color.green)}, available behaviours: {_resourceTypeAmountIndicatorChangeBehaviours.Keys.ContentsToDebugColorString(new[] { Color.cyan, Color.yellow }, ", ")}");
            return;
        }

        var changeBehaviour = _resourceTypeAmountIndicatorChangeBehaviours[resourceType];
        if (changeBehaviour.IsResourceChangeAnimationPlaying)
            return;

        if (_queuedResourcesChanges.ContainsKey(resourceType) && _queuedResourcesChanges[resourceType].Count > 0)
        {
            var nextData = _queuedResourcesChanges[resourceType].Dequeue();
            changeBehaviour.SetIndicatorDataAndPlay(nextData.Item1,
                nextData.Item2,
                nextData.Item3);
        }
    }

    /// <summary>
    /// Starts only the head entry of each type; the rest follow through the animation-finished
    /// chain.
    /// </summary>
    private void PlayAllQueuedChanges()
    {
        foreach (var resourceType in _queuedResourcesChanges.Keys)
        {
            ShowNextResourceChangeFromTheQueue(resourceType);
        }
    }

    private void SheduleActionForEndOfFrame(Action action, bool exclusive = true)
    {
        if (exclusive)
        {
            if (_sheduledEndOfFrameActions != null)
            {
                if (_sheduledEndOfFrameActions.GetInvocationList().Contains(action))
                {
                    return;
                }
            }
        }

        // Actions are combined into one multicast delegate, and a coroutine starts only when none
        // is pending, so every action scheduled in a frame runs in a single batch.
        _sheduledEndOfFrameActions += action;

        if (_sheduledEndOfFrameActionsCoroutine == null)
        {
            _sheduledEndOfFrameActionsCoroutine = SheduledEndOfFrameActionsCoroutine();
            StartCoroutine(_sheduledEndOfFrameActionsCoroutine);
        }
    }

    private IEnumerator SheduledEndOfFrameActionsCoroutine()
    {
        yield return new WaitForEndOfFrame();
        // Snapshots and clears the pending state before invoking, so actions scheduled during
        // invocation start a new coroutine instead of being dropped or run twice.
        var temp = _sheduledEndOfFrameActions;
        _sheduledEndOfFrameActionsCoroutine = null;
        _sheduledEndOfFrameActions          = null;
        temp?.Invoke();
    }

    #region Callbacks

    private void ResourceDataOnResourceChanged(ResourceType resourceType, int newResourceAmount, int resourceAmountDelta)
    {
        // The delta is both the displayed amount and the sign test, so a delta of 0 is shown in
        // the negative color.
        QueueResourceChangeDisplay(resourceType, resourceAmountDelta, resourceAmountDelta > 0);
    }

    #endregion

    #region Helpers

    /// <summary>
    /// Reverse lookup by linear scan of the map, returning Unspecified when the indicator isn't
    /// mapped.
    /// </summary>
    private ResourceType GetResourceTypeFromBehaviour(ResourceAmountIndicatorChangeBehaviour resourceAmountIndicatorChangeBehaviour)
    {
        foreach (var keyValuePair in _resourceTypeAmountIndicatorChangeBehaviours)
        {
            if (keyValuePair.Value == resourceAmountIndicatorChangeBehaviour)
            {
                return keyValuePair.Key;
            }
        }

        return ResourceType.Unspecified;
    }

    #endregion

    protected override void OnDestroy()
    {
        base.OnDestroy();
        PlayerProfileData.Instance.PlayerMetaProgressionData.OnResourceChanged -=
            ResourceDataOnResourceChanged;
        PlayerProfileData.Instance.GameData.CampaignData.OnResourceChanged -=
            ResourceDataOnResourceChanged;
    }
}
