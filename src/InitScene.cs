/*
 * Startup sequence for the first scene. It caps the frame rate, switches to the window's own size
 * in exclusive full screen when the display resolution is very small, and confines the cursor in
 * full-screen builds. It then waits for all databases to load before starting the main menu load
 * and sending an analytics event.
 */
using UnityEngine;
using System.Collections;
using Tools.Analytics;
using Extensions;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class InitScene : MonoBehaviour
{
    private IEnumerator Start()
    {
        Application.targetFrameRate = 60;

        var res = Screen.currentResolution;
        int resArea = res.width * res.height;
        Debug.Log("Launching game, resolution: " + res.width.ToString().WrapInDebugColorTag(Color.green) + " x " + res.height.ToString().WrapInDebugColorTag(Color.yellow) + ", refresh rate: " + res.refreshRate.ToString().WrapInDebugColorTag(Color.cyan) + " Hz");

        // Area test on the display resolution: 640 x 360 gives 230400 and falls back, while 800 x
        // 600 gives 480000 and is left alone.
        if (resArea < 250000)
        {
            Debug.Log("The current screen resolution is too low (area: " +resArea.ToString().WrapInDebugColorTag(Color.cyan) + " pxs), falling back to screen resolution (" + Screen.width.ToString().WrapInDebugColorTag(Color.green) + " x " + Screen.height.ToString().WrapInDebugColorTag(Color.yellow) + ") in exclusive full screen mode");

            Screen.SetResolution(Screen.width, Screen.height, FullScreenMode.ExclusiveFullScreen);
        }

        // Mouse lock
        if (!Application.isEditor)
        {
            if (Screen.fullScreenMode == FullScreenMode.ExclusiveFullScreen
                || Screen.fullScreenMode == FullScreenMode.FullScreenWindow)
            {
                Cursor.lockState = CursorLockMode.Confined;
            }
        }

        yield return DatabasesInitializer.Initialize();

        SingletonMonoBehaviour<SceneLoader>.Instance.LoadScene(
            SceneLoader.MainMenu,
            false,
            true,
            true,
            null,
            AudioDatabase.ReturnCustomAudioDatabaseElement("0_MainTheme")
        );

        // LoadScene only starts a coroutine, so this event is sent before the main menu has
        // finished loading.
        AnalyticsHelper.SendCustomEvent("Game started");
    }
}
