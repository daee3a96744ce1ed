/*
 * One UI input layer held in UiInputListener's priority queue. It carries the selection to
 * restore, a cursor-hiding flag, and two callback tables: one keyed by raw Rewired action id and
 * one keyed by InputAction. The listener calls Enable when the context reaches the top, which
 * registers its InputActions so they report input, and Disable when it loses the top. While the
 * context is active, the listener's Update calls this Update each frame to fire callbacks for
 * buttons pressed that frame.
 */
using System.Collections.Generic;
using UnityEngine;
using Rewired;

public class UiInputContext : PriorityQueue.StablePriorityQueueNode
{
    private Dictionary<int, System.Action> _mappedActions;
    private Dictionary<InputActions.InputAction, System.Action> _mappedInputActions;
    /// <summary>
    /// Fixed at construction and passed to the queue when the context is enqueued; it defaults to
    /// 9.
    /// </summary>
    private readonly int _contextPriority;

    public GameObject FirstToSelect { get; set; }
    public bool HideCursor { get; private set; }
    public UnityEngine.GameObject LastSelected;
        
    public int ContextPriority
    {
        get
        {
            return this._contextPriority;
        }
    }

    /// <summary>
    /// Compares by reference with the listener's current context.
    /// </summary>
    public bool IsActive
    {
        get
        {
            return UiInputListener.ActiveContext == this;
        }
    }

    public UiInputContext(bool hideCursor = true, GameObject firstToSelect = null, int priority = 9)
    {
        this.HideCursor = hideCursor;
        this.FirstToSelect = firstToSelect;
        this._mappedActions = new Dictionary<int, System.Action>();
        this._mappedInputActions = new Dictionary<InputActions.InputAction, System.Action>();
        this._contextPriority = priority;
    }

    /// <summary>
    /// Raw ids are polled directly and are not gated by registration or ContextChanged; InputAction
    /// entries go through WasPressed. A callback that adds or removes entries in this context
    /// during the loop makes the Dictionary enumeration throw InvalidOperationException.
    /// </summary>
    public void Update()
    {
        Player player = ReInput.players.GetPlayer(0);
        foreach (KeyValuePair<int, System.Action> mappedAction in this._mappedActions)
        {
            int key = mappedAction.Key;
            System.Action action = mappedAction.Value;
            if (player.GetButtonDown(key) && action != null)
                action();
        }

        foreach (KeyValuePair<InputActions.InputAction,System.Action> mappedInputAction in this._mappedInputActions)
        {
            if (mappedInputAction.Key.WasPressed())
            {
                var action = mappedInputAction.Value;
                if (action != null)
                    action();
            }
        }
    }

    public void Enable()
    {
        foreach (KeyValuePair<InputActions.InputAction,System.Action> mappedInputAction in this._mappedInputActions)
            mappedInputAction.Key.Register();
    }

    public void Disable()
    {
        foreach (KeyValuePair<InputActions.InputAction,System.Action> mappedInputAction in this._mappedInputActions)
            mappedInputAction.Key.Unregister();
    }

    /// <summary>
    /// Replaces any earlier callback for the same id.
    /// </summary>
    public void RegisterAction(int rewiredActionId, System.Action callback)
    {
        this._mappedActions[rewiredActionId] = callback;
    }

    /// <summary>
    /// A null callback is allowed. The action is still registered on Enable, so other code polling
    /// it gets answers while this context is active.
    /// </summary>
    public void RegisterInputAction(InputActions.InputAction action, System.Action callback = null)
    {
        this._mappedInputActions[action] = callback;
    }

    /// <summary>
    /// Unregisters the action globally at once, whether or not this context is the active one.
    /// </summary>
    public void UnregisterInputAction(InputActions.InputAction action)
    {
        this._mappedInputActions.Remove(action);
        action.Unregister();
    }

    /// <summary>
    /// Empties only the raw-id table; InputAction mappings and their registration stay.
    /// </summary>
    public void ClearActions()
    {
        this._mappedActions.Clear();
    }
}
