using UnityEngine;

public static class AudioClipExtensions
{
    /// <summary>
    /// Return audioClip length in seconds.
    /// </summary>
    /// <param name="audioClip"></param>
    /// <returns></returns>
    public static float GetLengthInSeconds(this AudioClip audioClip)
    {
        // The float cast avoids integer division: 88200 samples at 44100 Hz give 2 s, not a
        // truncated value.
        return audioClip.samples / (float) audioClip.frequency;
    }

    
    /// <summary>
    /// Tries to Unload AudioData if possible. 
    /// Returns true on success, or false inside other cases (AudioClip is preloaded).
    /// </summary>
    /// <param name="audioClip"></param>
    /// <returns></returns>
    public static bool UnloadIfPossible(this AudioClip audioClip)
    {
        // Clips with preloadAudioData set are left loaded and report false.
        if (audioClip.preloadAudioData) 
            return false;

        audioClip.UnloadAudioData();
        return true;
    }
    
    /// <summary>
    /// Tries to Load AudioData if possible. 
    /// Returns true on success, or false inside other cases (AudioClip is preloaded).
    /// </summary>
    /// <param name="audioClip"></param>
    /// <returns></returns>
    public static bool LoadIfPossible(this AudioClip audioClip)
    {
        // The bool from LoadAudioData is not checked, so true only means a load was requested.
        if (audioClip.preloadAudioData) 
            return false;
        
        audioClip.LoadAudioData();
        return true;
    }
}
