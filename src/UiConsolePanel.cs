/*
 * Shows or hides the console panel, registering a priority-1 UI input context while it is open and
 * reporting the state to MapInputManager; this component's enable and disable raise the events
 * UiConsole listens to.
 */
using System;
using UnityEngine;

public class UiConsolePanel : MonoBehaviour
{
    public GameObject Panel;
    public bool IsActive => Panel.activeSelf;

    /// <summary>
    /// Created once per component and reused on every opening.
    /// </summary>
    private UiInputContext _inputContext = new UiInputContext(true, null, 1);
    
    public event Action OnPanelEnabled;
    public event Action OnPanelDisabled;
   
    public void ChangeState()
    {
        SetState(!Panel.activeSelf);   
    }

    public void SetState(bool state)
    {
        if (state)
        {
            UiInputListener.RegisterContext(_inputContext);
        }
        else
        {
            UiInputListener.UnregisterContext(_inputContext);
        }

        Panel.SetActive(state);
        MapInputManager.ChangeConsoleRunningStatusTo(state);
    }
    
    private void OnEnable()
    {
        OnPanelEnabled?.Invoke();
    }

    private void OnDisable()
    {
        OnPanelDisabled?.Invoke();
    }
}
