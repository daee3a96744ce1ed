using UnityEngine;

public static class AudioSourceExtensions
{
    /// <summary>
    /// AudioSource PlayTime left in seconds.
    /// </summary>
    /// <param name="audioSource"></param>
    /// <returns></returns>
    public static float GetPlayTimeLeft(this AudioSource audioSource)
    {
        // A clip must be assigned. For example, 88200 samples at 44100 Hz with timeSamples 22050
        // leave 1.5 s.
        return (audioSource.clip.samples - audioSource.timeSamples) / (float) audioSource.clip.frequency;
    }

    /// <summary>
    /// Current play time in seconds.
    /// </summary>
    /// <param name="audioSource"></param>
    /// <returns></returns>
    public static float GetPlayHeadPosition(this AudioSource audioSource)
    {
        // At 44100 Hz, timeSamples 22050 gives 0.5 s.
        return audioSource.timeSamples / (float) audioSource.clip.frequency;
    }
}
