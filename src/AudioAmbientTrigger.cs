/*
 * Switches the ambient track, and optionally the ambient volume, when a chosen event fires: button
 * click, enable, disable, pointer enter or pointer exit. Each hook checks _triggerType and calls
 * SwitchToAssignedAmbient, which hands the event or clip to AudioManager's static methods and then
 * picks one volume source. The quiet and normal volumes come from GameSettings through the static
 * GeneralAudioSettings property.
 */
using UnityEngine;
using CompoundAudio;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Using a button is an example, it can works with any components that allowsactions when pointing
/// </summary>
public class AudioAmbientTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{   
    [SerializeField]
    private BaseAudioEvent _audioEvent;

    [SerializeField]
    private AudioClip _audioClip;

    /// <summary>
    /// Lets a null _audioClip be passed to the ambient switch when no event is set; what a null
    /// clip does is decided by AudioManager.
    /// </summary>
    [SerializeField]
    private bool _assignNullClip;

    [SerializeField]
    [ChangeIntoNote( "The last of the following 3 checkboxes checked supersedes any of the previous ones.", useHelpBox: false )]
    private byte _noteField;

    [SerializeField]
    private bool _setGlobalQuietAmbientVolume;
    [SerializeField]
    private bool _setGlobalNormalAmbientVolume;
    [SerializeField]
    private bool _setCustomAmbientVolume;

    [ShowConditional( "_setCustomAmbientVolume", true )]
    [SerializeField]
    private float _newCustomAmbientVolume = 1f;

    [SerializeField]
    private AudioEventTriggerType _triggerType;

    public static GeneralAudioSettings GeneralAudioSettings { get { return GameSettings.GeneralAudioSettings; } }

    #region Hooked actions for Editor
    private void Awake()
    {
        var button = GetComponent<Button>();
        // The click listener is added only when the trigger type is OnButtonClick and a Button is
        // on the same GameObject. It is added even with no event or clip assigned, and a click
        // then still applies any checked volume.
        if(_triggerType == AudioEventTriggerType.OnButtonClick && button != null)
        {
            button.onClick.AddListener( () => SwitchToAssignedAmbient() );
        }

        _newCustomAmbientVolume *= 1f;
    }

    private void OnEnable()
    {
        // OnEnable also runs when the object is first activated, so this trigger type switches the
        // ambient at spawn as well.
        if(_triggerType == AudioEventTriggerType.OnEnable)
        {
            SwitchToAssignedAmbient();
        }
    }

    private void OnDisable()
    {
        // OnDisable also runs when the object is destroyed, so this trigger type fires then too.
        if(_triggerType == AudioEventTriggerType.OnDisable)
        {
            SwitchToAssignedAmbient();
        }
    }

    /// <summary>
    /// Pointer callbacks arrive only when an EventSystem exists and this object can be hit by its
    /// raycasters.
    /// </summary>
    public void OnPointerEnter( PointerEventData eventData )
    {
        if(_triggerType == AudioEventTriggerType.OnPointerEnter)
        {
            SwitchToAssignedAmbient();
        }
    }

    public void OnPointerExit( PointerEventData eventData )
    {
        if(_triggerType == AudioEventTriggerType.OnPointerExit)
        {
            SwitchToAssignedAmbient();
        }
    }
    #endregion

    /// <summary>
    /// The audio event wins over the clip; a null clip is switched to only when _assignNullClip is
    /// checked. Of the volume checkboxes the last checked one is applied.
    /// </summary>
    public void SwitchToAssignedAmbient()
    {
        if(_audioEvent != null)
        {
            AudioManager.SwitchAmbientStatic( _audioEvent );
        }
        else if(_audioClip != null || _assignNullClip)
        {
            AudioManager.SwitchAmbientStatic( _audioClip );
        }

        // With both quiet and normal checked, the chain stops at normal, so NormalAmbientVolume is
        // applied. With none checked, the volume is left unchanged.
        if(_setCustomAmbientVolume)
        {
            AudioManager.SetAmbientVolumeStatic( _newCustomAmbientVolume );
        }
        else if(_setGlobalNormalAmbientVolume)
        {
            AudioManager.SetAmbientVolumeStatic( GeneralAudioSettings.NormalAmbientVolume );
        }
        else if(_setGlobalQuietAmbientVolume)
        {
            AudioManager.SetAmbientVolumeStatic( GeneralAudioSettings.QuietAmbientVolume );
        }
    }
}
