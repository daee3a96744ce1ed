/*
 * A ScriptableObject asset that holds UI sprites, status-effect and damage panel prefabs, colors,
 * text scaling values, TextMeshPro sprite indices and localization term keys. Its getter methods
 * map AbilityType, ResourceType, SinType and AbilityRarityLevel values to those fields. Unmapped
 * or Undefined values give null for sprites and an empty string for inline tags. Most fields are
 * read directly by other code; only the getters here combine them.
 */
using I2.Loc;
using System;
using TMPro;
using UnityEngine;

/// <summary>
/// CreateAssetMenu adds an entry under Settings/UI in the editor's Create menu, with "UI settings"
/// as the default file name.
/// </summary>
[CreateAssetMenu(fileName = "UI settings", menuName = "Settings/UI", order = 1222)]
public class UiSettings : ScriptableObject
{
    #region Resources

    //Resources
    public Sprite ResourceTypeObolsIcon;
    /// <summary>
    /// Together with ResourceTypeObolsIcon above, this group holds one sprite per defined
    /// ResourceType. GetResourceTypeIcon returns these fields as they are, so a slot left empty in
    /// the asset yields a null sprite.
    /// </summary>
    public Sprite ResourceTypeSoulshardsIcon;
    public Sprite ResourceTypeSkullsIcon;
    public Sprite ResourceTypeFilthIcon;
    public Sprite ResourceTypeDesiresIcon;
    public Sprite ResourceTypeIdolsIcon;
    public Sprite ResourceTypeRelicsIcon;

    //Sins
    public Sprite SinTypeGluttonyIcon;
    /// <summary>
    /// Together with SinTypeGluttonyIcon above, this group holds the sprites returned by
    /// GetSinTypeIcon, one per defined SinType.
    /// </summary>
    public Sprite SinTypeGreedIcon;
    public Sprite SinTypeLustIcon;
    public Sprite SinTypeWrathIcon;
    public Sprite SinTypeHeresyIcon;

    #endregion

    #region Status effects

    /// <summary>
    /// A reference to a separate description asset; nothing in this class reads it.
    /// </summary>
    [Header("Status effects descriptions")]
    public EffectDescription DescriptionDatabase;

    [Header("Damneds descriptions")]
    public DamnedDescription DamnedDescriptionDatabase;

    /// <summary>
    /// Panel prefabs, one per status effect, read by field name elsewhere; no getter here maps an
    /// effect to its panel.
    /// </summary>
    [Header("Status effects UI prefabs")]
    public BuffPanel StatusEffect_Break;
    public BuffPanel StatusEffect_Counter;
    public BuffPanel StatusEffect_Shielded;
    public BuffPanel StatusEffect_Bleeding;
    public BuffPanel StatusEffect_Poison;
    public BuffPanel StatusEffect_Weak;
    public BuffPanel StatusEffect_Tough;
    public BuffPanel StatusEffect_Rage;
    public BuffPanel StatusEffect_Precise;
    public BuffPanel StatusEffect_Blure;
    public BuffPanel StatusEffect_Taunt;
    public BuffPanel StatusEffect_ChangeTC;
    public BuffPanel StatusEffect_Impenetrable;
    public BuffPanel StatusEffect_Survivalist;
    public BuffPanel StatusEffect_Martyr;
    public BuffPanel StatusEffect_Fanatic;
    public BuffPanel StatusEffect_Desacrate;
    public BuffPanel StatusEffect_Profanity;
    public BuffPanel StatusEffect_Rust;
    public BuffPanel StatusEffect_Protection;
    public BuffPanel StatusEffect_Panic;
    public BuffPanel StatusEffect_Intimidation;
    public BuffPanel StatusEffect_Encircle;
    public BuffPanel StatusEffect_Revert;
    public BuffPanel StatusEffect_Corrosion;
    public BuffPanel StatusEffect_Decay;

