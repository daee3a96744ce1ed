// Stand-in for the UnityEngine core module (engine not here): UnityEngine.Events and UnityEngine.Rendering.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>Runtime listeners only; persistent (inspector) calls are not kept by the stand-in.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> _listeners = new List<Delegate>();

        public void RemoveAllListeners() => _listeners.Clear();

        protected void AddDelegate(Delegate d)
        {
            if (d != null)
            {
                _listeners.Add(d);
            }
        }

        protected void RemoveDelegate(Delegate d)
        {
            int i = _listeners.LastIndexOf(d);
            if (i >= 0)
            {
                _listeners.RemoveAt(i);
            }
        }

        protected Delegate[] Snapshot() => _listeners.ToArray();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddDelegate(call);
        public void RemoveListener(UnityAction call) => RemoveDelegate(call);

        public void Invoke()
        {
            foreach (Delegate d in Snapshot())
            {
                ((UnityAction)d)();
            }
        }
    }

    /// <summary>
    /// Unity has UnityEvent with up to four type arguments and UnityAction with up to four; this
    /// stub defines events up to one argument and actions up to two.
    /// </summary>
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddDelegate(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveDelegate(call);

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Snapshot())
            {
                ((UnityAction<T0>)d)(arg0);
            }
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On,
        TwoSided,
        ShadowsOnly
    }
}
