/*
 * A pooled ability list item. It forwards pointer enter and exit as the Hovered and Unhovered
 * events, and it enables its button only when the given count covers the ability cost. Hide plays
 * a sound and a dissolve over its three images, then deactivates the object.
 */
using System;
using System.Collections;
using CoreGame.Data.Ability;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;

public class HeroAbilityPanelListItem : PoolableMonoBehaviour, IPointerEnterHandler, IPointerExitHandler, ISelectHandler
{
	public event Action<Ability> Hovered;
	public event Action Unhovered;
	public string AbilityId => _ability.Id;

	[SerializeField] private Image _icon;
	[SerializeField] private Image _deco;
	[SerializeField] private Image _bg;
	[SerializeField] private Material _dissolveMat;
	[SerializeField] private float speed;
	[SerializeField] private AudioClip _usedAbilityAudio;
	
	private Ability _ability;
	private float _fade;
	private Material _dissolveMatInstance;
	private Button _btn;

	private void Awake()
	{
		_btn = GetComponent<Button>();
		_btn.onClick.AddListener(OnClick);
		// Each item gets its own copy of the dissolve material, so setting the fade value animates
		// only this item's images.
		_dissolveMatInstance = Instantiate(_dissolveMat);
	}


	public void RefreshLi(int tpCount) 
		=> _btn.interactable = tpCount >= _ability.Cost;

	public override void Reset()
	{
		base.Reset();
		// Clearing both events on reset stops a reused pooled item from calling handlers that were
		// subscribed during its previous use.
		Hovered = null;
		Unhovered = null;
	}

	private void OnClick()
	{
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		Hovered?.Invoke(_ability);
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		Unhovered?.Invoke();
	}
    
	public void OnSelect(BaseEventData eventData)
	{
	}

	public IEnumerator Hide()
	{
		float t = 0f;
		
		_icon.material = _dissolveMatInstance;
		_deco.material = _dissolveMatInstance;
		_bg.material = _dissolveMatInstance;
		
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySfx(_usedAbilityAudio);
		
		while (t < 1f)
		{
			// The fade falls from 1.5 toward 0 as t grows. With speed 2, t reaches 1 after about
			// half a second. The last value written is taken from the final frame in which t was
			// still below 1.
			_fade = Mathf.Lerp(1.5f, 0f, t);
			t += Time.deltaTime * speed;
			_dissolveMatInstance.SetFloat("_fade", _fade);
			yield return null;
		}

		// Clearing the materials puts the images back on their default material before the object
		// is deactivated.
		_icon.material = null;
		_deco.material = null;
		_bg.material = null;

		gameObject.SetActive(false);

	}
}
