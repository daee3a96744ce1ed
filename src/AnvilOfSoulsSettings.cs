/*
 * Serialized tuning for forging and upgrading damned: value margins, the names of damned that may
 * be forged, soulshard limits, localization term keys for each forge prediction message, and a
 * flat upgrade cost increase. Each instance is created from the Settings asset menu and read
 * through GameSettings.AnvilOfSoulsSettings.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.Serialization;

[CreateAssetMenu(fileName = "Anvil of Souls settings", menuName = "Settings/Anvil of Souls settings", order = 1252)]
public class AnvilOfSoulsSettings : ScriptableObject
{
    [Header("Damned forging")]
    public int ForgeDamnedMinValueMargin = 2;
    public int ForgeDamnedMaxValueMargin = 2;
    /// <summary>
    /// FormerlySerializedAs lets assets saved under the earlier field name still load their values,
    /// so renaming this field again needs another such attribute.
    /// </summary>
    [FormerlySerializedAs("ForgableDamned")] public string[] ForgeableDamned = new string[0];

    public int MaxSoulshardsAssignedForForging = 12;
    public int MaxSoulshardsValueForCommonPrediction = 3;
    public int MinSoulshardsValueForLegendaryPrediction = 11;

    [TermsPopup] public string ForgeDamnedPredictionImpossibleKey = "UI/UI_DamnedForge_Prediction_Impossible";
    [TermsPopup] public string ForgeDamnedPredictionCommonKey = "UI/UI_DamnedForge_Prediction_Common";
    [TermsPopup] public string ForgeDamnedPredictionRareKey = "UI/UI_DamnedForge_Prediction_Rare";
    [TermsPopup] public string ForgeDamnedPredictionLegendaryKey = "UI/UI_DamnedForge_Prediction_Legendary";
    [TermsPopup] public string ForgeDamnedPredictionTooHighValueKey = "UI/UI_DamnedForge_Prediction_Error";

    [Header("Damned upgrading")]
    public int UpgradeCostFlatIncrease = 2;
}
