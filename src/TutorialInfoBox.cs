/*
 * Dialog with a main and an extra localized text and a close button. Show switches on the
 * container and registers an input context built around the close button. Hide unregisters that
 * context, switches the container off, then raises InfoBoxClosed. In gamepad mode each key is
 * first tried with a gamepad suffix.
 */
using System;
using Extensions;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TutorialInfoBox : MonoBehaviour
{
    [SerializeField] private GameObject _container;
    [SerializeField] private TextMeshProUGUI _mainText;
    [SerializeField] private TextMeshProUGUI _addText;
    [SerializeField] private Button _closeBtn;

    private UiInputContext _inputContext;
    
    /// <summary>
    /// Raised on every Hide, including a click on the close button.
    /// </summary>
    public event Action InfoBoxClosed;

    private void OnEnable()
    {
        _closeBtn.onClick.AddListener(Hide);
    }
    
    #region Show/Hide methods
    /// <summary>
    /// A null or empty key hides its text field. Otherwise, in gamepad mode the key plus the
    /// gamepad suffix is tried first, and if no translation exists the plain key is translated
    /// instead.
    /// </summary>
    public void SetText(string mainTranslationKey, string additionalTranslationKey)
    {
        if (!string.IsNullOrEmpty(mainTranslationKey))
        {
            string mainText;
            if (InputHelper.IsGamepadMode() &&
                LocalizationManager.TryGetTranslation(mainTranslationKey + GameSettings.UiSettings.GamepadSpecificLocalizationsSuffix,
                    out var mainGamepadText))
            {
                mainText = mainGamepadText;
            }
            else
            {
                mainText = mainTranslationKey.Translate();
            }
            
            _mainText.gameObject.SetActive(true);
            _mainText.text = mainText;
        }
        else
        {
            _mainText.gameObject.SetActive(false);
        }
        
        
        if (!string.IsNullOrEmpty(additionalTranslationKey))
        {
            string addText;
            if (InputHelper.IsGamepadMode() &&
                LocalizationManager.TryGetTranslation(additionalTranslationKey + GameSettings.UiSettings.GamepadSpecificLocalizationsSuffix,
                    out var addGamepadText))
            {
                addText = addGamepadText;
            }
            else
            {
                addText = additionalTranslationKey.Translate();
            }
            
            _addText.gameObject.SetActive(true);
            _addText.text = addText;
        }
        else
        {
            _addText.gameObject.SetActive(false);
        }
    }

    public void Hide()
    {
        UnregisterInput();
        _container?.SetActive(false);
        // Raised after the container is switched off, so a handler that calls Show again reopens
        // the box; the battle tutorial chains its stages this way.
        InfoBoxClosed?.Invoke();
    }

    public void Show()
    {
        _container?.SetActive(true);
        RegisterInput();
    }

    /// <summary>
    /// All click listeners are removed here, and Hide is added again in OnEnable, so after the
    /// object is disabled and re-enabled the close button still calls Hide.
    /// </summary>
    private void OnDisable()
    {
        _closeBtn.onClick.RemoveAllListeners();
    }
    #endregion
    
    private void RegisterInput()
    {
        if (_inputContext == null)
        {
            // Built once and reused on every later Show.
            _inputContext = new UiInputContext(true, _closeBtn.gameObject);
        }
        
        // Navigation is a struct, so it is copied, changed and assigned back for the change to
        // take effect.
        var navigation = _closeBtn.navigation;
        navigation.mode = Navigation.Mode.None;
        _closeBtn.navigation = navigation;
        
        UiInputListener.RegisterContext(_inputContext);
    }
    
    private void UnregisterInput()
    {
        UiInputListener.UnregisterContext(_inputContext);
    }
    
}
