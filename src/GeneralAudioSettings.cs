/*
 * Shared audio asset: a UI error clip, compound audio events for city, battle and card
 * interactions, normal and quiet ambient volumes with a fade time, and a separate fade time for
 * campaign map node ambience.
 */
using CompoundAudio;
using UnityEngine;

[CreateAssetMenu(fileName = "Audio settings", menuName = "Settings/Audio", order = 1228)]
public class GeneralAudioSettings : ScriptableObject
{
    public AudioClip UiErrorSFX;

    [Header("Generic Nadir city sounds")]
    public BaseAudioEvent BuildingBuiltAudioEvent;
    public BaseAudioEvent CameraMovingAudioEvent;

    [Header("Generic Battle sounds")]
    public BaseAudioEvent SingleCardDrawAudioEvent;
    public BaseAudioEvent CardSelectedAudioEvent;
    public BaseAudioEvent EnemySteleFlipAudioEvent;
    public BaseAudioEvent EnemySteleActivationAudioEvent;

    [Header("Generic cards sounds")]
    public BaseAudioEvent CardHighlightedAudioEvent;
    public BaseAudioEvent CardUnhighlightedAudioEvent;

    public float NormalAmbientVolume = 1f;
    public float QuietAmbientVolume = 0.5f;
    public float AmbientFadeTime = 1f;

    // Node fade time
    [Header("Campaign map")]
    public float NodeAmbientFadeTime = 0.8f;
}
