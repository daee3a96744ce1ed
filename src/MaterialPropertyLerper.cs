/*
 * Animates one float property on the first material of this object's MeshRenderer from a start
 * value to an end value over a set number of seconds, beginning once in Start. The values come
 * from the serialized fields or from Setup and the Set methods. The coroutine reads these fields
 * every frame, so changes made mid-run take effect at once. Disabling the object during a run
 * stops it and snaps the property to the end value.
 */
using System.Collections;
using UnityEngine;

public class MaterialPropertyLerper : MonoBehaviour
{
    [SerializeField] private string _propertyToChange = "_fade";
    [SerializeField] private float _startValue = -1;
    [SerializeField] private float _endValue = 2;
    [SerializeField] private float _lerpDurationSec = 1.0f;

    private Material _relatedMaterial;
    private Coroutine _lerpCoroutine;

    private void Start()
    {
        MeshRenderer renderer = GetComponent<MeshRenderer>();
        if (!renderer)
        {
            Debug.LogError($"gameObject \"{gameObject.name}\" does not contains MeshRenderer! Lerp coroutine has been skipped");
            return;
        }

        if (renderer.materials.Length == 0)
        {
            Debug.LogError($"MeshRenderer on gameObject \"{gameObject.name}\" does not contains any materials! Lerp coroutine has been skipped");
            return;
        }
        
        // Reading renderer.materials gives this renderer its own material instances, so the
        // animation does not change the shared material asset; only slot 0 is animated.
        _relatedMaterial = renderer.materials[0];
        _lerpCoroutine = StartCoroutine(MatPropertyLerpCoroutine());
    }

    private void OnDisable()
    {
        // The value snaps only if an animation is still in progress; a finished or skipped lerp
        // leaves the property untouched.
        if (_lerpCoroutine != null)
        {
            StopCoroutine(_lerpCoroutine);
            _lerpCoroutine = null;
            if(_relatedMaterial)
                _relatedMaterial.SetFloat(_propertyToChange, _endValue);
        }
    }

    private IEnumerator MatPropertyLerpCoroutine()
    {
        // Example: with a duration of 1, start -1 and end 2, halfway through (elapsed 0.5) the
        // property is 0.5. A duration of zero or less skips the loop entirely.
        for (float elapsed = 0f; elapsed < _lerpDurationSec; elapsed += Time.deltaTime)
        {
            float t = Mathf.Lerp(_startValue, _endValue, elapsed / _lerpDurationSec);
            _relatedMaterial.SetFloat(_propertyToChange, t);

            yield return null;
        }

        // The loop stops before the ratio reaches 1, so the exact end value is written here.
        _relatedMaterial.SetFloat(_propertyToChange, _endValue);
        _lerpCoroutine = null;
    }

    /// <summary>
    /// This only stores the values and does not restart the animation; values set before Start are
    /// used by the single run that Start begins.
    /// </summary>
    public void Setup(string propertyName, float start, float end, float duration)
    {
        SetPropertyNameToChange(propertyName);
        SetRangeValues(start, end);
        SetDurationSec(duration);
    }
    
    public void SetPropertyNameToChange(string propertyName)
    {
        _propertyToChange = propertyName;
    }

    public void SetRangeValues(float start, float end)
    {
        _startValue = start;
        _endValue = end;
    }

    public void SetDurationSec(float duration)
    {
        _lerpDurationSec = duration;
    }
}
