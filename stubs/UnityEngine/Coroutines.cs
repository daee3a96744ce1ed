// Stand-in for the UnityEngine core module (engine not here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    /// <summary>
    /// A running coroutine. What a coroutine may yield: null or any other object (waits one frame),
    /// WaitForSeconds, WaitForEndOfFrame, another Coroutine (waits until it ends), AsyncOperation
    /// (waits until isDone), and any IEnumerator, which runs nested at once and is waited for; this is
    /// the hook for other stand-ins' async handles and for CustomYieldInstruction (keepWaiting).
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _owner;
        internal IEnumerator _root;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal object _wait;
        internal int _waitFrame;
        internal float _waitUntil;
        internal bool _done;

        internal Coroutine()
        {
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public virtual void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float _until = -1f;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (_until < 0f)
                {
                    _until = Time.realtimeSinceStartup + waitTime;
                }
                if (Time.realtimeSinceStartup < _until)
                {
                    return true;
                }
                _until = -1f;
                return false;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;

        public WaitUntil(Func<bool> predicate)
        {
            _predicate = predicate;
        }

        public override bool keepWaiting => !_predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;

        public WaitWhile(Func<bool> predicate)
        {
            _predicate = predicate;
        }

        public override bool keepWaiting => _predicate();
    }

    /// <summary>An operation that ends after some frames; a coroutine that yields it waits until isDone.</summary>
    public class AsyncOperation : YieldInstruction
    {
        private Action<AsyncOperation> _completed;
        private bool _isDone;

        public bool isDone => _isDone;

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (_isDone)
                {
                    value(this);
                }
                else
                {
                    _completed += value;
                }
            }
            remove => _completed -= value;
        }

        /// <summary>Stand-in only: ends the operation and raises completed.</summary>
        public void Complete()
        {
            if (_isDone)
            {
                return;
            }
            _isDone = true;
            Action<AsyncOperation> c = _completed;
            _completed = null;
            c?.Invoke(this);
        }
    }
}
