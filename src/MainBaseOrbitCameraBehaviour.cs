/*
 * Orbits the main-base camera around a center transform from horizontal input. The camera's
 * position is kept in MainBaseData when it is disabled and restored when it wakes again.
 */
using UnityEngine;

public class MainBaseOrbitCameraBehaviour : MonoBehaviour
{
    [SerializeField]
    private Transform _centerReferenceTransform = default;

    [SerializeField]
    private MainBaseInputController _mainBaseInputController = default;

    [SerializeField]
    private float _cameraRotationSesitivity = 3f;

    private MainBaseData MainBaseData => Buildings.BuildingsHelper.MainBaseData;

    protected void Awake()
    {
        if (_mainBaseInputController == null)
        {
            // The true argument lets the search also find a controller on an inactive object.
            _mainBaseInputController = FindObjectOfType<MainBaseInputController>(true);
        }
        // Vector3.zero counts as "nothing saved", so a position of exactly the origin is never
        // restored.
        if(MainBaseData.MainVirtualCameraPosition != Vector3.zero)
        {
            transform.position = MainBaseData.MainVirtualCameraPosition;
        }
    }

    private void OnDisable()
    {
        MainBaseData.MainVirtualCameraPosition = transform.position;
    }

    private void Update()
    {
        if (_mainBaseInputController != null && _mainBaseInputController.CanRotateCamera())
        {
            UpdateTransformRotation();
        }
    }

    private void UpdateTransformRotation()
    {
        // For example, an axis value of 0.5 with sensitivity 3 turns the camera 1.5 degrees about
        // world up this frame. RotateAround moves both its position and its facing.
        float rotationAmount = _mainBaseInputController.GetCamXAxis() * _cameraRotationSesitivity;
        transform.RotateAround(_centerReferenceTransform.position, Vector3.up, rotationAmount);
    }
}
