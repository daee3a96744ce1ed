/*
 * Displays the campaign's soulshard balance and animates each change. Start waits frame by frame
 * until game data and campaign data exist, then subscribes to soulshard changes, and OnDestroy
 * unsubscribes when the campaign data is still there. Each change sets the text to the new total
 * and shows the effect for a set time, and hovering shows a localized tooltip.
 */
using System.Collections;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class SoulshardCounter : MonoBehaviour, IPointerEnterHandler, IEventSystemHandler, IPointerExitHandler
{
	[SerializeField]
	private TextMeshProUGUI _soulshardText;

	[SerializeField]
	private SoulshardVfx _soulshardVfx;

	[SerializeField]
	private AudioClip _soulshardSfx;

	[SerializeField]
	private float _soulshardAnimationDuration;

	private IEnumerator Start()
	{
		// Start runs as a coroutine, so this polls once per frame without blocking other
		// components.
		while (GameData.Current == null || GameData.Current.CampaignData == null)
		{
			yield return null;
		}
		_soulshardVfx.gameObject.SetActive(false);
		GameData.Current.CampaignData.OnSoulshardsChanged += RefreshSoulshardText;
		_soulshardText.text = GameData.Current.CampaignData.Soulshards.ToString();
	}

	public void RefreshSoulshardText(int newSoulshardsAmount, int soulshardsAmountDelta)
	{
		_soulshardText.text = newSoulshardsAmount.ToString();
		StartCoroutine(ShowSoulshardAnimation(soulshardsAmountDelta));
	}

	private void OnDestroy()
	{
		if (GameData.Current?.CampaignData != null)
		{
			GameData.Current.CampaignData.OnSoulshardsChanged -= RefreshSoulshardText;
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		GlobalTooltip.Instance.Hide();
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		string translation = LocalizationManager.GetTranslation("UI/UI_Soulshards");
		string translation2 = LocalizationManager.GetTranslation("UI/UI_Soulshards_descr");
		GlobalTooltip.Instance.Show(translation, translation2, base.transform.position);
	}

	public IEnumerator ShowSoulshardAnimation(int soulshards)
	{
		_soulshardVfx.gameObject.SetActive(true);
		// The effect gets the value passed as the delta by RefreshSoulshardText, while the text
		// shows the new total.
		_soulshardVfx.Setup(soulshards);
		AudioManager.Instance.PlayOneShotSfx(_soulshardSfx);
		yield return new WaitForSeconds(_soulshardAnimationDuration);
		_soulshardVfx.gameObject.SetActive(false);
	}
}
