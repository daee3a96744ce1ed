/*
 * Cursor service contract exposing only the current Vector3 position.
 */
using UnityEngine;

public interface ICursorService
{
    Vector3 GetPosition { get; }
}
