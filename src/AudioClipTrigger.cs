/*
 * Plays a sound effect when a configured trigger fires: button click, enable, disable, pointer
 * enter or pointer exit. Each hook checks _triggerType before calling PlayAssignedSfx, which
 * prefers the audio event over the clip. It plays the chosen sound either as a one-shot or as a
 * regular sfx through AudioManager.
 */
using UnityEngine;
using CompoundAudio;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

/// <summary>
/// Using a button is an example, it can works with any components that allowsactions when pointing
/// </summary>
public class AudioClipTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{   
    [SerializeField]
    private BaseAudioEvent _audioEvent;

    [SerializeField]
    private AudioClip _audioClip;

    [SerializeField]
    private bool _playAsOneShot = true;

    [SerializeField]
    [FormerlySerializedAs( "_event" )]
    private AudioEventTriggerType _triggerType;

    private Button _button;

    #region Hooked actions for Editor
    private void Awake()
    {
        _button = GetComponent<Button>();
        if(_triggerType == AudioEventTriggerType.OnButtonClick && _button != null)
        {
            // The listener is registered only if an event or clip is assigned at Awake, so one
            // assigned later gets no click playback.
            if(_audioEvent != null || _audioClip != null)
            {
                _button.onClick.AddListener( () => PlayAssignedSfx() );
            }
        }
    }

    private void OnEnable()
    {
        if(_triggerType == AudioEventTriggerType.OnEnable)
        {
            PlayAssignedSfx();
        }
    }

    private void OnDisable()
    {
        if(_triggerType == AudioEventTriggerType.OnDisable)
        {
            PlayAssignedSfx();
        }
    }

    public void OnPointerEnter( PointerEventData eventData )
    {
        if(_triggerType == AudioEventTriggerType.OnPointerEnter)
        {
            PlayAssignedSfx();
        }
    }

    public void OnPointerExit( PointerEventData eventData )
    {
        if(_triggerType == AudioEventTriggerType.OnPointerExit)
        {
            PlayAssignedSfx();
        }
    }
    #endregion

    public void PlayAssignedSfx()
    {
        // Events use AudioManager's static wrappers, while clips go through AudioManager.Instance
        // directly.
        if(_audioEvent != null)
        {
            if(_playAsOneShot)
            {
                AudioManager.PlayOneShotSfxStatic( _audioEvent, 0f );
            }
            else
            {
                AudioManager.PlaySfxStatic( _audioEvent );
            }
        }
        else if(_audioClip != null)
        {
            if(_playAsOneShot)
            {
                AudioManager.Instance.PlayOneShotSfx( _audioClip, 0f );
            }
            else
            {
                AudioManager.Instance.PlaySfx( _audioClip );
            }
        }
    }
}
