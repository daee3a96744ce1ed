// Stand-in for the UnityEngine UI module (engine not here).
namespace UnityEngine
{
    /// <summary>Screen/world/rect conversions; a null camera means a screen-space overlay canvas (screen = world x, y).</summary>
    public static class RectTransformUtility
    {
        /// <summary>
        /// Unity's RectTransformUtility also offers RectangleContainsScreenPoint,
        /// CalculateRelativeRectTransformBounds and FlipLayoutOnAxis, which this stub lacks.
        /// </summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null)
            {
                return new Vector2(worldPoint.x, worldPoint.y);
            }
            Vector3 screen = cam.WorldToScreenPoint(worldPoint);
            return new Vector2(screen.x, screen.y);
        }

        /// <summary>Where the ray through the screen point meets the rect's plane.</summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            Vector3 origin;
            Vector3 direction;
            if (cam != null)
            {
                Ray ray = cam.ScreenPointToRay(screenPoint);
                origin = ray.origin;
                direction = ray.direction;
            }
            else
            {
                origin = new Vector3(screenPoint.x, screenPoint.y, -100.0f);
                direction = Vector3.forward;
            }
            Vector3 normal = rect.rotation * Vector3.back;
            float along = Vector3.Dot(direction, normal);
            if (Mathf.Approximately(along, 0.0f))
            {
                return false;
            }
            float enter = Vector3.Dot(rect.position - origin, normal) / along;
            if (enter <= 0.0f)
            {
                return false;
            }
            worldPoint = origin + direction * enter;
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out Vector3 worldPoint))
            {
                Vector3 local = rect.InverseTransformPoint(worldPoint);
                localPoint = new Vector2(local.x, local.y);
                return true;
            }
            return false;
        }
    }
}
