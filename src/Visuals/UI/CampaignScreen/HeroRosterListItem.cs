/*
 * Clickable roster entry for a hero. Awake wires the button to raise OnClicked, and because the
 * lambda reads _hero at click time, a later Init changes the reported hero without rewiring the
 * button. Init stores the hero, and Setup shows its localized name and its avatar, keeping the old
 * sprite when the lookup finds none.
 */
using System;
using CoreGame.Data.Characters;
using CoreGame.Data.Skin;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Visuals.UI.CampaignScreen
{
    public class HeroRosterListItem : MonoBehaviour
    {
         public Action<Hero> OnClicked;
         
        [SerializeField]
        private Image _avatar;

        [SerializeField]
        private TextMeshProUGUI _nameText;

        [SerializeField]
        private Button _btn;

        private Hero _hero;
        
        private void Awake()
        {
            _btn.onClick.AddListener(() =>
            {
                ButtonOnClicked(_hero);
            });
        }

        public void Init(Hero hero)
        {
            _hero = hero;
            Setup();
        }

        private void ButtonOnClicked(Hero hero)
        {
            // With no subscriber the click does nothing, and a click before Init reports a null
            // hero.
            OnClicked?.Invoke(hero);
        }

        public void Setup()
        {
            var avatar = AvatarsDatabase.GetAvatar(_hero.AvatarId);
            if (avatar) _avatar.sprite = avatar;
            _nameText.text = LocalizationManager.GetTranslation(_hero.Name);
        }
    }
}
