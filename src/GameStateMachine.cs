/*
 * A game state that hosts child states and switches between them by type. GotoState deactivates
 * the current child and fetches or creates the target: first from the cache, then from a child
 * component, then as a new component. It initializes a new target once with this machine,
 * activates it and raises OnGameStateChanged. When the machine itself is deactivated or disabled,
 * LeaveState deactivates the current child without raising the event.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class GameStateMachine : GameState
{
    private GameState currentState = null;
    private List<GameState> states = new List<GameState>();

    public event Action<GameState, GameState> OnGameStateChanged;

    public GameState CurrentGameState
    {
        get { return currentState; }
    }

    public void GotoState<T>() where T : GameState
    {
        var previousState = currentState;

        if (currentState != null)
        {
            currentState.Deactivate();
        }

        currentState = GetOrCreateState<T>();
        LogGotoStateIfNeeded<T>();
        currentState.Activate();

        // On the first transition previousState is null.
        OnGameStateChanged?.Invoke(previousState, currentState);
    }

    public void GotoState<T, U>(U data) where T : GameStateWithData<U> where U : GameStateData
    {
        var previousState = currentState;

        if (currentState != null)
        {
            currentState.Deactivate();
        }

        // The payload is set before Activate so that the new state's OnActivate can already read
        // it.
        GameStateWithData<U> newState = GetOrCreateState<T>();
        newState.SetData(data);
        currentState = newState;

        LogGotoStateIfNeeded<T>();
        newState.Activate();

        OnGameStateChanged?.Invoke(previousState, currentState);
    }
    
    public void LeaveState()
    {
        if (currentState == null) return;
        
        if (NadirDebugSettings.BattleDebug)
            Debug.Log("'" + gameObject.name + "' leaving '" + currentState.GetType().Name + "'");
        
        currentState.Deactivate();
        // Clearing the reference stops a later GotoState from deactivating this state a second
        // time.
        currentState = null;
    }

    private T GetOrCreateState<T>() where T : GameState
    {
        // The match uses the exact runtime type, so a cached subclass instance does not count as a
        // match for its base type.
        var stateComponent = states.Find(x => x.GetType() == typeof(T));

        if (stateComponent == null)
        {
            // GetComponentInChildren also searches this GameObject itself; a new component is
            // added only if none is found.
            stateComponent = gameObject.GetComponentInChildren<T>();

            if (stateComponent == null)
            {
                stateComponent = gameObject.AddComponent<T>();
            }

            stateComponent.Initialize(this);
            states.Add(stateComponent);
        }

        return stateComponent as T;
    }

    private void LogGotoStateIfNeeded<T>() where T : GameState
    {
        if (NadirDebugSettings.BattleDebug)
            Debug.Log("Going to state: " + typeof(T).Name);
    }

    protected override void OnActivate()
    {
    }

    protected override void OnDeactivate()
    {
        LeaveState();
    }

    protected override void OnActiveUpdate()
    {
    }
}
