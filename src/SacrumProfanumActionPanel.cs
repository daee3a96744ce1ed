/*
 * Manages the row of battle slabs. It fills each slab from the AI action queue and forwards slab
 * click, select and submit events. It animates the slabs from a start point to left, center and
 * right spots. It also outlines or grays slabs depending on whether an ability can be paid for.
 * State is shared through the battle data in GameData.Current, where a click stores the chosen
 * slab, and through the last highlighted slab kept here. Most highlight helpers reset every slab's
 * visuals first, so earlier outlines and grayouts do not pile up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.CoreGame.Enumerations;
using CoreGame.Abilities;
using CoreGame.Data.Ability;
using DG.Tweening;
using UnityEngine;

public class SacrumProfanumActionPanel : SingletonMonoBehaviour<SacrumProfanumActionPanel>
{
	[SerializeField]
	private List<SacrumProfanumLI> _listItems;

	public HeroStatusPanel EnemyStatusPalnel;

	public HeroStatusPanel HeroStatusPalnel;

	[SerializeField]
	private Transform _stratPos;

	[SerializeField]
	private Transform _endLeftPos;

	[SerializeField]
	private Transform _endRightPos;

	[SerializeField]
	private Transform _endCenterPos;

	[SerializeField]
	private Transform _endSoulshardPos;

	[SerializeField]
	private float _animationDuration;

	[SerializeField]
	private float _delay;

	[SerializeField]
	private float _slabRotationAnimation;

	/// <summary>
	/// Written only by OnSlabSelected and never cleared, so it keeps the last highlighted slab
	/// until another one is highlighted.
	/// </summary>
	private SacrumProfanumLI _lastSelectedStela;

	public List<SacrumProfanumLI> ListItems => _listItems;

	/// <summary>
	/// Read from GameData.Current on each access, so it always follows whichever battle is current.
	/// </summary>
	private CoreGame.Data.Game.Tactic.BattleData _data => GameData.Current.BattleData;

	public float SlabRotationAnimation => _slabRotationAnimation;

	public SacrumProfanumLI LastSelectedStela => _lastSelectedStela;

	public event Action<SacrumProfanumLI> OnStelaSubmit;

	public event Action<SacrumProfanumLI> OnStelaHighlight;

	/// <summary>
	/// Pairs the queue and the slabs by index. _listItems must hold at least AIQueue.Count items,
	/// and slabs past the queue length keep whatever they were set up with before.
	/// </summary>
	public void Setup()
	{
		for (int i = 0; i < _data.AIQueue.Count; i++)
		{
			AIActionQueueItem aIActionQueueItem = _data.AIQueue[i];
			// A slab counts as stealth when the ability the AI picked is blue.
			bool isStealth = aIActionQueueItem.PickedAbility.AbilityManaType == CoreGame.Data.Ability.AbilityManaType.Blue;
			_listItems[i].Setup(aIActionQueueItem.RedAbility, aIActionQueueItem.BlueAbility, isStealth, null);
			// Removing the handlers before adding them means calling Setup again does not
			// subscribe a slab twice.
			_listItems[i].OnClicked -= OnSlabClicked;
			_listItems[i].OnSubmitted -= OnSlabSubmit;
			_listItems[i].OnSelected -= OnSlabSelected;
			_listItems[i].OnClicked += OnSlabClicked;
			_listItems[i].OnSubmitted += OnSlabSubmit;
			_listItems[i].OnSelected += OnSlabSelected;
		}
		ResetSlabsVisuals();
	}

	private void OnSlabSubmit(SacrumProfanumLI obj)
	{
		this.OnStelaSubmit?.Invoke(obj);
	}

	private void OnSlabSelected(SacrumProfanumLI obj)
	{
		_lastSelectedStela = obj;
		this.OnStelaHighlight?.Invoke(obj);
	}

	/// <summary>
	/// Each slab reads its red and blue charges using its own list index.
	/// </summary>
	public void SetupAbilityCharges()
	{
		for (int i = 0; i < _listItems.Count; i++)
		{
			int abilityCHarges = _data.SacrumProfanumData.GetAbilityCHarges(i, CoreGame.Data.Ability.AbilityManaType.Red);
			int abilityCHarges2 = _data.SacrumProfanumData.GetAbilityCHarges(i, CoreGame.Data.Ability.AbilityManaType.Blue);
			ListItems[i].RefreshAbilityCharges(abilityCHarges, CoreGame.Data.Ability.AbilityManaType.Red);
			ListItems[i].RefreshAbilityCharges(abilityCHarges2, CoreGame.Data.Ability.AbilityManaType.Blue);
		}
	}

	public void HideSlads()
	{
		foreach (SacrumProfanumLI listItem in _listItems)
		{
			listItem.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Waits _delay before starting each slab, so with a _delay of 0.2 the slabs start moving at
	/// 0.2, 0.4 and 0.6 seconds. Only indexes 0, 1 and 2 get a target, so a fourth slab would stay
	/// at the start point.
	/// </summary>
	public IEnumerator SetupAnimationCoroutine()
	{
		SetupStartPositionForSlabs();
		for (int i = 0; i < _listItems.Count; i++)
		{
			yield return new WaitForSeconds(_delay);
			SacrumProfanumLI sacrumProfanumLI = _listItems[i];
			if (i == 0)
			{
				MoveSlabToEndPosition(sacrumProfanumLI.gameObject, _endLeftPos);
			}
			else if (i == 1)
			{
				MoveSlabToEndPosition(sacrumProfanumLI.gameObject, _endCenterPos);
			}
			else if (i == 2)
			{
				MoveSlabToEndPosition(sacrumProfanumLI.gameObject, _endRightPos);
			}
		}
	}

	private void SetupStartPositionForSlabs()
	{
		foreach (SacrumProfanumLI listItem in _listItems)
		{
			// Turns the slab straight away, passing 180 and whether its ability is blue, then
			// places it on the start point and shows it.
			listItem.RotateImmidiate(listItem.SelectAbility.AbilityManaType == CoreGame.Data.Ability.AbilityManaType.Blue, 180f);
			listItem.transform.localPosition = _stratPos.localPosition;
			listItem.gameObject.SetActive(value: true);
		}
	}

	private void MoveSlabToEndPosition(GameObject slab, Transform endPos)
	{
		AudioManager.PlayOneShotSfxStatic(GameSettings.GeneralAudioSettings.SingleCardDrawAudioEvent, 0.25f);
		slab.transform.DOMove(endPos.position, _animationDuration);
		if (slab.GetComponent<SacrumProfanumLI>() != null)
		{
			// Blue slabs finish the tween at 180 degrees around Y and all other slabs at zero,
			// over the same duration as the move.
			Vector3 endValue = ((slab.GetComponent<SacrumProfanumLI>().SelectAbility.AbilityManaType == CoreGame.Data.Ability.AbilityManaType.Blue) ? new Vector3(0f, 180f, 0f) : new Vector3(0f, 0f, 0f));
			slab.transform.DORotate(endValue, _animationDuration);
		}
		DG.Tweening.Sequence obj = DOTween.Sequence();
		slab.transform.DOMove(endPos.position, _animationDuration);
		obj.PrependInterval(_delay);
	}

	/// <summary>
	/// Passes true when the slab's current ability is red. It then resets every slab's visuals, so
	/// any outline or grayout is dropped.
	/// </summary>
	public void RotateSlab(int slabindex)
	{
		SacrumProfanumLI sacrumProfanumLI = _listItems[slabindex];
		sacrumProfanumLI.RotateStele(sacrumProfanumLI.SelectAbility.AbilityManaType == CoreGame.Data.Ability.AbilityManaType.Red);
		ResetSlabsVisuals();
		AudioManager.PlayOneShotSfxStatic(GameSettings.GeneralAudioSettings.EnemySteleActivationAudioEvent, 0f);
	}

	/// <summary>
	/// Also hides the reaction indicators and refreshes the charges, which undoes what
	/// ShowPotentialAbilityCharges shows.
	/// </summary>
	public void StopBlink()
	{
		for (int i = 0; i < _listItems.Count; i++)
		{
			_listItems[i].StopBlink();
			_listItems[i].HideReactionIndicator();
		}
		SetupAbilityCharges();
	}

	/// <summary>
	/// Stores the clicked slab's index in the battle data. It also stores the ability from the
	/// selected double card whose color matches that slab.
	/// </summary>
	private void OnSlabClicked(SacrumProfanumLI obj)
	{
		StopBlink();
		for (int i = 0; i < _listItems.Count; i++)
		{
			if (_listItems[i] == obj)
			{
				_data.SelectedSlab = new Slab
				{
					SelectedAbility = DoubleCardHelper.GetAbility(_data.SelectedDoubleCard, obj.SelectAbility.AbilityManaType),
					Index = i
				};
				ShowSlabOutline(i);
			}
		}
		SetupAbilityCharges();
	}

	public IEnumerator PlaySlabAnimation(int slabIndex)
	{
		// An index outside the list ends the coroutine at once with no animation.
		if (slabIndex < 0 || slabIndex >= _listItems.Count)
		{
			yield break;
		}
		yield return _listItems[slabIndex].AnimationCoroutine();
	}

	public void ShowSlabOutline(int index)
	{
		_listItems[index].ShowOutline();
	}

	public void ShowSlabsOutline(CoreGame.Data.Ability.Ability ability)
	{
		foreach (SacrumProfanumLI listItem in _listItems)
		{
			if (listItem.SelectAbility.AbilityManaType == ability.AbilityManaType)
			{
				listItem.ShowOutline();
			}
		}
	}

	public void HideSlabsOutline()
	{
		foreach (SacrumProfanumLI listItem in _listItems)
		{
			listItem.HideOutline();
		}
	}

	/// <summary>
	/// Moves one step and wraps around the ends. With three slabs, index 0 moved Left goes to -1
	/// and becomes 2, and index 2 moved Right goes to 3 and becomes 0. Any other side only has the
	/// wrap applied.
	/// </summary>
	public int GetSlabIndex(Assets.Scripts.CoreGame.Enumerations.Side side, int currentSlabIndex)
	{
		if (side == Assets.Scripts.CoreGame.Enumerations.Side.Left)
		{
			currentSlabIndex--;
		}
		if (side == Assets.Scripts.CoreGame.Enumerations.Side.Right)
		{
			currentSlabIndex++;
		}
		if (currentSlabIndex < 0)
		{
			currentSlabIndex = _listItems.Count - 1;
		}
		else if (currentSlabIndex >= _listItems.Count)
		{
			currentSlabIndex = 0;
		}
		return currentSlabIndex;
	}

	public CoreGame.Data.Ability.Ability GetSlabAbility(int index)
	{
		return _listItems[index].SelectAbility;
	}

	public SacrumProfanumLI GetSlab(int index)
	{
		return _listItems[index];
	}

	/// <summary>
	/// Compares by reference and returns -1 when the item is not in the list.
	/// </summary>
	public int GetSlabIndex(SacrumProfanumLI sacrumProfanumLI)
	{
		for (int i = 0; i < _listItems.Count; i++)
		{
			if (_listItems[i] == sacrumProfanumLI)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Visuals are reset before the early returns, so a dead enemy, an empty id or an unknown card
	/// leaves every slab plain. Red and blue are judged separately, so both colors can be outlined
	/// at the same time.
	/// </summary>
	public void HighlightPlayableSlabsForDoubleCard(string doubleCardId)
	{
		ResetSlabsVisuals();
		if (BattleHelper.IsEnemyDead() || string.IsNullOrEmpty(doubleCardId))
		{
			return;
		}
		DoubleCard doubleCard = DoubleCardDatabase.GetDoubleCard(doubleCardId);
		if (doubleCard == null)
		{
			return;
		}
		CoreGame.Data.Ability.Ability abilityById = AbilityDatabase.GetAbilityById(doubleCard.RedAbilityId);
		CoreGame.Data.Ability.Ability abilityById2 = AbilityDatabase.GetAbilityById(doubleCard.BlueAbilityId);
		bool flag = AbilityHelper.HasEnoughManaToBePlayed(abilityById);
		bool flag2 = AbilityHelper.HasEnoughManaToBePlayed(abilityById2);
		if (flag)
		{
			HighlightSlabs(CoreGame.Data.Ability.AbilityManaType.Red);
		}
		else
		{
			GrayoutSlabs(CoreGame.Data.Ability.AbilityManaType.Red);
		}
		if (flag2)
		{
			HighlightSlabs(CoreGame.Data.Ability.AbilityManaType.Blue);
		}
		else
		{
			GrayoutSlabs(CoreGame.Data.Ability.AbilityManaType.Blue);
		}
		_ = GameData.Current.CampaignData.Soulshards;
	}

	/// <summary>
	/// Only the ability's own color can be outlined, and the other color is always grayed. When the
	/// enemy is dead nothing is changed, not even reset.
	/// </summary>
	public void HighligthtSlabForAbility(CoreGame.Data.Ability.Ability ability)
	{
		if (!BattleHelper.IsEnemyDead())
		{
			ResetSlabsVisuals();
			bool flag = AbilityHelper.HasEnoughManaToBePlayed(ability);
			if (flag && ability.AbilityManaType == CoreGame.Data.Ability.AbilityManaType.Red)
			{
				HighlightSlabs(CoreGame.Data.Ability.AbilityManaType.Red);
			}
			else
			{
				GrayoutSlabs(CoreGame.Data.Ability.AbilityManaType.Red);
			}
			if (flag && ability.AbilityManaType == CoreGame.Data.Ability.AbilityManaType.Blue)
			{
				HighlightSlabs(CoreGame.Data.Ability.AbilityManaType.Blue);
			}
			else
			{
				GrayoutSlabs(CoreGame.Data.Ability.AbilityManaType.Blue);
			}
			_ = GameData.Current.CampaignData.Soulshards;
		}
	}

	private void HighlightSlabs(CoreGame.Data.Ability.AbilityManaType type)
	{
		// The null and empty check only skips a loop that would run zero times anyway.
		IEnumerable<SacrumProfanumLI> enumerable = _listItems.Where((SacrumProfanumLI x) => x.SelectAbility.AbilityManaType == type);
		if (enumerable == null || enumerable.Count() == 0)
		{
			return;
		}
		foreach (SacrumProfanumLI item in enumerable)
		{
			item.ShowOutline();
		}
	}

	public void GrayoutAllSlabs()
	{
		foreach (SacrumProfanumLI listItem in _listItems)
		{
			listItem.GrayoutSlab();
			listItem.HideOutline();
		}
	}

	private void GrayoutSlabs(CoreGame.Data.Ability.AbilityManaType type)
	{
		IEnumerable<SacrumProfanumLI> enumerable = _listItems.Where((SacrumProfanumLI x) => x.SelectAbility.AbilityManaType == type);
		if (enumerable == null || enumerable.Count() == 0)
		{
			return;
		}
		foreach (SacrumProfanumLI item in enumerable)
		{
			item.GrayoutSlab();
		}
	}

	public void ResetSlabsVisuals()
	{
		foreach (SacrumProfanumLI listItem in _listItems)
		{
			listItem.ResetSlabVisuals();
		}
	}

	/// <summary>
	/// Stealth abilities return after the used slabs are worked out, so they never blink.
	/// Unaffordable abilities return before that.
	/// </summary>
	public void ShowPotentialAbilityCharges(CoreGame.Data.Ability.Ability ability, int index)
	{
		if (!AbilityHelper.HasEnoughManaToBePlayed(ability))
		{
			return;
		}
		List<SacrumProfanumLI> usedSlabs = GetUsedSlabs(ability, index);
		if (AbilityHelper.IsAbilityContainsEffect(CoreGame.Data.Enumerations.InstantEffectType.Stealth, ability.Id))
		{
			return;
		}
		foreach (SacrumProfanumLI listItem in _listItems)
		{
			if (!usedSlabs.Contains(listItem))
			{
				continue;
			}
			int slabCharges = listItem.SelectAbility.SlabCharges;
			// This simplifies so that slabCharges - num equals current charges - 1. The indicator
			// shows when the current charges are at most 1. For example, with SlabCharges 3 and 1
			// charge, num is 3 and 3 - 3 = 0, so it shows. With 2 charges, num is 2 and 3 - 2 = 1,
			// so it does not.
			int num = slabCharges - _data.SacrumProfanumData.GetAbilityCHarges(listItem.SlabIndexPosition, listItem.SelectAbility.AbilityManaType) + 1;
			if (slabCharges - num <= 0)
			{
				listItem.ShowReactionIndicator();
			}
			listItem.StartBlinkPotentialCharges();
		}
	}

	/// <summary>
	/// When the ability is affordable, only slabs outside the used set are grayed. Otherwise every
	/// slab is grayed.
	/// </summary>
	public void ShowPlayableSlabsForAbility(CoreGame.Data.Ability.Ability ability, int index)
	{
		ResetSlabsVisuals();
		if (AbilityHelper.HasEnoughManaToBePlayed(ability))
		{
			List<SacrumProfanumLI> usedSlabs = GetUsedSlabs(ability, index);
			{
				foreach (SacrumProfanumLI listItem in _listItems)
				{
					if (!usedSlabs.Contains(listItem))
					{
						listItem.GrayoutSlab();
					}
				}
				return;
			}
		}
		foreach (SacrumProfanumLI listItem2 in _listItems)
		{
			listItem2.GrayoutSlab();
		}
	}

	/// <summary>
	/// The slab at index is always included, whatever its color, and a cost of 0 is counted as 1.
	/// The walk then moves right with wraparound and adds each slab of the ability's color. For
	/// example, with colors R, B, R, starting at 0 and a red cost of 2: slab 0 is added, slab 1 is
	/// a miss, slab 2 is added, and the result is [0, 2].
	/// </summary>
	private List<SacrumProfanumLI> GetUsedSlabs(CoreGame.Data.Ability.Ability usedAbility, int index)
	{
		List<SacrumProfanumLI> list = new List<SacrumProfanumLI>();
		if (!AbilityHelper.HasEnoughManaToBePlayed(usedAbility))
		{
			return list;
		}
		int cost = usedAbility.Cost;
		CoreGame.Data.Ability.AbilityManaType abilityManaType = usedAbility.AbilityManaType;
		if (cost == 0)
		{
			cost = 1;
		}
		list.Add(_listItems[index]);
		cost--;
		int misses = 0;
		// misses counts the slabs since the last match and stops the walk after a full lap with no
		// match. When the cost is greater than the number of matching slabs, the lap can come back
		// to a slab already in the list and add it again.
		while (cost > 0 && misses < _listItems.Count)
		{
			var (sacrumProfanumLI, index2) = GetRightNeighbor(index);
			misses++;
			// Any slab that is not red is treated as blue when it is matched.
			bool flag = sacrumProfanumLI.SelectAbility.AbilityManaType == CoreGame.Data.Ability.AbilityManaType.Red;
			if ((flag && abilityManaType == CoreGame.Data.Ability.AbilityManaType.Red) || (!flag && abilityManaType == CoreGame.Data.Ability.AbilityManaType.Blue))
			{
				list.Add(sacrumProfanumLI);
				cost--;
				misses = 0;
			}
			index = index2;
		}
		return list;
	}

	/// <summary>
	/// The end of the list wraps to 0. The branch for negative values is reached only when
	/// startIndex is below -1.
	/// </summary>
	private (SacrumProfanumLI Slab, int Index) GetRightNeighbor(int startIndex)
	{
		int num = startIndex + 1;
		if (num < 0)
		{
			num = _listItems.Count - 1;
		}
		else if (num >= _listItems.Count)
		{
			num = 0;
		}
		return (Slab: _listItems[num], Index: num);
	}
}
