/*
 * Plays a screen transition: on entry every descendant RectTransform pops in from zero scale with
 * a random duration and delay, and on exit the whole canvas group fades out before the base
 * screen's out-end callback runs.
 */
using UnityEngine;

namespace ScreenMgr
{
    public class TweenedScreen : BaseScreen
    {
        public override void OnAnimationIn()
        {
            canvasGroup.alpha = 1f;

            RectTransform[] objs = GetComponentsInChildren<RectTransform>();
            foreach (Transform obj in objs)
            {
                // GetComponentsInChildren includes the screen's own RectTransform, so it is
                // skipped here; otherwise the whole screen would start at zero scale.
                if (obj.transform != transform)
                {
                    obj.localScale = new Vector3(0f, 0f, 0f);
                    LeanTween.scale(obj.gameObject, Vector3.one, Random.Range(0.2f, 0.7f)).setDelay(Random.Range(0f, 0.6f)).setEase(LeanTweenType.easeOutBack);
                }
            }

            // This end signal fires after a fixed 0.5 s, while child tweens finish between 0.2 s
            // and 1.3 s (0.7 s duration plus 0.6 s delay at most).
            LeanTween.delayedCall(0.5f, OnAnimationInEnd);
        }

        public override void OnAnimationOut()
        {
            LeanTween
                .value(gameObject, (float x) => { canvasGroup.alpha = x; }, 1f, 0f, 0.5f)
                .setEase(LeanTweenType.easeOutCubic)
                .setOnComplete(OnAnimationOutEnd);
        }
    }
}
