/*
 * A pooled shop entry that wraps a half card for one ability and its owner and shows the ability's
 * currency cost. Pointer events on the entry and select, deselect, click or submit events from the
 * card's UiEventsPropagator both lead to the same three public callbacks: OnPointerEnter,
 * OnPointerExit and OnClick. Disable clears those callbacks and hides the entry for the pool, and
 * Reset shows it again, so the owner has to assign them after each reuse.
 */
using System;
using CoreGame.Data.Ability;
using CoreGame.Data.Characters;
using TMPro;
using Tools.Pooling;
using UnityEngine;
using UnityEngine.EventSystems;

public class ShopListItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler, IPoolable
{
	/// <summary>
	/// These public delegate fields share names with IPointerEnterHandler and IPointerExitHandler
	/// methods, which is why those two interfaces are implemented explicitly below.
	/// </summary>
	public Action<ShopListItem, Ability, Hero> OnPointerEnter;
	public Action<ShopListItem> OnPointerExit;
	public Action<HalfCardLi, ShopListItem> OnClick;
	[SerializeField] private HalfCardLi _cardListItem;
	[SerializeField] private TextMeshProUGUI _costText;
	
	private Ability _ability;
	private Hero _owner;
	
	public HalfCardLi CardListItem => _cardListItem;
	public Ability Ability => _ability;
	public Hero AbilityOwner => _owner;
	public bool IsActive => gameObject.activeSelf;

	public void Setup(Ability ability, Hero owner)
	{
		_ability = ability;
		_owner = owner;
		
		_cardListItem.Setup(ability, owner);
		// Subscriptions are removed before being added on every Setup, so a reused item holds each
		// handler once. OnDisable removes only the click handler.
		_cardListItem.UiEventsPropagator.OnPointerClicked += OnPointerClicked;
		_cardListItem.UiEventsPropagator.OnSelected -= OnSelected;
		_cardListItem.UiEventsPropagator.OnSelected += OnSelected;
		_cardListItem.UiEventsPropagator.OnDeselected -= OnDeselected;
		_cardListItem.UiEventsPropagator.OnDeselected += OnDeselected;
		_cardListItem.UiEventsPropagator.OnSubmitted -= OnPointerClicked;
		_cardListItem.UiEventsPropagator.OnSubmitted += OnPointerClicked;

		// The cost label shows CurrencyCost as a whole number, with no currency symbol.
		_costText.text = ability.CurrencyCost.ToString();
	}

	private void OnSelected(GameObject card)
	{
		OnPointerEnter?.Invoke(this, _ability, _owner);
	}

	private void OnDeselected(GameObject card)
	{
		OnPointerExit?.Invoke(this);
	}

	public void SetInterctable(bool state)
	{
		_cardListItem.ChangeState(state);
		// A red cost marks an entry that can't be used; white marks one that can.
		var costTextColor = state ? Color.white : Color.red;
		_costText.color = costTextColor;
	}

	private void OnPointerClicked(GameObject cardGameObject)
	{
		OnClick?.Invoke(_cardListItem, this);
	}

	public void TriggerOnPointerEnter()
	{
		// Public so other code, such as pad navigation, can raise the same hover callback without
		// a pointer.
		OnPointerEnter?.Invoke(this, _ability, _owner);
	}

	public void TriggerOnPointerExit()
	{
		OnPointerExit?.Invoke(this);
	}

	void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
	{
		TriggerOnPointerEnter();
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		// Both a direct pointer click and a click or submit reported by the card raise OnClick
		// with the same arguments.
		OnClick?.Invoke(_cardListItem, this);
	}

	void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
	{
		TriggerOnPointerExit();
	}

	private void OnDisable()
	{
		_cardListItem.UiEventsPropagator.OnPointerClicked-=OnPointerClicked;
	}

	public void Disable()
	{
		gameObject.SetActive(false);
		OnPointerEnter = null;
		OnPointerExit = null;
		OnClick = null;
	}

	public void Reset()
	{
		gameObject.SetActive(true);
	}
}
