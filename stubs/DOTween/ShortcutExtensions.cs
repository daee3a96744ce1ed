// Stand-in for the DOTween tweening plug-in (plug-in not here).
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>The DO* shortcuts: each tween captures its start value when it starts and targets the object it is called on.</summary>
    public static class ShortcutExtensions
    {
        /// <summary>
        /// DOTween's DOMove, DOMoveY, DOLocalMove and DOLocalMoveX also take an optional snapping
        /// flag that rounds the moved values to whole numbers; these stub shortcuts have no such
        /// parameter.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = default;
            return new Tweener(target, duration, () => start = target.position, t => target.position = Lerp(start, endValue, t));
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            float start = 0f;
            return new Tweener(target, duration, () => start = target.position.y, t =>
            {
                Vector3 p = target.position;
                target.position = new Vector3(p.x, Lerp(start, endValue, t), p.z);
            });
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = default;
            return new Tweener(target, duration, () => start = target.localPosition, t => target.localPosition = Lerp(start, endValue, t));
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            float start = 0f;
            return new Tweener(target, duration, () => start = target.localPosition.x, t =>
            {
                Vector3 p = target.localPosition;
                target.localPosition = new Vector3(Lerp(start, endValue, t), p.y, p.z);
            });
        }

        /// <summary>Fast mode: each Euler axis turns the short way round.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 start = default;
            Vector3 change = default;
            return new Tweener(target, duration, () =>
            {
                start = target.eulerAngles;
                change = new Vector3(ShortAngle(endValue.x - start.x), ShortAngle(endValue.y - start.y), ShortAngle(endValue.z - start.z));
            }, t => target.rotation = Quaternion.Euler(start + change * t));
        }

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            Quaternion start = default;
            return new Tweener(target, duration, () => start = target.rotation, t => target.rotation = Quaternion.SlerpUnclamped(start, endValue, t));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = default;
            return new Tweener(target, duration, () => start = target.localScale, t => target.localScale = Lerp(start, endValue, t));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            float start = 0f;
            return new Tweener(target, duration, () => start = target.localScale.x, t =>
            {
                Vector3 s = target.localScale;
                target.localScale = new Vector3(Lerp(start, endValue, t), s.y, s.z);
            });
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            float start = 0f;
            return new Tweener(target, duration, () => start = target.localScale.y, t =>
            {
                Vector3 s = target.localScale;
                target.localScale = new Vector3(s.x, Lerp(start, endValue, t), s.z);
            });
        }

        /// <summary>Moves along the path from the transform's position at the start; the eased value is the share of the path's length.</summary>
        public static TweenerCore<Vector3, Path, PathOptions> DOPath(this Transform target, Path path, float duration, PathMode pathMode = PathMode.Full3D)
        {
            // pathMode is never read here; in DOTween it only affects how the target is turned to
            // face along the path, not the positions it moves through.
            return new TweenerCore<Vector3, Path, PathOptions>(target, duration, () => path.Build(target.position), t => target.position = path.GetPoint(t));
        }

        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            float start = 0f;
            return new Tweener(target, duration, () => start = target.volume, t => target.volume = Lerp(start, endValue, t));
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float start = 0f;
            return new Tweener(target, duration, () => start = target.alpha, t => target.alpha = Lerp(start, endValue, t));
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            float start = 0f;
            return new Tweener(target, duration, () => start = target.color.a, t =>
            {
                Color c = target.color;
                c.a = Lerp(start, endValue, t);
                target.color = c;
            });
        }

        public static Tweener DOValue(this Slider target, float endValue, float duration, bool snapping = false)
        {
            float start = 0f;
            return new Tweener(target, duration, () => start = target.value, t =>
            {
                float v = Lerp(start, endValue, t);
                target.value = snapping ? Mathf.Round(v) : v;
            });
        }

        /// <summary>Kills the tweens whose target is this very component (not its transform).</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        private static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        private static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return a + (b - a) * t;
        }

        private static float ShortAngle(float degrees)
        {
            degrees %= 360f;
            if (degrees > 180f)
            {
                degrees -= 360f;
            }
            else if (degrees < -180f)
            {
                degrees += 360f;
            }

            return degrees;
        }
    }
}
