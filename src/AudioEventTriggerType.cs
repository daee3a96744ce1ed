/// <summary>
/// None is 0, so an unset trigger field is never fired automatically.
/// </summary>
public enum AudioEventTriggerType
{
    /// <summary>
    /// isn't triggered automatically by any event
    /// </summary>
    None,
    /// <summary>
    /// OnButtonClick trigger
    /// </summary>
    OnButtonClick,
    /// <summary>
    /// OnEnable trigger
    /// </summary>
    OnEnable,
    /// <summary>
    /// OnPointerEnter trigger
    /// </summary>
    OnPointerEnter,
    /// <summary>
    /// OnPointerExit trigger
    /// </summary>
    OnPointerExit,
    /// <summary>
    /// OnDisable trigger
    /// </summary>
    OnDisable
}
