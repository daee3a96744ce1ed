/*
 * Adds nothing to the base, so it only fetches the Rewired player.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Rewired;

public class PopUpWindowInputController : InputController
{
}
