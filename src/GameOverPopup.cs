/*
 * Runs the end-of-battle popup: on a win it offers a red and a blue reward column of ability
 * cards, and on a loss it shows a run summary of carried-over resources. Show picks the branch,
 * fills the reward columns through FillRewardPanel and SetupCardReward, and registers input. Card
 * hover and click handlers record one selected card per mana type and drive scale tweens.
 * Confirming unlocks both abilities, builds a double card and plays a reward animation. Close
 * hides the container, fires OnClosed and unregisters input, and the skip and continue buttons
 * call it directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CoreGame.Abilities;
using CoreGame.Characters;
using CoreGame.Data.Ability;
using CoreGame.Data.Characters;
using CoreGame.Data.Enumerations;
using DG.Tweening;
using Extensions;
using I2.Loc;
using Rewired.Integration.UnityUI;
using Tools;
using Tools.Pooling;
using Tools.uGUI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameOverPopup : MonoBehaviour
{
	public Action OnClosed;
	public Action OnInitFinished;

	[SerializeField] private GameObject _container;
	[SerializeField] private GameObject _mainContainerReleaseVersion;
	[SerializeField] private GameObject _mainContainerDemoVersion;

	#region MultiVersionObjects
	[Header("Multi version objects")]
	[SerializeField] private GameObject[] _loseContainers;
	[SerializeField] private TextMeshProUGUI[] _runSummaryTexts;
	[TermsPopup("")]
	[SerializeField] private string _confirmEfrroLogText = "UI/UI_Rewards_ChooseAbilityError";

	[TermsPopup("")]
	[SerializeField] private string _runSummaryKey = "Tutorials/Ending_PopUp_right_part_2";
	[SerializeField] private Button[] _continueButtons;

	#endregion
	#region WinContainer
	[Header("Reward cards")] 
	[SerializeField] private GameObject _winContainer;
	[SerializeField] private ButtonInteractableHandler _confirmButton;
	[SerializeField] private Button _skipButton;
	[Header("Reward cards animation")] 
	[SerializeField] private Animator _rewardAnimator;
	[SerializeField] private HalfCardLi _redRewardHalfCard;
	[SerializeField] private HalfCardLi _blueRewardHalfCard;
	[SerializeField] private Button _confirmButtonAnimationPanel;
	[SerializeField] private GameObject _cartRedRewardsContainer;
	[SerializeField] private GameObject _cartBlueRewardsContainer;
	[SerializeField] private HalfCardLi _specialCardPref;
	[SerializeField] private TextMeshProUGUI _errorText;
	[SerializeField] private Button _looseConfirmButton;
	[SerializeField] private Button _abilityPreviewBtn;
	[SerializeField] private Button _cardsPreviewBtn;
	[SerializeField] private DeckPreviewManager _cardsPreviewPanle;
	[SerializeField] private UnlockedAbilitiesPreviewManager _abilityPreviewPanel;
	[SerializeField] private float _highlightedCardScaleMultiplier = 1.1f;
	[SerializeField] private float _selectedCardScaleMultiplier = 1.3f;
	/// <summary>
	/// Read from the template card on every use, so highlight and selection scales are always
	/// multiples of the template's scale, not of a card's current tweened scale.
	/// </summary>
	private Vector3 CardOriginalScale => _specialCardPref.transform.localScale;
	/// <summary>
	/// The abilities picked here are unlocked on the battle hero, while the card visuals and the
	/// deck preview use the campaign hero below.
	/// </summary>
	private Character _selectedSpecialCardOwner => GameData.Current.BattleData.Hero;
	private Character _hero => GameData.Current.CampaignData.Hero;
	private ObjectPool<HalfCardLi> _objectPool;
	private List<HalfCardLi> _specialCardList;
	private HalfCardLi _selectedCardRedListItem;
	private HalfCardLi _selectedCardBlueListItem;
	private Sequence _highlightCardSequence;
	private AbilityManaType _manaType;
	private UiInputContext _inputContext;
	private UiInputContext _rewardPanelContext;
	#endregion
	/// <summary>
	/// Wires every button once; the pool template is hidden so only cards taken from the pool
	/// appear. OnInitFinished fires at the end of Awake, so only listeners attached before then
	/// receive it.
	/// </summary>
	private void Awake()
	{
		_container.SetActive(false);
		Array.ForEach(_continueButtons, continueButton => continueButton.onClick.AddListener(OnContinueClick));
		_confirmButton.Button.onClick.AddListener(OnConfirmClick);
		_objectPool = new ObjectPool<HalfCardLi>(_specialCardPref);
		_specialCardList = new List<HalfCardLi>();
		_confirmButton.OnEnter += _OnConfirmButtonEnter;
		_confirmButton.OnExit += _OnConfirmButtonExit;
		_abilityPreviewBtn.onClick.AddListener(ShowAbitiyPrewievPanel);
		_cardsPreviewBtn.onClick.AddListener(ShowDeckPrewievPanel);
		
		_specialCardPref.gameObject.SetActive(false);
		_skipButton.onClick.AddListener(Close);
		OnInitFinished?.Invoke();
	}

	private void ShowDeckPrewievPanel()
	{
		_cardsPreviewPanle.gameObject.SetActive(true);
		List<DoubleCard> doubleCards = new List<DoubleCard>();
		// Ids with no entry in the double card database are skipped, not shown as empty cards.
		foreach (var doubleCardId in _hero.DoubeCards)
		{
			DoubleCard dc = DoubleCardDatabase.GetDoubleCard(doubleCardId);
			if (dc != null)
			{
				doubleCards.Add(dc);
			}
		}
		
		_cardsPreviewPanle.Show(ScriptLocalization.UI.UI_Deck, doubleCards,true);
	}

	private void ShowAbitiyPrewievPanel()
	{
		_abilityPreviewPanel.gameObject.SetActive(true);
		_abilityPreviewPanel.Show(ScriptLocalization.UI.UI_AbilitiesPreview_Header);
	}

	private void _OnConfirmButtonExit()
	{
		_errorText.gameObject.SetActive(false);
	}

	/// <summary>
	/// Hovering the confirm button with only one or no card chosen shows the localized error hint;
	/// leaving the button hides it again.
	/// </summary>
	private void _OnConfirmButtonEnter()
	{
		if (_selectedCardBlueListItem != null && _selectedCardRedListItem != null)
		{
			return;
		}
		
		_errorText.gameObject.SetActive(true);
		
		_errorText.text = LocalizationManager.GetTranslation(_confirmEfrroLogText);
	}
	
	private void OnContinueClick()
	{
		Close();
	}

	/// <summary>
	/// Does nothing until one red and one blue card are chosen. The abilities are unlocked and the
	/// double card is built from the red id first, then the blue id, before the reward animation
	/// starts.
	/// </summary>
	private void OnConfirmClick()
	{
		if (_selectedCardBlueListItem != null && _selectedCardRedListItem != null)
		{
			UnlockSpecialAbilities();
			//CreateDoubleCard
			DoubleCardHelper.CreateDoubleCard(_selectedCardRedListItem.Ability.Id, _selectedCardBlueListItem.Ability.Id);
			StartCoroutine(RewardPanelCoroutine(_selectedCardRedListItem.Ability, _selectedCardBlueListItem.Ability));
		}
	}

	/// <summary>
	/// Resets both selections and the card list on every call, so a new game-over starts with
	/// nothing chosen. The _manaType set here is overwritten by SetupCardReward on a win.
	/// </summary>
	public void Show(bool win, AbilityManaType abilityManaType)
	{
		_container.SetActive(true);
		_mainContainerReleaseVersion.SetActive(!GameSettings.VersionSettings.IsProlog);
		_mainContainerDemoVersion.SetActive(GameSettings.VersionSettings.IsProlog);
		_manaType = abilityManaType;
		_selectedCardRedListItem = null;
		_selectedCardBlueListItem = null;
		if (_specialCardList == null)
		{
			_specialCardList = new List<HalfCardLi>();
		}

		_specialCardList.Clear();

		_winContainer.SetActive(win);

		if (win)
		{
			FillRewardPanel();

			Array.ForEach(_loseContainers, loseContainer => { loseContainer.SetActive(false); });

			// The confirm button starts disabled, so the continue buttons are shown; their
			// visibility is set only here and does not follow later selections.
			_confirmButton.Button.interactable = false;

			Array.ForEach(_continueButtons,
				continueButton => continueButton.gameObject.SetActive(!_confirmButton.Button.interactable));
		}
		else
		{
			Array.ForEach(_loseContainers, loseContainer => { loseContainer.SetActive(true); });
			// The transfer rate scales the output of DeepClone, not the campaign's own collection.
			// The rate is formatted with "0%", so 0.5 is shown as "50%".
			MetaResourcesCollection resourcesCollected = CampaignHelper.CampaignData.MetaResourcesCollected.DeepClone();
			float multiplyRate =
				ResourcesHelper.GetCampaignEndResourcesTransferRate(CampaignEndType.Failure);
			resourcesCollected.MultiplyAllResources(multiplyRate);

			string resourcesCollectedText = resourcesCollected.GetTextWithIcons(false, "\n");
			
			string runSummaryContent =
				_runSummaryKey.TranslateAndReplace(resourcesCollectedText, multiplyRate.ToString("0%"));
			
			Array.ForEach(_runSummaryTexts, runSummaryText => { runSummaryText.text = runSummaryContent; });
			_cartBlueRewardsContainer.SetActive(false);
			_cartRedRewardsContainer.SetActive(false);
		}

		RegisterInput(win);
		SingletonMonoBehaviour<GlobalTooltip>.Instance.Hide();
	}

	/// <summary>
	/// The context is built only when none exists yet, so the first Show decides its first-selected
	/// object and hold actions; later calls register that same instance again. On a win it needs at
	/// least one reward card in _specialCardList, otherwise indexing the first element throws.
	/// </summary>
	private void RegisterInput(bool win)
	{
		if (_inputContext == null)
		{
			if (win)
			{
				_inputContext = new UiInputContext(true, _specialCardList[0].gameObject);
				_inputContext.RegisterInputAction(InputActions.GameOverCollectCardsHold);
				_inputContext.RegisterInputAction(InputActions.GameOverSkipCardsHold);
				_inputContext.RegisterInputAction(InputActions.PauseGamepad);
			}
			else
			{
				_inputContext = new UiInputContext(true, _looseConfirmButton.gameObject);
			}
		}

		UiInputListener.RegisterContext(_inputContext);
	}

	private void UnregisterInput()
	{
		UiInputListener.UnregisterContext(_inputContext);
	}

	/// <summary>
	/// The layout rebuild and canvas update run first so card positions are current when explicit
	/// navigation is set up. Reward cards come first in the list, followed by the deck preview
	/// button and then the ability preview button.
	/// </summary>
	private void SetupNavigation()
	{
		LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
		Canvas.ForceUpdateCanvases();

		var selectablesList = new List<Selectable>();
		
		selectablesList.AddRange(_objectPool.ActiveObjects.Select(li => li.GetComponent<Selectable>()));
		selectablesList.Add(_cardsPreviewBtn);
		selectablesList.Add(_abilityPreviewBtn);
		
		ControlsNavigationHelper.SetupExplicitNavigationForSelectables(selectablesList);
	}

	/// <summary>
	/// DisableAll returns the previous round's cards to the pool before the new ones are taken. The
	/// blue column is filled before the red one.
	/// </summary>
	private void FillRewardPanel()
	{
		_cartBlueRewardsContainer.SetActive(true);
		_cartRedRewardsContainer.SetActive(true);
		_objectPool.DisableAll();
		SetupCardReward(_cartBlueRewardsContainer.transform, AbilityManaType.Blue);
		SetupCardReward(_cartRedRewardsContainer.transform, AbilityManaType.Red);
		SetupNavigation();
	}

	/// <summary>
	/// _manaType is set here because RandomizeAbility filters by it, so it must be assigned before
	/// that call. Null ability data is dropped, and an empty list leaves the column with no cards.
	/// </summary>
	private void SetupCardReward(Transform container, AbilityManaType abilityColor)
	{
		_manaType = abilityColor;
		List<Ability> listA = new List<Ability>();
		foreach (var rewardAbility in
		         CharacterStatHelper.GetSpecialCardsData().Where(rewardAbility => rewardAbility != null))
		{
			listA.Add(rewardAbility);
		}

		if (listA.Count == 0)
		{
			return;
		}

		var randomSpecialCards = RandomizeAbility(listA, 3);
		foreach (var abilityId in randomSpecialCards)
		{
			if (abilityId == null)
			{
				continue;
			}

			HalfCardLi rewardCardListItem = GetLi(abilityId.Id, GameData.Current.CampaignData.Hero, container);
			_specialCardList.Add(rewardCardListItem);
		}
	}

	/// <summary>
	/// One slot per mana type: a red card replaces the red slot and any other type replaces the
	/// blue slot. Every card outside both slots returns to its original scale, which also shrinks a
	/// previously chosen card of the same colour. The pending hover sequence is killed so its
	/// delayed scale-up cannot override the selection scale.
	/// </summary>
	private void SelectReward(HalfCardLi selectedCardListItem)
	{
		if (selectedCardListItem.Ability.AbilityManaType == AbilityManaType.Red)
		{
			_selectedCardRedListItem = selectedCardListItem;
		}
		else
		{
			_selectedCardBlueListItem = selectedCardListItem;
		}

		foreach (var cardListItem in _specialCardList)
		{
			if (cardListItem != _selectedCardRedListItem && cardListItem != _selectedCardBlueListItem)
			{
				ChangeCardScale(cardListItem);
			}
		}

		if (_highlightCardSequence != null)
		{
			_highlightCardSequence.Kill();
		}

		selectedCardListItem.Interactable = true;
		ChangeCardScale(selectedCardListItem, _selectedCardScaleMultiplier);
		// Confirm becomes clickable only once both slots are filled.
		_confirmButton.Button.interactable = _selectedCardRedListItem != null && _selectedCardBlueListItem != null;
	}

	public bool IsActive()
	{
		return _container.activeInHierarchy;
	}

	public void Close()
	{
		// RewardPanelCoroutine adds Close to this button on each confirm, so clearing the
		// listeners here stops them from piling up across popups.
		_confirmButtonAnimationPanel.onClick.RemoveAllListeners();
		_container.SetActive(false);
		OnClosed?.Invoke();
		UnregisterInput();
	}


	/// <summary>
	/// Reuses a pooled card, keeps its world position while reparenting, then resets local position
	/// and scale to the template values. Clicks and submits both route to CardOnClicked.
	/// </summary>
	private HalfCardLi GetLi(string abilityId, Character abilityOwner, Transform container)
	{
		HalfCardLi cardListItem = _objectPool.GetPooledObject();
		Ability ability = AbilityDatabase.GetAbilityById(abilityId);

		cardListItem.transform.SetParent(container, true);
		cardListItem.transform.localScale = CardOriginalScale;
		cardListItem.transform.localPosition = Vector3.zero;

		cardListItem.Setup(ability, abilityOwner as Hero);
		cardListItem.gameObject.SetActive(true);
		cardListItem.OnEnter += CardOnPointerEnter;
		cardListItem.OnExit += CardOnPointerExit;
		cardListItem.UiEventsPropagator.OnPointerClicked += CardOnClicked;
		cardListItem.UiEventsPropagator.OnSubmitted += CardOnClicked;

		return cardListItem;
	}

	/// <summary>
	/// Builds a weight table from abilities of the current mana type whose rarity has a chance
	/// above zero. For example, with common chance 70, rare 25 and legendary 0, legendary abilities
	/// are left out, each common weighs 70 and each rare weighs 25.
	/// </summary>
	private IEnumerable<Ability> RandomizeAbility(List<Ability> abilities, int count)
	{
		BattleReward battleRewardSrc = GetBattleReward();
		AbilityRarityLevel[] availableCardsRarities = GetAvailableBattleRewardsCardsRarities(battleRewardSrc).ToArray();
		Dictionary<Ability, int> abilityConfigs =
			new Dictionary<Ability, int>();
		foreach (Ability ability in abilities.Where(ability => ability.AbilityManaType == _manaType))
		{
			if (availableCardsRarities.Contains(ability.RarityLevel))
			{
				abilityConfigs[ability] = GetCardPickChanceFromRarity(battleRewardSrc, ability.RarityLevel);
			}
		}

		return WeightedRandomizer.CreateWeightedRandomizerInstance(abilityConfigs).TakeSome(count, true);
	}

	/// <summary>
	/// Any battle type other than Regular, Elite or Boss uses the tutorial reward settings.
	/// </summary>
	private BattleReward GetBattleReward()
	{
		BattleReward battleRewardSrc;
		BattleType battleType = GameData.Current.BattleData.BattleType;
		if (battleType == BattleType.Regular)
		{
			battleRewardSrc = GameSettings.RewardSettings.CommonBattle;
		}
		else if (battleType == BattleType.Elite)
		{
			battleRewardSrc = GameSettings.RewardSettings.EliteBattle;
		}
		else if (battleType == BattleType.Boss)
		{
			battleRewardSrc = GameSettings.RewardSettings.BossFight;
		}
		else
		{
			battleRewardSrc = GameSettings.RewardSettings.TutorialBattle;
		}

		return battleRewardSrc;
	}

	/// <summary>
	/// Yields only rarities with a chance above zero, in the order common, rare, legendary.
	/// </summary>
	private IEnumerable<AbilityRarityLevel> GetAvailableBattleRewardsCardsRarities(BattleReward battleReward)
	{
		if (battleReward.CommonCardChance > 0)
			yield return AbilityRarityLevel.Common;
		if (battleReward.RareCardChance > 0)
			yield return AbilityRarityLevel.Rare;
		if (battleReward.LegendaryCardChance > 0)
			yield return AbilityRarityLevel.Legendary;
	}

	private int GetCardPickChanceFromRarity(BattleReward battleReward, AbilityRarityLevel abilityRarityLevel)
	{
		switch (abilityRarityLevel)
		{
			case AbilityRarityLevel.Legendary:
				return battleReward.LegendaryCardChance;

			case AbilityRarityLevel.Rare:
				return battleReward.RareCardChance;

			case AbilityRarityLevel.Common:
			// Any rarity not listed falls back to the common chance.
			default:
				return battleReward.CommonCardChance;
		}
	}

	/// <summary>
	/// Already chosen cards are not highlighted. The sequence waits 0.2 seconds, plays the
	/// highlight sound, then scales the card to the highlight size over 0.1 seconds (1.1 times the
	/// template by default).
	/// </summary>
	private void CardOnPointerEnter(HalfCardLi cardListItem)
	{
		if (cardListItem == _selectedCardBlueListItem || cardListItem == _selectedCardRedListItem)
		{
			return;
		}

		if (_highlightCardSequence != null)
		{
			_highlightCardSequence.Kill();
		}

		cardListItem.DOKill();
		_highlightCardSequence = DOTween.Sequence();
		_highlightCardSequence.AppendInterval(0.2f);
		_highlightCardSequence.AppendCallback(() =>
			AudioManager.PlayOneShotSfxStatic(GameSettings.GeneralAudioSettings.CardHighlightedAudioEvent));
		_highlightCardSequence.Append(cardListItem.transform.DOScale(CardOriginalScale * _highlightedCardScaleMultiplier,
			0.1f));
	}

	private void CardOnClicked(GameObject cardGameObject)
	{
		HalfCardLi clickedCardListItem = GetCardListItem(cardGameObject);
		SelectReward(clickedCardListItem);
	}

	public void SetReward(HalfCardLi card)
	{
		SelectReward(card);
	}

	/// <summary>
	/// Killing the sequence when the pointer leaves within the 0.2 second delay skips both the
	/// sound and the scale-up; the card then eases back to the template scale.
	/// </summary>
	private void CardOnPointerExit(HalfCardLi cardListItem)
	{
		if (cardListItem != _selectedCardBlueListItem && cardListItem != _selectedCardRedListItem)
		{
			_highlightCardSequence.Kill();
			ChangeCardScale(cardListItem);
			AudioManager.PlayOneShotSfxStatic(GameSettings.GeneralAudioSettings.CardUnhighlightedAudioEvent);
		}
	}

	private void UnlockSpecialAbilities()
	{
		_selectedSpecialCardOwner.AddUnlockedAbility(_selectedCardBlueListItem.Ability);
		_selectedSpecialCardOwner.AddUnlockedAbility(_selectedCardRedListItem.Ability);
	}

	private void ChangeCardScale(HalfCardLi cardListItem, float scaleMultiplier = 1)
	{
		cardListItem.transform.DOKill();
		cardListItem.transform.DOScale(CardOriginalScale * scaleMultiplier, 0.1f);
	}

	/// <summary>
	/// Linear search over the current reward cards; it returns null when the object is not one of
	/// them.
	/// </summary>
	private HalfCardLi GetCardListItem(GameObject cardGameObject)
	{
		foreach (HalfCardLi cardListItem in _specialCardList)
		{
			if (cardListItem.gameObject == cardGameObject)
			{
				return cardListItem;
			}
		}

		return null;
	}

	/// <summary>
	/// Detaches the enter, exit and click handlers from the cards still in the list when the popup
	/// is disabled.
	/// </summary>
	private void OnDisable()
	{
		foreach (HalfCardLi cardListItem in _specialCardList)
		{
			cardListItem.OnEnter -= CardOnPointerEnter;
			cardListItem.OnExit -= CardOnPointerExit;
			cardListItem.UiEventsPropagator.OnPointerClicked -= CardOnClicked;
		}
	}

	/// <summary>
	/// Input is paused and selection cleared so nothing can be pressed during the reward animation,
	/// which is timed by the length of the animator's first clip. Afterwards only the animation
	/// panel's confirm button is selectable: the collect and skip hold actions are removed and its
	/// navigation is set to None. It is auto-selected only in gamepad mode.
	/// </summary>
	private IEnumerator RewardPanelCoroutine(Ability redAbility, Ability blueAbility)
	{
		UiInputListener.PauseInput = true;
		_inputContext.FirstToSelect = null;
		_inputContext.LastSelected = null;
		EventSystem.current.SetSelectedGameObject(null);
		_rewardAnimator.gameObject.SetActive(true);
		_blueRewardHalfCard.Setup(blueAbility, GameData.Current.CampaignData.Hero);
		_redRewardHalfCard.Setup(redAbility, GameData.Current.CampaignData.Hero);
		_confirmButtonAnimationPanel.gameObject.SetActive(false);
		var clipLength = _rewardAnimator.runtimeAnimatorController.animationClips[0].length;
		yield return new WaitForSeconds(clipLength);
		UiInputListener.PauseInput = false;
		_confirmButtonAnimationPanel.gameObject.SetActive(true);
		_confirmButtonAnimationPanel.onClick.AddListener(Close);
		_inputContext.FirstToSelect = _confirmButtonAnimationPanel.gameObject;
		_inputContext.LastSelected = _inputContext.FirstToSelect;
		_inputContext.UnregisterInputAction(InputActions.GameOverSkipCardsHold);
		_inputContext.UnregisterInputAction(InputActions.GameOverCollectCardsHold);
		Navigation navigation = _confirmButtonAnimationPanel.navigation;
		navigation.mode = Navigation.Mode.None;
		_confirmButtonAnimationPanel.navigation = navigation;

		if (InputHelper.IsGamepadMode())
		{
			EventSystem.current.SetSelectedGameObject(_inputContext.FirstToSelect);
		}
	}
}
