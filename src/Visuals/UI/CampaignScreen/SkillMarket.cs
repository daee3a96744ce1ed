/*
 * ShowPanel is the entry point. It sets the current hero, activates the market object, pushes the
 * hero into the details panel and the skill tree, and then runs InitHeroRoster, which only
 * activates the object again when campaign data exists. Open and Close override the popup base and
 * toggle the same object. The back button asks PopupManager to close this popup. The hero panel
 * button looks up the HeroPanel window and, when it exists, shows it for the current hero.
 */
using CoreGame.Data.Ability;
using CoreGame.Data.Characters;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Visuals.UI.CampaignScreen 
{
    /// <summary>
    /// This class manages the skill market panel, which is the place to unlock new skills owned by the players.
    /// </summary>
    public class SkillMarket : PopupBase
    {
        [SerializeField]
        private SkillTree _skillTree = null;

        [SerializeField]
        private HeroDetailsPanel _heroDetailsPanel = null;

        [SerializeField]
        private GameObject _skillMarketObj = null;

        [SerializeField]
        private HeroRosterListItem[] _heroRosterListItems = null;

        [SerializeField]
        private Button _heroPanelButton = null;
    
        [SerializeField]
        private Button _backbtn = null;

        private Hero _currentHero;

        private void Awake()
        {
            _heroPanelButton.onClick.AddListener(ShowHeroPanel);
            _backbtn.onClick.AddListener(OnBackClick);
        }

        void InitHeroRoster()
        {
            if (GameData.Current.CampaignData == null) return;
            _skillMarketObj.SetActive(true);
        }

        

        void RefreshWindow(Hero hero)
        {
            _heroDetailsPanel.SetData(hero);
            _skillTree.RefreshSkillTree(hero);
        }

        /// <summary>
        /// Keeps _currentHero matched to the hero on display, so the hero panel button opens that
        /// same hero.
        /// </summary>
        void ChangeSelectedHero(Hero hero) 
        {
            _currentHero = hero;
            RefreshWindow(_currentHero);
        }

        private void ShowHeroPanel() 
        {
            var heroPanel = PopupManager.Instance.GetWindow<HeroPanel>();
            if (heroPanel != null)
            {
                // _currentHero stays null until ShowPanel or ChangeSelectedHero has run.
                heroPanel.ShowPanel(_currentHero);
            }
        }

        public void ShowPanel(Hero hero) 
        {
            _currentHero = hero;
            _skillMarketObj.SetActive(true);
            RefreshWindow(_currentHero);
            InitHeroRoster();
        }
        

        public override void Open()
        {
            _skillMarketObj.SetActive(true);
        }

        public override void Close()
        {
            _skillMarketObj.SetActive(false);
        }

        void OnBackClick()
        {
            PopupManager.Instance.ClosePopup(this);
        }
    }

}
