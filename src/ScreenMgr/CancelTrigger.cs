/*
 * Forwards UI cancel events received by this object to a callback registered through
 * SetCancelAction, unless the inspector flag turns forwarding off.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ScreenMgr
{
    public class CancelTrigger : MonoBehaviour, ICancelHandler
    {
        [Header("Screen Manager Settings")]
        public bool disableCancelHandler;
        private Action<BaseEventData> cancel;

        public void SetCancelAction(Action<BaseEventData> _cancel)
        {
            cancel = _cancel;
        }

        public void OnCancel(BaseEventData eventData)
        {
            if (disableCancelHandler)
            {
                return;
            }
                
            // With no registered callback the event is ignored.
            cancel?.Invoke(eventData);
        }
    }
}
