/*
 * Converts world, screen or viewport points into positions measured from a canvas's centre, in the
 * units of its RectTransform size; the world and screen variants first reduce their input to
 * viewport coordinates.
 */
using UnityEngine;

public static class CanvasPositioningExtensions
{
    /// <summary>
    ///     The canvas must have rendering mode: Screen Space - Camera. If the camera is null, it will use the main camera.
    /// </summary>
    public static Vector3 WorldToCanvasPosition(this Canvas canvas, Vector3 worldPosition, Camera camera = null)
    {
        if (camera == null)
        {
            camera = Camera.main;
        }

        var viewportPosition = camera.WorldToViewportPoint(worldPosition);
        return canvas.ViewportToCanvasPosition(viewportPosition);
    }

    public static Vector3 ScreenToCanvasPosition(this Canvas canvas, Vector3 screenPosition)
    {
        // Screen pixels become 0..1 viewport coordinates: for example, (1440, 540) on a 1920×1080
        // screen gives (0.75, 0.5).
        var viewportPosition = new Vector3(screenPosition.x / Screen.width,
            screenPosition.y / Screen.height,
            0);
        return canvas.ViewportToCanvasPosition(viewportPosition);
    }

    public static Vector3 ViewportToCanvasPosition(this Canvas canvas, Vector3 viewportPosition)
    {
        // This moves the origin to the centre and then scales by the canvas size: viewport (0.75,
        // 0.5) on a 1920×1080 canvas becomes (0.25, 0) and then (480, 0). The z of the result is 0
        // because sizeDelta widens to a Vector3 with z 0.
        var centerBasedViewPortPosition = viewportPosition - new Vector3(0.5f, 0.5f, 0);
        var canvasRect = canvas.GetComponent<RectTransform>();
        var scale = canvasRect.sizeDelta;
        return Vector3.Scale(centerBasedViewPortPosition, scale);
    }
}
