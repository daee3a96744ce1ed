using Extensions;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class TooltipPivotAdjuster : MonoBehaviour
{
    [SerializeField] private RectTransform _parentContainer;

    private RectTransform _rect;
    private Canvas _canvas;
    public float width, height;
    public Vector3 posit;
    
    #region UNITY METHODS

    private void Awake()
    {
        _rect = GetComponent<RectTransform>();
        _canvas = _parentContainer.GetComponent<Canvas>();
    }

    private void Update()
    {
        float canvasWidth = _parentContainer.GetWidth(); 

        // Get corner points in world space
        Vector3[] corners = new Vector3[4];
        _rect.GetWorldCorners(corners);
        for (int i = 0; i < 4; i++)
        {
            Vector3 worldCorner = corners[i];

            // Convert to viewport pos, then get the local pos in the panel
            Vector3 viewportCorner = Camera.main.WorldToViewportPoint(worldCorner);

            // The projected point is not used; corners keep viewport coordinates.
            bool hit = RectTransformUtility.ScreenPointToLocalPointInRectangle(_parentContainer,
                viewportCorner, Camera.main,
                out Vector2 localCorner);

            // Corners end up in viewport space (0..1), not canvas units.
            corners[i] = viewportCorner;
        }

        Vector3 bottomLeft = corners[0];
        Vector3 topLeft = corners[1];
        Vector3 topRight = corners[2];
        Vector3 bottomRight = corners[3];

        posit = bottomRight;
        
        // Get Pivot and dimensions of this Tooltip
        Vector2 pivot = new Vector2(0, 1);
        Vector2 sizes = _rect.GetSize();
        float width = _rect.GetWidth();
        float height = _rect.GetHeight();

        this.width = width;
        this.height = height;
        
        Vector3 anchoredPosition = this.transform.position;

        // Compares the right edge the default left pivot would give, in viewport coordinates, with
        // the right edge of the viewport, so a flipped tooltip stays flipped.
        if (bottomRight.x + _rect.pivot.x * (bottomRight.x - bottomLeft.x) > 1f)
        {
            pivot.x = 1;
        }

        _rect.pivot = pivot;

        // Restores the world position after the pivot change so the rect does not visibly jump.
        this.transform.position = anchoredPosition;
    }

    #endregion
}
