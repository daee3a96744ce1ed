/*
 * A screen that puts Message into an optional text label when shown. On entry it scales its second
 * child up from zero with an overshooting ease, and on exit scales it back down.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ScreenMgr
{
    public class Popup : BaseScreen
    {
        public string Message;
        [SerializeField]
        Text textMessage;

        public override void OnShow()
        {
            if (textMessage != null)
            {
                textMessage.text = Message;
            }
        }

        public override void OnAnimationIn()
        {
            // Needs at least two children, because index 1 is the part that animates.
            transform.GetChild(1).localScale = new Vector3(0, 0, 0);
            // The completion callback passes control back to the base screen.
            LeanTween.scale(transform.GetChild(1).gameObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutBack).setOnComplete(OnAnimationInEnd);
        }

        public override void OnAnimationOut()
        {
            LeanTween.scale(transform.GetChild(1).gameObject, Vector3.zero, 0.3f).setEase(LeanTweenType.easeOutCubic).setOnComplete(OnAnimationOutEnd);
        }
    }
}
