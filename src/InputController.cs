/*
 * Base for the input controllers. Start fetches Rewired player 0 into _player and, when ReInput
 * has no players, only logs, leaving it null, so overrides must call base.Start.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Rewired;

public abstract class InputController : MonoBehaviour
{
    protected Rewired.Player _player;

    protected virtual void Start()
    {
        if (ReInput.players != null)
        {
            _player = ReInput.players.GetPlayer(0);
        }
        else
        {
            Debug.Log("Can't initialize Input controller from not Init scene");
        }
    }
}
