// Stand-in for the Addressables package (com.unity.addressables, not here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus
    {
        None,
        Succeeded,
        Failed
    }

    /// <summary>The shared state behind the handles of one load.</summary>
    internal sealed class OperationState
    {
        private readonly List<KeyValuePair<Delegate, Action>> _callbacks = new List<KeyValuePair<Delegate, Action>>();

        public bool IsDone { get; private set; }
        public AsyncOperationStatus Status { get; private set; }
        public object Result { get; private set; }

        public void Complete(object result, AsyncOperationStatus status)
        {
            Result = result;
            Status = status;
            IsDone = true;
            KeyValuePair<Delegate, Action>[] callbacks = _callbacks.ToArray();
            _callbacks.Clear();
            foreach (KeyValuePair<Delegate, Action> callback in callbacks)
            {
                callback.Value();
            }
        }

        /// <summary>Runs the callback when done: at once when already done, as Addressables does.</summary>
        public void AddCallback(Delegate key, Action callback)
        {
            if (IsDone)
            {
                callback();
            }
            else
            {
                _callbacks.Add(new KeyValuePair<Delegate, Action>(key, callback));
            }
        }

        public void RemoveCallback(Delegate key)
        {
            int index = _callbacks.FindIndex(c => c.Key == key);
            if (index >= 0)
            {
                _callbacks.RemoveAt(index);
            }
        }
    }

    /// <summary>Yieldable in a coroutine: it waits until the load is done.</summary>
    public struct AsyncOperationHandle : IEnumerator
    {
        private readonly OperationState _state;

        internal AsyncOperationHandle(OperationState state)
        {
            _state = state;
        }

        public bool IsDone => _state == null || _state.IsDone;
        /// <summary>
        /// An invalid handle reads Status None and Result null here, where an Addressables handle
        /// throws when an invalid one is read.
        /// </summary>
        public AsyncOperationStatus Status => _state == null ? AsyncOperationStatus.None : _state.Status;
        public object Result => _state?.Result;

        public event Action<AsyncOperationHandle> Completed
        {
            add
            {
                AsyncOperationHandle self = this;
                _state?.AddCallback(value, () => value(self));
            }
            remove { _state?.RemoveCallback(value); }
        }

        public bool IsValid()
        {
            return _state != null;
        }

        object IEnumerator.Current => null;

        bool IEnumerator.MoveNext()
        {
            return !IsDone;
        }

        void IEnumerator.Reset()
        {
        }
    }

    public struct AsyncOperationHandle<TObject> : IEnumerator
    {
        private readonly OperationState _state;

        internal AsyncOperationHandle(OperationState state)
        {
            _state = state;
        }

        public bool IsDone => _state == null || _state.IsDone;
        /// <summary>
        /// As on the untyped handle, an invalid handle gives None and a default Result here instead
        /// of throwing.
        /// </summary>
        public AsyncOperationStatus Status => _state == null ? AsyncOperationStatus.None : _state.Status;
        public TObject Result => _state != null && _state.Result is TObject result ? result : default;

        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            add
            {
                AsyncOperationHandle<TObject> self = this;
                _state?.AddCallback(value, () => value(self));
            }
            remove { _state?.RemoveCallback(value); }
        }

        public bool IsValid()
        {
            return _state != null;
        }

        public static implicit operator AsyncOperationHandle(AsyncOperationHandle<TObject> handle)
        {
            return new AsyncOperationHandle(handle._state);
        }

        object IEnumerator.Current => null;

        bool IEnumerator.MoveNext()
        {
            return !IsDone;
        }

        void IEnumerator.Reset()
        {
        }
    }
}
