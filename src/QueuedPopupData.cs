/*
 * Holds a queued popup and the action for its opening. QueueAction runs the action immediately if
 * the popup was already shown; otherwise it replaces the stored action.
 */
using System;
using UnityEngine;

public class QueuedPopupData
{
	public IPopup Popup;
	public Action<IPopup> OpenAction;
	public bool WasShown;

	public QueuedPopupData(IPopup popup, Action<IPopup> openAction=null, bool wasShown = false)
    {
        Popup = popup;
        OpenAction = openAction;
        WasShown = wasShown;
    }

    public void QueueAction(Action<IPopup> openAction)
    {
        if (WasShown)
            openAction?.Invoke(Popup);
        else
            OpenAction = openAction;
    }
}
