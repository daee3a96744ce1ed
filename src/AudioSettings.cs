/*
 * Forwards music and sound-effect volume changes to whatever is subscribed to the static
 * callbacks. With no subscribers, both setters do nothing.
 */
using System;
using UnityEngine;

public static class AudioSettings
{
    public static Action<float> MusicVolOnTempOptionsValuesChanged;
    public static Action<float> SfxVolOnTempOptionsValuesChanged;
    public static Action OnOptionsClosed;

    public static void SetMusicVolume(float vol)
    {
        MusicVolOnTempOptionsValuesChanged?.Invoke(vol);
    }

    public static void SetSFXVol(float vol)
    {
        SfxVolOnTempOptionsValuesChanged?.Invoke(vol);
    }
}
