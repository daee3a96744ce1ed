/*
 * Singleton that runs only while camera movement is allowed. It rotates every registered transform
 * around its y axis using the floor input controller's camera axis, and turns mouse-wheel input
 * into floor moves on the circle map manager. Transforms are registered through AddObjectToRotate.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class SimpleFloorCameraController : SingletonMonoBehaviour<SimpleFloorCameraController>
{
    [SerializeField] private float _cameraRotationSesitivity = 3;
    [SerializeField] private FloorInputController _floorInputController;
    private List<Transform> _objectsToRotate = new List<Transform>();
    public bool AllowedCameraMovement { get; set; }

    protected override void Awake()
    {
        base.Awake();
        // When none is assigned in the Inspector, the scene is searched, including inactive
        // objects.
        if (_floorInputController == null)
        {
            _floorInputController = FindObjectOfType<FloorInputController>(true);
        }
    }
    
    private void Update()
    {
        // This gate stops both rotation and scrolling.
        if (!AllowedCameraMovement) return;

        if (_floorInputController != null && _floorInputController.CanRotateCamera())
        {
            UpdateTransformRotation();
        }

        HandleMouseScroll(Input.mouseScrollDelta.y);
    }

    public void AddObjectToRotate(Transform t)
    {
        _objectsToRotate.Add(t);
    }
    
    public void HandleMouseScroll(float inputValue)
    {
        // Wheel up (positive) moves the camera a floor down, wheel down moves it a floor up, and
        // zero does nothing.
        if (inputValue > 0)
            SingletonMonoBehaviour<CircleMapManager>.Instance.MoveCameraFloorDown();
        else if (inputValue < 0)
            SingletonMonoBehaviour<CircleMapManager>.Instance.MoveCameraFloorUp();
    }

    private void UpdateTransformRotation()
    {
        // Example: an axis value of 0.5 times a sensitivity of 3 turns each object 1.5 degrees
        // around its own y axis this frame.
        float yAxis = _floorInputController.GetCamXAxis() * _cameraRotationSesitivity;
        for (int i = 0; i < _objectsToRotate.Count; i++)
            _objectsToRotate[i].Rotate(0, yAxis, 0);
    }
}
