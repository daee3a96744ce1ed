/*
 * Popup that shows one hero's details and skills. Both ShowPanel overloads set the current hero,
 * then RefreshWindow pushes that hero into the details panel and the skill panel. The overload
 * without an argument takes the hero from the current campaign data and relies on InitHeroRoster
 * to activate the panel. The back button asks the popup manager to close this popup, and Close
 * only deactivates the panel object.
 */
using Achievements;
using CoreGame.Data.Ability;
using CoreGame.Data.Characters;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Visuals.Icons;
using Visuals.UI.CampaignScreen;

public class HeroPanel : PopupBase
{
	[SerializeField]
	private HeroRosterListItem[] _heroRosterListItems;

	[SerializeField]
	private HeroDetailsPanel _heroDetailsPanel;

	[SerializeField]
	private GameObject _heroPanel;

	[SerializeField]
	private SkillPanel _skillPanel;

	[SerializeField]
	private Button _backButton;

	private Hero _currentHero;

	private void Awake()
	{
		_backButton.onClick.AddListener(OnBackClick);
	}

	private void InitHeroRoster()
	{
		if (GameData.Current.CampaignData != null)
		{
			_heroPanel.SetActive(value: true);
		}
	}

	private void ChangeSelectedHero(Hero hero)
	{
		_currentHero = hero;
		RefreshWindow();
	}

	private void RefreshWindow()
	{
		_heroDetailsPanel.SetData(_currentHero);
		_skillPanel.Init(_currentHero);
	}

	public void ShowPanel(Hero hero)
	{
		_currentHero = hero;
		_heroPanel.SetActive(value: true);
		RefreshWindow();
		InitHeroRoster();
	}

	public void ShowPanel()
	{
		_currentHero = GameData.Current.CampaignData.Hero;
		RefreshWindow();
		InitHeroRoster();
	}

	public override void Close()
	{
		_heroPanel.SetActive(value: false);
	}

	public override void Open()
	{
		_heroPanel.SetActive(value: true);
	}

	private void OnBackClick()
	{
		PopupManager.Instance.ClosePopup(this);
	}
}
