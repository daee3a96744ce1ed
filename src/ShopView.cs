/*
 * Runs the floor shop, where the hero spends soulshards on ability cards. Show builds one pooled
 * card per ability id stored in the map progress data and registers an input context; Hide
 * reverses this and returns every card to the pool. Buying a card unlocks its ability, deducts its
 * cost, drops its id from the stored stock and dissolves the card over several frames, and
 * RefreshLi then disables unaffordable cards and rebuilds navigation a frame later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Achievements;
using CoreGame.Abilities;
using CoreGame.Data.Ability;
using CoreGame.Data.Characters;
using DG.Tweening;
using I2.Loc;
using Tools.Pooling;
using Tools.uGUI;
using UnityEngine;
using UnityEngine.UI;

public class ShopView : MonoBehaviour
{
	public MapProgressData MapData => GameData.Current.CampaignData.MapProgressData;

	private Character _hero => GameData.Current.CampaignData.Hero;

	public Action ClosedView;

	public Action ShownView;

	[SerializeField]
	private GameObject _deckPanel;

	[SerializeField]
	private Button _backButton;

	/// <summary>
	/// How many random ability ids are drawn when the floor's stored stock is empty.
	/// </summary>
	[SerializeField]
	private int _initialShopCardsCount = 6;

	[SerializeField]
	private Transform _cardsContainer;

	[SerializeField]
	private ShopListItem _shopCardPrefab;

	/// <summary>
	/// Highlight scale relative to the prefab's own scale, so a prefab scale of 1 and a multiplier
	/// of 1.5 grow a hovered card to 1.5.
	/// </summary>
	[SerializeField]
	private float _cardHighlightedGrowMultiplier = 1.5f;

	[SerializeField]
	private Material _dissolveMat;

	[SerializeField]
	private float _dissolveSpeed;

	private Material _dissolveMatInstance;

	private float _fade;

	private List<ShopListItem> _shopCards = new List<ShopListItem>();

	[SerializeField]
	private AudioClip _usedAbilityAudio;

	[SerializeField]
	private CharacterScreensManager _characterScreensManager;

	private ObjectPool<ShopListItem> _objectPool;

	private Sequence _highlightCardSequence;

	private UiInputContext _inputContext;

	private UiInputContext _pauseContext = new UiInputContext(hideCursor: true, null, 7);

	private void Awake()
	{
		_backButton.onClick.AddListener(Hide);
		_objectPool = new ObjectPool<ShopListItem>(_shopCardPrefab);
		_dissolveMatInstance = UnityEngine.Object.Instantiate(_dissolveMat);
	}

	[ContextMenu("Open")]
	public void Show()
	{
		_characterScreensManager.DisableTopButtons();
		_deckPanel.SetActive(value: true);
		_shopCards.Clear();
		InstantiateCardListItems();
		ShownView?.Invoke();
		RegisterInput();
	}

	private void Hide()
	{
		_characterScreensManager.EnableTopButtons();
		_objectPool.DisableAll();
		ClosedView?.Invoke();
		_deckPanel.SetActive(value: false);
		UnregisterInput();
		CircleMapManager.Instance.HandleNodeExit(true);
	}

	private void RegisterInput()
	{
		// The context and its actions are built once and reused on every later registration;
		// Cancel invokes the back button, whose listener is Hide.
		if (_inputContext == null)
		{
			_inputContext = new UiInputContext(hideCursor: true, null, 9);
			_inputContext.RegisterInputAction(InputActions.Cancel, _backButton.onClick.Invoke);
			_inputContext.RegisterInputAction(InputActions.PauseGamepad, null);
			_inputContext.RegisterInputAction(InputActions.UIOpenDeck, CircleMapManager.Instance.FloorInputController.ShowDeckPreviewScreen);
		}
		_inputContext.FirstToSelect = ((_shopCards.Count <= 0) ? null : _shopCards[0].CardListItem.gameObject);
		_inputContext.LastSelected = _inputContext.FirstToSelect;
		UiInputListener.RegisterContext(_inputContext);
	}

	private void UnregisterInput()
	{
		UiInputListener.UnregisterContext(_inputContext);
	}

	private IEnumerator SetupNavigation()
	{
		// Forcing a canvas update and waiting to the end of the frame lets the layout settle after
		// cards are added or removed before navigation links are set; registering again then
		// points focus at the current first card.
		Canvas.ForceUpdateCanvases();
		yield return new WaitForEndOfFrame();
		foreach (ShopListItem shopCard in _shopCards)
		{
			shopCard.CardListItem.GetComponent<Selectable>().SetupExplicitNavigationWithCommonParent(base.transform);
		}
		RegisterInput();
	}

	public bool IsActive()
	{
		return _deckPanel.activeInHierarchy;
	}

	private void InstantiateCardListItems()
	{
		if (GameData.Current?.CampaignData?.MapProgressData == null)
		{
			return;
		}
		if (_objectPool == null)
		{
			_objectPool = new ObjectPool<ShopListItem>(_shopCardPrefab);
		}
		else
		{
			// Reopening returns earlier cards to the pool and clears the list, so no card is
			// listed twice.
			_objectPool.DisableAll();
			_shopCards.Clear();
		}
		// The stock is drawn once and stored in the map data, so reopening the shop on a floor
		// shows the same cards minus those bought; a list emptied by buying every card is drawn
		// again.
		if (MapData.FloorShopAbilityCards.Count == 0)
		{
			MapData.FloorShopAbilityCards = AbilityHelper.GetRandomShopAbilityCardsIds(_initialShopCardsCount);
		}
		foreach (string floorShopAbilityCard in MapData.FloorShopAbilityCards)
		{
			Ability abilityById = AbilityDatabase.GetAbilityById(floorShopAbilityCard);
			CreateShopCard(abilityById, GameData.Current.CampaignData.Hero);
		}
		RefreshLi();
	}

	private void CreateShopCard(Ability ability, Hero owner)
	{
		ShopListItem pooledObject = _objectPool.GetPooledObject();
		pooledObject.transform.SetParent(_cardsContainer, worldPositionStays: false);
		pooledObject.transform.localScale = new Vector3(1f, 1f, 1f);
		pooledObject.Setup(ability, owner);
		pooledObject.gameObject.SetActive(value: true);
		pooledObject.OnPointerEnter += ShopCardOnPointerEnter;
		pooledObject.OnPointerExit += ShopCardOnPointerExit;
		pooledObject.OnClick += OnShopCardClicked;
		_shopCards.Add(pooledObject);
	}

	private IEnumerator HideShopCard(ShopListItem shopCard)
	{
		UiInputListener.RegisterContext(_pauseContext);
		Image[] images = shopCard.GetComponentsInChildren<Image>();
		float t = 0f;
		if (images != null && images.Length != 0)
		{
			Image[] array = images;
			foreach (Image image in array)
			{
				image.material = _dissolveMatInstance;
			}
		}
		shopCard.SetInterctable(state: false);
		AudioManager.Instance.PlaySfx(_usedAbilityAudio);
		// Removed at once, so the RefreshLi that runs right after the click already leaves this
		// card out.
		_shopCards.Remove(shopCard);
		while (t < 1f)
		{
			// Fade runs from 1.5 down to 0 as t goes from 0 to 1; with a speed of 2 at 60 frames
			// per second t grows about 0.033 a frame, so the dissolve lasts about 30 frames, and a
			// speed of 0 never ends the loop.
			_fade = Mathf.Lerp(1.5f, 0f, t);
			t += Time.deltaTime * _dissolveSpeed;
			_dissolveMatInstance.SetFloat("_fade", _fade);
			yield return null;
		}
		if (images != null && images.Length != 0)
		{
			Image[] array = images;
			foreach (Image image2 in array)
			{
				image2.material = null;
			}
		}
		shopCard.gameObject.SetActive(value: false);
		UiInputListener.UnregisterContext(_pauseContext);
		RefreshLi();
	}

	private void RefreshLi()
	{
		// A card stays clickable only while the balance covers its cost: with 40 soulshards a card
		// costing 50 is disabled.
		int soulshards = GameData.Current.CampaignData.Soulshards;
		foreach (ShopListItem shopCard in _shopCards)
		{
			shopCard.SetInterctable(soulshards >= shopCard.Ability.CurrencyCost);
		}
		StartCoroutine(SetupNavigation());
	}

	private void ShopCardOnPointerEnter(ShopListItem shopCard, Ability ability, Hero owner)
	{
		if (ability != null)
		{
			// Killing the previous sequence and this card's tweens keeps scale animations from
			// stacking; the card grows after a 0.2 second pause and its highlight sound.
			if (_highlightCardSequence != null)
			{
				_highlightCardSequence.Kill();
			}
			shopCard.transform.DOKill();
			_highlightCardSequence = DOTween.Sequence();
			_highlightCardSequence.AppendInterval(0.2f);
			_highlightCardSequence.AppendCallback(delegate
			{
				AudioManager.PlayOneShotSfxStatic(GameSettings.GeneralAudioSettings.CardHighlightedAudioEvent);
			});
			_highlightCardSequence.Append(shopCard.transform.DOScale(_shopCardPrefab.transform.localScale * _cardHighlightedGrowMultiplier, 0.1f));
		}
	}

	private void ShopCardOnPointerExit(ShopListItem shopCard)
	{
		_highlightCardSequence.Kill();
		shopCard.transform.DOKill();
		shopCard.transform.DOScale(_shopCardPrefab.transform.localScale, 0.1f);
		AudioManager.PlayOneShotSfxStatic(GameSettings.GeneralAudioSettings.CardUnhighlightedAudioEvent);
	}

	private void OnShopCardClicked(HalfCardLi cardListItem, ShopListItem shopCard)
	{
		// The ability is unlocked and paid for before its id leaves the stored stock; with 100
		// soulshards and a cost of 60 the balance drops to 40, and RefreshLi disables remaining
		// cards costing more than 40.
		if (cardListItem.Ability.CurrencyCost <= GameData.Current.CampaignData.Soulshards)
		{
			_hero.AddUnlockedAbility(cardListItem.Ability, false);
			GameData.Current.CampaignData.AddSoulshards(-cardListItem.Ability.CurrencyCost);
			MapData.FloorShopAbilityCards.Remove(shopCard.Ability.Id);
			StartCoroutine(HideShopCard(shopCard));
			RefreshLi();
			HandleShopCardBoughtAchievements();
		}
	}

	private void HandleShopCardBoughtAchievements()
	{
		AchievementsHelper.GiveAchievement(AchievementType.ACH_CARD_OBTAIN_SHOP_ANY);
	}
}
