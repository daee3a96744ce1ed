using UnityEngine;

public class CircleMapCameraManager : MonoBehaviour
{
    // Components
    [SerializeField] private Transform VC_Controllable;
    [SerializeField] private Transform VC_FocusPoint;

    void Update()
    {
        // Rotation happens only while the right mouse button is held.
        if(Input.GetMouseButton(1))
        {
            float xAxis = Input.GetAxis("Mouse X");
            float yAxis = Input.GetAxis("Mouse Y");
            // Horizontal mouse motion rotates about the Y axis and vertical motion about X.
            VC_Controllable.RotateAround(VC_FocusPoint.position, Vector3.up, xAxis );
            VC_Controllable.RotateAround(VC_FocusPoint.position, Vector3.right, yAxis);
        }
    }
}
