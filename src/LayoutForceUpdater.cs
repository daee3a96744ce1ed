/*
 * Marks this object's RectTransform for a layout rebuild every frame, so the UI layout is
 * recalculated all the time.
 */
using UnityEngine;
using UnityEngine.UI;

public class LayoutForceUpdater : MonoBehaviour
{
    private RectTransform _rectTransform;

    private void Awake()
    {
        _rectTransform = GetComponent<RectTransform>();
    }

    private void Update()
    {
        LayoutRebuilder.MarkLayoutForRebuild(_rectTransform);
    }
}
