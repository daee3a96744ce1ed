/*
 * Multiplies the size, minimum size and maximum size of every TextMeshPro UI text by the
 * platform's scale factor.
 */
using Tools;
using TMPro;
using UnityEngine;

public static class RescaleFontManager
{
    public static void RescalUIText()
    {
        // Inactive objects are included. Each call scales again, so a factor of 1.2 applied twice
        // gives 1.44.
        TextMeshProUGUI[] textComponents = Object.FindObjectsOfType<TextMeshProUGUI>(true);
        
        foreach (var component in textComponents)
        {
            float fontSize = component.fontSize;
            fontSize *= ApplicationPlatform.GetUiTextScaleFactor();
            component.fontSize = fontSize;
            component.fontSizeMin = component.fontSizeMin * ApplicationPlatform.GetUiTextScaleFactor();
            component.fontSizeMax = component.fontSizeMax * ApplicationPlatform.GetUiTextScaleFactor();
        }
    }
}
