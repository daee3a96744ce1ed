/*
 * Runs coroutines and deferred callbacks from static code by starting them on one hidden
 * MonoBehaviour, which is created the first time it is needed. Callbacks for end of frame and for
 * next frame each collect into their own multicast delegate. The first call of a batch starts one
 * coroutine that waits, takes the batch out and invokes it once; later calls before that point
 * only append to the delegate.
 */
using System.Collections;
using UnityEngine;


namespace Tools
{
    public static class CoroutinesHelper
    {
        private static System.Action _sheduledEndOfFrameActions;
        private static System.Action _sheduledNextFrameActions;
        /// <summary>
        /// Non-null exactly while a batch coroutine is waiting, so it is the flag that stops a
        /// second coroutine from starting for the same batch.
        /// </summary>
        private static IEnumerator _sheduledEndOfFrameActionsCoroutine;
        private static IEnumerator _sheduledNextFrameActionsCoroutine;

        public static void SheduleActionForEndOfFrame(System.Action action)
        {
            _sheduledEndOfFrameActions += action;

            if (_sheduledEndOfFrameActionsCoroutine == null)
            {
                _sheduledEndOfFrameActionsCoroutine = SheduledEndOfFrameActionsCoroutine();
                StartDetachedCoroutine(_sheduledEndOfFrameActionsCoroutine);
            }
        }

        public static void SheduleActionForNextFrame(System.Action action)
        {
            _sheduledNextFrameActions += action;

            if (_sheduledNextFrameActionsCoroutine == null)
            {
                _sheduledNextFrameActionsCoroutine = SheduledNextFrameActionsCoroutine();
                StartDetachedCoroutine(_sheduledNextFrameActionsCoroutine);
            }
        }

        private static MonoBehaviour _coroutinesAgent;

        public static Coroutine StartDetachedCoroutine(IEnumerator coroutine)
        {
            if (_coroutinesAgent == null)
            {
                // Unity's overloaded null check also treats a destroyed agent as null, so a new
                // agent is created in that case too.
                _coroutinesAgent = new GameObject("Coroutines agent").AddComponent<CoroutineAgent>();
                _coroutinesAgent.hideFlags = HideFlags.HideAndDontSave;
            }

            return _coroutinesAgent.StartCoroutine(coroutine);
        }

        private static IEnumerator SheduledEndOfFrameActionsCoroutine()
        {
            yield return new WaitForEndOfFrame();
            // The fields are cleared before invoking, so an action scheduled from inside a
            // callback starts a fresh batch for the following wait instead of joining the one
            // being run.
            var actions = _sheduledEndOfFrameActions;
            _sheduledEndOfFrameActions = null;
            _sheduledEndOfFrameActionsCoroutine = null;
            
            actions?.Invoke();
        }
        
        private static IEnumerator SheduledNextFrameActionsCoroutine()
        {
            // Yielding null resumes the coroutine on the next frame, after Update.
            yield return null;
            var actions = _sheduledNextFrameActions;
            _sheduledNextFrameActions = null;
            _sheduledNextFrameActionsCoroutine = null;

            actions?.Invoke();
        }
    }
    
    public class CoroutineAgent : MonoBehaviour { }
}
