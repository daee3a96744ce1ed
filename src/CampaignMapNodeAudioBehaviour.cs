/*
 * Gives a map node a looping ambient sound on its own source that starts silent. The sound fades
 * in when the parent node is highlighted and fades out when it is unhighlighted. Highlight and
 * click one-shots go through AudioManager. Fades are DOTween volume tweens whose length scales
 * with the change in volume.
 */
using CompoundAudio;
using DG.Tweening;
using UnityEngine;

public class CampaignMapNodeAudioBehaviour : MonoBehaviour
{
	[SerializeField] private AudioSource _audioSource;

	[Header("Highlight one-time audio")]
	[SerializeField] private BaseAudioEvent _nodeHighlightAudioEvent;
	[SerializeField] private AudioClip _nodeHighlightAudioClip;

	[Header("Highlight ambient audio")] 
	[SerializeField] private BaseAudioEvent _nodeAmbientAudioEvent;
	[SerializeField] private AudioClip _nodeAmbientAudioClip;

	[Header("Click audio")]
	[SerializeField] private BaseAudioEvent _clickedAudioEvent;
	[SerializeField] private AudioClip _clickedAudioClip;

	private Tweener _audioSourceVolumeTween;
	
	
	private void Start()
	{
		CircleMapNode circleMapNode = GetComponentInParent<CircleMapNode>();

		if (circleMapNode != null)
		{
			circleMapNode.OnNodeHighlighted += OnPointerEnter;
			circleMapNode.OnNodeSelected += OnPointerClick;
			circleMapNode.OnNodeUnhighlighted += OnPointerExit;
		}
		
		// An event takes precedence over the plain clip.
		if (_nodeAmbientAudioEvent != null)
		{
			_nodeAmbientAudioEvent.Play(_audioSource);
		}
		else if (_nodeAmbientAudioClip != null)
		{
			_audioSource.clip = _nodeAmbientAudioClip;
			_audioSource.Play();
		}

		// Playback has already begun, so the sound loops silently until a highlight fades it in.
		_audioSource.loop = true;
		_audioSource.volume = 0;
	}

	public void OnPointerEnter(CircleMapNode _)
	{
		// Nothing plays while the node view is obscured.
		if (!CircleMapManager.Instance.IsNodeViewUnobscured())
		{
			return;
		}

		// While highlighted, the ambient follows the effects slider. OnPointerExit and OnDestroy
		// remove this handler.
		AudioSettings.SfxVolOnTempOptionsValuesChanged += AudioSettingsOnSfxVolumeChanged;

		FadeVolume(AudioManager.Instance.ActualAmbientVolume);
		AudioManager.PlayOneShotSfxStatic(_nodeHighlightAudioEvent, _nodeHighlightAudioClip);
	}

	private void AudioSettingsOnSfxVolumeChanged(float newVolume)
	{
		FadeVolume(newVolume);
	}
	
	public void OnPointerClick(CircleMapNode _)
	{
		if (!CircleMapManager.Instance.IsNodeViewUnobscured())
		{
			return;
		}

		AudioManager.PlayOneShotSfxStatic(_clickedAudioEvent, _clickedAudioClip);
	}

	public void OnPointerExit(CircleMapNode _)
	{
		AudioSettings.SfxVolOnTempOptionsValuesChanged -= AudioSettingsOnSfxVolumeChanged;
		
		FadeVolume(0);
	}

	private void FadeVolume(float requestedVolume)
	{
		// Kills the previous tween so two fades never fight over the volume.
		_audioSourceVolumeTween?.Kill();

		_audioSourceVolumeTween = _audioSource?.DOFade(requestedVolume, GetFadeTimeToRequestedVolume(requestedVolume));
	}

	private float GetFadeTimeToRequestedVolume(float requestedVolume)
	{
		// Fade time is proportional to the change. NodeAmbientFadeTime 2 going from 0 to 0.8 takes
		// 1.6s.
		var volDiff = Mathf.Abs(_audioSource.volume - requestedVolume);
		
		return GameSettings.GeneralAudioSettings.NodeAmbientFadeTime * volDiff;
	}
	
	private void OnDestroy()
	{
		AudioSettings.SfxVolOnTempOptionsValuesChanged -= AudioSettingsOnSfxVolumeChanged;
	}
}
