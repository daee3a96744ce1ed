/*
 * Lets the player review the hero's double-card deck, remove cards and open the crafting view,
 * either for a new card or for one from the list. Each rebuild runs through Init: pooled list
 * items are cleared, the filter handler creates one item per hero card that passes the current
 * filter data, remove buttons are enabled or disabled against the minimum deck size, gamepad
 * navigation is relinked at the end of the frame, and the input context is registered. Filter
 * changes, closing the crafting view and a confirmed removal all rebuild the list this way.
 * Removal takes two steps: the chosen card id is held in a field until the confirmation popup
 * answers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CoreGame.Data.Characters;
using Extensions;
using I2.Loc;
using Tools.Pooling;
using Tools.uGUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class DeckChangeView : MonoBehaviour
{
	[SerializeField] private GameObject _mainObject;
	[SerializeField]
	private Transform _container;
	[SerializeField]
	private DeckChangeLI _deckChangeLI;
	[SerializeField]
	private CraftingView _craftingView;
	[SerializeField]
	private Button _backBtn;
	[SerializeField]
	private DoubleCardFiltersManager _cardsFiltersManager;
	[SerializeField]
	private Button _craftBtn;
	[SerializeField]
	private TextMeshProUGUI _errorText;
	[SerializeField]
	private ScrollRect _scrollRect;
	
	/// <summary>
	/// Pool of list item instances parented under _container; CreateListItem takes items from it,
	/// and the whole pool is deactivated or destroyed before each rebuild.
	/// </summary>
	private ObjectPool<DeckChangeLI> _objectPool;

	private List<DoubleCard> _cardsCollection;
	
	/// <summary>
	/// Uses activeInHierarchy, so this also reads false while any parent of the main object is
	/// inactive.
	/// </summary>
	public bool IsActive => _mainObject.activeInHierarchy;

	private List<string> _cards => GameData.Current.CampaignData.Hero.DoubeCards;
	private Hero _hero => GameData.Current.CampaignData.Hero;
	
	/// <summary>
	/// Holds the card chosen for removal while the confirmation popup is open, because the popup
	/// callback receives only the option index.
	/// </summary>
	private string _cardToRemove;

	/// <summary>
	/// Set by each Show call and read by Hide to decide whether the map is told about the node
	/// exit.
	/// </summary>
	private bool _isNodeVisit;
	
	private void Awake()
	{
		// Pooling
		_objectPool = new ObjectPool<DeckChangeLI>(_deckChangeLI, _container);

		// Buttons events
		_backBtn.onClick.AddListener(Hide);
		
		_cardsFiltersManager.OnCardsFiltersUpdated += CardsFiltersManagerOnCardsFiltersUpdated;
		_craftBtn.onClick.AddListener(() => ShowCraftingView());
		// Rebuilds the list after crafting closes, since crafting may have changed the hero's
		// cards.
		_craftingView.OnClosed += () => Init();
		_craftBtn.GetOrAddComponent<UiEventsPropagator>().OnSelected += OnCraftButtonSelected;
	}
	
	private void OnCraftButtonSelected(GameObject obj)
	{
		if(InputHelper.IsGamepadMode())
			_scrollRect.ScrollToChild(obj.transform.parent, 50);
	}

	/// <summary>
	/// Rebuilds the list from the hero's cards: all current items are released, then one item is
	/// created for each card id whose config exists and passes the filter, in deck order. Card ids
	/// with no config in the database are skipped.
	/// </summary>
	private void CardsFiltersManagerOnCardsFiltersUpdated(DoubleCardsFilterData filterData)
	{
		DisableAll();
		foreach (var cardId in _hero.DoubeCards)
		{
			var cardConfig = DoubleCardDatabase.GetDoubleCard(cardId);
			if (cardConfig != null && filterData.FilterAbility(cardConfig))
			{
				CreateListItem(cardId);
			}
		}
		
		RefreshListItems();
	}

	[ContextMenu("Open")]
	public void Show() => Show(false);

	/// <summary>
	/// A map node's visit reports the node's exit to the map when the view is closed; the skill
	/// web's opening leaves that to the character development screen.
	/// </summary>
	public void Show(bool isNodeVisit)
	{
		_isNodeVisit = isNodeVisit;
		_mainObject.SetActive(true);
		// Initialize takes effect only on the first Show, so filter choices persist across later
		// openings.
		_cardsFiltersManager.Initialize();
		_deckChangeLIs.Clear();
		Init();
	}

	private void Hide()
	{
		_mainObject.SetActive(false);
		UnregisterInput();

		if (_isNodeVisit)
		{
			CircleMapManager.Instance.HandleNodeExit(true);
		}
	}

	private void Init()
	{
		_objectPool.DestroyAll();
		CardsFiltersManagerOnCardsFiltersUpdated(_cardsFiltersManager.CardsFilterData);
		RefreshListItems();
		RegisterInput();
	}
	
	private void SetupGamepadNavigation()
	{
		StartCoroutine(SetupNavigationCoroutine());
	}

	IEnumerator SetupNavigationCoroutine()
	{
		// Waits until the end of the frame so the items built this frame are in place before their
		// buttons are linked.
		yield return new WaitForEndOfFrame();
		
		_scrollRect.verticalScrollbar.gameObject.SetActive(false);
		// The interactable edit buttons in list order, followed by the craft button, form the
		// explicit navigation chain.
		var selectablesToSetup = new List<Selectable>();

		foreach (var item in _deckChangeLIs)
		{
			if (item.EditButton.interactable)
			{
				selectablesToSetup.Add(item.EditButton);
			}
		}
		
		selectablesToSetup.Add(_craftBtn);
		ControlsNavigationHelper.SetupExplicitNavigationForSelectables(selectablesToSetup);
	}
	
	/// <summary>
	/// Items currently shown, in creation order; this order drives gamepad navigation and the
	/// unsubscribing in DisableAll.
	/// </summary>
	private readonly List<DeckChangeLI> _deckChangeLIs = new List<DeckChangeLI>();
	
	private void CreateListItem(string doubleCardId)
	{
		var deckChangeLI = _objectPool.GetPooledObject();
		deckChangeLI.gameObject.SetActive(true);
		deckChangeLI.Setup(doubleCardId);
		deckChangeLI.RemovedCard += ListItemOnRemoveCard;
		deckChangeLI.EditedCard += EditCard;
		deckChangeLI.OnRemoveButtonEnter += ShowErrorText;
		deckChangeLI.OnRemoveButtonExit += HideErrortext;
		deckChangeLI.OnEditButtonSelect += OnEditButtonSelect;
		_deckChangeLIs.Add(deckChangeLI);
	}

	private void OnEditButtonSelect(DeckChangeLI obj)
	{
		if(InputHelper.IsGamepadMode())
			_scrollRect.ScrollToChild(obj.transform, 50);
	}


	private void HideErrortext()
	{
		_errorText.gameObject.SetActive(false);
	}

	/// <summary>
	/// Shown on remove-button hover only when the deck is at or below the minimum. For example,
	/// with MinDeckSize 8 and 8 cards the message appears, and with 9 cards it does not. The
	/// translated text is used as a format string with the minimum as its single argument.
	/// </summary>
	private void ShowErrorText()
	{
		int minCardsInDeck = GameSettings.DeckChangeSettings.MinDeckSize;
		if (_hero.DoubeCards.Count > minCardsInDeck)
			return;

		_errorText.gameObject.SetActive(true);

		string stringdesc = LocalizationManager.GetTranslation("UI/UI_MinimumDeckError");
		string locString = new StringBuilder().AppendFormat(stringdesc, minCardsInDeck).ToString();
		_errorText.text = locString;
	}

	private void EditCard(string doubleCardId)
	{
		ShowCraftingView(doubleCardId);
	}

	/// <summary>
	/// Removal waits for the popup; RemoveCard runs as its callback.
	/// </summary>
	private void ListItemOnRemoveCard(DeckChangeLI listItem)
	{
		_cardToRemove = listItem.DoubleCardId;
		
		PopupManager.ShowGenericPopup(LocalizationManager.GetTranslation("UI/UI_Remove_Confirmation"), null, RemoveCard,
			PopupGenericButtonType.Yes, PopupGenericButtonType.No);
	}

	private void RemoveCard(int optionIndex)
	{
		// Any option other than the first, listed as Yes, cancels the removal.
		if (optionIndex != 0)
		{
			return;
		}
	
		if (string.IsNullOrEmpty(_cardToRemove))
		{
			return;
		}
	
		// After dismantling, the field is cleared so a repeated callback does nothing, and the
		// list is rebuilt against the smaller deck.
		_hero.DismantleDoubleCardInDeck(_cardToRemove, true);
		_cardToRemove = null;
		Init();
		RefreshListItems();
	}

	/// <summary>
	/// With no id the crafting view opens for a new card; EditCard passes an existing id.
	/// </summary>
	private void ShowCraftingView(string doubleCardId = null)
	{
		_craftingView.gameObject.SetActive(true);
		_craftingView.Init(doubleCardId, _hero);
	}

	/// <summary>
	/// Remove buttons stay enabled only while the deck is larger than the minimum. With a minimum
	/// of 8, a 9-card deck allows one removal, after which the rebuilt 8-card list has every remove
	/// button disabled.
	/// </summary>
	private void RefreshListItems()
	{
		int minCardsInDeck = GameSettings.DeckChangeSettings.MinDeckSize;
		if (_hero.DoubeCards.Count <= minCardsInDeck)
		{
			foreach (var deckChangeLi in _deckChangeLIs)
			{
				if (deckChangeLi != null)
				{
					deckChangeLi.SetInteractableStateRemoveButton(false);
				}
			}
		}
		else
		{
			foreach (var deckChangeLi in _deckChangeLIs)
			{
				if (deckChangeLi != null)
				{
					deckChangeLi.SetInteractableStateRemoveButton(true);
				}
			}
		}
		
		SetupGamepadNavigation();
	}

	/// <summary>
	/// Detaches the remove, edit and hover handlers that CreateListItem attached, then deactivates
	/// every pooled item and empties the list.
	/// </summary>
	private void DisableAll()
	{
		foreach (var deckChangeLi in _deckChangeLIs)
		{
			deckChangeLi.RemovedCard -= ListItemOnRemoveCard;
			deckChangeLi.EditedCard -= EditCard;
			deckChangeLi.OnRemoveButtonEnter -= ShowErrorText;
			deckChangeLi.OnRemoveButtonExit -= HideErrortext;
		}
		
		_objectPool.DisableAll();
		_deckChangeLIs.Clear();
	}
	
	private UiInputContext _inputContext;
	
	/// <summary>
	/// The context is created once and reused; each call resets selection to the craft button and
	/// registers the context again. Cancel presses the back button, which hides the view.
	/// </summary>
	private void RegisterInput()
	{
		if(_inputContext == null)
		{
			_inputContext = new UiInputContext();
			_inputContext.RegisterInputAction(InputActions.Cancel, _backBtn.onClick.Invoke);
			_inputContext.RegisterInputAction(InputActions.PauseGamepad);
			_inputContext.RegisterInputAction(InputActions.UIOpenDeck, SingletonMonoBehaviour<CircleMapManager>.Instance.FloorInputController.ShowDeckPreviewScreen);
		}
		
		_inputContext.FirstToSelect = _craftBtn.gameObject;
		_inputContext.LastSelected = _inputContext.FirstToSelect;
		UiInputListener.RegisterContext(_inputContext);
	}
	
	private void UnregisterInput()
	{
		UiInputListener.UnregisterContext(_inputContext);
	}
}
