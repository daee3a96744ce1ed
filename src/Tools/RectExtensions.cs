using UnityEngine;

namespace Tools
{
    /// <summary>
    /// Extension methods that return the four corners of a Rect as Vector2, with top meaning yMax
    /// and bottom meaning yMin. GraphicDebugToolbox uses them to outline a Rect.
    /// </summary>
    public static class RectExtensions
    {
        public static Vector2 TopLeftCorner(this Rect rectangle)
        {
            return new Vector2(rectangle.xMin, rectangle.yMax);
        }

        public static Vector2 TopRightCorner(this Rect rectangle)
        {
            return new Vector2(rectangle.xMax, rectangle.yMax);
        }

        public static Vector2 BottomLeftCorner(this Rect rectangle)
        {
            return new Vector2(rectangle.xMin, rectangle.yMin);
        }
        
        public static Vector2 BottomRightCorner(this Rect rectangle)
        {
            return new Vector2(rectangle.xMax, rectangle.yMin);
        }
    }
}
