/*
 * Each frame writes a float to the assigned material, interpolated between the start and end
 * values by the inspector slider; at 0.5 with values 0 and 10 it writes 5.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MaterialPropertyLerp : MonoBehaviour
{
    [SerializeField]
    private float _startValue;
    [SerializeField]
    private float _endValue;
    [SerializeField]
    [Range(0f, 1f)]
    private float _value;
    [SerializeField]
    private Material _material;    
    [SerializeField]
    private String _propertyId;

    private int _propertyIdInt;

    private void Awake()
    {
        _propertyIdInt = Shader.PropertyToID(_propertyId);
    }

    private void Update()
    {
        _material.SetFloat(_propertyId, Mathf.Lerp(_startValue, _endValue, _value));
    }
}
