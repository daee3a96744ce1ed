/*
 * Swaps a localized text for its gamepad variant when gamepad mode is on and the current term plus
 * the gamepad suffix has a translation. Start hooks the Localize event and also runs the handler
 * once, so text already localized is corrected too.
 */
using I2.Loc;
using TMPro;
using UnityEngine;

public class GamepadSpecificLocalizeAddon : MonoBehaviour
{
    private Localize _localize;
    private TextMeshProUGUI _textField;

    private void Start()
    {
        _localize = GetComponent<Localize>();
        _textField = GetComponent<TextMeshProUGUI>();

        _localize.LocalizeEvent.AddListener(LocalizeOnLocalizeEvent);
        LocalizeOnLocalizeEvent();
    }

    private void LocalizeOnLocalizeEvent()
    {
        string localizedText;

        // Without a gamepad translation, the text set by Localize is left as it is.
        if (InputHelper.IsGamepadMode() && LocalizationManager.TryGetTranslation(_localize.FinalTerm + GameSettings.UiSettings.GamepadSpecificLocalizationsSuffix, out localizedText))
        {
            _textField.text = localizedText;
        }
    }
}