    //Damage panels
    [Header("Damage panels")]
    public BuffPanel DamagePanel;
    /// <summary>
    /// Together with DamagePanel above, these are the panel prefabs for the kinds of damage
    /// feedback.
    /// </summary>
    public BuffPanel ArmorPanel;
    public BuffPanel CriticalDamagePanel;
    public BuffPanel BlockedDamagePanel;
    public BuffPanel MissAttackPanel;
    #endregion

    #region Card icons
    /// <summary>
    /// Small type icons returned by GetAbilityTypeIcon.
    /// </summary>
    [Header("Ability type icons")]
    public Sprite AttackIcon;
    public Sprite DefenseIcon;
    public Sprite SpellIcon;

    /// <summary>
    /// Full card base sprites returned by GetCardBaseIcon for the same AbilityType values as the
    /// icons above.
    /// </summary>
    [Header("Ability type card base sprites")]
    public Sprite AttackCard;
    public Sprite DefenseCard;
    public Sprite SpellCard;
    #endregion

    #region Colors

    /// <summary>
    /// ColorUsage(true, true) shows alpha and an HDR picker, so these colors can hold intensities
    /// above 1.
    /// </summary>
    [Header("Colors")]
    [ColorUsage(true, true)]
    public Color CharacterOutlineColor;
    [ColorUsage(true, true)]
    public Color SlabColor;

    #endregion
    #region Variables
    public CardLI CardTooltipPref;
    /// <summary>
    /// Silver and Gold, with Bronze below, back GetRarityIcon: Common gives Bronze, Rare gives
    /// Silver, and Legendary gives Gold.
    /// </summary>
    public Sprite Silver;
    public Sprite Gold;


    /// <summary>
    /// Background and cost-icon sprites for the two sides of a double card.
    /// </summary>
    [Header("Double Card")]
    public Sprite SacrumBackground;
    public Sprite ProfanumBackground;
    public Sprite ProfanumCostIcon;
    public Sprite SacrumCostIcon;
    [Header("Rarity Level Icons")]
    public Sprite Bronze;
    #endregion

    #region Card icons

    /// <summary>
    /// The cases follow the enum values rather than field order; Spell maps to SpellIcon even
    /// though that field is declared after DefenseIcon.
    /// </summary>
    public Sprite GetAbilityTypeIcon(AbilityType type)
    {
        switch (type)
        {
            case AbilityType.Attack:
                return AttackIcon;
            case AbilityType.Spell:
                return SpellIcon;
            case AbilityType.Defense:
                return DefenseIcon;
            default:
                return null;
        }
    }

    public Sprite GetCardBaseIcon(AbilityType type)
    {
        switch (type)
        {
            case AbilityType.Attack:
                return AttackCard;
            case AbilityType.Spell:
                return SpellCard;
            case AbilityType.Defense:
                return DefenseCard;
            default:
                return null;
        }
    }
    /// <summary>
    /// Undefined shares the default branch, so it and any value without a case return null.
    /// </summary>
    public Sprite GetResourceTypeIcon(ResourceType resourceType)
    {
        switch (resourceType)
        {
            case ResourceType.Obols:
                return ResourceTypeObolsIcon;
            case ResourceType.Soulshards:
                return ResourceTypeSoulshardsIcon;
            case ResourceType.Skulls:
                return ResourceTypeSkullsIcon;
            case ResourceType.Filth:
                return ResourceTypeFilthIcon;
            case ResourceType.Desires:
                return ResourceTypeDesiresIcon;
            case ResourceType.Idols:
                return ResourceTypeIdolsIcon;
            case ResourceType.Relics:
                return ResourceTypeRelicsIcon;
            case ResourceType.Undefined:
            default:
                return null;
        }
    }

