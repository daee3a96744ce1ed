/*
 * Turns a Button into a hold-to-activate button. Pressing down starts a coroutine that fills an
 * indicator over GameSettings.UiSettings.LongClickTimeSeconds of unscaled time, and the button's
 * onClick is invoked only once the fill completes. The button is non-interactable while held, and
 * started, progress and finished events are raised along the way. Releasing stops the coroutine
 * and schedules a reset of interactability and fill for the end of the frame.
 */
using System;
using System.Collections;
using Tools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class LongPressButtonBehaviour : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField]
    private GameObject _pressIndicatorContainer;

    [SerializeField]
    private Image _pressIndicatorfillImage;

    /// <summary>
    /// When set, the indicator container is visible only while the fill is above zero.
    /// </summary>
    [SerializeField]
    private bool _hidePressIndiatorWhenNotPressed;

    private Button _button;
    private IEnumerator _pressCoroutine;

    public event Action<LongPressButtonBehaviour> OnLongPressStarted;
    public event Action<LongPressButtonBehaviour, float> OnLongPressProgress;
    public event Action<LongPressButtonBehaviour> OnLongPressFinished;
    
    private void Start()
    {
        _button = GetComponent<Button>();

        SetImageFill(0.0f);
    }

    public void SetImageFill(float fillRatio)
    {
        _pressIndicatorfillImage.fillAmount = fillRatio;
        _pressIndicatorContainer.SetActive(!_hidePressIndiatorWhenNotPressed || fillRatio > 0.0f);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // A new press restarts timing from zero instead of running two holds at once.
        if (_pressCoroutine != null)
        {
            StopCoroutine(_pressCoroutine);
        }

        _pressCoroutine = HoldClickCoroutine();
        StartCoroutine(_pressCoroutine);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (_pressCoroutine != null)
        {
            StopCoroutine(_pressCoroutine);
        }

        // If user tries to spam the button - we may lock it in the locked state.
        // As a result we need to launch this code only after coroutine is finished so we can safely change the state of the button
        CoroutinesHelper.SheduleActionForEndOfFrame(ResetButtonState);
    }

    private IEnumerator HoldClickCoroutine()
    {
        float holdClickTime = 0.0f;
        float longPressRatio = 0.0f;

        // The button is non-interactable during the hold, so the onClick call at the end of the
        // loop is what fires it.
        _button.interactable = false;
        OnLongPressStarted?.Invoke(this);

        while (longPressRatio < 1.0f)
        {
            // Unscaled time keeps the hold length in real seconds even when Time.timeScale is
            // changed or zero.
            holdClickTime += Time.unscaledDeltaTime;

            // Clamp01 keeps the raw ratio within 0 to 1 before easing, so a long frame cannot
            // overshoot the full hold.
            longPressRatio = Mathf.Clamp01(holdClickTime / GameSettings.UiSettings.LongClickTimeSeconds);
            longPressRatio = FloatInterpolations.EaseOutQuad(0.0f, 1.0f, longPressRatio);

            SetImageFill(longPressRatio);
            OnLongPressProgress?.Invoke(this, longPressRatio);

            yield return null;
        }

        // The field is cleared before onClick runs, so a later pointer up finds no coroutine to
        // stop.
        _pressCoroutine = null;

        _button.onClick.Invoke();
        _button.interactable = true;
        SetImageFill(0.0f);

        OnLongPressFinished?.Invoke(this);
    }

    private void ResetButtonState()
    {
        _button.interactable = true;
        SetImageFill(0.0f);
    }
}
