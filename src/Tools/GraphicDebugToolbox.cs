/*
 * Draws debug shapes in the Scene view with Debug.DrawLine: crosses, polygons, circles, wire
 * spheres and box outlines. Circles are built from two perpendicular vectors that lie in the
 * requested plane, and a wire sphere is three such circles on the principal axis planes. The Rect
 * outline takes its corners from RectExtensions, and the box outline draws twelve edges as four
 * three-line corners from DrawCorner. Color, duration and depth test are passed unchanged to each
 * line.
 */
using System;
using UnityEngine;


namespace Tools
{
    public static class GraphicDebugToolbox
    {
        public static void DrawCross(Vector3 centerPoint, float armsLength, Color color = default, float displayDuration = 1f, bool depthTest = true)
        {
            // Three lines through the center, one per axis, each running armsLength in both
            // directions.
            Debug.DrawLine(centerPoint + Vector3.down * armsLength, centerPoint + Vector3.up * armsLength, color, displayDuration, depthTest);
            Debug.DrawLine(centerPoint + Vector3.left * armsLength, centerPoint + Vector3.right * armsLength, color, displayDuration, depthTest);
            Debug.DrawLine(centerPoint + Vector3.forward * armsLength, centerPoint + Vector3.back * armsLength, color, displayDuration, depthTest);
        }

        public static void DrawPolygon(Vector2 center, float radius, int numSides)
        {
            // The first vertex lies on the +x side of the center at angle 0, and the loop walks
            // the next vertices counter-clockwise in steps of 2π/numSides.
            var initialVector = new Vector2(radius, 0) + center;
            var previousVector = initialVector;
            for (int i = 1; i < numSides; i++)
            {
                var angle = (Mathf.PI * 2.0f) / numSides * i;
                var currentVector = new Vector2(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius) + center;

                Debug.DrawLine(currentVector, previousVector);
                // The edge from the first vertex is drawn a second time in cyan, so it stands out
                // from the white edges.
                if(i == 1)  Debug.DrawLine(currentVector, previousVector, Color.cyan);
                previousVector = currentVector;
            }
            // Closes the outline from the last vertex back to the first. With numSides 1 or less
            // the loop does not run, and only this zero-length line is drawn.
            Debug.DrawLine(initialVector, previousVector);
        }

        public static void DrawCircle(Vector3 center, float radius, Vector3 planeNormal, Color color = default, float displayDuration = 0f, bool depthTest = true)
        {
            float step = (float)(2.0 * Math.PI) / 180f;

            Vector3 tan1, tan2;

            Vector3 dummyAxis = Vector3.up;

            planeNormal.Normalize();

            // Gracefully handle potential edge cases (avoids at least 1 possible division-by-zero)
            if (planeNormal == Vector3.up)
            {
                // Crossing up with a normal along up or down gives a zero vector, which cannot be
                // normalized into a tangent, so forward is used as the helper axis instead.
                dummyAxis = Vector3.forward;
            }
            if (planeNormal == Vector3.down)
            {
                dummyAxis = Vector3.forward;
            }
            // The tangents will describe the circle's plane
            tan1 = Vector3.Cross(dummyAxis, planeNormal).normalized;
            // tan1 and tan2 are unit vectors perpendicular to the normal and to each other, so
            // cos·tan1 + sin·tan2 traces a circle of the given radius in the plane.
            tan2 = Vector3.Cross(tan1, planeNormal).normalized;
            // calculate initial point
            Vector3 previousPoint = center + tan1 * radius;
            Vector3 nextPoint = Vector3.zero;
            float iRads;
            
            // Each step draws one segment from the previous point to the next point, then moves on
            // from there.
            for (float i = 2f; i <= 360f; i += 2f)
            {
                iRads = step * i; // save redundant calculation

                // calculate each successive point around the plane
                nextPoint.x = center.x
                              + (tan1.x * (float)Math.Cos(iRads) + tan2.x * (float)Math.Sin(iRads)) * radius;
                nextPoint.y = center.y
                              + (tan1.y * (float)Math.Cos(iRads) + tan2.y * (float)Math.Sin(iRads)) * radius;
                nextPoint.z = center.z
                              + (tan1.z * (float)Math.Cos(iRads) + tan2.z * (float)Math.Sin(iRads)) * radius;
                
                Debug.DrawLine(previousPoint, nextPoint, color, displayDuration, depthTest);
                // shift edge
                previousPoint = nextPoint;
            }
        }

