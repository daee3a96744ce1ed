/*
 * Maps status effects, instant effects, effect types, rules and verb tags to localization keys
 * held in inspector-filled tables, and returns translated text for them. Each getter takes the
 * first entry whose type matches and passes its key to LocalizationManager.GetTranslation, so
 * among duplicate entries only the first counts. An empty key yields null, except instant effect
 * names, which yield an empty string. Header getters wrap the text in bold rich-text tags. Only
 * the status effect name and description getters tolerate a missing entry; the rest read the found
 * entry directly and expect one to exist for each requested value.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Visuals.UI;
using CoreGame.Constans;
using CoreGame.Data.Enumerations;
using Extensions;
using I2.Loc;
using UnityEngine;

[CreateAssetMenu(fileName = "StatusEffectDescription", menuName = "Settings/StatusEffectDescription", order = 1219)]
public class EffectDescription : ScriptableObject
{
    /// <summary>
    /// Each table entry pairs a type value with localization keys for its text.
    /// </summary>
    public List<StatEffectDescription> _statEffectDescriptions;

    public List<InstantEffectsDescriptions> _instantEffectsDescriptions;

    public List<EffectTypeDescription> _effectDescriptions;

    public List<RuleDescription> _ruleDescription;

    public List<VerbTagDescription> _verbTagDescription;

    /// <summary>
    /// Localization keys for two fixed texts, translated directly by the two getters below.
    /// </summary>
    public string MultistrikeEffectKey;
    public string BoostDamageEffectKey;

    public string GetMultistrikeText()
    {
        return LocalizationManager.GetTranslation(MultistrikeEffectKey);
    }

    public string GetBoostDamageText()
    {
        return LocalizationManager.GetTranslation(BoostDamageEffectKey);
    }

    public string GetStatusEffectHeader(StatusEffectType effectType)
    {
        var effect = _statEffectDescriptions.Where(x => x.EffectType == effectType).FirstOrDefault();

        // The translated header is wrapped in <b> tags so rich-text labels show it bold.
        return $"<b>{effect.Header.Translate(true)}</b>";
    }

    public string GetInstantEffectHeader(InstantEffectType effectType)
    {
        var effect = _instantEffectsDescriptions.Where(x => x.Type == effectType).FirstOrDefault();

        return $"<b>{effect.Header.Translate(true)}</b>";
    }

    public string GetEffectName(StatusEffectType statusEffectType)
    {
        var effect = _statEffectDescriptions.Where(x => x.EffectType == statusEffectType).FirstOrDefault();

        // A missing entry and an entry with an empty key both give null, so callers can treat
        // either case as having no name.
        if (effect == null) return null;

        if (string.IsNullOrEmpty(effect.Name)) return null;

        return LocalizationManager.GetTranslation(effect.Name);
    }

    public string GetEffectDescription(StatusEffectType statusEffectType)
    {
        var effect = _statEffectDescriptions.Where(x => x.EffectType == statusEffectType).FirstOrDefault();

        if (effect == null) return null;

        if (string.IsNullOrEmpty(effect.Description)) return null;

        return LocalizationManager.GetTranslation(effect.Description);
    }


    public string GetInstantEffectDescription(InstantEffectType instantEffectType)
    {
        // Unlike GetEffectDescription, the found entry is read at once, so the requested type must
        // be in the table.
        var description = _instantEffectsDescriptions.Where(x => x.Type == instantEffectType).FirstOrDefault()
            .Description;

        if (string.IsNullOrEmpty(description)) return null;

        return LocalizationManager.GetTranslation(description);
    }

    public string GetInstantEffectName(InstantEffectType instantEffectType)
    {
        var item = _instantEffectsDescriptions.Where(x => x.Type == instantEffectType).FirstOrDefault();

        // Returns an empty string rather than null, unlike the other name getters.
        if (string.IsNullOrEmpty(item.Name)) return "";

        return LocalizationManager.GetTranslation(item.Name);
    }

    public string GetEffectTargetDescription(EffectType effectType)
    {
        var description = _effectDescriptions.Where(x => x.EffectType == effectType).FirstOrDefault().Description;

        if (string.IsNullOrEmpty(description)) return null;

        return LocalizationManager.GetTranslation(description);
    }

    public string GetRuleDescription(RuleAttribute ruleAttribute)
    {
        // Rule entries match on their lower-case type field; the name and header getters below
        // read other keys of the same entry.
        var description = _ruleDescription.Where(x => x.type == ruleAttribute).FirstOrDefault().Description;

        if (string.IsNullOrEmpty(description)) return null;

        return LocalizationManager.GetTranslation(description);
    }

    public string GetRuleName(RuleAttribute ruleAttribute)
    {
        var description = _ruleDescription.Where(x => x.type == ruleAttribute).FirstOrDefault().Name;

        if (string.IsNullOrEmpty(description)) return null;

        return LocalizationManager.GetTranslation(description);
    }

    public string GetRuleHeader(RuleAttribute ruleAttribute)
    {
        var description = _ruleDescription.Where(x => x.type == ruleAttribute).FirstOrDefault().Header;

        if (string.IsNullOrEmpty(description)) return null;

        return LocalizationManager.GetTranslation(description);
    }

    public string GetVerbTagDescription(VerbTag verbTag)
    {
        var description = _verbTagDescription.Where(x => x.Type == verbTag).FirstOrDefault().Description;

        if (string.IsNullOrEmpty(description)) return null;

        return LocalizationManager.GetTranslation(description);
    }

    public string GetVerbTagName(VerbTag verbTag)
    {
        var description = _verbTagDescription.Where(x => x.Type == verbTag).FirstOrDefault().Name;

        if (string.IsNullOrEmpty(description)) return null;

        return LocalizationManager.GetTranslation(description);
    }
}
