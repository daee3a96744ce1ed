using UnityEngine;
using UnityEngine.UI;

public static class UIGraphicExtensionMethods
{
    /// <summary>
    /// Gets the alpha color channel of current UI element.
    /// </summary>
    /// <param name="thisGraphic">The UI graphic like Button, Text and ect.</param>
    /// <returns></returns>
    public static float GetAlpha(this Graphic thisGraphic)
    {
        return thisGraphic.color.a;
    }

    /// <summary>
    /// Sets the alpha color channel of current UI element.
    /// </summary>
    /// <param name="thisGraphic">The UI graphic like Button, Text and ect.</param>
    /// <param name="newAlpha">A new alpha color channel.</param>
    public static void SetAlpha(this Graphic thisGraphic, float newAlpha)
    {
        // Color is a struct, so the copy has to be assigned back for the graphic to change.
        var newColor = thisGraphic.color;
        newColor.a = newAlpha;
        thisGraphic.color = newColor;
    }

    /// <summary>
    /// Adds or decrease the alpha color channel of current UI element.
    /// </summary>
    /// <param name="thisGraphic">The UI graphic like Button, Text and ect.</param>
    /// <param name="alphaChange">A alpha color channel value to add or decrease.</param>
    public static void ChangeAlpha(this Graphic thisGraphic, float alphaChange)
    {
        var newColor = thisGraphic.color;
        // Clamped to 0..1: 0.8 + 0.5 gives 1, and 0.2 - 0.5 gives 0.
        newColor.a = Mathf.Clamp01(newColor.a + alphaChange);
        thisGraphic.color = newColor;
    }

    /// <summary>
    /// Sets the alpha color channel of current SpriteRenderer.
    /// </summary>
    /// <param name="spriteRenderer">The SpriteRenderer element.</param>
    /// <param name="newAlpha">A new alpha color channel.</param>
    public static void SetAlpha(this SpriteRenderer spriteRenderer, float newAlpha)
    {
        // The copy is assigned back because Color is a struct; the value is not clamped.
        var newColor = spriteRenderer.color;
        newColor.a = newAlpha;
        spriteRenderer.color = newColor;
    }

    /// <summary>
    /// Adds or decrease the alpha color channel of current SpriteRenderer.
    /// </summary>
    /// <param name="spriteRenderer">The SpriteRenderer element.</param>
    /// <param name="alphaChange">A alpha color channel value to add or decrease.</param>
    public static void ChangeAlpha(this SpriteRenderer spriteRenderer, float alphaChange)
    {
        var newColor = spriteRenderer.color;
        // Clamped to 0..1, the same as the Graphic overload.
        newColor.a = Mathf.Clamp01(newColor.a + alphaChange);
        spriteRenderer.color = newColor;
    }
}
