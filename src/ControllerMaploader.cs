/*
 * A component whose Awake does nothing, so adding it has no runtime effect.
 */
using Rewired;
using UnityEngine;

public class ControllerMaploader : MonoBehaviour
{
    public void Awake()
    {
    }
}
