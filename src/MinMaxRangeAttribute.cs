/*
 * Property attribute that stores a minimum and maximum slider limit as the x and y of a Vector2.
 */
using UnityEngine;

public class MinMaxRangeAttribute : PropertyAttribute
{
    public readonly Vector2 MinMaxValue;
    
    public MinMaxRangeAttribute(float minSliderValue, float maxSliderValue)
    {
        MinMaxValue = new Vector2(minSliderValue, maxSliderValue);
    }
}
