/*
 * Each frame, also in edit mode, this draws a quadratic Bézier curve into the attached
 * LineRenderer, using the positions of three assigned objects. Static helpers evaluate the same
 * formula and estimate its length.
 */
using UnityEngine;

[ExecuteInEditMode, RequireComponent(typeof(LineRenderer))]
public class BezierCurve : MonoBehaviour
{

    public Color color = Color.white;
    public float width = 0.2f;
    /// <summary>
    /// Samples are spread evenly in t from 0 to 1; with 20 points, t goes up in steps of 1/19.
    /// </summary>
    public int numberOfPoints = 20;

    public GameObject start;
    public GameObject middle;
    public GameObject end;

    private LineRenderer lineRenderer;

    // Start is called before the first frame update
    void Start()
    {
        lineRenderer = GetComponent<LineRenderer>();

        // World space is needed because the curve points come straight from transform.position
        // values.
        lineRenderer.useWorldSpace = true;
    }

   
    void Update()
    {
        // Skips frames until Start has cached the renderer and all three anchors are set.
        if (lineRenderer == null || start == null || middle == null || end == null) return;

        // With zero or fewer points the old position count stays, and the loop below does nothing.
        if (numberOfPoints > 0)
        {
            lineRenderer.positionCount = numberOfPoints;
        }

        Vector3 p0 = start.transform.position;
        Vector3 p1 = middle.transform.position;
        Vector3 p2 = end.transform.position;

        for (int i = 0; i < numberOfPoints; i++)
        {
            // Dividing by n - 1 makes the last sample land exactly on t = 1: with n = 20 and i =
            // 19, t = 1 and the point equals p2.
            float t = i / (numberOfPoints - 1f);
            Vector3 curvePoint = (1 - t) * (1 - t) * p0 + 2 * (1 - t) * t * p1 + t * t * p2;
            lineRenderer.SetPosition(i, curvePoint);
        }
    }
    
    public static Vector3 GetPositionAt(Vector3 start, Vector3 middle, Vector3 end, float t)
    {
        return (1 - t) * (1 - t) * start + 2 * (1 - t) * t * middle + t * t * end;
    }
    
    /// <summary>
    /// Adds up the straight distances between sampleCount points on the curve. The first step
    /// measures start to start (0), so 15 samples give 14 segments.
    /// </summary>
    public static float GetCurveLength(Vector3 start, Vector3 middle, Vector3 end, int sampleCount = 15)
    {
        var length = 0f;
        var prev = start;
        for (int i = 0; i < sampleCount; i++)
        {
            var t = i / (sampleCount - 1f);
            Vector3 point = (1 - t) * (1 - t) * start + 2 * (1 - t) * t * middle + t * t * end;
            length += Vector3.Distance(prev, point);
            prev = point;
        }
        return length;
    }
}
