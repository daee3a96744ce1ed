/*
 * Campaign tuning asset: flat and max-health-ratio healing bonuses for rest and descent, node
 * types listed as not consumed, and per New Run Plus multipliers for resources and enemy health.
 * GameSettings exposes it as DefaultCampaignSettings.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Campaign settings", menuName = "Settings/Campaign", order = 1234)]
public class CampaignSettings : ScriptableObject
{
    public int RestHealingBonusFlat;
    public int DescentHealingBonusFlat;
    
    [Range(0, 1)]
    public float DescentHealingBonusRatioOfMaxHealth;
    
    [Range(0, 1)]
    public float RestHealingBonusRatioOfMaxHealth = 0.1f;
    
    [Space]
    public CampaignMapNodeType[] NonConsumedNodeTypes = {CampaignMapNodeType.Shop, CampaignMapNodeType.CharacterDevelopment};

    [Space] 
    public float AdditionalResourcesMultiplierPerNewRunPlus = 0.1f;
    public float AdditionalEnemyHealthMultiplierPerNewRunPlus = 0.1f;
}
