/*
 * List entry for one character in battle. Init stores the character, assigns its avatar sprite and
 * sets the HP slider's upper bound to the modified max HP. RefreshStats has an empty body, so the
 * slider value, HP text and name text are not written in this class.
 */
using CoreGame.Data.Characters;
using CoreGame.Data.Skin;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Visuals.UI.BattleUI
{
    public class CharacterListItem : MonoBehaviour
    {
        [SerializeField]
        private Image _characterImage = null;

        [SerializeField]
        private Slider _hpSlider = null;

        [SerializeField]
        private TextMeshPro _hpText = null;
    
        [SerializeField]
        private TextMeshPro _nameText = null;

        private Character _character;
        
        public void Init(Character character)
        {
            _character = character;
            var avatar = AvatarsDatabase.GetAvatar(_character.AvatarId);
            _characterImage.sprite = avatar;
            _hpSlider.maxValue = _character.ModifiedMaxHp;
        }
        
        public void RefreshStats()
        {
        }
        
    }
}
