/*
 * Battle HUD card for one hero. SetData stores the hero, shows its avatar and localized name, and
 * then refreshes the stats. Start subscribes to the ability-result and player-turn state events
 * and to the hero ability update event, and each of these only calls UpdateStats. OnDestroy
 * removes the same three subscriptions. UpdateStats has an empty body, so the HP, discard pile and
 * draw pile texts are not written here.
 */
using CoreGame.Data.Characters;
using CoreGame.Data.Skin;
using DG.Tweening;
using EventCallbacks;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Visuals.UI.BattleUI
{
    public class HeroWidget : MonoBehaviour
    {
        [SerializeField] private Image _heroAvatarImage = null;
        [SerializeField] private TextMeshProUGUI _hpText = null;
        [SerializeField] private TextMeshProUGUI _heroNameText = null;
        [SerializeField] private TextMeshProUGUI _discardPileText = null;
        [SerializeField] private TextMeshProUGUI _drawPileText = null;

        private Hero _hero;
        /// <summary>
        /// Read from the current game data on every access and never cached.
        /// </summary>
        private Enemy _enemy => GameData.Current.BattleData.CurrentEnemy;
        // Start is called before the first frame update
        void Start()
        {
            EventSystem.Register<EnteredAbilityResultStateEventInfo>(OnEnterAbilityResultState);
            EventSystem.Register<EnterPlayerTurnStateEventInfo>(OnEnterPlayerState);
            CoreGame.Abilities.AbilityHelper.UpdateAblitiesForHero += UpdatePile;
        }

        private void OnDestroy()
        {
            EventSystem.Unregister<EnteredAbilityResultStateEventInfo>(OnEnterAbilityResultState);
            EventSystem.Unregister<EnterPlayerTurnStateEventInfo>(OnEnterPlayerState);
            
            CoreGame.Abilities.AbilityHelper.UpdateAblitiesForHero -= UpdatePile;
        }

        /// <summary>
        /// DOKill stops running tweens first so growing and shrinking do not fight. The active hero
        /// scales to 1.5 over 1 s, and any other hero returns to 1 over 0.5 s.
        /// </summary>
        private void OnActiveFighterChangerd(Character obj)
        {
            var renderObj = this.transform;
            renderObj.DOKill();
            if (_hero == obj)
            {
                renderObj.DOScaleX(1.5f, 1f);
                renderObj.DOScaleY(1.5f, 1f);
            }
            else
            {
                renderObj.DOScaleX(1f, 0.5f);
                renderObj.DOScaleY(1f, 0.5f);
            }
        }

        void OnEnterAbilityResultState(EnteredAbilityResultStateEventInfo eventInfo)
        {
            UpdateStats();
        }

        void OnEnterPlayerState(EnterPlayerTurnStateEventInfo obj)
        {
            UpdateStats();
        }

        /// <summary>
        /// The hero argument is ignored, so an update for any hero refreshes this widget.
        /// </summary>
        void UpdatePile(Hero obj)
        {
            UpdateStats();
        }

        public void SetData(Hero hero)
        {
            _hero = hero;
            var avatar = AvatarsDatabase.GetAvatar(hero.AvatarId);
            _heroAvatarImage.sprite = avatar;
            _heroNameText.text = LocalizationManager.GetTranslation(hero.Name);
            UpdateStats();
        }

        public void UpdateStats()
        {
        }
    }
}
