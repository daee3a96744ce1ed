/*
 * A pooled popup that plays a positive or negative animation for a resource change, with a sprite
 * and a change text. IsResourceChangeAnimationPlaying marks whether it is busy. AnimationStarted
 * and AnimationCompleted set that flag, and AnimationCompleted also raises OnAnimationFinished so
 * the owner can reuse the popup.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ResourceAmountIndicatorChangeBehaviour : PoolableMonoBehaviour
{
    [SerializeField]
    private Image _resourceImage = default;

    [SerializeField]
    private TextMeshProUGUI _resourceChangeText = default;

    [SerializeField]
    private Animator _animator = default;

    /// <summary>
    /// Trigger names are serialized strings and must match the Animator's parameter names.
    /// </summary>
    [SerializeField]
    private string _animationTriggerPositive = "ResourceDisplayChangePositive";

    [SerializeField]
    private string _animationTriggerNegative = "ResourceDisplayChangeNegative";

    public event System.Action<ResourceAmountIndicatorChangeBehaviour> OnAnimationFinished;

    public bool IsResourceChangeAnimationPlaying { get; private set; }

    public void SetIndicatorDataAndPlay(Sprite resoruceSprite, string resourceChangeText, bool positive)
    {
        _resourceImage.overrideSprite = resoruceSprite;
        _resourceChangeText.text = resourceChangeText;
        _animator.SetTrigger(positive ? _animationTriggerPositive : _animationTriggerNegative);
        // Playing from the trigger on, so a change queued in the same frame waits for this one.
        IsResourceChangeAnimationPlaying = true;
    }

    public void AnimationStarted()
    {
        IsResourceChangeAnimationPlaying = true;
    }

    public void AnimationCompleted()
    {
        // The flag is cleared before the event, so listeners already see the popup as free.
        IsResourceChangeAnimationPlaying = false;
        OnAnimationFinished?.Invoke(this);
    }
}
