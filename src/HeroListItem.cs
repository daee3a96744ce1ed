/*
 * Pooled list entry for one hero: avatar, translated name, Spine figure, HP bar with a percent
 * label, and a button that opens the skill market for that hero. SetHeroData stores the hero,
 * fills the visuals, starts the skin load and refreshes the HP display; RefreshSlider can be
 * called again later to update HP only. Clicks are raised through ListItemClicked, which Reset
 * clears when the item goes back to the pool.
 */
using System;
using System.Collections;
using Assets.Scripts.CoreGame.Data;
using CoreGame.Data.Characters;
using CoreGame.Data.Enumerations;
using CoreGame.Data.Skin;
using I2.Loc;
using Rewired;
using Spine.Unity;
using TMPro;
using Tools.Pooling;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Visuals.UI.CampaignScreen;

public class HeroListItem : PoolableMonoBehaviour, IPointerClickHandler, IPointerEnterHandler
{
    public event Action<HeroListItem> ListItemClicked;

	[SerializeField] private Image _avatar;
	[SerializeField] private Slider _hpSlider;
    [SerializeField] private TextMeshProUGUI _hpPercentText;
	[SerializeField] private SkeletonGraphic _skeletonGraphic;
	[SerializeField] private TextMeshProUGUI _nameText;
	[SerializeField] private Button _skillMarketButton;
	
    public Hero Hero { get ; private set; }

    private void Awake()
    {
        // Registered once in Awake, so a pooled item that is reused keeps a single listener.
        _skillMarketButton.onClick.AddListener(SkillMarketButtonOnClicked);
    }

    private void SkillMarketButtonOnClicked()
    {
        var skillMarket = SingletonMonoBehaviour<PopupManager>.Instance.GetWindow<SkillMarket>();
        if (skillMarket != null)
        {
	        // Passes whatever hero is stored at click time, which is null before SetHeroData.
	        skillMarket.ShowPanel(Hero);
        }
    }

    public void SetHeroData(Hero hero)
    {
	    Hero = hero;
        // hero is used without a null check, so it must be non-null.
        _avatar.sprite = hero.Avatar;
		_nameText.text = LocalizationManager.GetTranslation(hero.Name);
	    StartCoroutine(SetHeroSpineData());
        RefreshSlider();
    }

	private IEnumerator SetHeroSpineData()
	{
		yield return SkinDatabase.GetSkinById(Hero.SkinId).LoadSkin();
		// The skin is looked up again after the load finishes and the figure is only set up when
		// skeleton data exists.
		var skeletonDataAsset = SkinDatabase.GetSkinById(Hero.SkinId).GetSkeleton;
		
		if (skeletonDataAsset != null)
		{
			_skeletonGraphic.skeletonDataAsset = skeletonDataAsset;
			_skeletonGraphic.Initialize(true);
			// Turning off raycasts keeps the Spine figure from taking pointer events meant for the
			// item.
			_skeletonGraphic.raycastTarget = false;
		}
	}

	public void OnPointerClick(PointerEventData eventData)
    {
		ListItemClicked?.Invoke(this);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
    }

    public void RefreshSlider()
    {
	    // The bar is optional, but the percent label has no null check and must be assigned.
	    if (_hpSlider != null)
	    {
		    _hpSlider.maxValue = Hero.ModifiedMaxHp;
		    _hpSlider.value = Hero.CurrentHp;
	    }

	    var percentage = 0f;

	    if (Hero.CurrentHp > 0)
	    {
		    // Percent of max HP, e.g. 20 of 80 gives (100 / 80) * 20 = 25 and the label "25%".
		    percentage = (100f / Hero.ModifiedMaxHp) * Hero.CurrentHp;
	    }
	    else
	    {
		    percentage = 0;
	    }
	    
	    _hpPercentText.text = $"{percentage}%";
    }

    public override void Reset()
    {
        base.Reset();
        // Dropping every subscriber keeps a reused item from calling handlers left over from its
        // earlier use.
        ListItemClicked = null;
    }
}
