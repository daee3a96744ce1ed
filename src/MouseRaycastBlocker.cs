/*
 * The blocker the input manager shows while the cursor is hidden for pad use. On Start it
 * registers itself as the current scene's blocker. When shown, it moves to the last sibling so it
 * draws above its siblings.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class MouseRaycastBlocker : MonoBehaviour
{
    public GameObject Holder;

    private void Start() {
        if (MapInputManager.IsInstantiated)
        {
            MapInputManager.Instance.OnSceneChanged(this);
        }
    }

    public void SetActive(bool state) {
        Holder.SetActive(state);
        if(state)
        {
            transform.SetAsLastSibling();
        }
    }
}
