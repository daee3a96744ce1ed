using CoreGame.Data.Skin;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One target of an enemy skill, shown as the target's avatar.
/// </summary>
public class TargetListItem : MonoBehaviour
{
    [SerializeField] private Image _icon;

    /// <summary>
    /// An unknown avatar id leaves the previous sprite in place.
    /// </summary>
    public void SetIcon(string avatarId)
    {
        var avatarSprite = AvatarsDatabase.GetAvatar(avatarId);
        if (avatarSprite != null)
        {
            _icon.sprite = avatarSprite;
        }
    }
}
