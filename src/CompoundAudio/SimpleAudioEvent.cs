/*
 * Picks one clip with GetRandomElement from Clips every time it is triggered; an empty array stays
 * silent.
 */
using Extensions;
using UnityEngine;

namespace CompoundAudio
{
	[CreateAssetMenu(menuName = "Data/Audio Events/Simple", fileName = "Simple audio", order = 2005)]
	public class SimpleAudioEvent : BaseAudioEvent
	{
		public AudioClip[] Clips;

		public override void Play(AudioSource audioSource)
		{
			if (Clips.Length == 0) {
				return;
			}
			// Replaces the source's clip and restarts it, cutting off whatever it was playing.
			audioSource.clip = Clips.GetRandomElement();
			audioSource.Play();
		}

		public override void PlayOneShot(AudioSource audioSource)
		{
			if (Clips.Length == 0) {
				return;
			}
			// PlayOneShot layers the clip over current playback and leaves audioSource.clip
			// unchanged.
			AudioClip clip = Clips.GetRandomElement();
			audioSource.PlayOneShot(clip);
		}
	}
}
