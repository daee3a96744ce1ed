/*
 * Fills the rest button's label with the rest healing amount placed into its localized term, and
 * redoes this on every localization event.
 */
using CoreGame.Characters;
using Extensions;
using I2.Loc;
using TMPro;
using Tools;
using UnityEngine;

public class CampMapNodeRestButton : MonoBehaviour
{
    [SerializeField]
    private Localize _localize;
    [SerializeField]
    private TextMeshProUGUI _textField;

    void Awake()
    {
        _localize.LocalizeEvent.AddListener(LocalizeOnLocalizeEvent);
        // Called once directly, so the label is filled before any localization event fires.
        LocalizeOnLocalizeEvent();
    }

    private void LocalizeOnLocalizeEvent()
    {
        var amount = CharacterStatHelper.GetRestHealingAmount();
        _textField.text = _localize.FinalTerm.TranslateAndReplace(amount.ToString());
    }
}
