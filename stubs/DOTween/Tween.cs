// Stand-in for the DOTween tweening plug-in (plug-in not here).
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// DOTween's Ease set is larger; eases such as InOutBack, InElastic, OutElastic or InBounce do
    /// not exist in this stub.
    /// </summary>
    public enum Ease
    {
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        InOutQuad,
        InCubic,
        OutCubic,
        InOutCubic,
        InExpo,
        OutExpo,
        InOutExpo,
        InBack,
        OutBack,
        OutBounce
    }

    /// <summary>
    /// DOTween also offers LoopType.Incremental, which this stub lacks.
    /// </summary>
    public enum LoopType
    {
        Restart,
        Yoyo
    }

    /// <summary>
    /// DOTween also has FastBeyond360, WorldAxisAdd and LocalAxisAdd; only Fast exists here, and
    /// DORotate never reads the mode.
    /// </summary>
    public enum RotateMode
    {
        Fast
    }

    public enum PathType
    {
        Linear,
        CatmullRom
    }

    /// <summary>
    /// DOTween also has Ignore and TopDown2D here.
    /// </summary>
    public enum PathMode
    {
        Full3D,
        Sidescroller2D
    }

    /// <summary>Playback shared by tweeners and sequences: delay, loops, completion and kill.</summary>
    public abstract class Tween
    {
        public TweenCallback onComplete;

        internal object Target;
        internal float Duration;
        internal Ease EaseType = Ease.OutQuad;
        internal int Loops = 1;
        internal LoopType LoopType;
        internal bool IsSequenced;
        internal bool IsComplete;
        internal bool Started;
        private float _position;
        private int _loop;

        public bool active { get; internal set; } = true;

        internal float FullDuration => Duration <= 0f ? 0f : Loops < 0 ? float.PositiveInfinity : Duration * Loops;

        internal bool TargetMissing => Target is UnityEngine.Object o && o == null;

        public void Kill(bool complete = false)
        {
            if (!active)
            {
                return;
            }

            if (complete && !IsComplete && Loops >= 0)
            {
                Goto(FullDuration);
            }

            active = false;
            OnKilled();
        }

        public CustomYieldInstruction WaitForCompletion()
        {
            return new WaitForTweenCompletion(this);
        }

        internal abstract void Startup();

        /// <summary>Shows the tween at a time inside one loop (already flipped for yoyo).</summary>
        internal abstract void Apply(float loopTime);

        internal virtual void OnRestartLoop()
        {
        }

        internal virtual void OnKilled()
        {
        }

        internal void Step(float deltaTime)
        {
            if (TargetMissing)
            {
                Kill();
                return;
            }

            try
            {
                Goto(_position + deltaTime);
            }
            catch (Exception e) when (!EngineLoop.ThrowExceptions)
            {
                // DOTween's safe mode: a failing tween is logged and killed, the loop goes on.
                Debug.LogWarning("DOTween: tween killed after an error: " + e);
                Kill();
                return;
            }

            if (IsComplete)
            {
                active = false;
                OnKilled();
            }
        }

        internal void Goto(float position)
        {
            if (!Started)
            {
                Started = true;
                Startup();
            }

            float full = FullDuration;
            position = Math.Clamp(position, 0f, full);
            bool done = position >= full;
            int loop = 0;
            float loopTime = 0f;
            if (Duration > 0f)
            {
                loop = done ? Loops - 1 : (int)(position / Duration);
                loopTime = done ? Duration : position - loop * Duration;
            }

            if (loop != _loop && LoopType == LoopType.Restart)
            {
                OnRestartLoop();
            }

            _loop = loop;
            if (LoopType == LoopType.Yoyo && loop % 2 == 1)
            {
                loopTime = Duration - loopTime;
            }

            _position = position;
            Apply(loopTime);
            if (done && !IsComplete)
            {
                IsComplete = true;
                DOTween.Invoke(onComplete);
            }
            else if (!done)
            {
                IsComplete = false;
            }
        }

        private sealed class WaitForTweenCompletion : CustomYieldInstruction
        {
            private readonly Tween _tween;

            public WaitForTweenCompletion(Tween tween)
            {
                _tween = tween;
            }

            public override bool keepWaiting => _tween.active && !_tween.IsComplete;
        }
    }

    /// <summary>A tween of one value: captures its start when it starts, then sets the eased value each frame.</summary>
    public class Tweener : Tween
    {
        private readonly Action _startup;
        private readonly Action<float> _setter;

        internal Tweener(object target, float duration, Action startup, Action<float> setter)
        {
            Target = target;
            Duration = duration;
            _startup = startup;
            _setter = setter;
            DOTween.Add(this);
        }

        internal override void Startup()
        {
            _startup?.Invoke();
        }

        internal override void Apply(float loopTime)
        {
            _setter(EaseCurve.Evaluate(EaseType, Duration > 0f ? loopTime / Duration : 1f));
        }
    }

    /// <summary>A timeline of tweens and callbacks, each placed at its start time.</summary>
    public sealed class Sequence : Tween
    {
        private readonly List<Item> _items = new List<Item>();
        private float _lastTime = -1f;

        internal Sequence()
        {
            EaseType = Ease.Linear;
            DOTween.Add(this);
        }

        public Sequence Append(Tween t)
        {
            return Insert(Duration, t);
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            t.IsSequenced = true;
            _items.Add(new Item { Start = atPosition, Tween = t });
            Duration = Math.Max(Duration, atPosition + t.FullDuration);
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            _items.Add(new Item { Start = Duration, Callback = callback });
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            Duration += interval;
            return this;
        }

        public Sequence PrependInterval(float interval)
        {
            foreach (Item item in _items)
            {
                item.Start += interval;
            }

            Duration += interval;
            return this;
        }

        internal override void Startup()
        {
        }

        internal override void Apply(float loopTime)
        {
            float time = Duration > 0f ? EaseCurve.Evaluate(EaseType, loopTime / Duration) * Duration : loopTime;
            float last = _lastTime;
            _lastTime = time;
            foreach (Item item in _items)
            {
                if (!active)
                {
                    return;
                }

                if (item.Callback != null)
                {
                    bool crossedForward = last < item.Start && time >= item.Start;
                    bool crossedBack = last >= item.Start && time < item.Start;
                    if (crossedForward || crossedBack)
                    {
                        DOTween.Invoke(item.Callback);
                    }
                }
                else if ((time >= item.Start || item.Tween.Started) && !item.Tween.TargetMissing)
                {
                    item.Tween.Goto(time - item.Start);
                }
            }
        }

        internal override void OnRestartLoop()
        {
            _lastTime = -1f;
        }

        internal override void OnKilled()
        {
            foreach (Item item in _items)
            {
                item.Tween?.Kill();
            }
        }

        private sealed class Item
        {
            public float Start;
            public Tween Tween;
            public TweenCallback Callback;
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> _tweens = new List<Tween>();
        private static DOTweenComponent _component;

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        /// <summary>
        /// DOTween also kills tweens whose id equals the argument; this stub has no ids and matches
        /// by target only.
        /// </summary>
        public static int Kill(object target, bool complete = false)
        {
            int killed = 0;
            foreach (Tween t in _tweens.ToArray())
            {
                if (t.active && !t.IsSequenced && Equals(t.Target, target))
                {
                    t.Kill(complete);
                    killed++;
                }
            }

            return killed;
        }

        internal static void Add(Tween tween)
        {
            if (_component == null)
            {
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                _component = go.AddComponent<DOTweenComponent>();
            }

            _tweens.Add(tween);
        }

        internal static void Update(float deltaTime)
        {
            foreach (Tween t in _tweens.ToArray())
            {
                if (t.active && !t.IsSequenced)
                {
                    t.Step(deltaTime);
                }
            }

            _tweens.RemoveAll(t => !t.active || t.IsSequenced);
        }

        /// <summary>Called when the driver goes (engine reset): its tweens go with it.</summary>
        internal static void Clear(DOTweenComponent component)
        {
            if (!ReferenceEquals(component, _component))
            {
                return;
            }

            foreach (Tween t in _tweens.ToArray())
            {
                t.active = false;
            }

            _tweens.Clear();
        }

        internal static void Invoke(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }

            try
            {
                callback();
            }
            catch (Exception e) when (!EngineLoop.ThrowExceptions)
            {
                // DOTween's safe mode logs a failing callback instead of stopping the frame.
                Debug.LogWarning("DOTween: error in a tween callback: " + e);
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.EaseType = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.Loops = loops == 0 ? 1 : loops;
            t.LoopType = loopType;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    internal static class EaseCurve
    {
        private const float BackOvershoot = 1.70158f;

        public static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - MathF.Cos(t * MathF.PI / 2f);
                case Ease.OutSine: return MathF.Sin(t * MathF.PI / 2f);
                case Ease.InOutSine: return -0.5f * (MathF.Cos(MathF.PI * t) - 1f);
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return -t * (t - 2f);
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return (t - 1f) * (t - 1f) * (t - 1f) + 1f;
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f + 4f * (t - 1f) * (t - 1f) * (t - 1f);
                case Ease.InExpo: return t <= 0f ? 0f : MathF.Pow(2f, 10f * (t - 1f));
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - MathF.Pow(2f, -10f * t);
                case Ease.InOutExpo:
                    if (t <= 0f || t >= 1f)
                    {
                        return t <= 0f ? 0f : 1f;
                    }

                    return t < 0.5f ? 0.5f * MathF.Pow(2f, 20f * t - 10f) : 1f - 0.5f * MathF.Pow(2f, -20f * t + 10f);
                case Ease.InBack: return t * t * ((BackOvershoot + 1f) * t - BackOvershoot);
                case Ease.OutBack: return (t - 1f) * (t - 1f) * ((BackOvershoot + 1f) * (t - 1f) + BackOvershoot) + 1f;
                case Ease.OutBounce: return OutBounce(t);
                default: return -t * (t - 2f);
            }
        }

        private static float OutBounce(float t)
        {
            if (t < 1f / 2.75f)
            {
                return 7.5625f * t * t;
            }

            if (t < 2f / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return 7.5625f * t * t + 0.75f;
            }

            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return 7.5625f * t * t + 0.9375f;
            }

            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }
}
