/*
 * Base for states driven by a GameStateMachine. Activate resets the time counter, toggles the
 * configured objects and then calls the subclass entry hook. While the state is active, Update
 * adds frame time and calls the per-frame hook. Disabling the component also runs Deactivate, even
 * if the state was never activated.
 */
using UnityEngine;
using UnityEngine.Serialization;

public abstract class GameState : MonoBehaviour
{
    [SerializeField]
    private GameObject[] ObjectsToDisableOnEnter = new GameObject[] { };

    [SerializeField]
    private GameObject[] ObjectsToEnableOnEnter = new GameObject[] { };

    protected GameStateMachine stateMachine { get; private set; }
    protected float timeInState { get; private set; }
    private bool isActive;

    /// <summary>
    /// GameStateMachine calls this once, when it first obtains the state and before any Activate,
    /// so stateMachine is set by entry.
    /// </summary>
    public void Initialize(GameStateMachine stateMachine)
    {
        this.stateMachine = stateMachine;
    }

    public void Activate()
    {
        timeInState = 0f;
        isActive = true;

        foreach (var obj in ObjectsToEnableOnEnter)
        {
            if (obj != null) obj.SetActive(true);
        }

        // Disabling runs after enabling, so an object listed in both arrays ends up inactive.
        foreach (var obj in ObjectsToDisableOnEnter)
        {
            if (obj != null) obj.SetActive(false);
        }

        OnActivate();
    }

    protected abstract void OnActivate();

    public void Deactivate()
    {
        isActive = false;
        OnDeactivate();
    }

    protected abstract void OnDeactivate();

    /// <summary>
    /// Deactivate runs here even when the state is already inactive, so OnDeactivate
    /// implementations must tolerate repeated calls.
    /// </summary>
    private void OnDisable()
    {
        Deactivate();
    }

    protected void Update()
    {
        if (isActive)
        {
            timeInState += Time.deltaTime;
            OnActiveUpdate();
        }
    }

    protected abstract void OnActiveUpdate();
}
