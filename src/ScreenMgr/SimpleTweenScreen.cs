/*
 * Animates the whole screen by scale: from zero to full size over 0.5 seconds with overshoot on
 * entry, and down to zero over 0.3 seconds on exit.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ScreenMgr
{
    public class SimpleTweenScreen : BaseScreen
    {
        public override void OnAnimationIn()
        {
            LeanTween.scale(gameObject, Vector3.one, 0.5f).setFrom(0).setEase(LeanTweenType.easeOutBack).setOnComplete(OnAnimationInEnd);
        }

        public override void OnAnimationOut()
        {
            LeanTween.scale(gameObject, Vector3.zero, 0.3f).setEase(LeanTweenType.easeOutCubic).setOnComplete(OnAnimationOutEnd);
        }
    }
}
