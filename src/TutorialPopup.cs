/*
 * Paged tutorial window. ShowPopup stores the pages and a completion callback, then shows page
 * one. FillCurrentData writes the localized title, content and image for the current index, and
 * OnAnimationEnd sets up the previous and next buttons and the page counter. The close button
 * advances until the last page, where it invokes the callback and closes the window. Open
 * registers an input context with left and right actions plus a gamepad-mode listener that
 * refreshes the text, and Close removes both.
 */
using System;
using System.Collections.Generic;
using Extensions;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TutorialPopup : PopupBase
{
    [SerializeField] private TextMeshProUGUI _title;
    [SerializeField] private TextMeshProUGUI _content;
    [SerializeField] private TextMeshProUGUI _pageText;
    [SerializeField] private Image _image;
    [SerializeField] private Button _closeButton;
    [SerializeField] private Button _nextButton;
    [SerializeField] private Button _previousButton;
    [SerializeField] private CanvasGroup _canvasGroup;

    private Action _callback;
    private TutorialData[] _tutorialsData;
    private int _index;
    private UiInputContext _inputContext;

    private void Start()
    {
        _closeButton.onClick.AddListener(OnClose);
        _nextButton?.onClick.AddListener(OnNext);
        _previousButton?.onClick.AddListener(OnPrevious);
    }

    public void ShowPopup(Action callback, TutorialData[] tutorialsData)
    {
        _tutorialsData = tutorialsData;
        _callback = callback;
        _index = 0;
        ShowCurrent();
    }

    private void OnGamepadModeChange(bool obj)
    {
        FillCurrentData();
    }

    private void ShowCurrent()
    {
        // An index past the last page, including an empty page array, leaves the window unchanged.
        if(_tutorialsData.Length - 1 < _index)
        {
            return;
        }
        
        FillCurrentData();

        // Hides the controls, then OnAnimationEnd immediately shows them again for the current
        // page.
        _closeButton.transform.parent.gameObject.SetActive(false);
        _nextButton?.gameObject?.SetActive(false);
        _previousButton?.gameObject?.SetActive(false);
        _pageText.enabled = false;
        OnAnimationEnd();
    }

    private void FillCurrentData()
    {
        TutorialData currentData = _tutorialsData[_index];
        _title.text = LocalizationManager.GetTranslation(currentData.TitleKey);
        // In gamepad mode, a translation stored under the content key plus the gamepad suffix
        // replaces the normal content. That text is used as is, without the format replacements.
        if(InputHelper.IsGamepadMode() && LocalizationManager.TryGetTranslation(currentData.ContentKey + GameSettings.UiSettings.GamepadSpecificLocalizationsSuffix, out string gamepadSpecificTranslation))
        {
            _content.text = gamepadSpecificTranslation;
        }
        else
        {
            _content.text = TranslateTutorialDataContent(currentData);
        }

        _image.sprite = currentData.Image;
        // Hides the image object when the page has no sprite.
        _image.gameObject.SetActive(currentData.Image != null);
    }

    public void OnAnimationEnd()
    {
        if (_previousButton != null)
        {
            // With one page, both arrows are hidden. With several, previous is disabled on the
            // first page and next on the last. For example, 3 pages at index 2 show "3 / 3" with
            // next disabled.
            _previousButton.interactable = _tutorialsData.Length > 1 && _index > 0;
            _previousButton.gameObject.SetActive(_tutorialsData.Length > 1);
        }

        if (_nextButton != null)
        {
            _nextButton.interactable = _tutorialsData.Length > 1 && _index < _tutorialsData.Length - 1;
            _nextButton.gameObject.SetActive(_tutorialsData.Length > 1);
        }

        _closeButton.transform.parent.gameObject.SetActive(true);

        if (_tutorialsData.Length > 1)
        {
            _pageText.enabled = true;
            _pageText.text = $"{_index + 1} / {_tutorialsData.Length}";
        }
        else
        {
            _pageText.enabled = false;
        }
    }

    public void OnNext()
    {
        // Does nothing while the close button's parent is inactive in the hierarchy.
        if(_closeButton.transform.parent.gameObject.activeInHierarchy == false)
        {
            return;
        }
        
        // Clamping keeps the index on the last page, so pressing next there changes nothing.
        int newIndex = Mathf.Clamp(_index + 1, 0, _tutorialsData.Length - 1);

        if (_index != newIndex)
        {
            _index = newIndex;
            FillCurrentData();
            OnAnimationEnd();
        }
    }

    public void OnPrevious()
    {
        if(_closeButton.transform.parent.gameObject.activeInHierarchy == false)
        {
            return;
        }
        
        int newIndex = Mathf.Clamp(_index - 1, 0, _tutorialsData.Length - 1);

        if (_index != newIndex)
        {
            _index = newIndex;
            FillCurrentData();
            OnAnimationEnd();
        }
    }

    public void OnClose()
    {
        // Only the last page completes: the callback runs before the window closes, and on earlier
        // pages the button acts as next.
        if (_index == _tutorialsData.Length - 1)
        {
            _callback?.Invoke();
            SingletonMonoBehaviour<PopupManager>.Instance.ClosePopup(this);
        }
        else
        {
            OnNext();
        }
    }

    public void OnBack()
    {
        // Routes back input through the close button, so it pages forward or finishes just like a
        // click.
        if (_closeButton.transform.parent.gameObject.activeInHierarchy)
        {
            _closeButton.onClick.Invoke();
        }
    }

    private string TranslateTutorialDataContent(TutorialData data)
    {
        // Empty or null keys are skipped, which moves later replacements to lower format indexes.
        // For example, keys {"", "A"} fill {0} with A's translation. Content with more
        // placeholders than replacements makes string.Format throw a FormatException.
        List<string> translatedReplacers = new List<string>(data.OptionalContentHashesReplacements.Length);

        foreach (string hash in data.OptionalContentHashesReplacements)
        {
            if (string.IsNullOrEmpty(hash) == false)
            {
                translatedReplacers.Add(LocalizationManager.GetTranslation(hash));
            }
        }

        string fullDescription = LocalizationManager.GetTranslation(data.ContentKey);
        string fullTranslatedDescription = string.Format(fullDescription, translatedReplacers.ToArray());

        return fullTranslatedDescription;
    }
    
    public override void Open()
    {
        base.Open();
        RegisterInput();
        // Subscribes on every open. Close unsubscribes, so paired open and close calls keep one
        // subscription.
        InputHelper.GamepadModeChanged += OnGamepadModeChange;
    }

    public override void Close()
    {
        base.Close();
        UiInputListener.UnregisterContext(_inputContext);
        InputHelper.GamepadModeChanged -= OnGamepadModeChange;
    }
    
    private void RegisterInput()
    {
        // Builds the context only on the first open and registers the same context again on later
        // opens.
        if(_inputContext == null)
        {
            _inputContext = new UiInputContext(true, _closeButton.gameObject, 9);
            _inputContext.RegisterAction(rewiredActionId: 14, OnInputLeft); // Left
            _inputContext.RegisterAction(rewiredActionId: 15, OnInputRight); // Right
        }
        UiInputListener.RegisterContext(_inputContext);
    }

    private void OnInputLeft()
    {
        // Follows the button's interactable state, so left on the first page does nothing.
        if (_previousButton.interactable)
        {
            _previousButton.onClick.Invoke();
        }
    }

    private void OnInputRight()
    {
        if (_nextButton.interactable)
        {
            _nextButton.onClick.Invoke();
        }
    }

    private void UnregisterInput()
    {
        
    }
}