    /// <summary>
    /// The same pattern as GetResourceTypeIcon: five mapped sins, with Undefined and anything else
    /// giving null.
    /// </summary>
    public Sprite GetSinTypeIcon(SinType sinType)
    {
        switch (sinType)
        {
            case SinType.Gluttony:
                return SinTypeGluttonyIcon;
            case SinType.Greed:
                return SinTypeGreedIcon;
            case SinType.Lust:
                return SinTypeLustIcon;
            case SinType.Wrath:
                return SinTypeWrathIcon;
            case SinType.Heresy:
                return SinTypeHeresyIcon;
            case SinType.Undefined:
            default:
                return null;
        }
    }
    /// <summary>
    /// Any rarity other than the three listed returns null rather than a fallback sprite.
    /// </summary>
    public Sprite GetRarityIcon(AbilityRarityLevel abilityRarityLevel)
    {
        switch (abilityRarityLevel)
        {
            case AbilityRarityLevel.Common:
                return Bronze;
            case AbilityRarityLevel.Rare:
                return Silver;
            case AbilityRarityLevel.Legendary:
                return Gold;
            default:
                return null;
        }
    }
    #endregion

    #region Resource icons TMPro

    /// <summary>
    /// Per-platform text scale factors, where a value of 1 leaves text unscaled. ControllerIconHold
    /// uses its own 1.5 s constant rather than LongClickTimeSeconds.
    /// </summary>
    [Header("Generic")]
    public float PCUITextScaling = 1f;
    public float SwitchUITextScaling = 1f;
    public float SteamDeckUITextScaling = 1f;
    public float LongClickTimeSeconds = 1.5f;

    /// <summary>
    /// These indices are passed to Tools.TextToolbox.GetSpriteTextEmbedTag by the inline-icon
    /// getters below, so changing one changes which embedded sprite the tag refers to.
    /// </summary>
    public int ResourceTypeObolsTextSpriteIndex = 12;
    public int ResourceTypeSoulshardsTextSpriteIndex = 9;
    public int ResourceTypeSkullsTextSpriteIndex = 13;
    public int ResourceTypeFilthTextSpriteIndex = 14;
    /// <summary>
    /// Although it is named Desired, this is the index GetInlineResourceIcon uses for
    /// ResourceType.Desires.
    /// </summary>
    public int ResourceTypeDesiredTextSpriteIndex = 15;
    public int ResourceTypeIdolsTextSpriteIndex = 16;
    public int ResourceTypeRelicsTextSpriteIndex = 17;
    public int SinTypeGluttonyTextSpriteIndex = 18;
    public int SinTypeGreedTextSpriteIndex = 19;
    public int SinTypeLustTextSpriteIndex = 20;
    public int SinTypeWrathTextSpriteIndex = 21;
    public int SinTypeHeresyTextSpriteIndex = 22;

    public string GamepadSpecificLocalizationsSuffix = "_Gamepad";

    /// <summary>
    /// ColorUsage(true) shows alpha without the HDR picker, unlike the two outline and slab colors
    /// above.
    /// </summary>
    [ColorUsage(true)]
    public Color GenericSacrumColor = Color.cyan;
    [ColorUsage(true)]
    public Color GenericProfanumColor = Color.magenta;
    [ColorUsage(true)]
    public Color PositiveColor = Color.green;
    [ColorUsage(true)]
    public Color NegativeColor = Color.red;

