/*
 * Holds the current cursor type and state in static properties and raises CursorChanged with both
 * after either setter runs, even when the value did not change; HardwareCursorManager listens to
 * it. The lock flag is stored apart and raises no event.
 */
using Rewired;
using UnityEngine;

public static class CursorData
{
    static bool _locked;

    public static event System.Action<CursorType, CursorState> CursorChanged;

    public static CursorState CursorState { get; private set; }

    public static CursorType CursorType { get; private set; }

    public static void SetState(CursorState state)
    {
        CursorState = state;

        CursorChanged?.Invoke(CursorType, CursorState);
    }

    public static void SetType(CursorType type)
    {
        CursorType = type;

        CursorChanged?.Invoke(CursorType, CursorState);
    }

    public static void SetLocked(bool lockState)
    {
        _locked = lockState;
    }

    public static bool IsLocked()
    {
        return _locked;
    }
}
