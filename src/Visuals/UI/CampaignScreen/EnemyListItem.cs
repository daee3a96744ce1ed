/*
 * Campaign list entry for an enemy. It always shows the localized name, and it replaces the image
 * only when the avatar lookup returns a sprite; otherwise the previous sprite stays.
 */
using CoreGame.Data.Characters;
using CoreGame.Data.Skin;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Visuals.UI.CampaignScreen
{
    public class EnemyListItem : MonoBehaviour
    {
        [SerializeField]
        Image _image = null;

        [SerializeField]
        TextMeshProUGUI _nameText = null;

        public void SetData(Enemy enemy)
        {
            _nameText.text = LocalizationManager.GetTranslation(enemy.Name);

            Sprite avatar = AvatarsDatabase.GetAvatar(enemy.AvatarId);
            if (avatar) _image.sprite = avatar;
        }
    }
}
