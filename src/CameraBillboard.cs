/*
 * Each frame after updates, this turns the object to face along the main camera's forward x and z
 * plus integer offsets, while its own forward y plus the y offset feeds back in.
 */
using UnityEngine;

public class CameraBillboard : MonoBehaviour {
    public int xOfsset;
    public int yOfsset;
    public int zOfsset;
    void LateUpdate()
    {
        transform.forward = new Vector3(Camera.main.transform.forward.x + xOfsset,transform.forward.y + yOfsset,Camera.main.transform.forward.z + zOfsset);
    }
}
