/*
 * Shows a base card next to its upgraded card. It then moves the upgraded card toward an end
 * position while shrinking it to zero, and hides both when the tween completes. SendCardToEndPos
 * sets _isAnimated and OnComplete clears it, and while it is set Show and Hide ignore calls. The
 * global tooltip is off for the length of the tween.
 */
using CoreGame.Data.Ability;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PerkUpgradeCard : SingletonMonoBehaviour<PerkUpgradeCard>
{
	[SerializeField] private Transform _container;
	[SerializeField] private Transform _endCardAnimationPos;
	[SerializeField] private float _animationDutation;

	private bool _isAnimated;
	[SerializeField] private HalfCardLi _baseCard;
	[SerializeField] private HalfCardLi _upgradedCard;

	public void Show(string baseCard, string upgrade)
	{
		if (_isAnimated)
		{
			return;
		}

		_container.gameObject.SetActive(true);
		_baseCard.gameObject.SetActive(true);
		_upgradedCard.gameObject.SetActive(true);
		_baseCard.transform.localPosition = Vector3.zero;
		_upgradedCard.transform.localPosition = Vector3.zero;
		_upgradedCard.transform.localScale = Vector3.one;

		var cardBaseData = AbilityDatabase.GetAbilityById(baseCard);
		// If the base or upgrade id is missing, Show returns early and the two cards stay visible
		// without being set up.
		if (cardBaseData == null)
		{
			return;
		}

		var upgradeData = AbilityDatabase.GetAbilityById(upgrade);
		if (upgradeData == null)
		{
			return;
		}

		var hero = GameData.Current.CampaignData.Hero;
		_baseCard.Setup(cardBaseData, hero);
		_upgradedCard.Setup(upgradeData, hero);
	}


	public void SendCardToEndPos()
	{
		 GlobalSkillTooltip.IsTooltipActive = false;
		_isAnimated = true;
		_upgradedCard.transform.DOMove(_endCardAnimationPos.position, _animationDutation);
		_upgradedCard.transform.DOScale(0, _animationDutation).OnComplete(OnComplete);
	}

	private void OnComplete()
	{
		_baseCard.gameObject.SetActive(false);
		_upgradedCard.gameObject.SetActive(false);
		_isAnimated = false;
		GlobalSkillTooltip.IsTooltipActive = true;
		// _isAnimated is already cleared here, so Hide is not skipped.
		Hide();
	}

	public void Hide()
	{
		if (_isAnimated)
		{
			return;
		}

		_container.gameObject.SetActive(false);
	}
}