    /// <summary>
    /// Returns a tag string for embedding in text. Undefined and unmapped values give string.Empty
    /// rather than null, so concatenating the result into a label adds nothing.
    /// </summary>
    public string GetInlineResourceIcon(ResourceType resourceType)
    {
        switch (resourceType)
        {
            case ResourceType.Obols:
                return Tools.TextToolbox.GetSpriteTextEmbedTag(ResourceTypeObolsTextSpriteIndex);
            case ResourceType.Soulshards:
                return Tools.TextToolbox.GetSpriteTextEmbedTag(ResourceTypeSoulshardsTextSpriteIndex);
            case ResourceType.Skulls:
                return Tools.TextToolbox.GetSpriteTextEmbedTag(ResourceTypeSkullsTextSpriteIndex);
            case ResourceType.Filth:
                return Tools.TextToolbox.GetSpriteTextEmbedTag(ResourceTypeFilthTextSpriteIndex);
            case ResourceType.Desires:
                return Tools.TextToolbox.GetSpriteTextEmbedTag(ResourceTypeDesiredTextSpriteIndex);
            case ResourceType.Idols:
                return Tools.TextToolbox.GetSpriteTextEmbedTag(ResourceTypeIdolsTextSpriteIndex);
            case ResourceType.Relics:
                return Tools.TextToolbox.GetSpriteTextEmbedTag(ResourceTypeRelicsTextSpriteIndex);
            case ResourceType.Undefined:
            default:
                return string.Empty;
        }
    }
    /// <summary>
    /// The same pattern as GetInlineResourceIcon, using the sin sprite indices from 18 to 22 by
    /// default.
    /// </summary>
    public string GetInlineSinTypeIcon(SinType sinType)
    {
        switch (sinType)
        {
            case SinType.Gluttony:
                return Tools.TextToolbox.GetSpriteTextEmbedTag(SinTypeGluttonyTextSpriteIndex);
            case SinType.Greed:
                return Tools.TextToolbox.GetSpriteTextEmbedTag(SinTypeGreedTextSpriteIndex);
            case SinType.Lust:
                return Tools.TextToolbox.GetSpriteTextEmbedTag(SinTypeLustTextSpriteIndex);
            case SinType.Wrath:
                return Tools.TextToolbox.GetSpriteTextEmbedTag(SinTypeWrathTextSpriteIndex);
            case SinType.Heresy:
                return Tools.TextToolbox.GetSpriteTextEmbedTag(SinTypeHeresyTextSpriteIndex);
            case SinType.Undefined:
            default:
                return string.Empty;
        }
    }
    #endregion

    #region Punishment popups
    /// <summary>
    /// TermsPopup shows an I2 Localization term picker in the inspector, so these strings hold term
    /// keys for the feedback popups rather than display text.
    /// </summary>
    [Header("Player actions feedback")]

    [TermsPopup]
    public string CannotPlayCardNotEnoughCharges = "";

    [TermsPopup]
    public string CannotPlayCardNotEnoughSacrum = "";

    [TermsPopup]
    public string CannotPlayCardNotEnoughProfanum = "";

    [TermsPopup]
    public string CannotPlayCardNotEnoughSoulshard = "";

    [TermsPopup]
    public string CannotPlayCardUnplayable = "";

    [TermsPopup]
    public string EndTurnPlayableCardsInHand = "";
    #endregion

    #region Generic popups

    /// <summary>
    /// Term keys for the confirmation and save-error popups, chosen through the same picker.
    /// </summary>
    [Header("Generic popups")]

    [TermsPopup]
    public string ConfirmationRequestHeader = "";

    [TermsPopup]
    public string BattleQuitConfirmationDescription = "";

    [TermsPopup]
    public string RewardsQuitConfirmationDescription = "";

    //Save related error popup
    [TermsPopup]
    public string SaveRelatedErrorHeader = "";

    [TermsPopup]
    public string SaveRelatedErrorContent = "";

    #endregion

    #region Resource

    /// <summary>
    /// The defaults are term keys in Category/Term form. Each regular or meta key is paired with
    /// its main-base or campaign variant.
    /// </summary>
    [Header("Resources")]

    [TermsPopup]
    public string RegularResourceAnnotationAtMainBase = "Lore/ResourceType_AtMainBase_regular";

    [TermsPopup]
    public string MetaResourceAnnotationAtMainBase = "Lore/ResourceType_AtMainBase_meta";

    [TermsPopup]
    public string RegularResourceAnnotationDuringCampaign = "Lore/ResourceType_DuringCampaign_regular";

    [TermsPopup]
    public string MetaResourceAnnotationDuringCampaign = "Lore/ResourceType_DuringCampaign_meta";
    #endregion

    #region Campaign Map

    /// <summary>
    /// Term keys for the errors shown when a map node cannot be chosen.
    /// </summary>
    [Header("Campaing map")]

    [TermsPopup]
    public string NodeUnavailableBattleFirstKey = "UI/UI_Map_Error_BattleFirst";

    [TermsPopup]
    public string NodeUnavailableWrongCircleKey = "UI/UI_Map_Error_NotYourCircle";
    #endregion
}
