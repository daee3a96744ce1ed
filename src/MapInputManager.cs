/*
 * Tracks which gamepad layouts are attached and whether the pad or the mouse is in use, and hides
 * the cursor while the pad is. Awake starts a half-second poll that marks each InputMapType active
 * when an enabled joystick map with that layout id is attached, raising
 * OnActiveMapInputChangedState on every change. A pad press, a layout change or a scene change
 * hides and locks the cursor, shows the scene's blocker and starts a scan of mouse movement.
 * Enough movement ends the scan and restores the cursor. Console and tooltip flags are kept as
 * static state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Rewired;

public class MapInputManager : SingletonMonoBehaviour<MapInputManager>
{
    public event Action<InputMapType, bool> OnActiveMapInputChangedState;
    //------------------------------------------------------------------------/
    //              Icons change
    //------------------------------------------------------------------------/
    public Sprite ABXYPadAction1;
    public Sprite ABXYPadAction2;
    public Sprite ABXYPadAction3;
    public Sprite ABXYPadAction4;
    public Sprite PSPadAction1;
    public Sprite PSPadAction2;
    public Sprite PSPadAction3;
    public Sprite PSPadAction4;
    public Sprite SwitchAction1;
    public Sprite SwitchAction2;
    public Sprite SwitchAction3;
    public Sprite SwitchAction4;

    /// <summary>
    /// One entry per InputMapType value, all false after Awake. An entry is true when an enabled
    /// joystick map with that layout id was attached at the last poll.
    /// </summary>
    Dictionary<InputMapType, bool> _states = new Dictionary<InputMapType, bool>();
    private Player _player;
    private InputMapType[] _inputMapTypes;

    private bool _isMouseScanningStarted = false;
    /// <summary>
    /// Minimum mouse movement in one frame, read from the mouse axes, that counts as the mouse
    /// being used again.
    /// </summary>
    private float _mouseDistNeeded = 0.6f;
    /// <summary>
    /// Set while the mouse scan runs. Both start paths require it to be null, so at most one scan
    /// runs at a time.
    /// </summary>
    private Coroutine _mouseScanCoroutine;

    /// <summary>
    /// The current scene's blocker, handed over by OnSceneChanged; UpdateCursorVisibility allows it
    /// to be null.
    /// </summary>
    MouseRaycastBlocker _mouseRaycastBlocker;

    /// <summary>
    /// Static so callers need no instance; while it is set, the reward and shop controllers skip
    /// their input handling.
    /// </summary>
    public static bool IsConsoleRunning { get; private set; }
    public static bool IsTooltipModeOn { get; private set; }
    public event Action OnTooltipModeStateChanged;

    public static void ChangeConsoleRunningStatusTo(bool status)
    {
        IsConsoleRunning = status;
    }

    protected override void Awake()
    {
        base.Awake();
        // Without Rewired players _player stays null, so Update skips button checks and
        // IsGamePadActive returns false outside the editor override.
        _player = ReInput.players?.GetPlayer(0);
        _inputMapTypes = ((InputMapType[])Enum.GetValues(typeof(InputMapType)));
        for (int i = 0; i < _inputMapTypes.Length; i++)
        {
            _states.Add(_inputMapTypes[i], false);
        }
        // Nothing here stops this poll; it repeats every half second.
        StartCoroutine(UpdateInputMapStates());
    }

    public void OnSceneChanged(MouseRaycastBlocker rayBlocker)
    {
        // Stopping the old scan and clearing its handle lets OnGamepadUsed start a fresh one. If a
        // pad is the last active controller, that hides the cursor again and shows the new scene's
        // blocker.
        if (_mouseScanCoroutine != null)
        {
            StopCoroutine(_mouseScanCoroutine);
            _mouseScanCoroutine = null;
        }
        _mouseRaycastBlocker = rayBlocker;
        OnGamepadUsed();

        // Each scene starts with tooltip mode off; listeners are told only if it was on.
        UpdateTooltipModeState(false);
    }

    /// <summary>
    /// The 0.5 s delay, together with the first loop pass that reads no movement, stops the cursor
    /// lock from reading as a mouse move and showing the cursor at once. Movement is read from the
    /// mouse axes, since a locked cursor's position stays fixed.
    /// </summary>
    IEnumerator UpdateMousePosForCursorHiding()
    {
        yield return new WaitForSecondsRealtime(0.5f);
        _isMouseScanningStarted = false;

        while (true)
        {
            if (_isMouseScanningStarted)
            {
                float distance = new Vector2(ReInput.controllers.Mouse.GetAxisRaw(0), ReInput.controllers.Mouse.GetAxisRaw(1)).magnitude;
                if (distance >= _mouseDistNeeded)
                {
                    OnCursorMoved();
                }
            }
            else
            {
                _isMouseScanningStarted = true;
            }
            // The axes give the movement within a single frame, so the threshold applies to that,
            // not to total movement.
            yield return new WaitForEndOfFrame();
        }
    }

    private void Update()
    {
        if (_player != null)
        {
            // Negative sides count too, so pushing a stick either way marks the pad as used.
            if (_player.GetAnyButtonDown() || _player.GetAnyNegativeButtonDown())
            {
                OnGamepadUsed();
            }
        }
    }

    void OnGamepadUsed()
    {
        // Does nothing while a scan runs, so repeated presses neither restart the delay nor lock
        // the cursor again.
        if (IsGamePadActive() && _mouseScanCoroutine == null)
        {
            UpdateCursorVisibility(false);
            _mouseScanCoroutine = StartCoroutine(UpdateMousePosForCursorHiding());
        }
    }

    void OnCursorMoved()
    {
        OnMouseScanStopped();
    }

    private IEnumerator UpdateInputMapStates()
    {
        while (true)
        {
            // A map counts only if it is an enabled joystick map whose layoutId equals the enum's
            // integer value. For example, one pad whose enabled map has layoutId equal to
            // (int)PSPad turns only PSPad true.
            List<ControllerMap> attachedControllerMaps = _player.controllers.maps.GetAllMaps().ToList();
            for (int i = 0; i < _inputMapTypes.Length; i++)
            {
                InputMapType mapType = _inputMapTypes[i];
                bool isConnected = attachedControllerMaps.Exists(x => x.controllerType == ControllerType.Joystick && x.enabled && x.layoutId == (int)mapType);
                TryChangeState(_inputMapTypes[i], isConnected);
            }

            // A real-time wait, so the poll continues when Time.timeScale is zero.
            yield return new WaitForSecondsRealtime(0.5f);
        }
    }

    /// <summary>
    /// Passing false hides and locks the cursor and shows the blocker; passing true frees the
    /// cursor and hides the blocker. The blocker is therefore shown while the cursor is hidden.
    /// </summary>
    void UpdateCursorVisibility(bool state)
    {
        Debug.Log("UpdateCursorVisibility: " + state);
        if (!state)
        {
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;
        }
        else
        {
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
        }

        if (_mouseRaycastBlocker != null)
        {
            _mouseRaycastBlocker.SetActive(!state);
        }
    }

    public void UpdateOnTooltipModeOn()
    {
    }

    public void UpdateTooltipModeState(bool state)
    {
        if (state != IsTooltipModeOn)
        {
            Debug.Log("tooltip mode: " + state);
            IsTooltipModeOn = state;

            OnTooltipModeStateChanged?.Invoke();
        }
    }

    public bool IsGamePadActive()
    {
        // In the editor, a settings flag forces pad mode even with no pad attached.
        if (Application.isEditor && GameSettings.MainGameSettings.DummyGamepadActive)
        {
            return true;
        }

        if (_player == null) return false;
        Controller lastController = _player.controllers.GetLastActiveController();
        // Only the most recent controller decides, so a keyboard press after pad use returns false
        // even with the pad still attached.
        return lastController != null && lastController.type == ControllerType.Joystick;
    }

    private void TryChangeState(InputMapType mapType, bool state)
    {
        if (_states[mapType] != state)
        {
            _states[mapType] = state;
            OnActiveMapInputChangedState?.Invoke(mapType, state);

            Debug.LogFormat("{0} connected:{1}", mapType, state);

            // A layout change re-checks pad mode. With a pad last active and no scan, the cursor
            // is hidden; with no pad and a scan running, the scan stops and the cursor returns.
            bool isPad = IsGamePadActive();
            if (isPad && _mouseScanCoroutine == null)
            {
                UpdateCursorVisibility(false);
                _mouseScanCoroutine = StartCoroutine(UpdateMousePosForCursorHiding());
            }
            else if (!isPad && _mouseScanCoroutine != null)
            {
                OnMouseScanStopped();
            }
        }
    }

    /// <summary>
    /// Acts only while a scan runs. When reached through OnCursorMoved, it stops the very coroutine
    /// that called it.
    /// </summary>
    void OnMouseScanStopped()
    {
        if (_mouseScanCoroutine != null)
        {
            StopCoroutine(_mouseScanCoroutine);
            _mouseScanCoroutine = null;
            UpdateCursorVisibility(true);
            _isMouseScanningStarted = false;
        }
    }

    /// <summary>
    /// Checks ABXY first, then Switch, then PS, so with Switch and PS both attached Switch wins.
    /// Default counts as ABXY only for slot 1. Numbers outside 1 to 4, or no matching layout,
    /// return null.
    /// </summary>
    public Sprite GetSpriteForActionNumber(int number)
    {
        Sprite sprite = null;
        switch (number)
        {
            case 1:
                if (IsInputMapTypeActive(InputMapType.ABXYPad) || IsInputMapTypeActive(InputMapType.Default))
                {
                    sprite = ABXYPadAction1;
                }
                else if (IsInputMapTypeActive(InputMapType.Switch))
                {
                    sprite = SwitchAction1;
                }
                else if (IsInputMapTypeActive(InputMapType.PSPad))
                {
                    sprite = PSPadAction1;
                }
                break;
            case 2:
                if (IsInputMapTypeActive(InputMapType.ABXYPad))
                {
                    sprite = ABXYPadAction2;
                }
                else if (IsInputMapTypeActive(InputMapType.Switch))
                {
                    sprite = SwitchAction2;
                }
                else if (IsInputMapTypeActive(InputMapType.PSPad))
                {
                    sprite = PSPadAction2;
                }
                break;
            case 3:
                if (IsInputMapTypeActive(InputMapType.ABXYPad))
                {
                    sprite = ABXYPadAction3;
                }
                else if (IsInputMapTypeActive(InputMapType.Switch))
                {
                    sprite = SwitchAction3;
                }
                else if (IsInputMapTypeActive(InputMapType.PSPad))
                {
                    sprite = PSPadAction3;
                }
                break;
            case 4:
                if (IsInputMapTypeActive(InputMapType.ABXYPad))
                {
                    sprite = ABXYPadAction4;
                }
                else if (IsInputMapTypeActive(InputMapType.Switch))
                {
                    sprite = SwitchAction4;
                }
                else if (IsInputMapTypeActive(InputMapType.PSPad))
                {
                    sprite = PSPadAction4;
                }
                break;
        }

        return sprite;
    }

    private Sprite GetSpriteForSwitchAction(int number)
    {
        Sprite sprite = null;
        switch (number)
        {
            case 1:
                sprite = SwitchAction1;
                break;
            case 2:
                sprite = SwitchAction2;
                break;
            case 3:
                sprite = SwitchAction3;
                break;
            case 4:
                sprite = SwitchAction4;
                break;
        }

        return sprite;
    }

    public bool IsInputMapTypeActive(InputMapType mapType)
    {
        // The key check matters only before Awake fills the dictionary; after that every enum
        // value is present.
        return _states.ContainsKey(mapType) && _states[mapType];
    }
}