        public static void DrawWireSphere(Vector3 centerPoint, float radius, Color color = default, float displayDuration = 0f, bool depthTest = true)
        {
            // Three circles whose planes face forward, up and right.
            DrawCircle(centerPoint, radius, Vector3.forward, color, displayDuration, depthTest);
            DrawCircle(centerPoint, radius, Vector3.up, color, displayDuration, depthTest);
            DrawCircle(centerPoint, radius, Vector3.right, color, displayDuration, depthTest);
        }

        public static void DrawFrame(Rect rectangle, Color color = default, float displayDuration = 0f, bool depthTest = true)
        {
            // Draws the four edges top, right, left and bottom, using the corners of the Rect in
            // its x/y plane.
            Debug.DrawLine(RectExtensions.TopLeftCorner(rectangle), RectExtensions.TopRightCorner(rectangle), color, displayDuration, depthTest);
            Debug.DrawLine(RectExtensions.TopRightCorner(rectangle), RectExtensions.BottomRightCorner(rectangle), color, displayDuration, depthTest);
            Debug.DrawLine(RectExtensions.TopLeftCorner(rectangle), RectExtensions.BottomLeftCorner(rectangle), color, displayDuration, depthTest);
            Debug.DrawLine(RectExtensions.BottomLeftCorner(rectangle), RectExtensions.BottomRightCorner(rectangle), color, displayDuration, depthTest);
        }

        public static void DrawFrame(Vector3 corner, Vector3 oppositeCorner, Color color = default, float displayDuration = 0f, bool depthTest = true)
        {
            Vector3 delta = oppositeCorner - corner;
            // The Bounds center is the midpoint of the two corners and its size is their
            // difference. Example: corners (0,0,0) and (2,4,0) give center (1,2,0) and size
            // (2,4,0).
            DrawFrame(new Bounds(corner + delta / 2f, delta), color, displayDuration, depthTest);
        }

        public static void DrawFrame(Bounds bounds, Color color = default, float displayDuration = 0f, bool depthTest = true)
        {
            // Finds a corner of the box
            Vector3 center = bounds.min;
            // The full size, not the half extents, is used, so each line of a corner runs the
            // whole length of a box edge.
            Vector3 extents = bounds.size;
            DrawCorner(center, extents, Quaternion.identity, color, displayDuration, depthTest);

            // next corner on the right
            center = bounds.max;
            // The four corners drawn are pairwise non-adjacent: min, (max x, max y, min z), (min
            // x, max y, max z) and (max x, min y, max z). Flipping the signs so the lines point
            // back into the box makes their three edges each cover all twelve box edges once.
            center.z = bounds.min.z;

            // Reverse the x and y extents
            extents.x = -extents.x;
            extents.y = -extents.y;

            DrawCorner(center, extents, Quaternion.identity, color, displayDuration, depthTest);

            // Another opposite corner of box
            center = bounds.max;
            center.x = bounds.min.x;

            // More extent reversal...
            extents.x = -extents.x;
            extents.z = -extents.z;

            DrawCorner(center, extents, Quaternion.identity, color, displayDuration, depthTest);

            // One last corner.
            center = bounds.max;
            center.y = bounds.min.y;

            // We always reverse the extents for the last one...
            extents.x = -extents.x;
            extents.y = -extents.y;

            DrawCorner(center, extents, Quaternion.identity, color, displayDuration, depthTest);
        }

        public static void DrawCorner(Vector3 center, Vector3 extents, Quaternion rotation = default, 
            Color color = default, float displayDuration = 0f, bool depthTest = true)
        {
            if (rotation == default) rotation = Quaternion.identity;

            Vector3 end = center;
            end.x += extents.x;

            // draw a corner out of three lines

            Vector3 zeroedEnd = end - center;
            // end - center is just the x extent, so this line runs from the corner along x by
            // extents.x, rotated about the corner.
            Debug.DrawLine(center, center + rotation * zeroedEnd, color, displayDuration, depthTest);

            end = center;
            end.y += extents.y;

            zeroedEnd = end - center;
            // The same for the y extent.
            Debug.DrawLine(center, center + rotation * zeroedEnd, color, displayDuration, depthTest);

            end = center;
            end.z += extents.z;

            zeroedEnd = end - center;
            // The same for the z extent.
            Debug.DrawLine(center, center + rotation * zeroedEnd, color, displayDuration, depthTest);
        }
    }
}
