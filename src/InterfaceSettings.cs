/*
 * Exposes two inspector colors as rich text opening tags; red, for example, gives <color=#FF0000>,
 * with the alpha left out.
 */
using UnityEngine;
using Tools;

public class InterfaceSettings: SingletonMonoBehaviour<InterfaceSettings> {
    public Color TargetTextColor;
    public Color EffectTextColor;

    public string TargetTextColorTag {
        get{return "<color=#" + ColorUtility.ToHtmlStringRGB(TargetTextColor) + ">";}
    }

    public string EffectTextColorTag {
        get{return "<color=#" + ColorUtility.ToHtmlStringRGB(EffectTextColor) + ">";}
    }

}
