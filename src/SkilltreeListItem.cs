/*
 * One ability entry in a skill tree: it raises shared static events when hovered, selected or
 * clicked, and ShowUnlockFx marks it unlocked by showing the effect and unlock image and disabling
 * its button.
 */
using System;
using CoreGame.Data.Ability;
using CoreGame.Data.Characters;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SkilltreeListItem : MonoBehaviour, IPointerEnterHandler, IEventSystemHandler, ISelectHandler
{
	[SerializeField]
	private Button _button;

	[SerializeField]
	private Image _abilityIcon;

	[SerializeField]
	private GameObject _fx;

	[SerializeField]
	private Image _unlockImage;

	private Character _character;

	public Ability Ability { get; private set; }

	public int LevelRequired { get; private set; }

	/// <summary>
	/// Static, so one subscription hears every item; the handler reads Ability and LevelRequired
	/// from the item passed in.
	/// </summary>
	public static event Action<SkilltreeListItem> ItemHovered;

	public static event Action<SkilltreeListItem> ItemClicked;

	private void Awake()
	{
		_button.onClick.AddListener(OnClick);
	}

	public void SetAbility(Ability ability, Hero hero, int levelRequired)
	{
	}

	/// <summary>
	/// Selection by keyboard or gamepad raises the same event as a mouse hover.
	/// </summary>
	public void OnSelect(BaseEventData eventData)
	{
		SkilltreeListItem.ItemHovered?.Invoke(this);
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		SkilltreeListItem.ItemHovered?.Invoke(this);
	}

	private void OnClick()
	{
		SkilltreeListItem.ItemClicked?.Invoke(this);
	}

	public void ShowUnlockFx()
	{
		_fx.SetActive(true);
		_unlockImage.gameObject.SetActive(true);
		_button.interactable = false;
	}
}
