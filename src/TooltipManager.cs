using Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TooltipManager : SingletonMonoBehaviour<TooltipManager>
{
	[SerializeField] RectTransform _container;
	[SerializeField] TextMeshProUGUI _titleText;
	[SerializeField] TextMeshProUGUI _contentText;

	[Header("Transition")]
	[SerializeField] float _maxSpeed = 4.0f;
	[SerializeField] float _targeTime = 0.3f;

	Camera _camera;

	Vector2 _targetPosition;
	RectTransform _canvasRectTransform;
	RectTransform _currentContainer;
	CanvasGroup _canvasGroup;
	float _alphaVelocity;
	float _time;

	#region Public
	//This should be the preferred way to use tooltips, since there may be more than one configuration in the future
	public static void ShowTooltip(string title, string content, Vector2 position)
	{
		// Calls made before the manager exists are ignored, not errors.
		if (!IsInstantiated)
			return; // If don't have instance, just return
		
		Instance._currentContainer = Instance._container;
		Instance.Show(title, content, position);
	}

	public static void ShowTooltipAtWorldSpace(string title, string content, Vector3 position)
	{
		if (!IsInstantiated)
			return; // If don't have instance, just return
		
		// Projects with the camera cached in Awake, then back onto the container's plane to give a
		// world point the show call can place directly.
		Vector2 pos = RectTransformUtility.WorldToScreenPoint(_instance._camera,position);
		RectTransformUtility.ScreenPointToWorldPointInRectangle(_instance._container, pos, _instance._camera, out Vector3 worldPoint);
		
		ShowTooltip(title, content, worldPoint);
	}


	public static void HideTooltip()
	{
		if (!IsInstantiated)
			return; // If don't have instance, just return

		Instance.Hide();
	}
	#endregion

	#region Internal
	void Show(string title, string content, Vector2 position)
	{
		// Set Container active
		_container.gameObject.SetActive(true);

		// Set texts
		_titleText.text = title;
		_contentText.text = content;
		// An empty or null content hides the content line so the box shrinks to the title alone.
		_contentText.gameObject.SetActive(!string.IsNullOrEmpty(content));
		
		// Set position
		_targetPosition = position;
		// Forcing a rebuild now gives the next Update the new text's size for its edge checks.
		LayoutRebuilder.ForceRebuildLayoutImmediate(_container);
	}

	private void Hide()
	{
		_container.gameObject.SetActive(false);
		// Resetting the velocity and alpha makes each show fade in from fully transparent.
		_alphaVelocity = 0;
		_canvasGroup.alpha = 0;
	}
	#endregion

	#region Unity Callbacks
	protected override void Awake()
	{
		base.Awake();
		_camera = Camera.main;
		_canvasGroup = GetComponent<CanvasGroup>();
		// Assumes the parent holds the canvas rect used for the edge checks.
		_canvasRectTransform = transform.parent.GetComponent<RectTransform>();

		_canvasGroup.alpha = 0;
	}

	private void Update()
	{
		// Nothing is positioned until the first show assigns a container.
		if (_currentContainer == null)
			return;

		if (_currentContainer.gameObject.activeSelf)
		{
			_canvasGroup.alpha = Mathf.SmoothDamp(_canvasGroup.alpha, 1, ref _alphaVelocity, _targeTime, _maxSpeed);
		}

		float canvasWidth = _canvasRectTransform.GetWidth();
		float canvasHeight = _canvasRectTransform.GetHeight();

		Vector2 pivot = new Vector2(0, 1);
		
		// Get dimension of current Tooltip
		float width = _currentContainer.GetWidth();
		float height = _currentContainer.GetHeight();

		// Placed once with the default top-left pivot so the anchored position can be tested
		// against the canvas edges.
		_currentContainer.position = _targetPosition;

		// Change pivot depending on position to maintain tooltip component inside the canvas
		if (_currentContainer.anchoredPosition.x + width > canvasWidth)
		{
			pivot.x = 1;
		}
		
		// Too close to the bottom to hang downward, so it opens upward instead.
		if (_currentContainer.anchoredPosition.y < height)
		{
			pivot.y = 0;
		}
		
		_currentContainer.pivot = pivot;

		// Keep as close as possible to the target position inside the tooltip limits
		_currentContainer.position = _targetPosition;
		Vector2 anchoredPosition = _currentContainer.anchoredPosition;
		
		if (anchoredPosition.y < height)
		{
			// Keeps the box between the bottom and canvasHeight minus its height.
			anchoredPosition.y = Mathf.Clamp(anchoredPosition.y, 0, canvasHeight - height);
			
			_currentContainer.anchoredPosition = anchoredPosition;
		}
	}
	#endregion
}
