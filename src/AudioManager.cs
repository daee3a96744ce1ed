/*
 * Central audio player that outlives scene loads and owns four sources: two music sources that
 * crossfade into each other, one effects source and one ambient source. Every volume is the
 * configured master volume times a category volume. While the options menu is open, static
 * AudioSettings events push temporary values, and closing the menu recomputes everything from
 * config. New music swaps which source is active and fades between the two over four seconds.
 * Ambient level changes run as a coroutine kept in a field, so a newer request can cancel an older
 * one.
 */
using System.Collections;
using CompoundAudio;
using CoreGame.Abilities;
using CoreGame.Data.Ability;
using UnityEngine;

public class AudioManager : SingletonPersistentMonoBehaviour<AudioManager>
{
	[SerializeField]
	private AudioSource _musicAS;
	[SerializeField]
	private AudioSource _musicASTwo;
	[SerializeField]
	private AudioSource _sfxAS;
	[SerializeField]
	private AudioSource _ambientAudioSource;
	
	/// <summary>
	/// Marks which music source is audible. Each crossfade flips it at the start, so during a fade
	/// it already names the incoming source.
	/// </summary>
	private bool _isPlayingFirstAudioSource = true;

	/// <summary>
	/// Scales music only, not ambient. With master 1 and music 0.8, music plays at 0.68 and ambient
	/// at 0.8.
	/// </summary>
	private float _magicNumberToMakeMusicMoreQuiet = 0.85f;

	private Coroutine _playMusicCoroutine;
	/// <summary>
	/// Held as an IEnumerator so SetAmbientVolume can stop a running fade. The fade sets it back to
	/// null when it finishes.
	/// </summary>
	private IEnumerator _ambientSmoothVolumeChangeCoroutine;

	public static GeneralAudioSettings GeneralAudioSettings => GameSettings.GeneralAudioSettings;
	public float ActualMusicVolume => GameConfig.ConfigData.Instance.MasterVolume * GameConfig.ConfigData.Instance.MusicVolume * _magicNumberToMakeMusicMoreQuiet;
	public float ActualAmbientVolume => GameConfig.ConfigData.Instance.MasterVolume * GameConfig.ConfigData.Instance.MusicVolume;

	
	
	protected override void Awake()
	{
		base.Awake();
		// The scene object brings its sources; one that Instance makes (no scene) adds its own.
		_musicAS = _musicAS != null ? _musicAS : AddSource(true);
		_musicASTwo = _musicASTwo != null ? _musicASTwo : AddSource(true);
		_sfxAS = _sfxAS != null ? _sfxAS : AddSource(false);
		_ambientAudioSource = _ambientAudioSource != null ? _ambientAudioSource : AddSource(true);
	}

	private AudioSource AddSource(bool loop)
	{
		AudioSource source = gameObject.AddComponent<AudioSource>();
		source.loop = loop;
		return source;
	}

	private void Start()
	{
		UpdateAllVolumeValues();
		
		// The events are static, so OnDestroy removes these same handlers to stop them calling
		// into a destroyed object.
		AudioSettings.MusicVolOnTempOptionsValuesChanged += MusicVolChanged;
		AudioSettings.SfxVolOnTempOptionsValuesChanged += SfxVolChanged;
		AudioSettings.OnOptionsClosed += UpdateAllVolumeValues;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		AudioSettings.MusicVolOnTempOptionsValuesChanged -= MusicVolChanged;
		AudioSettings.SfxVolOnTempOptionsValuesChanged -= SfxVolChanged;
		AudioSettings.OnOptionsClosed -= UpdateAllVolumeValues;
	}

	private void SfxVolChanged(float vol)
	{
		// Applies the value as given, with no master scaling at this point.
		if (_sfxAS != null)
		{
			_sfxAS.volume = vol;
		}
	}

	/// <summary>
	/// Function that is called after Options menu is closed to confirm requested volume change
	/// </summary>
	private void UpdateAllVolumeValues()
	{
		var musicVol = ActualMusicVolume;
		
		// Only the active music source is heard and the other is held at zero. A running crossfade
		// overwrites both on its next frame.
		_musicAS.volume = _isPlayingFirstAudioSource ? musicVol : 0;
		_musicASTwo.volume = !_isPlayingFirstAudioSource ? musicVol : 0;
		// The ambient volume is reset to full ambient volume here, replacing any level set through
		// SetAmbientVolume.
		_ambientAudioSource.volume = ActualAmbientVolume;
		 _sfxAS.volume = GameConfig.ConfigData.Instance.MasterVolume * GameConfig.ConfigData.Instance.SoundsVolume;
	}

	/// <summary>
	/// Function that is called while the Options menu is open to apply a temporary music volume change
	/// before it is confirmed by <see cref="UpdateAllVolumeValues"/>
	/// </summary>
	/// <param name="vol">Requested music volume</param>
	private void MusicVolChanged(float vol)
	{
		// The slider value is scaled by the quiet factor but not by master. Ambient takes the raw
		// value.
		_musicAS.volume = _isPlayingFirstAudioSource ? vol * _magicNumberToMakeMusicMoreQuiet : 0;
		_musicASTwo.volume = !_isPlayingFirstAudioSource ? vol * _magicNumberToMakeMusicMoreQuiet : 0;
		_ambientAudioSource.volume = vol;
	}

