/*
 * Fills an Image while an input action is held. Once the fill reaches 1 after HoldTime seconds, it
 * clicks the optional button and raises IconFilled. _wasTriggered makes this fire once per press,
 * and releasing the action clears both the flag and the progress.
 */
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ControllerIconHold : MonoBehaviour
{
    private const float HoldTime = 1.5f;
    [SerializeField]
    private Button _buttonToTrigger = null;
    [SerializeField]
    private Image _filler = null;

    [SerializeField]
    [StringList(typeof(InputActions), nameof(InputActions.GetActionIds))]
    private string _action;

    [SerializeField]
    private UnityEngine.Events.UnityEvent IconFilled;

    private bool _wasTriggered = false;
    private float _progress = 0f;


    private float _timeToHide = 0f;

    /// <summary>
    /// Every enable starts with an empty fill and no pending trigger.
    /// </summary>
    private void OnEnable()
    {
        _progress = 0f;

        _filler.fillAmount = 0f;

        _wasTriggered = false;
    }

    void Update()
    {
        var inputAction = InputActions.GetAction(_action);

        if (inputAction != null && inputAction.IsPressed())
        {
            // While the action is held after firing, or while the button is not interactable, the
            // fill shows empty. Progress stops growing but is kept, so it resumes if the button
            // becomes interactable mid-hold.
            if (_wasTriggered || _buttonToTrigger != null && !_buttonToTrigger.interactable)
            {
                _filler.fillAmount = 0f;
                return;
            }

            _progress += Time.deltaTime;
        }
        else
        {
            _wasTriggered = false;
            _progress = 0f;
        }

        // The lerp result equals progress divided by HoldTime, clamped to 1, so the fill reaches 1
        // after 1.5 seconds; for example, 0.75 s held gives 0.5.
        _filler.fillAmount = Mathf.Lerp(0, 1, _progress / HoldTime);

        if (_filler.fillAmount >= 1)
        {
            if (_buttonToTrigger != null)
            {
                _buttonToTrigger.onClick.Invoke();
            }

            IconFilled.Invoke();

            _wasTriggered = true;
        }
    }
}
