// Stand-in for the DOTween tweening plug-in (plug-in not here).
using System;
using UnityEngine;

namespace DG.Tweening.Core
{
    /// <summary>Hidden driver kept across scenes: steps every running tween once a frame.</summary>
    public class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Update(Time.deltaTime);
        }

        private void OnDestroy()
        {
            DOTween.Clear(this);
        }
    }

    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        internal TweenerCore(object target, float duration, Action startup, Action<float> setter)
            : base(target, duration, startup, setter)
        {
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct PathOptions
    {
    }
}
