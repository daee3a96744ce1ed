/*
 * Supplies main base camera rotation input by adding mouse movement, counted while the right
 * button is held, to the right joystick's horizontal axis.
 */
using Buildings;
using CoreGame.Data;
using JetBrains.Annotations;
using Tools.Analytics;
using UnityEngine;

public class MainBaseInputController : InputController
{
    public float GetCamXAxis()
    {
        var val = Input.GetMouseButton(1) ? Input.GetAxis("Mouse X") : 0;

        // Joystick input is scaled to a sixth; full deflection adds about 0.17.
        val += _player != null ? _player.GetAxis("Move Horizontal Right Joystick") / 6f : 0;

        return val;
    }

    public bool CanRotateCamera()
    {
        return Input.GetMouseButton(1) || (_player != null && _player.GetAxis("Move Horizontal Right Joystick") != 0f);
    }
}
