/*
 * Fits its camera to a 16:9 viewport, recomputing in Update only when the screen size changes.
 * Outside the editor it clears the whole screen to black through Camera.main before culling, so
 * the bars are black.
 */
using UnityEngine;

public class CameraResolution : MonoBehaviour {
    int ScreenSizeX = 0;
    int ScreenSizeY = 0;

    void RescaleCamera() {
        if(Screen.width == ScreenSizeX && Screen.height == ScreenSizeY) {
            return;
        }
        float targetaspect = 16.0f / 9.0f;

        float windowaspect = (float)Screen.width / (float)Screen.height;
        float scaleheight = windowaspect / targetaspect;

        Camera camera = GetComponent<Camera>();

        if(camera == null) { return; }

        // A 4:3 window gives 1.333 / 1.778 = 0.75, so the viewport is full width, 0.75 high and
        // raised 0.125. A 21:9 window gives 1.3125, so its width becomes 0.762, centred.
        if(scaleheight < 1.0f) {
            Rect rect = camera.rect;

            rect.width = 1.0f;
            rect.height = scaleheight;
            rect.x = 0;
            rect.y = (1.0f - scaleheight) / 2.0f;

            camera.rect = rect;
        } else {
            float scalewidth = 1.0f / scaleheight;

            Rect rect = camera.rect;

            rect.width = scalewidth;
            rect.height = 1.0f;
            rect.x = (1.0f - scalewidth) / 2.0f;
            rect.y = 0;

            camera.rect = rect;
        }

        ScreenSizeX = Screen.width;
        ScreenSizeY = Screen.height;
    }

    void OnPreCull() {

        if(Application.isEditor)
            return;

        Rect wp = Camera.main.rect;
        Rect nr = new Rect(0, 0, 1, 1);

        Camera.main.rect = nr;
        GL.Clear(true, true, Color.black);

        Camera.main.rect = wp;
    }

    void Start() {
        RescaleCamera();
    }

    void Update() {
        RescaleCamera();
    }
}
