using UnityEngine;

namespace ScreenMgr
{
    /// <summary>
    /// A screen that plays an in-animation when shown and an out-animation before it hides. It takes
    /// no input while either animation runs; subclasses animate and call the matching End method.
    /// </summary>
    public class BaseScreen : MonoBehaviour
    {
        protected CanvasGroup canvasGroup;

        protected virtual void Awake()
        {
            canvasGroup = GetComponent<CanvasGroup>();
            if (canvasGroup == null)
            {
                canvasGroup = gameObject.AddComponent<CanvasGroup>();
            }
        }

        public void Show()
        {
            // Activating first runs Awake on a screen that has never been active.
            gameObject.SetActive(true);
            canvasGroup.interactable = false;
            OnShow();
            OnAnimationIn();
        }

        public void Hide()
        {
            canvasGroup.interactable = false;
            OnAnimationOut();
        }

        public virtual void OnShow()
        {
        }

        public virtual void OnAnimationIn()
        {
            OnAnimationInEnd();
        }

        public virtual void OnAnimationOut()
        {
            OnAnimationOutEnd();
        }

        public void OnAnimationInEnd()
        {
            canvasGroup.interactable = true;
        }

        public void OnAnimationOutEnd()
        {
            gameObject.SetActive(false);
        }
    }
}
