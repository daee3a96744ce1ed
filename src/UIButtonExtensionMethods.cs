/*
 * Sets a button's caption on the first legacy Text or TextMeshPro text found in its children, the
 * button object included. It returns false and changes nothing when no such component exists.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public static class UIButtonExtensionMethods
{
    public static bool SetCaption(this Button targetButton, string buttonCaption)
    {
        var buttonText = targetButton.GetComponentInChildren<Text>();

        if (buttonText == null) return false;

        buttonText.text = buttonCaption;
        return true;
    }
    
    public static bool SetCaptionTMPro(this Button targetButton, string buttonCaption)
    {
        var buttonText = targetButton.GetComponentInChildren<TextMeshProUGUI>();

        if (buttonText == null) return false;

        buttonText.text = buttonCaption;
        return true;
    }
}