	public void PlaySfx(string audioId)
	{
		AudioClip clip = AudioDatabase.GetTrack(audioId);
		PlaySfx(clip);
	}
	public void PlaySfx(AbilityResult abilityResult)
	{
		Ability ability = AbilityDatabase.GetAbilityById(abilityResult.AblityId);
		PlaySfx(ability.Sfx);
	}
	/// <summary>
	/// Play replaces the clip on the shared effects source, so a new call cuts off the previous
	/// effect. The PlayOneShot paths layer sounds instead.
	/// </summary>
	public void PlaySfx(AudioClip audioClip)
	{
		if (audioClip != null)
		{
			_sfxAS.clip = audioClip;
			_sfxAS.Play();
		}
	}
	public static void PlaySfxStatic(CompoundAudio.BaseAudioEvent audioEvent)
	{
		Instance.PlaySfx(audioEvent);
	}
	public void PlaySfx(CompoundAudio.BaseAudioEvent audioEvent)
	{
		audioEvent.Play(_sfxAS);
	}


	public void PlayOneShotSfx(CompoundAudio.BaseAudioEvent audioEvent, float delay = 0f)
	{
		if (audioEvent != null)
		{
			// A zero or negative delay plays at once. A positive one waits in scaled game time.
			if (delay > 0)
			{
				StartCoroutine(PlaysOneShotSfxDelayedCoroutine(audioEvent, delay));
			}
			else
			{
				audioEvent.PlayOneShot(_sfxAS);
			}			
		}
	}
	public void PlayOneShotSfx(AudioClip audioClip, float delay = 0f)
	{
		if (audioClip != null)
		{
			if (delay > 0)
			{
				StartCoroutine(PlaysOneShotSfxDelayedCoroutine(audioClip, delay));
			}
			else
			{
				_sfxAS.PlayOneShot(audioClip);
			}			
		}
	}
	public void PlayOneShotSfx(AbilityResult abilityResult, float delay = 0f)
	{
		Ability ability = AbilityDatabase.GetAbilityById(abilityResult.AblityId);
		AudioClip clip = AudioDatabase.GetTrack(ability.Sfx);
		PlayOneShotSfx(clip, delay);
	}

	public static void PlayOneShotSfxStatic(BaseAudioEvent audioEvent, AudioClip audioClip, float delay = 0f)
	{
		// An event takes precedence and the clip is used only when there is no event. If both are
		// null, nothing plays, because the clip overload ignores null.
		if (audioEvent != null)
		{
			PlayOneShotSfxStatic(audioEvent, delay);
		}
		else
		{
			PlayOneShotSfxStatic(audioClip, delay);
		}
	}
	
	public static void PlayOneShotSfxStatic(CompoundAudio.BaseAudioEvent audioEvent, float delay = 0f)
	{
		Instance.PlayOneShotSfx(audioEvent, delay);
	}
	
	public static void PlayOneShotSfxStatic(AudioClip audioClip, float delay = 0f)
	{
		Instance.PlayOneShotSfx(audioClip, delay);
	}

	public void PlayMusic(AudioClip audioClip)
	{
		// Stops any crossfade still running, so only one coroutine writes to the music volumes.
		if (_playMusicCoroutine != null)
		{
			StopCoroutine(_playMusicCoroutine);
			_playMusicCoroutine = null;
		}
		_playMusicCoroutine = StartCoroutine(PlayMusicCoroutine(audioClip));
	}
	
	public void PlayMusic(BaseAudioEvent audioEvent)
	{
		if (_playMusicCoroutine != null)
		{
			StopCoroutine(_playMusicCoroutine);
			_playMusicCoroutine = null;
		}

		_playMusicCoroutine = StartCoroutine(PlaySequencedMusicCoroutine(audioEvent));
	}

	public void SwitchAmbient(CompoundAudio.BaseAudioEvent audioEvent)
	{
		audioEvent.Play(_ambientAudioSource);
	}

	public void SwitchAmbient(string audioClipId)
	{
		var clip = AudioDatabase.GetTrack(audioClipId);
		SwitchAmbient(clip);
	}

	public void SwitchAmbient(AudioClip audioClip)
	{
		_ambientAudioSource.clip = audioClip;
		_ambientAudioSource.Play();
	}

	public static void SwitchAmbientStatic(CompoundAudio.BaseAudioEvent audioEvent)
	{
		Instance?.SwitchAmbient(audioEvent);
	}
	
	public static void SwitchAmbientStatic(AudioClip audioClip)
	{
		Instance?.SwitchAmbient(audioClip);
	}
	
