/*
 * Stela selectables expose a Transform that gamepad navigation can target.
 */
using UnityEngine;

public interface IStelaSelectable
{
    Transform GamepadTarget { get; }
}
