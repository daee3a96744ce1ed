/*
 * Default popup behaviour: opening activates the object and lowers ambient audio to the quiet
 * level, and closing deactivates it and restores the normal ambient volume.
 */
using UnityEngine;
public class PopupBase : MonoBehaviour, IPopup
{
	public virtual bool ShowBackground => true;

	/// <summary>
	/// A popup that has not been opened counts as top only when no popup is open.
	/// </summary>
	public bool IsTopPopup => PopupManager.Instance.IsTopPopup(this);

	public virtual void Open()
    {
		gameObject.SetActive(true);
		AudioManager.SetAmbientVolumeStatic(GameSettings.GeneralAudioSettings.QuietAmbientVolume);
    }

	public virtual void Close()
    {
		gameObject.SetActive(false);
		AudioManager.SetAmbientVolumeStatic(GameSettings.GeneralAudioSettings.NormalAmbientVolume);
	}

    public Transform GetTransform()
    {
        return transform;
    }
}
