/*
 * Applies a resolution's width and height with a screen mode; refresh rate is not passed.
 */
using UnityEngine;

public static class ScreenSettings {

    public static void SetResolution( Resolution r, FullScreenMode fullScreenMode)
    {
        Screen.SetResolution(r.width, r.height, fullScreenMode);
    }
}
