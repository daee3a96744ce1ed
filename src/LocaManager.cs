/*
 * Chooses the localization language at start. A language saved in the game config is used as it
 * is; when none is saved, one is picked from the system language, saved to the config file, and
 * then applied to I2's LocalizationManager.
 */
using I2.Loc;
using UnityEngine;

public class LocaManager : MonoBehaviour
{
    string currentLanguage;

    void Start()
    {
        currentLanguage = GameConfig.ConfigData.Instance.CurrentLanguage;


        // Only a null saved value starts detection, so the language is detected and saved once and
        // then reused on later starts.
        if (currentLanguage == null)
        {
            SetupCurrentLanguage();
            GameConfig.ConfigData.Instance.CurrentLanguage = currentLanguage;
            GameConfig.ConfigData.Instance.SaveToFile();
        }

        LocalizationManager.CurrentLanguage = currentLanguage;
    }

    /// <summary>
    /// Maps the system language to an I2 language name. Portuguese maps to "Portuguese (Brazil)",
    /// all three Chinese variants, Traditional included, map to "Chinese (Simplified)", and any
    /// language not listed falls back to English.
    /// </summary>
    void SetupCurrentLanguage()
    {
        switch (Application.systemLanguage)
        {
            case SystemLanguage.English:
                currentLanguage = "English";
                break;

            case SystemLanguage.Polish:
                currentLanguage = "Polish";
                break;

            case SystemLanguage.Russian:
                currentLanguage = "Russian";
                break;

            case SystemLanguage.Ukrainian:
                currentLanguage = "Ukrainian";
                break;

            case SystemLanguage.Spanish:
                currentLanguage = "Spanish";
                break;

            case SystemLanguage.French:
                currentLanguage = "French";
                break;

            case SystemLanguage.Italian:
                currentLanguage = "Italian";
                break;

            case SystemLanguage.Portuguese:
                currentLanguage = "Portuguese (Brazil)";
                break;

            case SystemLanguage.Chinese:
                currentLanguage = "Chinese (Simplified)";
                break;

            case SystemLanguage.ChineseSimplified:
                currentLanguage = "Chinese (Simplified)";
                break;

            case SystemLanguage.ChineseTraditional:
                currentLanguage = "Chinese (Simplified)";
                break;

            default:
                currentLanguage = "English";
                break;
        }
    }
}
