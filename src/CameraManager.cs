/*
 * On Awake, adds a CameraResolution to every active Camera found that lacks one.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour {
	private void Awake () {
		Object[] cameras = FindObjectsOfType(typeof(Camera));

		if(cameras != null) {
			foreach(Object cameraAsObject in cameras) {
				Camera camera = cameraAsObject as Camera;

				if(camera.GetComponent<CameraResolution>() == null) {
					camera.gameObject.AddComponent<CameraResolution>();
				}
			}
		}
	}
}
