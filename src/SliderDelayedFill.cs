using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The purpose of the SliderDelayedFill is to simulate a slider filling itself with a delay 
/// while another slider is filled instantly and can hold the value. This is commonly used in
/// Health Bars that have a delayed feedback, this component just needs a reference to the slider
/// that handles the value and another RectTransform for the filling  hence the need of RectTransform 
/// opposed to a generic Slider for the delayedFill.
/// </summary>
public class SliderDelayedFill : MonoBehaviour
{
    [SerializeField]
    private Slider _connectedSlider;
    [SerializeField]
    private RectTransform _pilotFill;
    
    [SerializeField]
    private RectTransform _delayedFill;
    
    [SerializeField]
    float _animationDelaySeconds = 1.5f;
    
    [SerializeField]
    float _fullFillAnimationDesiredTimeSeconds = 3f;

    [SerializeField]
    bool _handleDecreasingValues = true;
    
    /// <summary>
    /// Holds the running fill coroutine so a new value change or re-enable can stop it before
    /// starting another.
    /// </summary>
    private System.Collections.IEnumerator _delayCoroutine;
    /// <summary>
    /// Value the delayed fill currently represents; the coroutine advances it step by step so an
    /// interrupted animation restarts from where it stopped.
    /// </summary>
    private float _sliderPreviousValue;
    /// <summary>
    /// The first qualifying change snaps instead of animating, so initial setup of the bar does not
    /// play a trailing animation.
    /// </summary>
    private bool _firstAnimation = true;
    
    #region UNITY METHODS

    private void Awake()
    {
        _connectedSlider.onValueChanged.AddListener(ConnectedSliderOnValueChanged);
        // Seed the previous value so the first change compares against the slider's starting
        // value.
        _sliderPreviousValue = _connectedSlider.value;
        
        // Switch color from pilot and delayed fill if we are not handling decreasing values
        if (!_handleDecreasingValues)
        {
            Image pilotImage = _pilotFill.GetComponent<Image>();
            Image delayedFillImage = _delayedFill.GetComponent<Image>();
            
            Color colorAux = pilotImage.color;
            pilotImage.color = delayedFillImage.color;
            delayedFillImage.color = colorAux;
        }
    }

    /// <summary>
    /// Any animation cut short while disabled is dropped and the delayed fill snaps to the pilot,
    /// so re-enabling never shows a stale trail.
    /// </summary>
    void OnEnable()
    {
        if (_delayCoroutine != null)
        {
            StopCoroutine(_delayCoroutine);
            _delayCoroutine = null;
        }

        LerpToRectTransformDimensions(_delayedFill, _delayedFill, _pilotFill, 1);
        _sliderPreviousValue = _connectedSlider.value;
    }

    #endregion

    #region CONNECTED SLIDER CALLBACKS

    private void ConnectedSliderOnValueChanged(float newValue)
    {
        // True when the change direction matches the handled direction: a drop from 80 to 50
        // animates with the default setting, a rise from 50 to 80 snaps.
        bool performDelayedAnimation = _sliderPreviousValue > newValue == _handleDecreasingValues;
            
        // Stop current animation if other value changed event takes place
        if (_delayCoroutine != null)
        {
            StopCoroutine(_delayCoroutine);
            _delayCoroutine = null;
        }

        // Perform a coroutine for the delayed animation
        if (performDelayedAnimation)
        {
            if (_firstAnimation)
            {
                LerpToRectTransformDimensions(_delayedFill, _delayedFill, _pilotFill, 1);
                _sliderPreviousValue = _connectedSlider.value;
                    
            }
            else
            {
                _delayCoroutine = FillDelayCoroutine();
                StartCoroutine(_delayCoroutine);
            }
            
        }
        else
        {
            // If we are not performing the deleyed animation and as it is going to be complete in a couple of frames, just finish the process and set the values to match the connected slider instantly
            LerpToRectTransformDimensions(_delayedFill, _delayedFill, _pilotFill, 1);
            _sliderPreviousValue = _connectedSlider.value;
        }

        // Cleared after any change, including one that snapped, so only the very first change is
        // exempt from animating.
        _firstAnimation = false;
    }

    #endregion

    #region INTERNALS

    /// <summary>
    /// This method will be continuously called by a coroutine to progressively update the RectTransform managed after a new value is set by the connected slider.
    /// </summary>
    System.Collections.IEnumerator FillDelayCoroutine()
    {
        // Initial delay
        yield return new WaitForSeconds(_animationDelaySeconds);
        
        // Get what would be the dimensions of the component before starting lerping
        RectTransformDimensionsData originalRectTransformDimensions = _delayedFill;
        // Duration scales with the fraction of the bar crossed: a 25-point drop on a 100-max
        // slider with 3 seconds for a full fill animates for 0.75 seconds.
        float animationTime = 0.0f;
        float startingSliderPreviousValue = _sliderPreviousValue;
        float valueDelta = _connectedSlider.value - _sliderPreviousValue;
        float desiredAnimationTime = (Mathf.Abs(valueDelta) / _connectedSlider.maxValue) * _fullFillAnimationDesiredTimeSeconds;
            
        // When the delta is zero the duration is zero and the loop is skipped, going straight to
        // the final snap.
        while (animationTime < desiredAnimationTime)
        {
            float lerpRatio = Mathf.Clamp01(animationTime / desiredAnimationTime);
            LerpToRectTransformDimensions(_delayedFill, originalRectTransformDimensions, _pilotFill, lerpRatio);
            animationTime += Time.deltaTime;
            // Tracks the partial value so a change arriving mid-animation measures its delta from
            // the trail's current position.
            _sliderPreviousValue = startingSliderPreviousValue + valueDelta * lerpRatio;
            yield return null;
        }
        
        // The loop exits with a ratio below 1, so this final step lands the fill exactly on the
        // pilot.
        LerpToRectTransformDimensions(_delayedFill, originalRectTransformDimensions, _pilotFill, 1);
        _sliderPreviousValue = _connectedSlider.value;
        _delayCoroutine = null;
    }

    /// <summary>
    /// Interpolates anchors, position and size together so the fill keeps its layout whatever way
    /// the pilot fill is anchored.
    /// </summary>
    void LerpToRectTransformDimensions(RectTransform modifiedRectTransform, RectTransformDimensionsData sourceRectTranformDimensionsData, RectTransformDimensionsData targetRectTransformDimensionsData, float lerpRatio)
    {
        modifiedRectTransform.anchorMin = Vector2.Lerp(sourceRectTranformDimensionsData.AnchorMin, targetRectTransformDimensionsData.AnchorMin, lerpRatio);
        modifiedRectTransform.anchorMax = Vector2.Lerp(sourceRectTranformDimensionsData.AnchorMax, targetRectTransformDimensionsData.AnchorMax, lerpRatio);
        modifiedRectTransform.anchoredPosition = Vector2.Lerp(sourceRectTranformDimensionsData.AnchoredPosition, targetRectTransformDimensionsData.AnchoredPosition, lerpRatio);
        modifiedRectTransform.sizeDelta = Vector2.Lerp(sourceRectTranformDimensionsData.SizeDelta, targetRectTransformDimensionsData.SizeDelta, lerpRatio);
    }

    #endregion

    #region CLEAN UP

    private void OnDestroy()
    {
        // The slider can outlive this component, so the listener is removed to stop callbacks into
        // a destroyed object.
        _connectedSlider.onValueChanged.RemoveListener(ConnectedSliderOnValueChanged);
    }

    #endregion
}
