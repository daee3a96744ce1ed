/*
 * Asset-based contract for audio events that play through a given AudioSource.
 */
using UnityEngine;

namespace CompoundAudio
{
	public abstract class BaseAudioEvent : ScriptableObject
	{
		public abstract void Play(AudioSource audioSource);

		public abstract void PlayOneShot(AudioSource audioSource);
	}
}
