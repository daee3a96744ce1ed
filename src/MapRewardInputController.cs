/*
 * Makes Accept press the reward screen's continue button by sending it a UI submit event. OnUpdate
 * is not a Unity message, so the owner must call it each frame; it does nothing while the console
 * runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Rewired;

public class MapRewardInputController : InputController
{
    [SerializeField] Button _continueButton = default;
    [SerializeField] GameObject _mainContainer = default;

    public bool IsActive()
    {
        return _mainContainer.activeInHierarchy;
    }

    public void OnUpdate()
    {
        if (MapInputManager.IsConsoleRunning)
        {
            return;
        }

        if (_player.GetButtonDown("Accept"))
        {
            ExecuteEvents.Execute<ISubmitHandler>(_continueButton.gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
        }
    }
}
