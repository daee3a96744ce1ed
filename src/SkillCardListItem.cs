/*
 * Shows one ability as a card with icon, localized name, description, action cost and gold cost.
 * Init stores the ability, gold cost and experience requirement and fills the texts, while Refresh
 * changes only the lock, selection, clickability and price states. A click passes the stored
 * ability, experience requirement and the card itself to OnClicked, and Hide dissolves the lock
 * indicator away.
 */
using System;
using System.Collections;
using CoreGame.Data.Ability;
using CoreGame.Data.Characters;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Visuals.Icons;

public class SkillCardListItem : MonoBehaviour
{
	[SerializeField]
	private Image _abilityIcon;

	[SerializeField]
	private TextMeshProUGUI _abilityNameText;

	[SerializeField]
	private TextMeshProUGUI _abilityDescriptionText;

	[SerializeField]
	private TextMeshProUGUI _abilityTPCostText;

	[SerializeField]
	private TextMeshProUGUI _abilityGoldCostText;

	[SerializeField]
	private Button _btn;

	[SerializeField]
	private GameObject _lockIndicator;

	[SerializeField]
	private GameObject _selectIndicator;

	[SerializeField]
	private Material _dissolveMat;

	[SerializeField]
	private float _dissolveSpeed;

	[SerializeField]
	private AudioClip _usedAbilityAudio;

	private float _fade;

	private Material _dissolveMatInstance;

	private Ability _ability;

	private int _expRequired;

	private int _goldCost;

	public Action<Ability, int, SkillCardListItem> OnClicked;

	public int GoldCost
	{
		get
		{
			return _goldCost;
		}
		private set
		{
			_goldCost = value;
		}
	}

	private void Awake()
	{
		_dissolveMatInstance = UnityEngine.Object.Instantiate(_dissolveMat);
		// The listener reads the fields at click time, so it sends the values from the latest
		// Init.
		_btn.onClick.AddListener(delegate
		{
			OnClicked?.Invoke(_ability, _expRequired, this);
		});
	}

	public void Init(Ability ability, int goldCost, bool isUnlocked, bool isSelcted, bool isAvalible, int expRequired, Character caster)
	{
		GoldCost = goldCost;
		_ability = ability;
		_expRequired = expRequired;
		// With a null ability the fields are still overwritten but the visuals keep their previous
		// content.
		if (ability != null)
		{
			Sprite icon = AbilityIconsDatabase.GetIcon(ability.Icon);
			if (icon != null)
			{
				_abilityIcon.sprite = icon;
			}
			_abilityNameText.text = LocalizationManager.GetTranslation(_ability.Name);
			_abilityDescriptionText.text = _ability.GetBaseInfo(caster, ability.PossibleTarget);
			_abilityTPCostText.text = _ability.Cost.ToString();
			// The TextMeshPro sprite tag places the first sprite of the text's sprite asset after
			// the amount.
			_abilityGoldCostText.text = $"{goldCost} <sprite index=0>";
			_abilityGoldCostText.gameObject.SetActive(!isUnlocked);
			_lockIndicator.SetActive(!isUnlocked);
			_selectIndicator.SetActive(isSelcted);
			_btn.interactable = isAvalible;
		}
	}

	public void Refresh(bool isUnlocked, bool isSelcted, bool isAvalible, bool isPurchased)
	{
		_lockIndicator.SetActive(!isUnlocked);
		_selectIndicator.SetActive(isSelcted);
		_btn.interactable = isAvalible;
		_abilityGoldCostText.gameObject.SetActive(!isPurchased);
	}

	/// <summary>
	/// Must be run as a coroutine by the caller; it dissolves only the lock indicator's images from
	/// fade 1.5 to 0, clears their materials, then hides the indicator.
	/// </summary>
	public IEnumerator Hide()
	{
		Image[] images = _lockIndicator.GetComponentsInChildren<Image>();
		float t = 0f;
		if (images != null && images.Length != 0)
		{
			Image[] array = images;
			foreach (Image image in array)
			{
				image.material = _dissolveMatInstance;
			}
		}
		AudioManager.Instance.PlaySfx(_usedAbilityAudio);
		while (t < 1f)
		{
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
		_lockIndicator.SetActive(false);
	}
}
