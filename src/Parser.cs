/*
 * Converts abilities and their effects to and from a text form made of semicolon-terminated
 * entries. Each entry is an underscore-prefixed key followed by space-separated values.
 * ParseToString writes one line of ability fields, then one line per effect. Each effect line
 * holds an _effect marker, a type key with its values, an optional _rule, and the _target and
 * _chanceToApply entries. GetAbility reads such text back, using the two key-to-handler
 * dictionaries the constructor fills, and switches between ability mode and effect mode at each
 * _ability or _effect marker. The handlers share state through fields: the current entry's values,
 * the ability and effect being built, and the effects collected so far, which are attached to the
 * ability at the end.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Globalization;
using CoreGame.Data.Ability;
using CoreGame.Data.Ability.Effects;

/// <summary>
/// Parse state lives in instance fields, so two reads running at the same time on one instance, or
/// one read started inside another, would overwrite each other's state.
/// </summary>
public class Parser
{
    /// <summary>
    /// Replaced on every read: GetAbility sets it to null first, and each _ability marker creates a
    /// new object, so this initial instance is never returned.
    /// </summary>
    private Ability _ability = new Ability();
    /// <summary>
    /// Effect of the open effect block. Type handlers replace it, while the _target, _chanceToApply
    /// and _rule handlers change it in place, so within a block those keys must come after the type
    /// key.
    /// </summary>
    private CoreGame.Data.Ability.Effects.Effect _effect;
    /// <summary>
    /// Finished effects of the current read. An effect is moved here when the next _ability or
    /// _effect marker arrives, or when the text ends.
    /// </summary>
    private List<CoreGame.Data.Ability.Effects.Effect> _effects = new List<CoreGame.Data.Ability.Effects.Effect>();
    /// <summary>
    /// Values of the entry being handled, with the key removed. Handlers read them by position,
    /// e.g. for "_summonDamned X 2" it holds X at index 0 and 2 at index 1.
    /// </summary>
    private List<string> _parameters = new List<string>();
    /// <summary>
    /// Each entry is looked up in only one of the two maps, chosen by the latest marker, and a key
    /// missing from that map is skipped without error.
    /// </summary>
    private Dictionary<string, Action> _parseAbilityFromTextActionDictionary = new Dictionary<string, Action>();
    private Dictionary<string, Action> _parseEffectFromTextActionDictionary = new Dictionary<string, Action>();
    public Parser()
    {
        // Must run exactly once per instance, before any read, since both maps start empty and
        // Dictionary.Add throws on a repeated key.
        FillInDictionaries();
    }

    /// <summary>
    /// The ability line is closed with AppendLine, and each effect gets its own line in list order.
    /// The reader does not depend on these line breaks, because every entry already ends with a
    /// semicolon.
    /// </summary>
    public string ParseToString(Ability ability)
    {
        var result = new StringBuilder();
        ParseBaseInfoToString(ability, result);
        result.AppendLine();
        foreach(var effect in ability.Effects)
        {
            result.AppendLine(ParseEffectToString(effect));
        }
        return result.ToString();
    }

    /// <summary>
    /// Writes each ability field as "key value;" using the keys registered in FillInDictionaries.
    /// Enums are written by member name, which Enum.Parse reads back. Numbers use the current
    /// culture's default formatting, which ParseFloat tolerates for floats.
    /// </summary>
    private void ParseBaseInfoToString(Ability ability, StringBuilder sb)
    {
        sb.Append("_ability; ");
        sb.Append("_id " + ability.Id + ";");
        // Spaces become hyphens so the name survives the reader's split on spaces as one token;
        // ParseAbilityName turns hyphens back into spaces, e.g. "Fire Bolt" is written as
        // "Fire-Bolt".
        sb.Append(" _name " + ability.Name.Replace(" ", "-") + ";");
        sb.Append(" _icon " + ability.Icon + ";");
        sb.Append(" _fx " + ability.Fx + ";");
        sb.Append(" _sfx " + ability.Sfx + ";");
        sb.Append(" _anim " + ability.Anim + ";");
        sb.Append(string.Format(" {0} {1};", "_possibleTarget", ability.PossibleTarget));
        sb.Append(string.Format(" {0} {1};", "_successChance", ability.SuccessChance));
        sb.Append(string.Format(" {0} {1};", "_rarityLevel", ability.RarityLevel));
        sb.Append(string.Format(" {0} {1};", "_abilityType", ability.AbilityType));
        sb.Append(string.Format(" {0} {1};", "_cost", ability.Cost));
        // No space precedes this key. The reader still finds it, because each regex match starts
        // at an underscore and runs to the next semicolon.
        sb.Append(string.Format("{0} {1};", "_currencyCost", ability.CurrencyCost));
        sb.Append(string.Format("{0} {1};", "_manaType", ability.AbilityManaType));
        sb.Append(string.Format("{0} {1};", "_charges", ability.Charges));
        sb.Append(string.Format("{0} {1};", "_slkabCharges", ability.SlabCharges));
        // With no tags the _tags entry is left out, so reading this text leaves the new ability's
        // Tags list as the Ability type creates it.
        if (ability.Tags.Count > 0) 
        {
            sb.Append(ParseAbilityTagsToString(ability.Tags)); 
        }
    }

    /// <summary>
    /// Writes the key and then each tag's enum name after a space, e.g. two tags A and B give
    /// "_tags A B;", which ParseAbilityTag reads back as two values.
    /// </summary>
    private string ParseAbilityTagsToString(List<AbilityTag> tags)
    {
        var result = new StringBuilder();
        result.Append("_tags");
        foreach (var tag in tags)
        {
            result.Append(string.Format(" {0}", tag));
        }
        result.Append(";");
        return result.ToString();
    }

    /// <summary>
    /// Builds one effect line: the marker, then a key and values for each effect type the object
    /// matches, then the rule if present, then target and chance to apply. In each format string
    /// the value order matches the index order of the Setup handler for that key, so a change on
    /// one side needs the same change on the other.
    /// </summary>
    private string ParseEffectToString(CoreGame.Data.Ability.Effects.Effect effect)
    {
        var result = "_effect; ";
        // The type tests are independent ifs, except for the piercing, heal and add-status chain
        // further down, so an object matching several of them gets several keys. On reading, each
        // type key replaces _effect, so the last one written is the one kept.
        if (effect is SummonDamnedEffect)
        {
            var summonEffect = (SummonDamnedEffect)effect;
            // Id and Count, read back by SetupSummonDamnedEffect as a text id at index 0 and an
            // integer at index 1.
            result += string.Format("{0} {1} {2}; ", "_summonDamned", summonEffect.Id, summonEffect.Count);
        }
        if (effect is EvokeDamnedsEffect)
        {
            var summonEffect = (EvokeDamnedsEffect)effect;
            result += string.Format("{0} {1}; ", "_evokeDamneds", summonEffect.Count);
        }
        if (effect is SacrificeDamnedAddStatusEffect)
        {
            var sEffect = (SacrificeDamnedAddStatusEffect)effect;
            // Status type name first, then the integer value, the same order
            // SetupSacrificeDamnedAddStatusEffectEffect reads.
            result += string.Format("{0} {1} {2}; ", "_sacrificeDamnedAddSE", sEffect.Type, sEffect.Value);
        }
        if (effect is SacrificeDamnedRegenArmor)
        {
            var sEffect = (SacrificeDamnedRegenArmor)effect;
            result += string.Format("{0} {1}; ", "_sacrificeDamnedArmorRegen", sEffect.Value);
        }
        if (effect is SacrificeDamnedDamageEffect)
        {
            var sEffect = (SacrificeDamnedDamageEffect)effect;
            result += string.Format("{0} {1}; ", "_sacrificeDamnedDamage", sEffect.Value);
        }
        if (effect is SacrificeDamnedHealEffect)
        {
            var sEffect = (SacrificeDamnedHealEffect)effect;
            result += string.Format("{0} {1}; ", "_sacrificeDamnedHeal", sEffect.Value);
        }
        if (effect is ScorchDamnedEffect)
        {
            result += "_scorchDamned; ";
        }
        if (effect is SlaveryEffect)
        {
            var sEffect = (SlaveryEffect)effect;
            result += string.Format("{0} {1}; ", "_slavery", sEffect.Value);
        }
        if (effect is DelayHpEffect)
        {
            var heDelayHpEffectffect = (DelayHpEffect)effect;
            result += string.Format("{0} {1}; ", "_delayHp", heDelayHpEffectffect.Value);
        }
        if (effect is DelayArmorEffect)
        {
            var hEffect = (DelayArmorEffect)effect;
            result += string.Format("{0} {1}; ", "_delayArmor", hEffect.Value);
        }

        if (effect is ArmorMutiplier)
        {
            var aEffect = (ArmorMutiplier)effect;
            result += string.Format("{0} {1}; ", "_armorMultiplier", aEffect.Multiplier);
        }

        if (effect is DelayStatusEffect)
        {
            var sEffect = (DelayStatusEffect)effect;
            // Value is written before the status type here, matching SetupDelayStausEffect, which
            // reads an integer at index 0 and the enum name at index 1.
            result += string.Format("{0} {1} {2}; ", "_delayStatusEffect", sEffect.Value, sEffect.StatusEffectType);
        }
        if (effect is RestoreEffect)
        {
            result += "_restore; ";
        }
        if (effect is RegroupEffect)
        {
            result += "_regroup; ";
        }
        if (effect is SwitchToXEffect)
        {
            var sEffect = (SwitchToXEffect)effect;
            // The ability id is written raw, so it must contain no spaces or semicolons to come
            // back as one value.
            result += "_switchToX " + sEffect.AbilityId + "; ";
        }
        if (effect is ChainCardEffect)
        {
            var cEffect = (ChainCardEffect)effect;
            result += string.Format("{0} {1}; ", "_chain", cEffect.Slab);
        }

        if (effect is AnathemaCardEffectcs)
        {
            result += "_anathema; ";
        }

        if (effect is Assets.Scripts.CoreGame.Data.Ability.Effects.AugmentCardEffect)
        {
            var cEffect = effect as Assets.Scripts.CoreGame.Data.Ability.Effects.AugmentCardEffect;
            // Type name, then Multiplier, which SetupAugumentEffect reads with ParseFloat.
            result += string.Format("{0} {1} {2}; ", "_augment", cEffect.Type, cEffect.Multiplier);
        }
        if (effect is PurgeCardEffect)
        {
            var cEffect = effect as PurgeCardEffect;
            result += string.Format("{0} {1}; ", "_purge", cEffect.Value);
        }
        if (effect is Assets.Scripts.CoreGame.Data.Ability.Effects.RequisitionCardEffect)
        {
            var cEffect = effect as Assets.Scripts.CoreGame.Data.Ability.Effects.RequisitionCardEffect;
            result += string.Format("{0} {1}; ", "_requisition", cEffect.Value);
        }
        if (effect is Assets.Scripts.CoreGame.Data.Ability.Effects.StealCardEffect)
        {
            var cEffect = effect as Assets.Scripts.CoreGame.Data.Ability.Effects.StealCardEffect;
            result += string.Format("{0} {1}; ", "_steal", cEffect.Value);
        }
        if (effect is TrickEffect)
        {
            var cEffect = effect as TrickEffect;
            result += "_trick " + cEffect.CardId + "; ";
        }
        if (effect is BanishDamnedEffect)
        {
            result += "_banishDamned; ";
        }
        if (effect is AmplifyCardEffect)
        {
            var cEffect = effect as AmplifyCardEffect;
            result += string.Format("{0} {1}; ", "_amplify", cEffect.Value);
        }
        if (effect is FinisherCardEffect)
        {
            var cEffect = effect as FinisherCardEffect;
            result += string.Format("{0} {1}; ", "_finisher", cEffect.DamageMultiplier);
        }
        if (effect is GraceCardEffect)
        {
            result += "_grace; ";
        }
        if (effect is TemporaryCardEffect)
        {
            result += "_temporary; ";
        }
        if (effect is EtherealEffect)
        {
            result += "_ethereal; ";
        }
        if (effect is BurnEffect)
        {
            result += "_burn; ";
        }
        if (effect is StealthEffect)
        {
            result += "_stealth; ";
        }
        if (effect is BindTheDamnedEffect)
        {
            result += "_bindTheDamned; ";
        }
        if (effect is DizzyEffect)
        {
            result += "_dizzy; ";
        }
        if (effect is Assets.Scripts.CoreGame.Data.Ability.Effects.UnplayableCardEffect)
        {
            result += "_unplayable; ";
        }
        if (effect is PenaltyCard)
        {
            result += "_penaltyCard; ";
        }
        if (effect is Assets.Scripts.CoreGame.Data.Ability.Effects.ArmorDamageEffect)
        {
            var cEffect = effect as Assets.Scripts.CoreGame.Data.Ability.Effects.ArmorDamageEffect;
            // Six values after the key. SetupArmorDamageEffect treats ReduceArmor at index 5 as
            // optional and defaults it to false, but needs the first five.
            result += string.Format("{0} {1} {2} {3} {4} {5} {6}; ", "_armorDamage", cEffect.AttackModifier,
                cEffect.CanCrit, cEffect.BaseCritChance, cEffect.Multistrike, cEffect.DamagePlayedBuff, cEffect.ReduceArmor);
        }
        if (effect is EradicateSoulshardsEffect)
        {
            var cEffect = (EradicateSoulshardsEffect)effect;
            result += string.Format("{0} {1}; ", "_eradicateSoulshards", cEffect.value);
        }
        if (effect is StatusEffectDamageEffect)
        {
            var cEffect = effect as StatusEffectDamageEffect;
            result += string.Format("{0} {1} {2} {3} {4} {5} {6}; ", "_statusEffectDamage",
                cEffect.Type, cEffect.Multiplier, cEffect.CanCrit, cEffect.BaseCritChance, cEffect.Multistrike, cEffect.DamagePlayedBuff);
        }
        if (effect is Assets.Scripts.CoreGame.Data.Ability.Effects.RageDamageEffect)
        {
            var cEffect = effect as Assets.Scripts.CoreGame.Data.Ability.Effects.RageDamageEffect;
            result += string.Format("{0} {1} {2} {3} {4} {5}; ", "_rageDamage", cEffect.AttackModifier,
                cEffect.CanCrit, cEffect.BaseCritChance, cEffect.Multistrike, cEffect.DamagePlayedBuff);
        }
        if (effect is CoreGame.Data.Ability.Effects.DamageEffect)
        {
            var cEffect = effect as CoreGame.Data.Ability.Effects.DamageEffect;
            // Bools come out as True or False, which bool.Parse accepts. Floats use the current
            // culture, so 1.5 may come out as 1,5, which ParseFloat also accepts.
            result += string.Format("{0} {1} {2} {3} {4} {5}; ", "_dmg", cEffect.AttackModifier,
                cEffect.CanCrit, cEffect.BaseCritChance, cEffect.Multistrike, cEffect.DamagePlayedBuff);
        }
        if (effect is DevouringDmgEffect)
        {
            var cEffect = effect as DevouringDmgEffect;
            result += string.Format("{0} {1} {2} {3} {4} {5}; ", "_devouring", cEffect.AttackModifier,
                cEffect.CanCrit, cEffect.BaseCritChance, cEffect.Multistrike, cEffect.DamagePlayedBuff);
        }
        // Heal and add-status hang off this if as else branches, so they are written only when the
        // effect is not a PiercingDamageEffect.
        if (effect is PiercingDamageEffect)
        {
            var cEffect = effect as PiercingDamageEffect;
            result += string.Format("{0} {1} {2} {3} {4} {5}; ", "_piercingDmg", cEffect.AttackModifier,
                cEffect.CanCrit, cEffect.BaseCritChance, cEffect.Multistrike, cEffect.DamagePlayedBuff);
        }
        else if (effect is CoreGame.Data.Ability.Effects.HealEffect)
        {
            var cEffect = effect as CoreGame.Data.Ability.Effects.HealEffect;
            result += string.Format("{0} {1}; ", "_heal", cEffect.Value);
        }
        else if (effect is CoreGame.Data.Ability.Effects.AddStatusEffect)
        {
            var cEffect = effect as CoreGame.Data.Ability.Effects.AddStatusEffect;
            // Boost is written as a fourth value. AddStatusEffects reads it when present and uses
            // 0 otherwise.
            result += string.Format("{0} {1} {2} {3} {4}; ", "_addStatusEffect", cEffect.StatusEffect, cEffect.Value, cEffect.Counter, cEffect.Boost);
        }
        if (effect is AddSkillsEffect)
        {
            var cEffect = effect as AddSkillsEffect;
            // These entries end with a bare semicolon rather than "; ". The reader needs no
            // separator, because the next match begins at the next underscore.
            result += string.Format("{0} {1};", "_drawXCards", cEffect.SkillsCount);
        }
        if (effect is DiscradCardEffect)
        {
            var cEffect = effect as DiscradCardEffect;
            result += string.Format("{0} {1};", "_discardXCards", cEffect.DiscardCardCount);
        }
        if (effect is ArmorEffect)
        {
            var cEffect = effect as ArmorEffect;
            result += string.Format("{0} {1};", "_armor", cEffect.Value);
        }
        if (effect is CrushEffect)
        {
            var cEffect = effect as CrushEffect;
            // Order is Damage, Multistrike, DamagePlayedBuff, then BaseCritChance and CanCrit.
            // That is the order SetupCrushEffect reads, where the last two are optional.
            result += string.Format("{0} {1} {2} {3} {4} {5};", "_crush", cEffect.Damage, cEffect.Multistrike, cEffect.DamagePlayedBuff,
                cEffect.BaseCritChance, cEffect.CanCrit);
        }
        if (effect is RouletteEffect)
        {
            var cEffect = effect as RouletteEffect;
            result += string.Format("{0} {1};", "_roulette", cEffect.IsDelayed);
        }
        if (effect is CreateXSpecificCard)
        {
            var cEffect = effect as CreateXSpecificCard;
            result += string.Format("{0} {1} {2} {3};", "_createXSpecificCard", cEffect.CardId, cEffect.CardCopyCount, cEffect.Pile);
        }
        if (effect is CreateXCardsOfSpecificColor)
        {
            var cEffect = effect as CreateXCardsOfSpecificColor;
            result += string.Format("{0} {1} {2} {3};", "_createXCardsSpecificColor", cEffect.ManaType, cEffect.CardCount, cEffect.Pile);
        }
        if (effect is SelfStatusEffectDamage)
        {
            var cEffect = effect as SelfStatusEffectDamage;
            result += string.Format("{0} {1} {2} {3} {4} {5} {6} {7}; ", "_selfStatusEffectDamage", cEffect.StatusEffect, cEffect.AttackModifier,
                cEffect.CanCrit, cEffect.BaseCritChance, cEffect.Multistrike, cEffect.DamagePlayedBuff, cEffect.ReduceStatusEffect);
        }
        if (effect is Assets.Scripts.CoreGame.Data.Ability.Effects.EnemyStatusEffectDamage)
        {
            var cEffect = effect as Assets.Scripts.CoreGame.Data.Ability.Effects.EnemyStatusEffectDamage;
            result += string.Format("{0} {1} {2} {3} {4} {5} {6} {7}; ", "_enemyStatusEffectDamage", cEffect.StatusEffect, cEffect.AttackModifier,
                cEffect.CanCrit, cEffect.BaseCritChance, cEffect.Multistrike, cEffect.DamagePlayedBuff, cEffect.ReduceStatusEffect);
        }
        // Written only when a rule exists. Its eight values follow ParseEffectTextRule's index
        // order, and it comes after the type key so the reader attaches it to the effect that key
        // created.
        if (effect.EffectRule != null)
        {
            result += string.Format("{0} {1} {2} {3} {4} {5} {6} {7} {8};", "_rule", effect.EffectRule.RuleType, effect.EffectRule.Target,
            effect.EffectRule.TypeOfComparison, effect.EffectRule.StatusEffect, effect.EffectRule.intParameter, effect.EffectRule.Negation, effect.EffectRule.HPOnly, effect.EffectRule.BuffType);
        }
        // Written last on every effect line, so on reading both entries change the effect created
        // earlier in the same block.
        result += string.Format("{0} {1}; {2} {3}; ", "_target", effect.Target, "_chanceToApply", effect.ChanceToApply);
        return result;
    }

    /// <summary>
    /// Returns null when definition is null or empty, or holds no _ability marker. A malformed
    /// value makes its handler throw, and the exception escapes this call, except for values read
    /// inside AddStatusEffects.
    /// </summary>
    public Ability GetAbility(string definition)
    {
        // Cleared first so an empty or marker-less definition cannot return the ability from the
        // previous call.
        _ability = null;
        ParseAbilityFromText(definition);
        return _ability;
    }

    private void ParseAbilityFromText(string definition)
    {
        if (string.IsNullOrEmpty(definition)) return;
        _ability = null;
        // Each match runs from an underscore up to, but not including, the next semicolon, e.g.
        // "_cost 3;" yields "_cost 3". Spaces and line breaks between a semicolon and the next
        // underscore are not part of any match.
        var reg = new Regex("_[^;]+");
        var col = reg.Matches(definition);
        // Effects from the previous read are dropped. An ability returned earlier is not affected,
        // because AddAbilityEffects copied the references into that ability's own list.
        _effects.Clear();
        bool isAbility = false;
        bool isEffect = false;
        // Markers switch the mode and close the open effect block first. The marker entry then
        // goes through the normal lookup, where _ability and _effect have no handler and do
        // nothing.
        foreach (var match in col)
        {
            if (match.ToString() == "_ability") 
            { 
                // A new Ability is made for each marker. With several _ability markers only the
                // last object is returned, and it receives the effects collected from the whole
                // text.
                _ability = new Ability();
                isAbility = true;
                if (isEffect)
                {
                    // Returning to ability mode closes the effect block that was open.
                    _effects.Add(_effect);
                }
                isEffect = false;
            }
            else if (match.ToString() == "_effect") 
            { 
                // An _effect marker while already in effect mode means the previous block is
                // complete, so its effect is stored before the new block begins.
                if (isEffect)
                {
                    _effects.Add(_effect);
                }
                isAbility = false;
                isEffect = true;
            }
            // Splitting on single spaces means two spaces in a row, or a space before the
            // semicolon, add an empty value. That changes Count for handlers with optional values
            // and makes a parse of that value throw.
            var tags = match.ToString().Split(' ');
            _parameters.Clear();
            for (int i = 0; i < tags.Length; i++) 
            {
                _parameters.Add(tags[i]);
            }
            // Removes the key so only values remain. Split always returns at least one element, so
            // index 0 exists here.
            if (_parameters[0] != null) _parameters.RemoveAt(0);
            Action action = null;
            // Entries that come before any marker match neither mode, so no dictionary is
            // consulted and they are skipped.
            if (isAbility)
            {
                _parseAbilityFromTextActionDictionary.TryGetValue(tags[0], out action);
            }
            else if (isEffect)
            {
                _parseEffectFromTextActionDictionary.TryGetValue(tags[0], out action);
            }
            // The handler reads _parameters and writes to _ability or _effect. Its exceptions are
            // not caught here.
            if (action != null) action();
        }
        // Closes the last effect block, which has no following marker to close it.
        if (isEffect && _effect != null) _effects.Add(_effect);
        // Effects are attached only when at least one was parsed. An ability with no effect blocks
        // keeps its Effects list as the Ability type creates it.
        if (_ability != null && _effects.Count > 0) { AddAbilityEffects(); }
    }

    /// <summary>
    /// Registers every key the reader understands. It is public, but a second call on the same
    /// instance throws ArgumentException from Dictionary.Add, and the constructor already makes the
    /// first call.
    /// </summary>
    public void FillInDictionaries()
    {
        // Each key here must match the string ParseBaseInfoToString writes for that field,
        // spelling included, or that field is skipped on reading.
        _parseAbilityFromTextActionDictionary.Add("_id", ParsAbilityId);
        _parseAbilityFromTextActionDictionary.Add("_name", ParseAbilityName);
        _parseAbilityFromTextActionDictionary.Add("_icon",  ParsAbilityIcon);
        _parseAbilityFromTextActionDictionary.Add("_fx", ParsAbilityFx);
        _parseAbilityFromTextActionDictionary.Add("_sfx", ParsAbilitySfx);
        _parseAbilityFromTextActionDictionary.Add("_anim", ParsAbilityAnim);
        _parseAbilityFromTextActionDictionary.Add("_possibleTarget", ParsAbilityPossibleTarget);
        _parseAbilityFromTextActionDictionary.Add("_successChance", ParsAbilitySuccessChance);
        _parseAbilityFromTextActionDictionary.Add("_rarityLevel", ParseAbilityRarityLevel);
        _parseAbilityFromTextActionDictionary.Add("_abilityType", ParseAbilityAbilityType);
        _parseAbilityFromTextActionDictionary.Add("_cost", ParseCost);
        _parseAbilityFromTextActionDictionary.Add("_currencyCost", ParseCurrencyCost);
        _parseAbilityFromTextActionDictionary.Add("_tags", ParseAbilityTag);
        _parseAbilityFromTextActionDictionary.Add("_manaType", ParseAbilityManaType);
        _parseAbilityFromTextActionDictionary.Add("_charges", ParseAbilityCharges);
        _parseAbilityFromTextActionDictionary.Add("_slkabCharges", ParseAbilitySlabCharges);

        // In effect mode, _target, _chanceToApply and _rule change the current effect, while every
        // other key creates a new effect and replaces _effect.
        _parseEffectFromTextActionDictionary.Add("_target", ParseEffectTarget);
        _parseEffectFromTextActionDictionary.Add("_chanceToApply", ParseEffectChanceToApply);
        _parseEffectFromTextActionDictionary.Add("_rule", ParseEffectTextRule);
        _parseEffectFromTextActionDictionary.Add("_addStatusEffect", AddStatusEffects);
        _parseEffectFromTextActionDictionary.Add("_heal", SetupHealEffect);
        _parseEffectFromTextActionDictionary.Add("_dmg", SetupDamageEffect);
        _parseEffectFromTextActionDictionary.Add("_piercingDmg", SetupPiercingDamageEffect);
        _parseEffectFromTextActionDictionary.Add("_unplayable", SetupUnplayableEffect);
        _parseEffectFromTextActionDictionary.Add("_penaltyCard", SetupPenaltyEffect);
        _parseEffectFromTextActionDictionary.Add("_temporary", SetupTemporaryEffect);
        _parseEffectFromTextActionDictionary.Add("_drawXCards", SetupAdditionalSkillsCount);
        _parseEffectFromTextActionDictionary.Add("_discardXCards", SetupDiscardCardEffect);
        _parseEffectFromTextActionDictionary.Add("_armor", SetupArmorEffect);
        _parseEffectFromTextActionDictionary.Add("_crush", SetupCrushEffect);
        _parseEffectFromTextActionDictionary.Add("_burn", SetupBurnEffect);
        _parseEffectFromTextActionDictionary.Add("_roulette", SetupRouletteEffect);
        _parseEffectFromTextActionDictionary.Add("_createXSpecificCard", SetupCreateXSpecificCardEffect);
        _parseEffectFromTextActionDictionary.Add("_createXCardsSpecificColor", SetupCreateXCardsSpecificColorEffect);
        _parseEffectFromTextActionDictionary.Add("_stealth", SetupStealthEffect);
        _parseEffectFromTextActionDictionary.Add("_dizzy", SetupDizzyEffect);
        _parseEffectFromTextActionDictionary.Add("_ethereal", SetupEtherealEffect);
        _parseEffectFromTextActionDictionary.Add("_armorDamage", SetupArmorDamageEffect);
        _parseEffectFromTextActionDictionary.Add("_rageDamage", SetupRageDamageEffect);
        _parseEffectFromTextActionDictionary.Add("_anathema", SetupAnathemaEffect);
        _parseEffectFromTextActionDictionary.Add("_grace", SetupGraceEffect);
        _parseEffectFromTextActionDictionary.Add("_purge", SetupPurgeEffect);
        _parseEffectFromTextActionDictionary.Add("_amplify", SetupAmplifyEffect);
        _parseEffectFromTextActionDictionary.Add("_finisher", SetupFinisherEffect);
        _parseEffectFromTextActionDictionary.Add("_steal", SetupStealEffect);
        _parseEffectFromTextActionDictionary.Add("_requisition", SetupRequisitionEffect);
        _parseEffectFromTextActionDictionary.Add("_augment", SetupAugumentEffect);
        _parseEffectFromTextActionDictionary.Add("_statusEffectDamage", SetupStatusEffectDamageEffect);
        _parseEffectFromTextActionDictionary.Add("_chain", SetupChainEffect);
        _parseEffectFromTextActionDictionary.Add("_trick", SetupTrickEffect);
        _parseEffectFromTextActionDictionary.Add("_bindTheDamned", SetupBindDamnedEffect);
        _parseEffectFromTextActionDictionary.Add("_banishDamned", SetupBanishDamnedEffect);
        _parseEffectFromTextActionDictionary.Add("_switchToX", SetupSwitchAbilityEffect);
        _parseEffectFromTextActionDictionary.Add("_restore", SetupRestoreEffect);
        _parseEffectFromTextActionDictionary.Add("_eradicateSoulshards", SetupEradicateSoulshardsEffect);
        _parseEffectFromTextActionDictionary.Add("_regroup", SetupRegroupEffect);
        _parseEffectFromTextActionDictionary.Add("_delayArmor", SetupDelayArmorEffect);
        _parseEffectFromTextActionDictionary.Add("_delayHp", SetupDelayHpEffect);
        _parseEffectFromTextActionDictionary.Add("_delayStatusEffect", SetupDelayStausEffect);
        _parseEffectFromTextActionDictionary.Add("_selfStatusEffectDamage", SetupSelfStatusEffectDamageEffect);
        _parseEffectFromTextActionDictionary.Add("_enemyStatusEffectDamage", SetupEnemyStatusEffectDamageEffect);
        _parseEffectFromTextActionDictionary.Add("_devouring", SetupDevouringDamageEffect);
        _parseEffectFromTextActionDictionary.Add("_armorMultiplier", SetupArmorMultiplierEffect);
        _parseEffectFromTextActionDictionary.Add("_summonDamned", SetupSummonDamnedEffect);
        _parseEffectFromTextActionDictionary.Add("_evokeDamneds", SetupEvokeDamnedsEffect);
        _parseEffectFromTextActionDictionary.Add("_sacrificeDamnedAddSE", SetupSacrificeDamnedAddStatusEffectEffect);
        _parseEffectFromTextActionDictionary.Add("_sacrificeDamnedArmorRegen", SetupSacrificeDamnedArmorRegenEffect);
        _parseEffectFromTextActionDictionary.Add("_sacrificeDamnedDamage", SetupSacrificeDamnedDamageEffect);
        _parseEffectFromTextActionDictionary.Add("_sacrificeDamnedHeal", SetupSacrificeDamnedHealEffect);
        _parseEffectFromTextActionDictionary.Add("_scorchDamned", SetupScorchDamnedEffect);
        _parseEffectFromTextActionDictionary.Add("_slavery", SetupSlaveryEffect);
    }

    /// <summary>
    /// Each Setup handler builds a new effect from _parameters and makes it current. Keys that take
    /// no values, like this one, ignore any values that are given.
    /// </summary>
    private void SetupPenaltyEffect()
    {
        var effect = new PenaltyCard();
        _effect = effect;
    }

    private void SetupSlaveryEffect()
    {
        var newEffect = new SlaveryEffect();
        // int.Parse uses the current culture and throws FormatException on a non-integer. A
        // missing value throws ArgumentOutOfRangeException. Either one escapes GetAbility.
        newEffect.Value = int.Parse(_parameters[0]);
        _effect = newEffect;
    }

    private void SetupScorchDamnedEffect()
    {
        var newEffect = new ScorchDamnedEffect();
        _effect = newEffect;
    }

    private void SetupSacrificeDamnedHealEffect()
    {
        var newEffect = new SacrificeDamnedHealEffect();
        newEffect.Value = int.Parse(_parameters[0]);
        _effect = newEffect;
    }

    private void SetupSacrificeDamnedDamageEffect()
    {
        var newEffect = new SacrificeDamnedDamageEffect();
        newEffect.Value = int.Parse(_parameters[0]);
        _effect = newEffect;
    }

    private void SetupSacrificeDamnedArmorRegenEffect()
    {
        var newEffect = new SacrificeDamnedRegenArmor();
        newEffect.Value = int.Parse(_parameters[0]);
        _effect = newEffect;
    }

    private void SetupSacrificeDamnedAddStatusEffectEffect()
    {
        var newEffect = new SacrificeDamnedAddStatusEffect();
        // Enum.Parse matches the member name case-sensitively, as ParseEffectToString writes it,
        // and also accepts a numeric string.
        newEffect.Type = (CoreGame.Data.Enumerations.StatusEffectType)Enum.Parse(typeof(CoreGame.Data.Enumerations.StatusEffectType), _parameters[0]);
        newEffect.Value = int.Parse(_parameters[1]);
        _effect = newEffect;
    }

    private void SetupEvokeDamnedsEffect()
    {
        var newEffect = new EvokeDamnedsEffect();
        newEffect.Count = int.Parse(_parameters[0]);
        _effect = newEffect;
    }

    private void SetupSummonDamnedEffect()
    {
        var newEffect = new SummonDamnedEffect();
        // The id is stored as the raw token, so a summon id written with spaces would keep only
        // its first word.
        newEffect.Id = _parameters[0];
        newEffect.Count = int.Parse(_parameters[1]);
        _effect = newEffect;
    }

    private void SetupDelayStausEffect()
    {
        var newEffect = new DelayStatusEffect();
        newEffect.Value = int.Parse(_parameters[0]);
        // The value comes first and the status type second, the reverse of
        // SetupSacrificeDamnedAddStatusEffectEffect, which takes the type first.
        newEffect.StatusEffectType = (CoreGame.Data.Enumerations.StatusEffectType)Enum.Parse(typeof(CoreGame.Data.Enumerations.StatusEffectType), _parameters[1]);
        _effect = newEffect;
    }

    private void SetupDelayHpEffect() 
    {
        var newEffect = new DelayHpEffect();
        newEffect.Value = int.Parse(_parameters[0]);
        _effect = newEffect;
    }

    private void SetupDelayArmorEffect() 
    {
        var radicateSoulshards = new DelayArmorEffect();
        radicateSoulshards.Value = int.Parse(_parameters[0]);
        _effect = radicateSoulshards;
    }

    private void SetupRegroupEffect()
    {
        var radicateSoulshards = new RegroupEffect();
        _effect = radicateSoulshards;
    }


    private void SetupEradicateSoulshardsEffect()
    {
        var radicateSoulshards = new EradicateSoulshardsEffect();
        radicateSoulshards.value = int.Parse(_parameters[0]);
        _effect = radicateSoulshards;
    }

    private void SetupRestoreEffect()
    {
        var restoreCardEffect = new RestoreEffect();
        _effect = restoreCardEffect;
    }

    private void SetupSwitchAbilityEffect()
    {
        var switchX = new SwitchToXEffect();
        // Only the first token is used, so the id is cut at the first space.
        switchX.AbilityId = _parameters[0];
        _effect = switchX;
    }

    private void SetupBanishDamnedEffect()
    {
        var banish = new BanishDamnedEffect();
        _effect = banish;
    }


    private void SetupBindDamnedEffect()
    {
        var bind = new BindTheDamnedEffect();
        _effect = bind;
    }

    private void SetupChainEffect()
    {
        var chain = new ChainCardEffect();
        // Parses a Side member name from the first value, the form ParseEffectToString writes for
        // Slab.
        chain.Slab = (Assets.Scripts.CoreGame.Enumerations.Side)Enum.Parse(typeof(Assets.Scripts.CoreGame.Enumerations.Side), _parameters[0]);
        _effect = chain;
    }

    private void SetupTrickEffect()
    {
        var trick = new TrickEffect();
        trick.CardId = _parameters[0];
        _effect = trick;
    }

    /// <summary>
    /// Charges and SlabCharges need an integer value. The key names are _charges and _slkabCharges.
    /// </summary>
    private void ParseAbilityCharges()
    {
        _ability.Charges = int.Parse(_parameters[0]);
    }

    private void ParseAbilitySlabCharges()
    {
        _ability.SlabCharges = int.Parse(_parameters[0]);
    }

    private void ParseEffectTarget()
    {
        // Depends on an earlier type key having set _effect. If no type key has been seen on this
        // instance, _effect is still null and this throws NullReferenceException.
        _effect.Target = (CoreGame.Data.Enumerations.AbilityEffectTarget)Enum.Parse(typeof(CoreGame.Data.Enumerations.AbilityEffectTarget), _parameters[0]);
    }

    private void ParseEffectChanceToApply()
    {
        // Parsed as an integer with the current culture, so a fractional value in the text throws
        // FormatException.
        _effect.ChanceToApply = int.Parse(_parameters[0]);
    }

    private void ParseEffectTextRule()
    {
        // Values map by position: rule type, target, comparison, status effect, int parameter,
        // negation, HP-only flag, buff type. All eight are required; with seven values, index 7
        // throws ArgumentOutOfRangeException.
        var rule = new RuleData();
        rule.RuleType = (CoreGame.Constans.RuleAttribute)(Enum.Parse(typeof(CoreGame.Constans.RuleAttribute), _parameters[0]));
        rule.Target = (RuleTargetType)(Enum.Parse(typeof(RuleTargetType), _parameters[1]));
        rule.TypeOfComparison = (TypeOfComparison)(Enum.Parse(typeof(TypeOfComparison), _parameters[2]));
        rule.StatusEffect = (CoreGame.Data.Enumerations.StatusEffectType)(Enum.Parse(typeof(CoreGame.Data.Enumerations.StatusEffectType), _parameters[3]));
        rule.intParameter = int.Parse(_parameters[4]);
        rule.Negation = bool.Parse(_parameters[5]);
        rule.HPOnly = bool.Parse(_parameters[6]);
        rule.BuffType = (StatusEffectModificator)(Enum.Parse(typeof(StatusEffectModificator), _parameters[7]));
        // The rule replaces any rule already set on the current effect, so with two _rule entries
        // in one block only the second is kept.
        _effect.EffectRule = rule;
    }

    private void AddStatusEffects()
    {
        // Failures in this handler are swallowed. If any of the first three values fail, _effect
        // is left as it was. If only Boost fails, the new effect is already current and keeps the
        // Boost it was constructed with.
        try
        {
            var effect = new CoreGame.Data.Ability.Effects.AddStatusEffect();
            effect.StatusEffect = (CoreGame.Data.Enumerations.StatusEffectType)(Enum.Parse(typeof(CoreGame.Data.Enumerations.StatusEffectType), _parameters[0]));
            effect.Value = ParseFloat(_parameters[1]);
            effect.Counter = int.Parse(_parameters[2]);
            // Because this assignment comes before Boost is parsed, a bad fourth value still
            // leaves the new effect current.
            _effect = effect;

            // Boost is optional. For example, a status name followed by "2,5 3" gives Value 2.5,
            // Counter 3 and Boost 0.
            if (_parameters.Count > 3)
            {
                effect.Boost = int.Parse(_parameters[3]);
            }
            else
            {
                effect.Boost = 0;
            }
        }
        catch
        {

        }
    }

    private void SetupHealEffect()
    {
        var heal = new CoreGame.Data.Ability.Effects.HealEffect();
        heal.Value = ParseFloat(_parameters[0]);
        _effect = heal;
    }

    /// <summary>
    /// Accepts either decimal separator by turning commas into dots and parsing with the invariant
    /// culture, e.g. "0,75" and "0.75" both give 0.75f. A comma used as a thousands separator also
    /// becomes a decimal point, so "1,000" gives 1.
    /// </summary>
    private float ParseFloat(string text) 
    {
        text = text.Replace(",", ".");
        return float.Parse(text, CultureInfo.InvariantCulture); 
    }

    private void SetupDamageEffect()
    {
        var damageEffect = new CoreGame.Data.Ability.Effects.DamageEffect();
        damageEffect.AttackModifier = ParseFloat(_parameters[0]);
        damageEffect.CanCrit = bool.Parse(_parameters[1]);
        damageEffect.BaseCritChance = ParseFloat(_parameters[2]);
        // Multistrike and DamagePlayedBuff are optional as a pair. With exactly three values they
        // default to 1 and 0; with four, index 4 throws ArgumentOutOfRangeException.
        if (_parameters.Count > 3)
        {
            damageEffect.Multistrike = int.Parse(_parameters[3]);
            damageEffect.DamagePlayedBuff = int.Parse(_parameters[4]);
        }
        else
        {
            damageEffect.Multistrike = 1;
            damageEffect.DamagePlayedBuff = 0;
        }
        _effect = damageEffect;
    }

    private void SetupDevouringDamageEffect()
    {
        var damageEffect = new DevouringDmgEffect();
        damageEffect.AttackModifier = ParseFloat(_parameters[0]);
        damageEffect.CanCrit = bool.Parse(_parameters[1]);
        damageEffect.BaseCritChance = ParseFloat(_parameters[2]);
        // Unlike _dmg, this key requires all five values and has no defaults.
        damageEffect.Multistrike = int.Parse(_parameters[3]);
        damageEffect.DamagePlayedBuff = int.Parse(_parameters[4]);
        _effect = damageEffect;
    }

    private void SetupStatusEffectDamageEffect()
    {
        var newEffect = new StatusEffectDamageEffect();
        newEffect.Type = (CoreGame.Data.Enumerations.StatusEffectType)(Enum.Parse(typeof(CoreGame.Data.Enumerations.StatusEffectType), _parameters[0]));
        newEffect.Multiplier = ParseFloat(_parameters[1]);
        newEffect.CanCrit = bool.Parse(_parameters[2]);
        newEffect.BaseCritChance = ParseFloat(_parameters[3]);
        // The optional pair starts at index 4 here, because the status type takes index 0 and
        // shifts everything by one.
        if (_parameters.Count > 4)
        {
            newEffect.Multistrike = int.Parse(_parameters[4]);
            newEffect.DamagePlayedBuff = int.Parse(_parameters[5]);
        }
        else
        {
            newEffect.Multistrike = 1;
            newEffect.DamagePlayedBuff = 0;
        }
        _effect = newEffect;
    }


    /// <summary>
    /// Same layout and defaults as SetupDamageEffect: three required values, then an optional
    /// Multistrike and DamagePlayedBuff pair.
    /// </summary>
    private void SetupRageDamageEffect()
    {
        var newEffect = new Assets.Scripts.CoreGame.Data.Ability.Effects.RageDamageEffect();
        newEffect.AttackModifier = ParseFloat(_parameters[0]);
        newEffect.CanCrit = bool.Parse(_parameters[1]);
        newEffect.BaseCritChance = ParseFloat(_parameters[2]);
        if (_parameters.Count > 3)
        {
            newEffect.Multistrike = int.Parse(_parameters[3]);
            newEffect.DamagePlayedBuff = int.Parse(_parameters[4]);
        }
        else
        {
            newEffect.Multistrike = 1;
            newEffect.DamagePlayedBuff = 0;
        }
        _effect = newEffect;
    }

    private void SetupEnemyStatusEffectDamageEffect()
    {
        var newEffect = new Assets.Scripts.CoreGame.Data.Ability.Effects.EnemyStatusEffectDamage();
        newEffect.StatusEffect = (CoreGame.Data.Enumerations.StatusEffectType)(Enum.Parse(typeof(CoreGame.Data.Enumerations.StatusEffectType), _parameters[0]));
        newEffect.AttackModifier = ParseFloat(_parameters[1]);
        newEffect.CanCrit = bool.Parse(_parameters[2]);
        newEffect.BaseCritChance = ParseFloat(_parameters[3]);
        // All seven values are required here. ReduceStatusEffect at index 6 has no default.
        newEffect.Multistrike = int.Parse(_parameters[4]);
        newEffect.DamagePlayedBuff = int.Parse(_parameters[5]);
        newEffect.ReduceStatusEffect = bool.Parse(_parameters[6]);
        _effect = newEffect;
    }


    private void SetupSelfStatusEffectDamageEffect()
    {
        var newEffect = new SelfStatusEffectDamage();
        newEffect.StatusEffect = (CoreGame.Data.Enumerations.StatusEffectType)(Enum.Parse(typeof(CoreGame.Data.Enumerations.StatusEffectType), _parameters[0]));
        newEffect.AttackModifier = ParseFloat(_parameters[1]);
        newEffect.CanCrit = bool.Parse(_parameters[2]);
        newEffect.BaseCritChance = ParseFloat(_parameters[3]);
        newEffect.Multistrike = int.Parse(_parameters[4]);
        newEffect.DamagePlayedBuff = int.Parse(_parameters[5]);
        // Same seven required values, in the same order, as SetupEnemyStatusEffectDamageEffect.
        newEffect.ReduceStatusEffect = bool.Parse(_parameters[6]);
        _effect = newEffect;
    }

    private void SetupArmorDamageEffect()
    {
        var newEffect = new Assets.Scripts.CoreGame.Data.Ability.Effects.ArmorDamageEffect();
        newEffect.AttackModifier = ParseFloat(_parameters[0]);
        newEffect.CanCrit = bool.Parse(_parameters[1]);
        newEffect.BaseCritChance = ParseFloat(_parameters[2]);
        newEffect.Multistrike = int.Parse(_parameters[3]);
        newEffect.DamagePlayedBuff = int.Parse(_parameters[4]);
        // ReduceArmor at index 5 is optional and defaults to false. The five values before it are
        // required.
        if (_parameters.Count > 5)
        {
            newEffect.ReduceArmor = bool.Parse(_parameters[5]);

        }
        else
        {
            newEffect.ReduceArmor = false;
        }
        _effect = newEffect;
    }

    private void SetupPiercingDamageEffect()
    {
        var effect = new PiercingDamageEffect();
        effect.AttackModifier = ParseFloat(_parameters[0]);
        effect.CanCrit = bool.Parse(_parameters[1]);
        effect.BaseCritChance = ParseFloat(_parameters[2]);
        // Optional pair with the same defaults as _dmg: Multistrike 1 and DamagePlayedBuff 0 when
        // only three values are given.
        if (_parameters.Count > 3)
        {
            effect.Multistrike = int.Parse(_parameters[3]);
            effect.DamagePlayedBuff = int.Parse(_parameters[4]);
        }
        else
        {
            effect.Multistrike = 1;
            effect.DamagePlayedBuff = 0;
        }
        _effect = effect;
    }

    private void SetupArmorEffect()
    {
        var armorEffect = new ArmorEffect();
        armorEffect.Value = int.Parse(_parameters[0]);
        _effect = armorEffect;
    }

    private void SetupArmorMultiplierEffect()
    {
        var armorMultiplier = new ArmorMutiplier();
        armorMultiplier.Multiplier = int.Parse(_parameters[0]);
        _effect = armorMultiplier;
    }

    private void SetupCrushEffect()
    {
        var crush = new CrushEffect();
        crush.Damage = ParseFloat(_parameters[0]);
        crush.Multistrike = int.Parse(_parameters[1]);
        crush.DamagePlayedBuff = int.Parse(_parameters[2]);
        // BaseCritChance and CanCrit are optional as a pair and default to 0 and false. Damage,
        // Multistrike and DamagePlayedBuff are always required.
        if (_parameters.Count > 3)
        {
            crush.BaseCritChance = ParseFloat(_parameters[3]);
            crush.CanCrit = bool.Parse(_parameters[4]);
        }
        else
        {
            crush.BaseCritChance = 0;
            crush.CanCrit = false;
        }
        _effect = crush;
    }

    private void SetupUnplayableEffect()
    {
        var unplayable = new Assets.Scripts.CoreGame.Data.Ability.Effects.UnplayableCardEffect();
        _effect = unplayable;
    }

    private void SetupBurnEffect()
    {
        var burnCardEffect = new BurnEffect();
        _effect = burnCardEffect;
    }

    private void SetupGraceEffect()
    {
        var purge = new GraceCardEffect();
        _effect = purge;
    }

    private void SetupPurgeEffect()
    {
        var purge = new PurgeCardEffect();
        purge.Value = int.Parse(_parameters[0]);

        // Modificator is optional and falls back to Buffs when only the value is given.
        if (_parameters.Count > 1)
        {
            purge.Modificator = (Assets.Scripts.CoreGame.Enumerations.Modificators)(Enum.Parse(typeof(Assets.Scripts.CoreGame.Enumerations.Modificators), _parameters[1]));
        }
        else
        {
            purge.Modificator = Assets.Scripts.CoreGame.Enumerations.Modificators.Buffs;
        }
        _effect = purge;
    }

    private void SetupAmplifyEffect()
    {
        var amplify = new AmplifyCardEffect();
        amplify.Value = int.Parse(_parameters[0]);

        // Same rule as SetupPurgeEffect: a second value must be a Modificators name, and Buffs is
        // used without one.
        if (_parameters.Count > 1)
        {
            amplify.Modificator = (Assets.Scripts.CoreGame.Enumerations.Modificators)(Enum.Parse(typeof(Assets.Scripts.CoreGame.Enumerations.Modificators), _parameters[1]));
        }
        else
        {
            amplify.Modificator = Assets.Scripts.CoreGame.Enumerations.Modificators.Buffs;
        }
        _effect = amplify;
    }

    private void SetupFinisherEffect()
    {
        var finisher = new FinisherCardEffect();
        // Read with ParseFloat, so the multiplier may use either decimal separator.
        finisher.DamageMultiplier = ParseFloat(_parameters[0]);
        _effect = finisher;
    }

    private void SetupStealEffect()
    {
        var steal = new Assets.Scripts.CoreGame.Data.Ability.Effects.StealCardEffect();
        steal.Value = int.Parse(_parameters[0]);
        _effect = steal;
    }

    private void SetupRequisitionEffect()
    {
        var requisition = new Assets.Scripts.CoreGame.Data.Ability.Effects.RequisitionCardEffect();
        requisition.Value = int.Parse(_parameters[0]);
        _effect = requisition;
    }

    private void SetupAugumentEffect()
    {
        var augume = new Assets.Scripts.CoreGame.Data.Ability.Effects.AugmentCardEffect();
        augume.Type = (CoreGame.Data.Enumerations.StatusEffectType)(Enum.Parse(typeof(CoreGame.Data.Enumerations.StatusEffectType), _parameters[0]));
        augume.Multiplier = ParseFloat(_parameters[1]);
        _effect = augume;
    }

    private void SetupAnathemaEffect()
    {
        var anathema = new AnathemaCardEffectcs();
        _effect = anathema;
    }

    private void SetupStealthEffect()
    {
        var stealthCardEffect = new StealthEffect();
        _effect = stealthCardEffect;
    }
    private void SetupDizzyEffect()
    {
        var dizzyCardEffect = new DizzyEffect();
        _effect = dizzyCardEffect;
    }

    private void SetupEtherealEffect()
    {
        var ethereal = new EtherealEffect();
        _effect = ethereal;
    }

    private void SetupRouletteEffect()
    {
        var newEffect = new RouletteEffect();

        // With no value IsDelayed is false. Otherwise the first value must be True or False, in
        // any letter case.
        if (_parameters == null || _parameters.Count == 0)
        {
            newEffect.IsDelayed = false;
        }
        else
        {
            newEffect.IsDelayed = bool.Parse(_parameters[0]);

        }
        _effect = newEffect;
    }

    private void SetupCreateXSpecificCardEffect()
    {
        var newEffect = new CreateXSpecificCard();
        // Values are card id, copy count and pile name, in the order ParseEffectToString writes
        // them. The card id must be a single token.
        newEffect.CardId = _parameters[0];
        newEffect.CardCopyCount = int.Parse(_parameters[1]);
        newEffect.Pile = (PileType)Enum.Parse(typeof(PileType), _parameters[2]);
        _effect = newEffect;
    }

    private void SetupCreateXCardsSpecificColorEffect()
    {
        var newEffect = new CreateXCardsOfSpecificColor();
        // Mana type name, card count, then pile name. All three are required.
        newEffect.ManaType = (CoreGame.Data.Ability.AbilityManaType)Enum.Parse(typeof(CoreGame.Data.Ability.AbilityManaType), _parameters[0]);
        newEffect.CardCount = int.Parse(_parameters[1]);
        newEffect.Pile = (PileType)Enum.Parse(typeof(PileType), _parameters[2]);
        _effect = newEffect;
    }

    private void SetupTemporaryEffect()
    {
        var temporary = new TemporaryCardEffect();
        _effect = temporary;
    }

    private void SetupAdditionalSkillsCount()
    {
        var skills = new AddSkillsEffect();
        // Reads the count written under _drawXCards. A missing or non-integer value throws.
        skills.SkillsCount = int.Parse(_parameters[0]);
        _effect = skills;
    }

    private void SetupDiscardCardEffect()
    {
        var discard = new DiscradCardEffect();
        discard.DiscardCardCount = int.Parse(_parameters[0]);
        _effect = discard;
    }

    /// <summary>
    /// Copies the collected effect references into the ability's own list, replacing any effects it
    /// had. The next read clears _effects without touching this list.
    /// </summary>
    private void AddAbilityEffects()
    {
        _ability.Effects.Clear();
        _ability.Effects.AddRange(_effects);
    }

    private void ParsAbilitySuccessChance()
    {
        // Read with ParseFloat, so both 0.9 and 0,9 are accepted.
        _ability.SuccessChance = ParseFloat(_parameters[0]);
    }
    private void ParsAbilityPossibleTarget()
    {
        _ability.PossibleTarget = (CoreGame.Data.Enumerations.TargetType)Enum.Parse(typeof(CoreGame.Data.Enumerations.TargetType), _parameters[0]);
    }

    /// <summary>
    /// Text fields store the first value as given. Any further tokens in the entry are ignored.
    /// </summary>
    private void ParsAbilityAnim()
    {
        _ability.Anim = _parameters[0];
    }

    private void ParsAbilityFx()
    {
        _ability.Fx = _parameters[0];
    }

    private void ParsAbilitySfx()
    {
        _ability.Sfx = _parameters[0];
    }

    private void ParsAbilityIcon()
    {
        _ability.Icon = _parameters[0];
    }
    private void ParsAbilityId()
    {
        _ability.Id = _parameters[0];
    }
    private void ParseAbilityName() 
    { 
        // Reverses the space-to-hyphen step in ParseBaseInfoToString, e.g. Fire-Bolt becomes Fire
        // Bolt. A name entered with spaces but no hyphens keeps only its first word, since only
        // index 0 is read.
        _ability.Name = _parameters[0].Replace("-"," "); 
    }
    private void ParseAbilityRarityLevel() 
    {
        _ability.RarityLevel = (AbilityRarityLevel)Enum.Parse(typeof(AbilityRarityLevel), _parameters[0]); 
    }
    private void ParseAbilityAbilityType() 
    { 
        _ability.AbilityType = (AbilityType)Enum.Parse(typeof(AbilityType), _parameters[0]); 
    }
    private void ParseCost() 
    { 
        _ability.Cost = int.Parse(_parameters[0]); 
    }

    private void ParseCurrencyCost()
    {
        _ability.CurrencyCost = int.Parse(_parameters[0]);
    }

    private void ParseAbilityManaType() 
    { 
        _ability.AbilityManaType = (CoreGame.Data.Ability.AbilityManaType)Enum.Parse(typeof(CoreGame.Data.Ability.AbilityManaType), _parameters[0]); 
    }

    /// <summary>
    /// Replaces the whole tag list with the listed values. Each value must be an AbilityTag name,
    /// and a name listed twice is added twice.
    /// </summary>
    private void ParseAbilityTag()
    {
        _ability.Tags.Clear();
        for (int i = 0; i < _parameters.Count; i++)
        {
            _ability.Tags.Add((AbilityTag)Enum.Parse(typeof(AbilityTag), _parameters[i]));
        }
    }
}
