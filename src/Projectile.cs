/*
 * Moves this object along a curve from a start point to an end point, then invokes a callback and
 * deactivates itself. Launch builds a control point from the midpoint, raised along the object's
 * up vector when the curve flag is set, and flips the x scale to face the direction of travel. It
 * then starts the coroutine, which derives the travel time from the curve length divided by the
 * speed. The P key and a context-menu entry fire a test launch.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class Projectile : MonoBehaviour
{
    [SerializeField] private float _speed = 3;
    [SerializeField] private float _curveHeightMultiplier = 5.0f;
    [SerializeField] private bool _useBezierCurve;

    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.P))
            TestProjectile();
    }

    public void Launch(Vector3 startPos, Vector3 endPos, Action callback)
    {
        // With the curve flag off, the control point stays on the straight line between the two
        // ends.
        Vector3 middlePos = Vector3.Lerp(startPos, endPos, 0.5f);
        if (_useBezierCurve)
            middlePos += transform.up * _curveHeightMultiplier;

        gameObject.SetActive(true);
        
        transform.position = startPos;
        Vector3 scale = transform.localScale;
        // Abs undoes any earlier flip first. Example: an x scale of -2 becomes 2 for a rightward
        // shot and -2 for a leftward one.
        float newScaleX = Mathf.Abs(transform.localScale.x);
        if (endPos.x < startPos.x)
            newScaleX = -Mathf.Abs(newScaleX);
        scale.x = newScaleX;
        transform.localScale = scale;
        StartCoroutine(ProjectileCoroutine(startPos, middlePos, endPos, callback));
    }
    
    private IEnumerator ProjectileCoroutine(Vector3 startPos, Vector3 middlePos, Vector3 endPos, Action callback)
    {
        // Example: a curve length of 6 at a speed of 3 gives 2 seconds, and t then rises linearly
        // from 0 toward 1 over that time.
        float travelTime = BezierCurve.GetCurveLength(startPos, middlePos, endPos) / _speed;
        float time = 0.0f;
        float t = 0.0f;
        while (time < travelTime)
        {
            t = time / travelTime;
            transform.position = BezierCurve.GetPositionAt(startPos, middlePos, endPos, t);
            time += Time.deltaTime;
            yield return null;
        }
        // The last frame leaves t below 1, so the object is snapped to the end. The callback runs
        // while the object is still active.
        transform.position = endPos;
        callback?.Invoke();
        gameObject.SetActive(false);
    }
    
    [ContextMenu("Test from pos 0,0 to 3,0")]
    private void TestProjectile()
    {
        Launch(transform.position, new Vector3(3, 0),
            () => { Debug.Log($"Projectile finished"); });
    }
}
