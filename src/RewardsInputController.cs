/*
 * While the holder is active, Accept sends a UI submit event to the skip button. The owner must
 * call OnUpdate each frame, and it skips input while the console runs or when no Rewired player
 * was found.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Rewired;

public class RewardsInputController : InputController
{
    [SerializeField] private Button _skipButton;
    [SerializeField] private GameObject _holder;

    public bool IsActive
    {
        get
        {
            return _holder.activeInHierarchy;
        }
    }

    public void OnUpdate()
    {
        if (MapInputManager.IsConsoleRunning)
        {
            return;
        }

        if (_player != null)
        {
            if (_holder.activeInHierarchy && _player.GetButtonDown("Accept"))
            {
                ExecuteEvents.Execute<ISubmitHandler>(_skipButton.gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
            }
        }
    }
}
