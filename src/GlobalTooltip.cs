/*
 * Drives one shared tooltip panel. Show waits _fadeIn seconds, then sets the title and
 * description, hiding each when empty, activates the panel and stores the position or transform to
 * follow. Hide stops pending coroutines and deactivates the panel after _fadeOut seconds. Every
 * frame, Update moves the panel to that position and flips its pivot so that it stays within the
 * canvas.
 */
using System.Collections;
using TMPro;
using UnityEngine;
public class GlobalTooltip : SingletonMonoBehaviour<GlobalTooltip>
{
	// Variables -------------------------------------------------------------------
	[SerializeField]
	private RectTransform _tooltipObj;
	[SerializeField]
	private TextMeshProUGUI _titleText;
	[SerializeField]
	private TextMeshProUGUI _descriptionText;
	[SerializeField]
	private RectTransform _canvasRectTransform;
	[SerializeField]
	private float _fadeIn;
	[SerializeField]
	private float _fadeOut;
	private Vector3 _targetPos;
	private Transform _trackPositionTarget;
	// Public ----------------------------------------------------------------------
	protected override void Awake()
	{
		base.Awake();
		Hide();
	}

	private void Update()
	{
		if (_tooltipObj == null) return;
		float w = _canvasRectTransform.rect.width;
		float h = _canvasRectTransform.rect.height;
		// The default pivot is the top-left corner, so the panel hangs down and to the right of
		// the target.
		Vector2 pivot = new Vector2(0, 1);
		float tw = _tooltipObj.rect.width;
		float th = _tooltipObj.rect.height;
		// A tracked transform overrides the fixed position each frame, so the panel follows a
		// moving target.
		if (_trackPositionTarget != null)
			_targetPos = _trackPositionTarget.position;

		_tooltipObj.position = _targetPos;
		// If the panel's right edge would pass the canvas width, the pivot moves to the right
		// side. For example, with a canvas 1920 wide and a panel 300 wide at x 1700, the sum of
		// 2000 exceeds 1920, so it flips.
		if (_tooltipObj.anchoredPosition.x + tw > w)
		{
			pivot.x = 1f;
		}
		if (_tooltipObj.anchoredPosition.y < th)
		{
			pivot.y = 0f;
		}
		_tooltipObj.pivot = pivot;
		// Position is set again because changing the pivot shifts the rect around its anchored
		// point.
		_tooltipObj.position = _targetPos;


		if (_tooltipObj.anchoredPosition.y < th)
		{
			Vector2 pos = _tooltipObj.anchoredPosition;
			// If the panel is still too low after the flip, y is clamped between 0 and the canvas
			// height minus the panel height.
			pos.y = Mathf.Clamp(pos.y, 0f, h - th);
			_tooltipObj.anchoredPosition = pos;
		}
	}
	public static void ShowTooltip(string title, string description, Vector3 position, Transform trackPositionTarget = null)
	{
		
		GlobalTooltip.Instance.Show(title, description, position,trackPositionTarget);
	}

	public void Show(string title, string description, Vector3 position, Transform trackPositionTarget = null)
    {
		StartCoroutine(ShowCoroutine(title, description, position, trackPositionTarget));
	}

	public void Hide()
	{
		// Stopping coroutines first cancels a pending ShowCoroutine, so a delayed show cannot
		// reopen the panel after a hide.
		StopAllCoroutines();
		StartCoroutine(HideCoroutine());
	}
	
	public static void HideTooltip()
	{
		Instance?.Hide();
	}
	// Private ---------------------------------------------------------------------
	private IEnumerator ShowCoroutine(string title, string description, Vector3 position, Transform trackPositionTarget = null)
    {
		yield return new WaitForSeconds(_fadeIn);

		if (_titleText != null)
		{
			_titleText.gameObject.SetActive(!string.IsNullOrEmpty(title));
			_titleText.text = title;
		}
		if (_descriptionText != null)
		{
			_descriptionText.gameObject.SetActive(!string.IsNullOrEmpty(description));
			_descriptionText.text = description;
		}

		_tooltipObj?.gameObject.SetActive(true);

		_targetPos = position;
		_trackPositionTarget = trackPositionTarget;
	}

	private IEnumerator HideCoroutine()
	{
		yield return new WaitForSeconds(_fadeOut);
		_tooltipObj?.gameObject.SetActive(false);
	}
}
