// Stand-in for the LeanTween tweening plug-in (plug-in not here).
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only three ease curves are defined in this stub; LeanTween's own LeanTweenType has many more,
/// such as easeInQuad, and any of them used elsewhere would not compile against it.
/// </summary>
public enum LeanTweenType
{
    linear,
    easeOutCubic,
    easeOutBack
}

/// <summary>One running LeanTween tween: after its delay it takes its start value, then sets the eased value each frame.</summary>
public class LTDescr
{
    internal GameObject Target;
    internal float Duration;
    internal Func<Vector3> GetStart;
    internal Action<Vector3> Setter;
    internal Vector3 From;
    internal Vector3 To;
    private bool _hasFrom;
    private bool _started;
    private float _delay;
    private float _passed;
    private LeanTweenType _ease = LeanTweenType.linear;
    private Action _onComplete;

    public LTDescr setDelay(float delay)
    {
        _delay = delay;
        return this;
    }

    public LTDescr setEase(LeanTweenType easeType)
    {
        _ease = easeType;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        _onComplete = onComplete;
        return this;
    }

    public LTDescr setFrom(float from)
    {
        // As LeanTween does: a single number is the x of the start, the rest zero.
        From = new Vector3(from, 0f, 0f);
        _hasFrom = true;
        return this;
    }

    /// <summary>Advances the tween; true when it has finished.</summary>
    internal bool Update(float deltaTime)
    {
        if (_delay > 0f)
        {
            _delay -= deltaTime;
            if (_delay > 0f)
            {
                return false;
            }

            deltaTime = -_delay;
            _delay = 0f;
        }

        if (!_started)
        {
            _started = true;
            if (!_hasFrom && GetStart != null)
            {
                From = GetStart();
            }
        }

        _passed += deltaTime;
        float t = Duration > 0f ? Math.Min(_passed / Duration, 1f) : 1f;
        Setter?.Invoke(From + (To - From) * Ease(_ease, t));
        if (t < 1f)
        {
            return false;
        }

        _onComplete?.Invoke();
        return true;
    }

    private static float Ease(LeanTweenType type, float t)
    {
        switch (type)
        {
            case LeanTweenType.easeOutCubic:
                return (t - 1f) * (t - 1f) * (t - 1f) + 1f;
            case LeanTweenType.easeOutBack:
                const float s = 1.70158f;
                return (t - 1f) * (t - 1f) * ((s + 1f) * (t - 1f) + s) + 1f;
            default:
                return t;
        }
    }
}

/// <summary>Static entry points; the component itself is the hidden driver kept across scenes.</summary>
public class LeanTween : MonoBehaviour
{
    private static readonly List<LTDescr> _tweens = new List<LTDescr>();
    private static LeanTween _instance;

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Push(new LTDescr { Target = gameObject, Duration = time, To = to, GetStart = () => t.localScale, Setter = v => t.localScale = v });
    }

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        LTDescr d = new LTDescr { Target = gameObject, Duration = time, Setter = v => callOnUpdate(v.x) };
        d.From = new Vector3(from, 0f, 0f);
        d.To = new Vector3(to, 0f, 0f);
        return Push(d);
    }

    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        return Push(new LTDescr { Duration = delayTime }.setOnComplete(callback));
    }

    private static LTDescr Push(LTDescr descr)
    {
        if (_instance == null)
        {
            GameObject go = new GameObject("~LeanTween");
            DontDestroyOnLoad(go);
            _instance = go.AddComponent<LeanTween>();
        }

        _tweens.Add(descr);
        return descr;
    }

    private void OnDestroy()
    {
        if (ReferenceEquals(_instance, this))
        {
            _tweens.Clear();
        }
    }

    private void Update()
    {
        float deltaTime = UnityEngine.Time.deltaTime;
        foreach (LTDescr d in _tweens.ToArray())
        {
            // A tween whose object was destroyed is dropped without its callback.
            bool targetGone = !ReferenceEquals(d.Target, null) && d.Target == null;
            if (targetGone || d.Update(deltaTime))
            {
                _tweens.Remove(d);
            }
        }
    }
}
