/*
 * Plays one clip chosen by GetRandomElement from AudioClips, but only when a random roll passes
 * ChanceToPlay.
 */
using Extensions;
using UnityEngine;

namespace CompoundAudio
{
	[CreateAssetMenu(menuName = "Data/Audio Events/Random", fileName = "Random audio", order = 2009)]
	public class RandomAudioEvent : BaseAudioEvent
	{
		public AudioClip[] AudioClips;

		[Range(0f, 1f)]
		public float ChanceToPlay = 0.3f;

		public override void Play(AudioSource audioSource)
		{
			// Random.value can return exactly 0, which would pass the roll, so a zero chance is
			// checked on its own; an empty array also skips.
			if (AudioClips.Length == 0 || ChanceToPlay == 0f || UnityEngine.Random.value > ChanceToPlay) {
				return;
			}
			audioSource.clip = AudioClips.GetRandomElement();
			audioSource.Play();
		}

		public override void PlayOneShot(AudioSource audioSource)
		{
			if (AudioClips.Length == 0 || ChanceToPlay == 0f || UnityEngine.Random.value > ChanceToPlay) {
				return;
			}
			AudioClip clip = AudioClips.GetRandomElement();
			audioSource.PlayOneShot(clip);
		}
	}
}