	/// <summary>
	/// The fade restarts from the current volume. newVolume is a fraction of ActualAmbientVolume:
	/// 0.5 with ambient at 0.8 ends at 0.4.
	/// </summary>
	public void SetAmbientVolume(float newVolume)
	{
		if (_ambientSmoothVolumeChangeCoroutine != null )
		{
			StopCoroutine(_ambientSmoothVolumeChangeCoroutine);
		}

		_ambientSmoothVolumeChangeCoroutine = AmbientVolumeSmoothChange(newVolume);
		StartCoroutine(_ambientSmoothVolumeChangeCoroutine);
	}

	public static void SetAmbientVolumeStatic(float newVolume)
	{
		Instance?.SetAmbientVolume(newVolume);
	}

	private IEnumerator PlayMusicCoroutine(AudioClip audioClip)
	{
		var currentTime = 0f;
		
		var currentPlayingAudioSource = _isPlayingFirstAudioSource ? _musicAS : _musicASTwo;
		var newPlayingAudioSource = _isPlayingFirstAudioSource ? _musicASTwo : _musicAS;
		// Flipping the flag first means the next PlayMusic picks this incoming source as the one
		// to fade out.
		_isPlayingFirstAudioSource = !_isPlayingFirstAudioSource;
		
		newPlayingAudioSource.clip = audioClip;

		if (!newPlayingAudioSource.isPlaying)
		{
			newPlayingAudioSource.Play();
		}
		Debug.Log($"Music: {(audioClip != null ? audioClip.name : "none")}");

		// Linear four-second crossfade. Volume is re-read every frame, so settings changes apply
		// mid-fade. At 1s the multiplier is 0.25, and with volume 0.68 the new source is at 0.17
		// and the old at 0.51.
		while (currentTime < 4f)
		{
			currentTime += Time.deltaTime;

			var actualMusicVolume = ActualMusicVolume;
			var volMultiplier = currentTime / 4f;
			newPlayingAudioSource.volume = actualMusicVolume * volMultiplier;
			currentPlayingAudioSource.volume = actualMusicVolume - (actualMusicVolume * volMultiplier);
			yield return new WaitForEndOfFrame();
		}

		// The last frame can pass 4s, so these lines pin the exact end volumes.
		newPlayingAudioSource.volume = ActualMusicVolume;
		currentPlayingAudioSource.volume = 0f;
	}
	
	private IEnumerator PlaySequencedMusicCoroutine(BaseAudioEvent audioEvent)
	{
		var currentTime = 0f;
		
		var currentPlayingAudioSource = _isPlayingFirstAudioSource ? _musicAS : _musicASTwo;
		var newPlayingAudioSource = _isPlayingFirstAudioSource ? _musicASTwo : _musicAS;
		_isPlayingFirstAudioSource = !_isPlayingFirstAudioSource;
		
		// The event starts playback on the incoming source itself, in place of assigning a clip.
		audioEvent.Play(newPlayingAudioSource);

		
		while (currentTime < 4f)
		{
			currentTime += Time.deltaTime;

			var actualMusicVolume = ActualMusicVolume;
			var volMultiplier = currentTime / 4f;
			newPlayingAudioSource.volume = actualMusicVolume * volMultiplier;
			currentPlayingAudioSource.volume = actualMusicVolume - actualMusicVolume * volMultiplier;
			
			yield return new WaitForEndOfFrame();
		}

		newPlayingAudioSource.volume = ActualMusicVolume;
		currentPlayingAudioSource.volume = 0f;
	}

	private IEnumerator PlaysOneShotSfxDelayedCoroutine(AudioClip audioClip, float delay)
	{
		yield return new WaitForSeconds(delay);
		_sfxAS.PlayOneShot(audioClip);
	}

	private IEnumerator PlaysOneShotSfxDelayedCoroutine(BaseAudioEvent audioEvent, float delay)
	{
		yield return new WaitForSeconds(delay);
		audioEvent.PlayOneShot(_sfxAS);
	}
	
	private IEnumerator AmbientVolumeSmoothChange(float targetAmbientVolume)
	{
		var smoothTime = 0f;
		var startingAmbientVolume = _ambientAudioSource.volume;

		// If AmbientFadeTime is zero or less, the loop is skipped and the volume jumps straight to
		// the target.
		while (smoothTime < GeneralAudioSettings.AmbientFadeTime)
		{
			var volumeStepNormalized = Mathf.Clamp01(smoothTime / GeneralAudioSettings.AmbientFadeTime);
			
			// Lerps from the volume at the start of the fade toward the target fraction of the
			// current ambient volume, advancing once per frame.
			var newVolume = Mathf.Lerp(startingAmbientVolume, targetAmbientVolume * ActualAmbientVolume, volumeStepNormalized);
			_ambientAudioSource.volume = newVolume;
			
			smoothTime += Time.deltaTime;
			yield return null;
		}

		_ambientAudioSource.volume = targetAmbientVolume * ActualAmbientVolume;
		_ambientSmoothVolumeChangeCoroutine = null;
	}
}
