/*
 * Captures a RectTransform's anchors, position, size, pivot, scale and rotation as a value-type
 * snapshot that later changes to the transform do not affect.
 */
using UnityEngine;

public struct RectTransformDimensionsData
{

    public Vector2 AnchorMin;
    public Vector2 AnchorMax;
    public Vector2 AnchoredPosition;
    public Vector2 SizeDelta;

    public Vector2 Pivot;
    public Vector2 LocalScale;
    public Quaternion LocalRotation;

    public RectTransformDimensionsData(RectTransform rectTransform)
    {
        AnchorMin = rectTransform.anchorMin;
        AnchorMax = rectTransform.anchorMax;
        AnchoredPosition = rectTransform.anchoredPosition;
        SizeDelta = rectTransform.sizeDelta;

        Pivot = rectTransform.pivot;
        LocalScale = rectTransform.localScale;
        LocalRotation = rectTransform.localRotation;
    }

    /// <summary>
    /// Lets a RectTransform be passed wherever this struct is expected; the snapshot is taken at
    /// the moment of conversion.
    /// </summary>
    public static implicit operator RectTransformDimensionsData(RectTransform rectTransform)
    {
        return new RectTransformDimensionsData(rectTransform);
    }

}
