/*
 * Builds a popup from a title, a row of pooled localized buttons and a body. The body is either a
 * single description text or an ordered mix of pooled paragraphs and images. Both ShowPopup
 * overloads first run SetupBasicPopupStructure, which fills the buttons, wires their navigation
 * and registers an input context. They then fill the body and call Open. A click maps the button's
 * text back to its index, closes the popup through PopupManager, unregisters input and passes that
 * index to the stored callback.
 */
using System.Linq;
using Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GenericPopup : PopupBase
{
	[SerializeField] private TextMeshProUGUI _titleText;
	[SerializeField] private TextMeshProUGUI _descriptionText;
	[SerializeField] private Image _imagePrefab;
	[SerializeField] private Transform _contentContainer;
	[SerializeField] private Transform _buttonsContainer;
	[SerializeField] private PopupGenericButtonBehaviour _genericButtonPrefab;
	private System.Action<int> _popupCallback;
	private string[] _buttonsTexts;
	private Tools.Pooling.ObjectPool<PopupGenericButtonBehaviour> _genericButtonsPool;
	private Tools.Pooling.ObjectPool<TextMeshProUGUI> _genericTextsPool;
	private Tools.Pooling.ObjectPool<Image> _genericSpritesPool;

	private UiInputContext _inputContext;

	private void Awake()
	{
		_genericButtonsPool = new Tools.Pooling.ObjectPool<PopupGenericButtonBehaviour>(_genericButtonPrefab, _buttonsContainer);
		// _descriptionText is the source object for the paragraph pool. The single-description
		// overload therefore hides the pooled copies and writes into the original.
		_genericTextsPool = new Tools.Pooling.ObjectPool<TextMeshProUGUI>(_descriptionText, _contentContainer);
		_genericSpritesPool = new Tools.Pooling.ObjectPool<Image>(_imagePrefab, _contentContainer);

		// Deactivates the prefab object itself so it does not show next to the pooled buttons.
		_genericButtonPrefab.gameObject.SetActive(false);
	}

    public GenericPopupData PrepareGenericPopup(string title) => new GenericPopupData(title);

    public void ShowPopup(string popupTitle, string popupDescription, System.Action<int> popupCallback, params PopupGenericButtonType[] buttonsTypes)
    {
        SetupBasicPopupStructure(popupTitle, popupCallback, buttonsTypes);

        //Clear custom structure to use desc field
        _genericTextsPool.DisableAll();
        _genericSpritesPool.DisableAll();

        _descriptionText.gameObject.SetActive(true);
        _descriptionText.text = popupDescription;

        Open();
    }

    public void ShowPopup(GenericPopupData genericPopupData, System.Action<int> popupCallback, params PopupGenericButtonType[] buttonsTypes)
	{
        SetupBasicPopupStructure(genericPopupData.Title, popupCallback, buttonsTypes);

        _genericTextsPool.DisableAll();
        _genericSpritesPool.DisableAll();

        // The original description stays hidden, and only pooled paragraphs and images make up the
        // body.
        _descriptionText.gameObject.SetActive(false);

        // Content is read in insertion order. Strings become paragraphs and sprites become images,
        // and entries of any other type are skipped.
        foreach (var genericData in genericPopupData.Content)
        {
            if (genericData is string paragraphText)
                _genericTextsPool.GetPooledObject().text = paragraphText;
            else if (genericData is Sprite sprite)
                _genericSpritesPool.GetPooledObject().sprite = sprite;
        }

        Open();
    }

    /// <summary>
    /// Resets the popup to show content to the rules.
    /// </summary>
    private void SetupBasicPopupStructure(string popupTitle, System.Action<int> popupCallback, PopupGenericButtonType[] buttonsTypes)
    {
        _titleText.text = popupTitle;
        _popupCallback = popupCallback;
        var buttonsTexts = GetCommandButtonsTexts(buttonsTypes);
        if (buttonsTexts == null || buttonsTexts.Length == 0)
            buttonsTexts = new[] { PopupGenericButtonType.Confirm.ToString() };

        _buttonsTexts = buttonsTexts;
        // Returns buttons from the previous show to the pool before taking the new set.
        _genericButtonsPool.DisableAll();

        foreach (var buttonText in _buttonsTexts)
            CreateGenericButton(buttonText);

        // Only active buttons join the navigation row. selectables[0] exists because an empty type
        // list falls back to a single Confirm button.
        var selectables = _genericButtonsPool.ActiveObjects.Select(buttonBehaviour => buttonBehaviour.Button).ToArray();
        Tools.uGUI.ControlsNavigationHelper.SetupControlsHorizontalNavigation(selectables);

        if (_inputContext == null)
            _inputContext = new UiInputContext(true, selectables[0].gameObject, 7);

        // Clears actions registered on the reused context before it is registered again.
        _inputContext.ClearActions();
        _inputContext.FirstToSelect = selectables[0].gameObject;

        UiInputListener.RegisterContext(_inputContext);
    }

    private void GenericButtonOnClicked(string buttonValue)
    {
        // Buttons are matched by their text. For texts {Yes, No}, clicking No gives 1. Two buttons
        // with the same translation both resolve to the first one's index.
        var index = _buttonsTexts.IndexOf(buttonValue);
        ConfirmOption(index);
    }

    private void ConfirmOption(int optionIndex)
    {
        // The popup is closed and input released before the callback runs. ClosePopup may already
        // have opened the next queued popup by then.
        PopupManager.Instance.ClosePopup(this);
        UiInputListener.UnregisterContext(_inputContext);
        _popupCallback?.Invoke(optionIndex);
    }

    private void CreateGenericButton(string buttonText)
    {
        var button = _genericButtonsPool.GetPooledObject();
        button.SetButtonText(buttonText);
        // Subscribes each time a button is taken from the pool. PopupGenericButtonBehaviour.Reset
        // sets Clicked to null so that handlers do not stack on a reused button.
        button.Clicked += GenericButtonOnClicked;
    }

    private string[] GetCommandButtonsTexts(PopupGenericButtonType[] buttonsTypes)
    {
        if (buttonsTypes == null || buttonsTypes.Length == 0)
            buttonsTypes = new[] { PopupGenericButtonType.Confirm };

        string[] texts = new string[buttonsTypes.Length];

        for (int i = 0; i < buttonsTypes.Length; i++)
            texts[i] = I2.Loc.LocalizationManager.GetTranslation($"UI/UI_{buttonsTypes[i]}");

        return texts;
    }
}
