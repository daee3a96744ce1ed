/*
 * Holds a container transform and a prefab of skill cards, and builds an object pool of those
 * cards from the prefab when the component wakes.
 */
using Achievements;
using CoreGame.Data.Ability;
using CoreGame.Data.Characters;
using UnityEngine;

public class SkillPanel : MonoBehaviour
{
	[SerializeField]
	private Transform _skillsLiContainer;

	[SerializeField]
	private SkillCardListItem _pref;

	private Hero _hero;

	private Tools.Pooling.ObjectPool<SkillCardListItem> _objectPool;

	private void Awake()
	{
		_objectPool = new Tools.Pooling.ObjectPool<SkillCardListItem>(_pref);
	}

	public void Init(Character hero)
	{
	}

	private void ListItemOnClicked(Ability ability, int expRequired, SkillCardListItem li)
	{
	}

	private static void HandleSkillPanelSkillBoughtAchievements()
	{
		AchievementsHelper.GiveAchievement(AchievementType.ACH_CARD_OBTAIN_SHOP_ANY);
	}
}
