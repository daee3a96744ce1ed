/*
 * Plays an intro clip and then a looping clip on one AudioSource, with coroutines that run on a
 * MonoBehaviour found on the source or a parent.
 */
using System.Collections;
using Extensions;
using UnityEngine;

namespace CompoundAudio
{
	[CreateAssetMenu(menuName = "Data/Audio Events/Sequenced music", fileName = "Sequenced music", order = 2007)]
	public class SequencedMusicAudioEvent : BaseAudioEvent
	{
		public AudioClip MusicSequenceBeginning;

		public AudioClip MusicSequenceLoop;

		public override void Play(AudioSource audioSource)
		{
			// The coroutine runs on the first MonoBehaviour found on the source or its parents, so
			// at least one must exist there, and the sequence stops if that behaviour is disabled
			// or destroyed.
			audioSource.GetComponentInParent<MonoBehaviour>().StartCoroutine(MusicSequenceCoroutine(audioSource, MusicSequenceBeginning, MusicSequenceLoop));
		}

		public override void PlayOneShot(AudioSource audioSource)
		{
			audioSource.GetComponentInParent<MonoBehaviour>().StartCoroutine(MusicSequenceOneShotCoroutine(audioSource, MusicSequenceBeginning, MusicSequenceLoop));
		}

		private IEnumerator MusicSequenceCoroutine(AudioSource audioSource, AudioClip musicSequenceBeginning, AudioClip musicSequenceLoop)
		{
			audioSource.clip = musicSequenceBeginning;
			audioSource.loop = false;
			audioSource.Play();
			bool started = false;
			// The started flag forces at least one frame to pass before the playhead is checked,
			// so a zero position right after Play() does not end the wait early; after that it
			// waits while GetPlayHeadPosition stays above zero.
			while (!started || audioSource.GetPlayHeadPosition() > 0f) {
				Debug.Log($"Play time left: {audioSource.GetPlayTimeLeft()}, playhead position: {audioSource.GetPlayHeadPosition()}");
				started = true;
				yield return null;
			}
			audioSource.clip = musicSequenceLoop;
			audioSource.loop = true;
			audioSource.Play();
		}

		private IEnumerator MusicSequenceOneShotCoroutine(AudioSource audioSource, AudioClip musicSequenceBeginning, AudioClip musicSequenceLoop)
		{
			audioSource.PlayOneShot(musicSequenceBeginning);
			// Waits in real time, unaffected by Time.timeScale, for the intro's length; the loop
			// clip then plays once, because PlayOneShot ignores the source's loop flag.
			yield return new WaitForSecondsRealtime(musicSequenceBeginning.GetLengthInSeconds());
			audioSource.PlayOneShot(musicSequenceLoop);
		}
	}
}
