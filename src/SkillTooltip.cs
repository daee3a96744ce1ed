/*
 * Builds the keyword tooltips shown beside a skill card: for each effect of an ability it formats
 * localized titles and descriptions and places one pooled list item per distinct key under this
 * component. Show resets the pool, the key map and the switch set, then CreateAbilityTooltips
 * walks the effects and hands each to RefillTooltip with an InstantEffectType, which calls a
 * specialised builder per effect kind; rule tooltips follow each effect. All builders share one
 * StringBuilder and one dictionary of created items, so the first item made for a key wins and
 * later ones with that key are skipped. Card ids gathered while processing an effect are shown as
 * previews in the global cards container. Hide disables both pools and drops the queued card ids.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Assets.Scripts.CoreGame;
using CoreGame.Abilities;
using CoreGame.Characters;
using CoreGame.Data.Ability;
using CoreGame.Data.Ability.Effects;
using CoreGame.Constans;
using Assets.Scripts.CoreGame.Data;
using Assets.Scripts.CoreGame.Data.Ability;
using Assets.Scripts.CoreGame.Data.Ability.Effects;
using CoreGame.Data.Characters;
using CoreGame.Data.Enumerations;
using Assets.Scripts.CoreGame.Data.Souls;
using Assets.Scripts.CoreGame.Enumerations;
using Extensions;
using Tools.Pooling;
using Assets.Scripts.Visuals.UI;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Unity component placed on the tooltip panel; its own transform is the parent of every list item
/// created through GetTooltipListItem.
/// </summary>
public class SkillTooltip : MonoBehaviour
{
    /// <summary>
    /// Serialized flag read only by GetTooltipListItem when it sets the scale of a new list item.
    /// </summary>
    [SerializeField]
    private bool _isAICard;

    /// <summary>
    /// Source of the localized headers, names and descriptions looked up by InstantEffectType,
    /// StatusEffectType, rule type and verb tag; the description strings are passed to
    /// AppendFormat, so their placeholders are filled by position with the arguments each builder
    /// supplies.
    /// </summary>
    [SerializeField] 
    private EffectDescription _descriptionInfo;

    /// <summary>
    /// Prefab cloned by _objectPool; each tooltip entry is one instance whose title and description
    /// are set through SetData.
    /// </summary>
    [SerializeField]
    private SkillTooltipListItem _skillTooltipListItemPref;

    [SerializeField]
    private RectTransform _canvas;

    /// <summary>
    /// Background sprite given to list items when the ability in _ability has the Red mana type.
    /// </summary>
    [SerializeField]
    private Sprite _redTooltipSprite;

    /// <summary>
    /// Background sprite for every other case, including when _ability is null.
    /// </summary>
    [SerializeField]
    private Sprite _blueTooltipSprite;

    /// <summary>
    /// Pool of list items, created by Initialize with a parent container or by Show without one if
    /// Initialize never ran; Show disables every pooled item before building the next set.
    /// </summary>
    private ObjectPool<SkillTooltipListItem> _objectPool;

    /// <summary>
    /// Pool of card previews built from the card tooltip prefab in the UI settings;
    /// CreateCardTooltip destroys its contents and refills it whenever there are cards to show.
    /// </summary>
    private ObjectPool<CardLI> _cardObjectPool;

    /// <summary>
    /// Items created during the current Show, keyed by effect or status enum names, rule type
    /// names, localized titles, or the fixed keys DMGBoost and SEBoost. Every builder checks the
    /// key before adding, so the first entry for a key wins; an ability with two HealEffects, for
    /// example, gets one Heal entry worded from the first.
    /// </summary>
    private Dictionary<string, SkillTooltipListItem> _tooltipsMap;

    /// <summary>
    /// Scratch buffer shared by every builder. Methods clear it before formatting and read ToString
    /// before calling another builder, because nested calls such as CreateBoostTooltip clear it
    /// too; anything formatted without a preceding Clear is appended to whatever text is still in
    /// it.
    /// </summary>
    private StringBuilder _stringBuilder = new StringBuilder();

    /// <summary>
    /// Ability whose tooltips are being built. CreateAbilityTooltips and RefillTooltip overwrite
    /// it, so it holds the most recently processed ability; GetTooltipListItem reads its mana type
    /// to choose the sprite, and RefillTooltip passes it to the damage builders.
    /// </summary>
    private Ability _ability;

    /// <summary>
    /// Card ids queued for preview by TrickEffect and CreateXSpecificCard. CreateAbilityTooltips
    /// clears it before each effect and Hide clears it too, so a RefillTooltip call previews only
    /// the cards queued for the effect being processed.
    /// </summary>
    private List<string> _cardsToAdd = new List<string>();

    /// <summary>
    /// Ids of abilities expanded through SwitchToXEffect during this Show. The root ability is not
    /// added, so if A switches to B and B back to A, B is expanded, then A once more, and A's
    /// second switch finds B already in the set and the recursion ends.
    /// </summary>
    private HashSet<string> _switchedAbilityIds = new HashSet<string>();

    /// <summary>
    /// Creates the two pools if absent, populates the list-item pool and empties the key map.
    /// Populate runs on every call, not only when the pool is new, with tooltipsInitialPopupaltion
    /// defaulting to 4.
    /// </summary>
    public void Initialize(Transform tooltipContainer, int tooltipsInitialPopupaltion = 4)
    {
        if (_objectPool == null)
        {
            // The container given here goes to the pool; items handed out are still reparented to
            // this component by GetTooltipListItem.
            _objectPool = new ObjectPool<SkillTooltipListItem>(_skillTooltipListItemPref, tooltipContainer);
        }

        if (_cardObjectPool == null)
        {
            // Card previews get no container from the pool; CreateCardTooltip parents each one to
            // the global cards container when it is shown.
            _cardObjectPool = new ObjectPool<CardLI>(GameSettings.UiSettings.CardTooltipPref);
        }

        if (_cardObjectPool == null)
        {
            _cardObjectPool = new ObjectPool<CardLI>(GameSettings.UiSettings.CardTooltipPref);
        }

        _objectPool.Populate(tooltipsInitialPopupaltion);

        if (_tooltipsMap == null)
        {
            _tooltipsMap = new Dictionary<string, SkillTooltipListItem>();
        }
        // Clears a map that already existed as well, so keys from an earlier Show cannot suppress
        // tooltips after re-initialising.
        _tooltipsMap.Clear();
    }

    /// <summary>
    /// Hides all this component shows: disables both pools' objects, deactivates the shared cards
    /// container and drops queued card ids. The pools are null-checked, but
    /// GlobalSkillTooltip.Instance is dereferenced directly, so it must be set before Hide runs.
    /// </summary>
    public void Hide()
    {
        if (_objectPool != null)
        {
            _objectPool.DisableAll();
        }

        if (_cardObjectPool != null)
        {
            _cardObjectPool.DisableAll();
        }

        GlobalSkillTooltip.Instance.CardsContainer.SetActive(false);
        _cardsToAdd.Clear();
    }

    /// <summary>
    /// Empties the key map so the next builder calls start fresh. When the map does not exist yet,
    /// Initialize(null) runs first, which also creates the pools and populates the list-item pool
    /// with the default count and no container.
    /// </summary>
    public void ClearMap()
    {
        if (_tooltipsMap == null)
        {
            Initialize(null);
        }

        _tooltipsMap.Clear();
    }

    /// <summary>
    /// Public entry point: resets shared state in a fixed order, then builds every tooltip for
    /// ability. Items are disabled and the map and switch set cleared before CreateAbilityTooltips
    /// because each builder skips keys already present, so leftovers from the previous ability
    /// would block the new entries.
    /// </summary>
    public void Show(Ability ability, Transform container, Character caster, Transform cardTooltipContainer, TargetType targetType)
    {
        _ability = ability;
        if (_objectPool == null)
        {
            _objectPool = new ObjectPool<SkillTooltipListItem>(_skillTooltipListItemPref);
        }
        if (_stringBuilder == null)
        {
            _stringBuilder = new StringBuilder();
        }
        _stringBuilder.Clear();

        // Returns the previous Show's items to the pool before new ones are requested.
        _objectPool.DisableAll();
        if (_tooltipsMap == null)
        {
            _tooltipsMap = new Dictionary<string, SkillTooltipListItem>();
        }
        _tooltipsMap.Clear();
        // Without this, an ability expanded by a switch in an earlier Show would be skipped now.
        _switchedAbilityIds.Clear();
        CreateAbilityTooltips(ability, container, caster, cardTooltipContainer, targetType);

        // Sums the rect heights of the items now in the map; items without a RectTransform add
        // nothing.
        float height = 0f;
        
        foreach (var valuePair in _tooltipsMap)
        {
            var toolTip = valuePair.Value.GetComponent<RectTransform>();

            if (toolTip != null)
            {
                height += toolTip.rect.height;
            }
        }
    }

    /// <summary>
    /// Walks ability.Effects in order, sends each to RefillTooltip with the InstantEffectType that
    /// selects its strings, then adds any rule tooltip. A null ability produces nothing. The
    /// charges keyword comes first and is keyed by its localized title.
    /// </summary>
    private void CreateAbilityTooltips(Ability ability, Transform textTooltipConntainer,
        Character caster, Transform cardTooltipContainer, TargetType targetType)
    {
        if (ability == null)
        {
            return;
        }

        _ability = ability;

        // Both checks must pass: the ability's own Charges and the runtime count AbilityHelper
        // reports for its id; zero from either skips the keyword.
        if (ability.Charges > 0)
        {
            if (AbilityHelper.GetChargesForAbility(ability.Id) > 0)
            {
                string title = I2.Loc.LocalizationManager.GetTranslation("Keyword/Keyword_Charges");
                string description = I2.Loc.LocalizationManager.GetTranslation("Keyword/Keyword_Charges_descr");
                if (!_tooltipsMap.ContainsKey(title))
                {
                    // Keyed by title, so the charges entry is added at most once per Show, even
                    // when a switched ability also has charges.
                    var tooltipItem = GetTooltipListItem(description, title, textTooltipConntainer);
                    _tooltipsMap.Add(title, tooltipItem);
                }
            }
        }

        foreach (var effect in ability.Effects)
        {
            // Both shared buffers are reset per effect; _cardsToAdd in particular must start empty
            // so that previews shown at the end of RefillTooltip belong to this effect only.
            _stringBuilder.Clear();
            _cardsToAdd.Clear();

            // First dispatch chain, for damned, sacrifice and status-damage effects. It is
            // separate from the next chain, so an effect matching a test in each is passed to
            // RefillTooltip twice, once per InstantEffectType.
            if (effect is SelfStatusEffectDamage)
            {
                RefillTooltip(InstantEffectType.SelfStatusEffectDmg, textTooltipConntainer, effect, ability, caster, cardTooltipContainer, targetType);
            } 
            else if (effect is EvokeDamnedsEffect)
            {
                RefillTooltip(InstantEffectType.EvokeDamned, textTooltipConntainer, effect, ability, caster, cardTooltipContainer, targetType);
            }
            else if (effect is ScorchDamnedEffect)
            {
                RefillTooltip(InstantEffectType.ScorchDamned, textTooltipConntainer, effect, ability, caster, cardTooltipContainer, targetType);
            }
            else if (effect is SummonDamnedEffect)
            {
                RefillTooltip(InstantEffectType.SummonDamnedEffect, textTooltipConntainer, effect, ability, caster, cardTooltipContainer, targetType);
            }
            else if (effect is EnemyStatusEffectDamage)
            {
                RefillTooltip(InstantEffectType.EnemyStatusEffectDmg, textTooltipConntainer, effect, ability, caster, cardTooltipContainer, targetType);
            } 
            else if (effect is SacrificeDamnedAddStatusEffect)
            {
                RefillTooltip(InstantEffectType.SacrificeDamnedAddStatusEffect, textTooltipConntainer, effect, ability, caster, cardTooltipContainer, targetType);
            }
            else if (effect is SacrificeDamnedRegenArmor)
            {
                RefillTooltip(InstantEffectType.SacrificeDamnedArmorRegen, textTooltipConntainer, effect, ability, caster, cardTooltipContainer, targetType);
            }
            else if (effect is SacrificeDamnedHealEffect)
            {
                RefillTooltip(InstantEffectType.SacrificeDamnedHeal, textTooltipConntainer, effect, ability, caster, cardTooltipContainer, targetType);
            }
            else if (effect is BanishDamnedEffect)
            {
                RefillTooltip(InstantEffectType.BanishDamned, textTooltipConntainer, effect, ability, caster, cardTooltipContainer, targetType);
            }
            else if (effect is BindTheDamnedEffect)
            {
                RefillTooltip(InstantEffectType.BindTheDamned, textTooltipConntainer, effect, ability, caster, cardTooltipContainer, targetType);
            }
            else if (effect is SacrificeDamnedDamageEffect)
            {
                RefillTooltip(InstantEffectType.SacrificeDamnedDamage, textTooltipConntainer, effect, ability, caster, cardTooltipContainer, targetType);
            }
            else if (effect is SlaveryEffect)
            {
                RefillTooltip(InstantEffectType.Slavery, textTooltipConntainer, effect, ability, caster, cardTooltipContainer, targetType);
            }
            else if (effect is RegroupEffect)
            {
                RefillTooltip(InstantEffectType.Regroup, textTooltipConntainer, effect, ability, caster, cardTooltipContainer, targetType);
            }

            // Second dispatch chain. Because is also matches derived types, the first true test
            // decides the InstantEffectType; DamageEffect is tested after the other damage kinds,
            // so any type derived from it that has its own test above is caught there first.
            if (effect is AddStatusEffect)
            {
                RefillTooltip(InstantEffectType.AddStatusEffect, textTooltipConntainer, effect, ability, caster, cardTooltipContainer, targetType);
            }
            else if (effect is HealEffect)
            {
                RefillTooltip(InstantEffectType.Heal, textTooltipConntainer, effect, ability, caster, cardTooltipContainer, targetType);
            }
            else if (effect is AddSkillsEffect)
            {
                RefillTooltip(InstantEffectType.DrawXCards, textTooltipConntainer, effect, ability, caster, cardTooltipContainer, targetType);
            }
            else if (effect is TemporaryCardEffect)
            {
                RefillTooltip(InstantEffectType.Temporary, textTooltipConntainer, effect, ability, caster, cardTooltipContainer, targetType);
            }
            else if (effect is UnplayableCardEffect)
            {
                RefillTooltip(InstantEffectType.Unplayable, textTooltipConntainer, effect, ability, caster, cardTooltipContainer, targetType);
            }
            else if (effect is DiscradCardEffect)
            {
                RefillTooltip(InstantEffectType.DiscardXCard, textTooltipConntainer, effect, ability, caster, cardTooltipContainer, targetType);
            }
            else if (effect is PiercingDamageEffect)
            {
                RefillTooltip(InstantEffectType.Piercing, textTooltipConntainer, effect, ability, caster, cardTooltipContainer, targetType);
            }
            else if (effect is CrushEffect)
            {
                RefillTooltip(InstantEffectType.Crush, textTooltipConntainer, effect, ability, caster, cardTooltipContainer, targetType);
            }
            else if (effect is BurnEffect)
            {
                RefillTooltip(InstantEffectType.Burn, textTooltipConntainer, effect, ability, caster, cardTooltipContainer, targetType);
            }
            else if (effect is CreateXCardsOfSpecificColor)
            {
                RefillTooltip(InstantEffectType.CreateXCardsSpecificsColor, textTooltipConntainer, effect, ability, caster, cardTooltipContainer, targetType);
            }
            else if (effect is CreateXSpecificCard)
            {
                RefillTooltip(InstantEffectType.CreateXSpecificCards, textTooltipConntainer, effect, ability, caster, cardTooltipContainer, targetType);
            }
            else if (effect is RouletteEffect)
            {
                RefillTooltip(InstantEffectType.Roulette, textTooltipConntainer, effect, ability, caster, cardTooltipContainer, targetType);
            }
            else if (effect is StealthEffect)
            {
                RefillTooltip(InstantEffectType.Stealth, textTooltipConntainer, effect, ability, caster, cardTooltipContainer, targetType);
            }
            else if (effect is DizzyEffect)
            {
                RefillTooltip(InstantEffectType.Dizzy, textTooltipConntainer, effect, ability, caster, cardTooltipContainer, targetType);
            }
            else if (effect is EtherealEffect)
            {
                RefillTooltip(InstantEffectType.Ethereal, textTooltipConntainer, effect, ability, caster, cardTooltipContainer, targetType);
            }
            else if (effect is AnathemaCardEffectcs)
            {
                RefillTooltip(InstantEffectType.Anathema, textTooltipConntainer, effect, ability, caster, cardTooltipContainer, targetType);
            }
            else if (effect is GraceCardEffect)
            {
                RefillTooltip(InstantEffectType.Grace, textTooltipConntainer, effect, ability, caster, cardTooltipContainer, targetType);
            }
            else if (effect is PurgeCardEffect)
            {
                RefillTooltip(InstantEffectType.Purge, textTooltipConntainer, effect, ability, caster, cardTooltipContainer, targetType);
            }
            else if (effect is AmplifyCardEffect)
            {
                RefillTooltip(InstantEffectType.Amplify, textTooltipConntainer, effect, ability, caster, cardTooltipContainer, targetType);
            }
            else if (effect is FinisherCardEffect)
            {
                RefillTooltip(InstantEffectType.Finisher, textTooltipConntainer, effect, ability, caster, cardTooltipContainer, targetType);
            }
            else if (effect is StealCardEffect)
            {
                RefillTooltip(InstantEffectType.Steal, textTooltipConntainer, effect, ability, caster, cardTooltipContainer, targetType);
            } 
            else if (effect is RequisitionCardEffect)
            {
                RefillTooltip(InstantEffectType.Requisition, textTooltipConntainer, effect, ability, caster, cardTooltipContainer, targetType);
            }
            else if (effect is AugmentCardEffect)
            {
                RefillTooltip(InstantEffectType.Augment, textTooltipConntainer, effect, ability, caster, cardTooltipContainer, targetType);
            }
            else if (effect is ChainCardEffect)
            {
                RefillTooltip(InstantEffectType.Chain, textTooltipConntainer, effect, ability, caster, cardTooltipContainer, targetType);
            }
            else if (effect is TrickEffect)
            {
                RefillTooltip(InstantEffectType.Trick, textTooltipConntainer, effect, ability, caster, cardTooltipContainer, targetType);
            }
            else if (effect is RestoreEffect)
            {
                RefillTooltip(InstantEffectType.Restore, textTooltipConntainer, effect, ability, caster, cardTooltipContainer, targetType);
            }
            else if (effect is DevouringDmgEffect)
            {
                RefillTooltip(InstantEffectType.Devouring, textTooltipConntainer, effect, ability, caster, cardTooltipContainer, targetType);
            }
            else if (effect is SwitchToXEffect)
            {
                // For a switch effect, the target ability's tooltips are also built. They are
                // parented to this component, and the current enemy is passed as caster, or the
                // caller's caster when no enemy is set. Each target ability is built once per Show.
                var switchEffect = effect as SwitchToXEffect;
                RefillTooltip(InstantEffectType.SwitchToX, textTooltipConntainer, effect, ability, caster, cardTooltipContainer, targetType);
                var switchedAbility = AbilityDatabase.GetAbilityById(switchEffect.AbilityId);
                if (switchedAbility != null && _switchedAbilityIds.Add(switchedAbility.Id))
                {
                    var switchCaster = GameData.Current?.BattleData?.CurrentEnemy ?? caster;
                    // After this call _ability refers to the most recently expanded ability, so
                    // the rule tooltip for this switch effect, added just below, takes that
                    // ability's sprite.
                    CreateAbilityTooltips(switchedAbility, transform, switchCaster, cardTooltipContainer, targetType);
                }
            }
            else if (effect is EradicateSoulshardsEffect)
            {
                RefillTooltip(InstantEffectType.EradicateSoulshards, textTooltipConntainer, effect, ability, caster, cardTooltipContainer, targetType);
            }
            else if (effect is ArmorDamageEffect)
            {
                RefillTooltip(InstantEffectType.ArmorDamage, textTooltipConntainer, effect, ability, caster, cardTooltipContainer, targetType);
            }
            else if (effect is ArmorEffect)
            {
                RefillTooltip(InstantEffectType.Armor, textTooltipConntainer, effect, ability, caster, cardTooltipContainer, targetType);
            }
            else if (effect is DelayArmorEffect)
            { 
                RefillTooltip(InstantEffectType.DelayArmor, textTooltipConntainer, effect, ability, caster, cardTooltipContainer, targetType);
            }
            else if (effect is DelayHpEffect)
            {
                RefillTooltip(InstantEffectType.DelayHp, textTooltipConntainer, effect, ability, caster, cardTooltipContainer, targetType);
            }
            else if (effect is DelayStatusEffect)
            {
                RefillTooltip(InstantEffectType.DelayStatusEffect, textTooltipConntainer, effect, ability, caster, cardTooltipContainer, targetType);
            }
            else if (effect is ArmorMutiplier)
            {
                RefillTooltip(InstantEffectType.ArmorMultilierEffect, textTooltipConntainer, effect, ability, caster, cardTooltipContainer, targetType);
            }
            else if (effect is DamageEffect)
            {
                RefillTooltip(InstantEffectType.Damage, textTooltipConntainer, effect, ability, caster, cardTooltipContainer, targetType);
            }

            // Rule tooltips are added for every effect that carries a rule, whichever chain
            // matched, or even if none did.
            if (effect.EffectRule != null)
            {
                ShowRuleTooltip(effect.EffectRule, textTooltipConntainer, caster, effect, ability);
            }
        }
    }

    /// <summary>
    /// Names the side a rule checks: the caster's translated name when the rule targets the caster,
    /// when the rule targets the effect's target and that target is the caster, or when the ability
    /// can only target its caster and the effect hits the target; otherwise the generic enemy
    /// keyword. A rule on Target for an effect whose Target is Caster yields the caster's name.
    /// </summary>
    private static string GetRuleTarget(RuleData ruleData, Character caster, Effect e, Ability ability)
    {
        if (ruleData.Target == RuleTargetType.Caster ||
            (e.Target == AbilityEffectTarget.Caster && ruleData.Target == RuleTargetType.Target) ||
            (ability.PossibleTarget == TargetType.Caster && e.Target == AbilityEffectTarget.Target))
        {
            return I2.Loc.LocalizationManager.GetTranslation(caster.Name);
        }
        else
        {
            return I2.Loc.LocalizationManager.GetTranslation("Keyword/Keyword_enemy");
        }
    }

    /// <summary>
    /// Adds one entry per rule type, keyed by the rule type's name, so a second effect with a rule
    /// of the same type adds nothing even when its parameters differ. Rule types not handled below
    /// produce no tooltip. Each formatted branch fills the description by position, with the target
    /// from GetRuleTarget first.
    /// </summary>
    private void ShowRuleTooltip(RuleData ruleData, Transform tooltipContainer, Character caster, Effect e, Ability ability)
    {
        var title = _descriptionInfo.GetRuleHeader(ruleData.RuleType);
        var description = _descriptionInfo.GetRuleDescription(ruleData.RuleType);

        _stringBuilder.Clear();
        // This rule takes no parameters, so its description is used unformatted.
        if (ruleData.RuleType == RuleAttribute.AbilityIsUsedFirstTime)
        {
            if (_tooltipsMap.ContainsKey(ruleData.RuleType.ToString()))
            {
                return;
            }
            else
            {
                var tooltipItem = GetTooltipListItem(description, title, tooltipContainer);
                _tooltipsMap.Add(ruleData.RuleType.ToString(), tooltipItem);
            }
        }
        else if (ruleData.RuleType == RuleAttribute.CharacterHasASpecifiedHPValue)
        {
            var target = GetRuleTarget(ruleData, caster, e, ability);

            int hpValue = ruleData.intParameter;
            string comparison = "Keyword/Keyword_If_Lower".Translate();
            // TypeOfComparison 0 selects the higher wording and any other value the lower one;
            // with intParameter 30 and comparison 0, the description gets the target, 30 and the
            // higher keyword.
            if (ruleData.TypeOfComparison == 0)
            {
                comparison = "Keyword/Keyword_If_Higher".Translate();
            }
            var descr = _stringBuilder.AppendFormat(description, target, hpValue, comparison).ToString();
            if (_tooltipsMap.ContainsKey(ruleData.RuleType.ToString()))
            {
                return;
            }
            else
            {
                var tooltipItem = GetTooltipListItem(descr, title, tooltipContainer);
                _tooltipsMap.Add(ruleData.RuleType.ToString(), tooltipItem);
            }
        }
        else if (ruleData.RuleType == RuleAttribute.CharacterHasASpecifiedArmorValue)
        {
            var target = GetRuleTarget(ruleData, caster, e, ability);

            // Same layout as the HP rule: target, intParameter, then the higher or lower wording.
            var hpArmorValue = ruleData.intParameter;
            var comparison = "Keyword/Keyword_If_Lower".Translate();
            if (ruleData.TypeOfComparison == 0)
            {
                comparison = "Keyword/Keyword_If_Higher".Translate();
            }

            var descr = _stringBuilder.AppendFormat(description, target, hpArmorValue, comparison).ToString();
            if (_tooltipsMap.ContainsKey(ruleData.RuleType.ToString()))
            {
                return;
            }
            else
            {
                var tooltipItem = GetTooltipListItem(descr, title, tooltipContainer);
                _tooltipsMap.Add(ruleData.RuleType.ToString(), tooltipItem);
            }
        }
        else if (ruleData.RuleType == RuleAttribute.CharacterHasSpecifiedStatusEffect)
        {
            var target = GetRuleTarget(ruleData, caster, e, ability);

            var has = "Keyword/Keyword_If_Has".Translate();
            // Negation swaps the has wording for the hasn't wording; the status name comes from
            // the description database in the UI settings rather than from _descriptionInfo.
            if (ruleData.Negation)
            {
                has = "Keyword/Keyword_If_Hasnt".Translate();
            }

            var statusEffect = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(ruleData.StatusEffect);

            var descr = _stringBuilder.AppendFormat(description, target, has, statusEffect).ToString();
            if (_tooltipsMap.ContainsKey(ruleData.RuleType.ToString()))
            {
                return;
            }
            else
            {
                var tooltipItem = GetTooltipListItem(descr, title, tooltipContainer);
                _tooltipsMap.Add(ruleData.RuleType.ToString(), tooltipItem);
            }
        }
        else if (ruleData.RuleType == RuleAttribute.CharacterHasAnyTypeBuffOrDebuff)
        {
            var target = GetRuleTarget(ruleData, caster, e, ability);

            // This rule uses the has-any wording, while its negated form reuses the hasn't keyword
            // of the specified-status rule.
            var has = "Keyword/Keyword_If_HasAny".Translate();
            if (ruleData.Negation)
            {
                has = "Keyword/Keyword_If_Hasnt".Translate();
            }

            string buffType = "Keyword/Keyword_Buff".Translate();
            // Only StatusEffectModificator.Debuff selects the debuff keyword; every other value
            // reads as buff.
            if (ruleData.BuffType == StatusEffectModificator.Debuff)
            {
                buffType = "Keyword/Keyword_Debuff".Translate();
            }
            var descr = _stringBuilder.AppendFormat(description, target, has, buffType).ToString();
            if (_tooltipsMap.ContainsKey(ruleData.RuleType.ToString()))
            {
                return;
            }
            else
            {
                var tooltipItem = GetTooltipListItem(descr, title, tooltipContainer);
                _tooltipsMap.Add(ruleData.RuleType.ToString(), tooltipItem);
            }
        }
        else if (ruleData.RuleType == RuleAttribute.CharacterHasDealtAnyDamage)
        {
            var target = GetRuleTarget(ruleData, caster, e, ability);

            var has = "Keyword/Keyword_If_Has".Translate();
            if (ruleData.Negation)
            {
                has = "Keyword/Keyword_If_Hasnt".Translate();
            }

            // This description takes only two arguments: the target and the has or hasn't wording.
            var descr = _stringBuilder.AppendFormat(description, target, has).ToString();
            if (_tooltipsMap.ContainsKey(ruleData.RuleType.ToString()))
            {
                return;
            }
            else
            {
                var tooltipItem = GetTooltipListItem(descr, title, tooltipContainer);
                _tooltipsMap.Add(ruleData.RuleType.ToString(), tooltipItem);
            }
        }
    }

    /// <summary>
    /// Adds the armor multiplier entry, keyed by the effect's EffectType name. Target text is the
    /// caster's name for self effects; for a Hero caster it is the enemy keyword when no enemy is
    /// set and the current enemy's translated name otherwise; any other caster on a non-self effect
    /// leaves it empty. GameData.Current.BattleData is read directly, so it must exist for non-self
    /// effects. The builder is not cleared here; RefillTooltip clears it on entry.
    /// </summary>
    private void ShowArmorMultiplierTooltip(ArmorMutiplier e, Ability ability, Character caster, Transform container, TargetType targetType)
    {
        var description = _descriptionInfo.GetInstantEffectDescription(e.EffectType);
        var name = _descriptionInfo.GetInstantEffectName(e.EffectType);
        var header = _descriptionInfo.GetInstantEffectHeader(e.EffectType);

        var target = "";
        if (isSelfEffect(e, targetType))
        {
            target = I2.Loc.LocalizationManager.GetTranslation(caster.Name);
        }
        else if (GameData.Current.BattleData.CurrentEnemy == null && caster is Hero)
        {
            target = I2.Loc.LocalizationManager.GetTranslation("Keyword/Keyword_enemy");
        }
        else if ((GameData.Current.BattleData.CurrentEnemy != null && caster is Hero))
        {
            target = I2.Loc.LocalizationManager.GetTranslation(GameData.Current.BattleData.CurrentEnemy.Name);
        }

        // Placeholders: target first, then the multiplier.
        var tooltipDescription = _stringBuilder.AppendFormat(description, target, e.Multiplier).ToString();

        if (!_tooltipsMap.ContainsKey(e.EffectType.ToString()))
        {
            var tooltipItem = GetTooltipListItem(tooltipDescription, header, container);
            _tooltipsMap.Add(e.EffectType.ToString(), tooltipItem);
        }
    }

    /// <summary>
    /// Builds the enemy status damage entry, then the boost keyword and the status's own
    /// explanation. Target text follows the same three cases as ShowArmorMultiplierTooltip. The
    /// entry is keyed by the effect's localized name rather than by its EffectType, unlike
    /// ShowSelfStatusEffectDamage.
    /// </summary>
    private void ShowEnemyStatusEffectDamage(EnemyStatusEffectDamage e, Ability ability, Character caster,
        Transform container, TargetType targetType)
    {
        var description = _descriptionInfo.GetInstantEffectDescription(e.EffectType);
        var name = _descriptionInfo.GetInstantEffectName(e.EffectType);
        var header = _descriptionInfo.GetInstantEffectHeader(e.EffectType);

        var statusEffect = _descriptionInfo.GetEffectName(e.StatusEffect);

        var plusAttackValue = "";
        var reducedValue = "";

        var target = "";
        if (isSelfEffect(e, targetType))
        { 
            target = I2.Loc.LocalizationManager.GetTranslation(caster.Name);
        }
        else if (GameData.Current.BattleData.CurrentEnemy == null && caster is Hero)
        {
            target = I2.Loc.LocalizationManager.GetTranslation("Keyword/Keyword_enemy");
        }
        else if ((GameData.Current.BattleData.CurrentEnemy != null && caster is Hero))
        {
            target = I2.Loc.LocalizationManager.GetTranslation(GameData.Current.BattleData.CurrentEnemy.Name);
        }
        // Only a modifier above 1 adds the multiplied-damage text: 1.5 formats the keyword with
        // 1.5, while exactly 1 leaves the slot empty. The builder is cleared after each fragment
        // so the next format starts empty.
        if (e.AttackModifier > 1f)
        {
            var deal_multiplied = I2.Loc.LocalizationManager.GetTranslation("Keyword/Keyword_Deal_Multiplied");
            plusAttackValue = _stringBuilder.AppendFormat(deal_multiplied, e.AttackModifier).ToString();
            _stringBuilder.Clear();
        }

        // The reduction fragment names the same status effect whose stacks are dealt as damage.
        if (e.ReduceStatusEffect)
        {
            var status_red = I2.Loc.LocalizationManager.GetTranslation("Keyword/Keyword_StatusReduction");
            reducedValue = _stringBuilder.AppendFormat(status_red, statusEffect).ToString();
            _stringBuilder.Clear();
        }

        // Placeholders in order: target, status name, multiplied fragment, reduction fragment;
        // empty fragments fill their slots with nothing.
        var tooltipDescription = _stringBuilder.AppendFormat(description, target, statusEffect, plusAttackValue, reducedValue).ToString();

        if (!_tooltipsMap.ContainsKey(name))
        {
            var tooltipItem = GetTooltipListItem(tooltipDescription, header, container);
            _tooltipsMap.Add(name, tooltipItem);
        }
        
        // Called only after the entry text is taken from the builder, since CreateBoostTooltip
        // clears and reuses it.
        CreateBoostTooltip(e.DamagePlayedBuff, container);

        // A synthetic AddStatusEffect with Value 1 and this effect's Target brings in the status's
        // own keyword entry, sharing the status-type key with any real AddStatusEffect of the same
        // status.
        var addStatusEffect = new AddStatusEffect() {StatusEffect = e.StatusEffect, Value = 1, Target = e.Target};
        ShowAddStatusEffectTooltip(addStatusEffect, ability, caster, container, targetType);
    }

    /// <summary>
    /// Adds the explanation for one status effect, keyed by its StatusEffectType name, then the
    /// status boost entry when Boost is above zero. Only Corossion, Panic, Encircle and
    /// Intimidation have their description formatted with the target from GetTarget; every other
    /// status uses its stored description unformatted.
    /// </summary>
    private void ShowAddStatusEffectTooltip(AddStatusEffect e, Ability ability, Character caster,
        Transform container, TargetType targetType)
    {
        var description = _descriptionInfo.GetEffectDescription(e.StatusEffect);
        var name = _descriptionInfo.GetEffectName(e.StatusEffect);
        var header = _descriptionInfo.GetStatusEffectHeader(e.StatusEffect);

        if (e.StatusEffect == StatusEffectType.Corossion
            || e.StatusEffect == StatusEffectType.Panic
            || e.StatusEffect == StatusEffectType.Encircle
            || e.StatusEffect == StatusEffectType.Intimidation)
        {
            _stringBuilder.Clear();

            var target = GetTarget(e, ability, caster, targetType);
            description = _stringBuilder.AppendFormat(description, target).ToString();
        }

        if (!_tooltipsMap.ContainsKey(e.StatusEffect.ToString()))
        {
            var tooltipItem = GetTooltipListItem(description, header, container);
            _tooltipsMap.Add(e.StatusEffect.ToString(), tooltipItem);
        }

        ShowStatusEffectBoostDescription(e.Boost, container);
    }

    /// <summary>
    /// Same layout as ShowEnemyStatusEffectDamage but keyed by EffectType, and its target text has
    /// only two cases: the caster's name for self effects, or the enemy keyword when no enemy is
    /// set and the caster is a Hero; in every other case the slot stays empty.
    /// </summary>
    private void ShowSelfStatusEffectDamage(SelfStatusEffectDamage e, Ability ability, Character caster,
        Transform container, TargetType targetType)
    {
        var description = _descriptionInfo.GetInstantEffectDescription(e.EffectType);
        var name = _descriptionInfo.GetInstantEffectName(e.EffectType);
        var header = _descriptionInfo.GetInstantEffectHeader(e.EffectType);

        var statusEffect = _descriptionInfo.GetEffectName(e.StatusEffect);

        var plusAttackValue = "";
        var reducedValue = "";

        var target = "";
        if (isSelfEffect(e, targetType))
        {
            target = I2.Loc.LocalizationManager.GetTranslation(caster.Name);
        }
        else if(GameData.Current.BattleData.CurrentEnemy == null  && caster is Hero)
        {
            target = I2.Loc.LocalizationManager.GetTranslation("Keyword/Keyword_enemy");
        }
        // Same threshold as the enemy variant: only a modifier above 1 produces the multiplied
        // fragment.
        if (e.AttackModifier > 1f)
        {
            var deal_multiplied = I2.Loc.LocalizationManager.GetTranslation("Keyword/Keyword_Deal_Multiplied");
            plusAttackValue = _stringBuilder.AppendFormat(deal_multiplied, e.AttackModifier).ToString();
            _stringBuilder.Clear();
        }

        if (e.ReduceStatusEffect)
        {
            var status_red = I2.Loc.LocalizationManager.GetTranslation("Keyword/Keyword_StatusReduction");
            reducedValue = _stringBuilder.AppendFormat(status_red, statusEffect).ToString();
            _stringBuilder.Clear();
        }

        var tooltipDescription = _stringBuilder.AppendFormat(description, target, statusEffect, plusAttackValue, reducedValue).ToString();

        if (!_tooltipsMap.ContainsKey(e.EffectType.ToString()))
        {
            var tooltipItem = GetTooltipListItem(tooltipDescription, header, container);
            _tooltipsMap.Add(e.EffectType.ToString(), tooltipItem);
        }

        // As in the enemy variant, the boost entry and the status explanation follow the main
        // entry, and the synthetic status effect takes this effect's Target.
        CreateBoostTooltip(e.DamagePlayedBuff, container);

        var addStatusEffect = new AddStatusEffect() { StatusEffect = e.StatusEffect, Value = 1, Target = e.Target };
        ShowAddStatusEffectTooltip(addStatusEffect, ability, caster, container, targetType);
    }

    /// <summary>
    /// Public builder that formats one damage entry for an effect, with the ability looked up by
    /// id. The effect must be a DamageEffect, PiercingDamageEffect, CrushEffect or
    /// DevouringDmgEffect: anything else reaches the final cast and throws InvalidCastException.
    /// The id must resolve in AbilityDatabase, since every damage builder reads the ability's Id.
    /// </summary>
    public void ShowDMGTooltip(Effect e, Character caster, string abilityId, Transform container,
        TargetType possibleTarget)
    {
        var verbTag = VerbTag.None;
        float effectDmgModifier = 0;
        int buff = 0;
        int multistrike = 0;
        _stringBuilder.Clear();

        // Tests run in this order, so a type derived from DamageEffect is handled as a base damage
        // entry here.
        if (e is DamageEffect)
        {
            CreateBaseDamageTooltip((DamageEffect)e, container, caster, AbilityDatabase.GetAbilityById(abilityId), possibleTarget);
        }
        else if (e is PiercingDamageEffect)
        {
            CreatePiercingDamageTooltip((PiercingDamageEffect)e, container, caster, AbilityDatabase.GetAbilityById(abilityId), possibleTarget);
        }
        else if (e is CrushEffect)
        {
            CreateCrushDamageTooltip((CrushEffect)e, container, caster, AbilityDatabase.GetAbilityById(abilityId), possibleTarget);
        }
        else
        {
            CreateDevoiuveringDamageTooltip((DevouringDmgEffect)e, container, caster, AbilityDatabase.GetAbilityById(abilityId), possibleTarget);

        }

        int finalDmg = EffectHelper.GetDamage(caster, effectDmgModifier, abilityId, buff).Item4;
        int stgDmg = EffectHelper.GetDamage(caster, effectDmgModifier, abilityId, buff).Item5;
        int abilityBoost = EffectHelper.GetAbilityBoost(abilityId, buff);

        CreateVerbtagTooltip(verbTag, container, finalDmg, abilityId, multistrike, effectDmgModifier, stgDmg, abilityBoost, buff);
    }

    /// <summary>
    /// Central per-effect builder. It does nothing while GlobalSkillTooltip.IsTooltipActive is
    /// false, or when the effectType key already exists; the final generic entry is keyed by
    /// effect.EffectType instead. name works as a flag: specialised builders add their own entries
    /// and set it empty so the generic entry from stgRedText and header is skipped. Requisition,
    /// Steal and AddStatusEffect return early, skipping card previews and the rotation reset.
    /// </summary>
    public void RefillTooltip(InstantEffectType effectType, Transform container, Effect effect, Ability ability, Character caster,
        Transform cardTransform, TargetType targetType)
    {
        if (!GlobalSkillTooltip.IsTooltipActive)
        {
            return;
        }
        _ability = ability;
        if (_stringBuilder == null)
        {
            _stringBuilder = new StringBuilder();
        }

        _stringBuilder.Clear();

        var stgRedText = "";
        // stgRedText starts as the raw description, so an effect that no branch reformats gets its
        // description verbatim.
        string description = _descriptionInfo.GetInstantEffectDescription(effectType);

        var name = _descriptionInfo.GetInstantEffectName(effectType);

        stgRedText = description;

        var header = _descriptionInfo.GetInstantEffectHeader(effectType);

        if (!_tooltipsMap.ContainsKey(effectType.ToString()))
        {
            // First branch chain: damage, armor, damned and status-damage effects. The sections
            // after it are plain ifs and a separate chain, so one effect can be handled here and
            // again further down.
            if (effect is SelfStatusEffectDamage)
            {
                ShowSelfStatusEffectDamage((SelfStatusEffectDamage)effect, ability, caster, container, targetType);
                name = "";
            }
            else if (effect is CrushEffect)
            {
                CreateCrushDamageTooltip((CrushEffect)effect, container,
                                   caster, _ability, targetType);
                name = "";
            }
            else if (effect is PiercingDamageEffect)
            {
                CreatePiercingDamageTooltip((PiercingDamageEffect)effect, container,
                                            caster, _ability, targetType);
                name = "";
            }
            else if (effect is DamageEffect)
            {
                CreateBaseDamageTooltip((DamageEffect)effect, container,
                                        caster, _ability, targetType);
                name = "";
            }
            else if (effect is DevouringDmgEffect)
            {
                CreateDevoiuveringDamageTooltip((DevouringDmgEffect)effect, container,
                                        caster, _ability, targetType);
                name = "";
            }
            else if (effect is ArmorEffect)
            {
                // The verb tag comes from Ability.GetVerbTag; VerbTag.None makes
                // CreatreArmorTooltip return without adding anything, and because name is cleared
                // anyway no armor entry appears for that effect.
                var armorEffect = effect as ArmorEffect;
                var verbTag = Ability.GetVerbTag(InstantEffectType.Armor,armorEffect, ability );
                CreatreArmorTooltip(caster, verbTag, armorEffect.Value, container, armorEffect, ability, targetType);
                name = "";
            }
            else if (effect is RegroupEffect)
            {
                // Regroup's description takes only the target name.
                var target = GetTarget(effect, ability, caster, targetType);
                stgRedText = _stringBuilder.AppendFormat(description, target).ToString();
            }
            else if (effect is ArmorDamageEffect)
            {
                // Caster name, multistrike fragment and armor-reduction fragment fill the three
                // placeholders. Multistrike 3 formats the multistrike keyword with 3, while 1 or
                // less leaves that slot empty. The boost entry is built after stgRedText is read,
                // because CreateBoostTooltip clears the builder.
                var armorDamageEffect = (ArmorDamageEffect)effect;
                var character = I2.Loc.LocalizationManager.GetTranslation(caster.Name);

                string multistrikeValue = "";
                string reducedArmorValue = "";

                if (armorDamageEffect.Multistrike > 1)
                {
                    var deal_multiplied = I2.Loc.LocalizationManager.GetTranslation("Keyword/Keyword_Deal_Multistrike");
                    multistrikeValue = _stringBuilder.AppendFormat(deal_multiplied, armorDamageEffect.Multistrike).ToString();
                    _stringBuilder.Clear();
                }

                if (armorDamageEffect.ReduceArmor)
                {
                    var status_red = I2.Loc.LocalizationManager.GetTranslation("Keyword/Keyword_StatusReduction");
                    reducedArmorValue = _stringBuilder.AppendFormat(status_red, GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Armor)).ToString();
                    _stringBuilder.Clear();
                }

                stgRedText = _stringBuilder.AppendFormat(description, character, multistrikeValue, reducedArmorValue).ToString();
                CreateBoostTooltip(armorDamageEffect.DamagePlayedBuff, container);
            }
            else if (effect is EvokeDamnedsEffect)
            {
                // The only placeholder is the number of damned evoked.
                var evoker = (EvokeDamnedsEffect) effect;
                stgRedText = _stringBuilder.AppendFormat(description, evoker.Count).ToString();
            }
            else if (effect is SacrificeDamnedAddStatusEffect)
            {
                var e = (SacrificeDamnedAddStatusEffect)effect;
                // The shown value is the fourth element of EffectHelper.GetStatusEffectValue for
                // the caster and ability id, not the raw Value, so ability must be non-null here.
                int statusHelper = EffectHelper.GetStatusEffectValue(caster, e.Type, e.Value, 0, ability.Id).Item4;
                var value = statusHelper.ToString();
                var statusEffect = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(e.Type);
                var target = GetTarget(e, ability, caster, targetType);

                _stringBuilder.Clear();
                stgRedText =_stringBuilder.AppendFormat(stgRedText, value, statusEffect, target).ToString();
            }
            else if (effect is SlaveryEffect)
            {
                var e = (SlaveryEffect)effect;
                var character = I2.Loc.LocalizationManager.GetTranslation(caster.Name);

                stgRedText = _stringBuilder.AppendFormat(stgRedText, character, e.Value).ToString();
            }
            else if (effect is SacrificeDamnedRegenArmor)
            {
                var e = (SacrificeDamnedRegenArmor)effect;
                // Armor shown is the third element of EffectHelper.GetArmor for the caster and
                // value, the same element CreatreArmorTooltip uses as basic armor.
                int statusHelper = EffectHelper.GetArmor(caster, e.Value).Item3;
                var armorValue = statusHelper.ToString();
                var message = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Armor);
                var target = GetTarget(e, ability, caster, targetType);

                _stringBuilder.Clear();
                stgRedText = _stringBuilder.AppendFormat(stgRedText, armorValue, message, target).ToString();
            } 
            else if (effect is SacrificeDamnedHealEffect)
            {
                // Heal and damage sacrifices show the raw Value, unlike the status and armor
                // variants above, which pass it through EffectHelper first.
                var e = (SacrificeDamnedHealEffect)effect;
                var message = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Heal);
                var target = GetTarget(e, ability, caster, targetType);

                _stringBuilder.Clear();
                stgRedText = _stringBuilder.AppendFormat(stgRedText, e.Value, message, target).ToString();
            }
            else if (effect is SacrificeDamnedDamageEffect)
            {
                var e = (SacrificeDamnedDamageEffect)effect;
                var message = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Damage);
                var target = GetTarget(e, ability, caster, targetType);

                _stringBuilder.Clear();
                stgRedText = _stringBuilder.AppendFormat(stgRedText, e.Value, message, target).ToString();
            }
            else if (effect is SummonDamnedEffect)
            {
                var h = (SummonDamnedEffect)effect;
                var character = I2.Loc.LocalizationManager.GetTranslation(caster.Name);
                // The soul holder for the effect's Id is dereferenced without a null check, so the
                // id must exist in SoulsDatabase; the later block for this effect adds a second
                // entry describing the damned itself.
                var soulName = I2.Loc.LocalizationManager.GetTranslation(SoulsDatabase.GetDamnedDataHolderById(h.Id).NameKey);

                stgRedText = _stringBuilder.AppendFormat(description, soulName, character).ToString();
            }
            else if (effect is EnemyStatusEffectDamage)
            {
                // Both helpers add their own entries, so name is cleared to skip the generic one.
                ShowEnemyStatusEffectDamage((EnemyStatusEffectDamage)effect, ability, caster, container, targetType);
                name = "";
            }
            else if (effect is ArmorMutiplier)
            {
                ShowArmorMultiplierTooltip((ArmorMutiplier)effect, ability, caster, container, targetType);
                name = "";
            }   

            // These plain ifs run after the chain above whatever its outcome.
            if (effect is PurgeCardEffect)
            {
                ShowPurgeTooltip((PurgeCardEffect)effect, ability, caster, container, targetType);
                name = "";
            }
            if (effect is AmplifyCardEffect)
            {
                ShowAmplifyTooltip((AmplifyCardEffect)effect, ability, caster, container, targetType);
                name = "";
            }
            if (effect is GraceCardEffect)
            {
                ShowGraceTooltip((GraceCardEffect)effect, ability, caster, container, targetType);
                name = "";
            }
            if (effect is AnathemaCardEffectcs)
            {
                ShowAnathemaTooltip((AnathemaCardEffectcs) effect, ability, caster, container, targetType);
                name = "";
            }
            // Placeholders: target, status name from _descriptionInfo, then the multiplier.
            if (effect is AugmentCardEffect)
            {
                _stringBuilder.Clear();
                var augumentCardEffect = effect as AugmentCardEffect;
                var statusEffect = _descriptionInfo.GetEffectName(augumentCardEffect.Type);
                var target = GetTarget(augumentCardEffect, ability, caster, targetType);
                _stringBuilder.Clear();
                stgRedText = _stringBuilder.AppendFormat(description, target, statusEffect, augumentCardEffect.Multiplier).ToString();
            }
            // The card is named by its double card's blue ability, and its id is queued so a
            // preview appears once CreateCardTooltip runs at the end of this method.
            if (effect is TrickEffect)
            {
                _stringBuilder.Clear();
                var trick = effect as TrickEffect;
                var card = DoubleCardDatabase.GetDoubleCard(trick.CardId);
                var trickName = I2.Loc.LocalizationManager.GetTranslation(AbilityDatabase.GetAbilityById(card.BlueAbilityId).Name);
                stgRedText = _stringBuilder.AppendFormat(description, trickName).ToString();
                _cardsToAdd.Add(((TrickEffect)effect).CardId);
            }
            // Both name and description are formatted with the value, and the non-empty name lets
            // the generic entry be added.
            if (effect is EradicateSoulshardsEffect)
            {
                _stringBuilder.Clear();
                var e = effect as EradicateSoulshardsEffect;
                name = _stringBuilder.AppendFormat(name, e.value).ToString();
                _stringBuilder.Clear();
                stgRedText = _stringBuilder.AppendFormat(stgRedText, e.value).ToString();
            }
            if (effect is DelayArmorEffect)
            {
                CreateDelayArmorTooltip((DelayArmorEffect)effect, ability, caster, container, targetType);
                name = "";
            }
            if (effect is DelayHpEffect)
            {
                CreateDelayHPTooltip((DelayHpEffect)effect, ability, caster, container, targetType);
                name = "";
            }
            if (effect is DelayStatusEffect)
            {
                CreateDelayStatusEffectTooltip((DelayStatusEffect)effect, ability, caster, container, targetType);
                name = "";
            } 
            // The target ability must resolve in AbilityDatabase, because its Name is read without
            // a check; its translated name fills the description's placeholder.
            if (effect is SwitchToXEffect)
            {
                _stringBuilder.Clear();
                var e = effect as SwitchToXEffect;
                var abilityName = I2.Loc.LocalizationManager.GetTranslation(AbilityDatabase.GetAbilityById(e.AbilityId).Name);
                stgRedText = _stringBuilder.AppendFormat(description, abilityName).ToString(); 
                name = _stringBuilder.AppendFormat(name, abilityName).ToString();
            }
            // Requisition and Steal build their own entries and return, so no card previews are
            // shown and no rotations are reset for this call.
            if (effect is RequisitionCardEffect)
            {
                ShowRequisitionTooltip((RequisitionCardEffect) effect, ability, caster, container, targetType);
                return;
            }
            if (effect is StealCardEffect)
            {
                ShowStealTooltip((StealCardEffect)effect, ability, caster, container, targetType);
                return;
            }
            // A DamageMultiplier above 1 fills the placeholder with the multistrike keyword
            // formatted with it, for example 2; otherwise the slot gets an empty string.
            if (effect is FinisherCardEffect)
            {
                _stringBuilder.Clear();
                if (((FinisherCardEffect)effect).DamageMultiplier > 1)
                {
                    var deal_multiplied = I2.Loc.LocalizationManager.GetTranslation("Keyword/Keyword_Deal_Multistrike");
                    var multipliedValue = _stringBuilder.AppendFormat(deal_multiplied, ((FinisherCardEffect)effect).DamageMultiplier).ToString();
                    _stringBuilder.Clear();
                    stgRedText = _stringBuilder.AppendFormat(description, multipliedValue).ToString();
                }
                else
                {
                    stgRedText = _stringBuilder.AppendFormat(description, string.Empty).ToString();
                }
            }
            // Left and Right pick their chain keyword through GetTermTranslation; any other side
            // leaves slab empty. Both name and description are formatted with slab, and the
            // non-empty name lets the generic entry be added.
            if (effect is ChainCardEffect)
            {
                var e = effect as ChainCardEffect;
                _stringBuilder.Clear();

                string slab = "";
                if (e.Slab == Side.Left)
                {
                    slab = I2.Loc.LocalizationManager.GetTermTranslation("Keyword/Keyword_Chain_left");
                }
                if (e.Slab == Side.Right)
                {
                    slab = I2.Loc.LocalizationManager.GetTermTranslation("Keyword/Keyword_Chain_right");
                }

                var statusEffect = _descriptionInfo.GetInstantEffectName(effectType);
                name = _stringBuilder.AppendFormat(statusEffect, slab).ToString();
                
                _stringBuilder.Clear();
                stgRedText = _stringBuilder.AppendFormat(stgRedText, slab).ToString();
            }
            // Third chain, separate from the sections above.
            if (effect is HealEffect)
            {
                CreateHealToolti((HealEffect)effect, ability, caster, container, targetType);
                name = "";
            }
            else if (effect is AddSkillsEffect)
            {
            } else
            if (effect is DiscradCardEffect)
            {
                // Both header and description take the discard count as a string.
                header = _stringBuilder.AppendFormat(header, (effect as DiscradCardEffect).DiscardCardCount.ToString()).ToString();
                _stringBuilder.Clear();

                stgRedText = _stringBuilder.AppendFormat(description, (effect as DiscradCardEffect).DiscardCardCount.ToString()).ToString();
                _stringBuilder.Clear();
            }
            else if(effect is CreateXSpecificCard)
            {
                // The card id is queued for preview, and the card name gets an inline sprite tag
                // chosen by pile: Draw, Discard and Hand each have their own tag and pile label,
                // while any other pile leaves the label empty and adds no tag. Placeholders: copy
                // count, card name, pile label.
                var createXCard = (CreateXSpecificCard) effect;
                var card = DoubleCardDatabase.GetDoubleCard(createXCard.CardId);
                _cardsToAdd.Add(createXCard.CardId);
                var cardName = I2.Loc.LocalizationManager.GetTranslation(AbilityDatabase.GetAbilityById(card.BlueAbilityId).Name);
                string pile = "";
                switch (createXCard.Pile)
                {
                    case PileType.Draw:
                        pile = I2.Loc.LocalizationManager.GetTranslation("UI/UI_Draw_Pile");
                        cardName += " <sprite=0/>";
                        break;
                    case PileType.Discard:
                        pile = I2.Loc.LocalizationManager.GetTranslation("UI/UI_Discard_Pile");
                        cardName += " <sprite=1/>";
                        break;
                    case PileType.Hand:
                        pile = I2.Loc.LocalizationManager.GetTranslation("Keyword/Keyword_Hand");
                        cardName += " <sprite=5/>";
                        break;
                }
                
                stgRedText = _stringBuilder.AppendFormat(description, createXCard.CardCopyCount.ToString(), cardName, pile).ToString();
                _stringBuilder.Clear();
            }
            else if (effect is AddStatusEffect)
            {
                ShowAddStatusEffectTooltip((AddStatusEffect)effect, ability, caster, container, targetType);
                return;
            }          
            else if(effect is CreateXCardsOfSpecificColor)
            {
                var createXCard = (CreateXCardsOfSpecificColor)effect;
                var abilityString = "";
                string pile = "";
                switch (createXCard.Pile)
                {
                    case PileType.Draw:
                        pile = I2.Loc.LocalizationManager.GetTranslation("UI/UI_Draw_Pile");
                        name += " <sprite=0/>";
                        break;
                    case PileType.Discard:
                        pile = I2.Loc.LocalizationManager.GetTranslation("UI/UI_Discard_Pile");
                        name += " <sprite=1/>";
                        break;
                    case PileType.Hand:
                        pile = I2.Loc.LocalizationManager.GetTranslation("Keyword/Keyword_Hand");
                        name += " ";
                        break;
                }

                if (ability != null)
                {
                    if (ability.AbilityManaType == AbilityManaType.Red)
                    {
                        abilityString = I2.Loc.LocalizationManager.GetTranslation("Keyword/Keyword_RedCard");
                    }
                    else
                    {
                        abilityString = I2.Loc.LocalizationManager.GetTranslation("Keyword/Keyword_BlueCard");
                    }
                }

                stgRedText = _stringBuilder.AppendFormat(description, createXCard.CardCount.ToString(), abilityString, pile).ToString();
                _stringBuilder.Clear();
                name = _stringBuilder.AppendFormat(name, createXCard.CardCount, abilityString, pile).ToString();
            }

            // Generic entry for branches that left name non-empty; an effect type whose localized
            // name is null or empty never gets one.
            if (!string.IsNullOrEmpty(name))
            {
                if (!_tooltipsMap.ContainsKey(effect.EffectType.ToString()))
                {
                    var tooltipItem = GetTooltipListItem(stgRedText, header, container);
                    _tooltipsMap.Add(effect.EffectType.ToString(), tooltipItem);
                }
            }

            // Adds a second entry describing the summoned damned, keyed and titled by its
            // translated name; a missing holder adds nothing here.
            if (effect is SummonDamnedEffect)
            {
                var v = effect as SummonDamnedEffect;
                var mod = SoulsDatabase.GetDamnedDataHolderById(v.Id);
                if (mod != null)
                {
                    name = mod.NameKey.Translate();
                    stgRedText = DamnedHelper.GetDamnedEffectsDescriptionTranslation(mod);

                    if (!_tooltipsMap.ContainsKey(name))
                    {
                        var tooltipItem = GetTooltipListItem(stgRedText, name, container);
                        _tooltipsMap.Add(name, tooltipItem);
                    }
                }
            }
        }

        // Previews are built from the ids queued for the current effect, anchored at
        // cardTransform.
        CreateCardTooltip(cardTransform);

        // Resets the rotation of every entry in the map, including those added by earlier calls.
        foreach (var tooltipvalue in _tooltipsMap)
        {
            tooltipvalue.Value.transform.localRotation = Quaternion.identity; 
        }
    }

    /// <summary>
    /// Adds the delay keyword entry, then explains the delayed status through
    /// ShowAddStatusEffectTooltip with a synthetic AddStatusEffect carrying the same Value, whose
    /// Target is Caster for self effects and Target otherwise.
    /// </summary>
    private void CreateDelayStatusEffectTooltip(DelayStatusEffect effect, Ability ability, Character caster,
        Transform container, TargetType targetType)
    {
        var description = _descriptionInfo.GetInstantEffectDescription(InstantEffectType.DelayStatusEffect);
        var name = _descriptionInfo.GetInstantEffectName(InstantEffectType.DelayStatusEffect);
        var header = _descriptionInfo.GetInstantEffectHeader(InstantEffectType.DelayStatusEffect);

        var delay_descr = "Keyword/Keyword_Delay_descr".Translate();
        if (!_tooltipsMap.ContainsKey(InstantEffectType.DelayHp.ToString()))
        {
            var tooltipItem = GetTooltipListItem(delay_descr, header, container);
            _tooltipsMap.Add(InstantEffectType.DelayHp.ToString(), tooltipItem);
        }

        var target = AbilityEffectTarget.Target;
        if (isSelfEffect(effect, targetType))
        {
            target = AbilityEffectTarget.Caster;
        }

        var addStatusEffect = new AddStatusEffect() { StatusEffect = effect.StatusEffectType, Value = effect.Value, Target = target};
        ShowAddStatusEffectTooltip(addStatusEffect, ability, caster, container, targetType);
    }

    /// <summary>
    /// Same pattern for delayed HP: the delay entry, then a synthetic HealEffect with the same
    /// Value, so the Heal entry shows the delayed amount unless a Heal entry already exists.
    /// </summary>
    private void CreateDelayHPTooltip(DelayHpEffect effect, Ability ability, Character caster,
        Transform container, TargetType possibleTarget)
    {
        var description = _descriptionInfo.GetInstantEffectDescription(InstantEffectType.DelayHp);
        var name = _descriptionInfo.GetInstantEffectName(InstantEffectType.DelayHp);
        var header = _descriptionInfo.GetInstantEffectHeader(InstantEffectType.DelayHp);

        var delay_descr = "Keyword/Keyword_Delay_descr".Translate();
        if (!_tooltipsMap.ContainsKey(InstantEffectType.DelayHp.ToString()))
        {
            var tooltipItem = GetTooltipListItem(delay_descr, header, container);
            _tooltipsMap.Add(InstantEffectType.DelayHp.ToString(), tooltipItem);
        }

        var target = AbilityEffectTarget.Target;
        if (isSelfEffect(effect, possibleTarget))
        {
            target = AbilityEffectTarget.Caster;
        }

        // Target is Caster for self effects and Target otherwise, so GetTarget inside
        // CreateHealToolti names the caster or uses the enemy keyword accordingly.
        var healEffect = new HealEffect() { Value = effect.Value, Target = target };
        CreateHealToolti(healEffect, ability, caster, container, possibleTarget);
    }

    /// <summary>
    /// Formats the heal description with the target and Value and stores it under the Heal key; the
    /// first heal in a Show, real or from a delay, decides the text.
    /// </summary>
    private void CreateHealToolti(HealEffect effect, Ability ability, Character caster,
        Transform container, TargetType targetType)
    {
        _stringBuilder.Clear();

        var target = GetTarget(effect, ability, caster, targetType);

        var description = _descriptionInfo.GetInstantEffectDescription(InstantEffectType.Heal);
        var name = _descriptionInfo.GetInstantEffectName(InstantEffectType.Heal);

        var header = _descriptionInfo.GetInstantEffectHeader(InstantEffectType.Heal);

        string descr = _stringBuilder.AppendFormat(description, target, effect.Value).ToString();

        if (!_tooltipsMap.ContainsKey(InstantEffectType.Heal.ToString()))
        {
            var tooltipItem = GetTooltipListItem(descr, header, container);
            _tooltipsMap.Add(InstantEffectType.Heal.ToString(), tooltipItem);
        }
    }

    /// <summary>
    /// Adds the delay entry keyed by this effect's EffectType, then the armor entry through
    /// CreatreArmorTooltip. The synthetic ArmorEffect supplies only the value; the verb tag and the
    /// target wording come from the delay effect itself.
    /// </summary>
    private void CreateDelayArmorTooltip(DelayArmorEffect e, Ability ability, Character caster, Transform container, TargetType targetType)
    {
        var description = _descriptionInfo.GetInstantEffectDescription(InstantEffectType.DelayArmor);
        var name = _descriptionInfo.GetInstantEffectName(InstantEffectType.DelayArmor);
        var header = _descriptionInfo.GetInstantEffectHeader(InstantEffectType.DelayArmor);

        var delay_descr = "Keyword/Keyword_Delay_descr".Translate();
        if (!_tooltipsMap.ContainsKey(e.EffectType.ToString()))
        {
            var tooltipItem = GetTooltipListItem(delay_descr, header, container);
            _tooltipsMap.Add(e.EffectType.ToString(), tooltipItem);
        }

        var target = AbilityEffectTarget.Target;
        if (isSelfEffect(e, targetType))
        {
            target = AbilityEffectTarget.Caster;
        }

        var armoreEffect = new ArmorEffect() { Value = e.Value, Target = target };
        // GetVerbTag is called with the delay effect, so VerbTag.None here means no armor entry is
        // added.
        var verbTag = Ability.GetVerbTag(InstantEffectType.Armor, e, ability);
        CreatreArmorTooltip(caster, verbTag, armoreEffect.Value, transform, e,
            ability, targetType);
    }

    /// <summary>
    /// Placeholders: target, Value, then the caster's translated name.
    /// </summary>
    private void ShowRequisitionTooltip(RequisitionCardEffect effect, Ability ability, Character caster,
        Transform transform, TargetType targetType)
    {
        var description = _descriptionInfo.GetInstantEffectDescription(InstantEffectType.Requisition);
        var name = _descriptionInfo.GetInstantEffectName(InstantEffectType.Requisition);
        var header = _descriptionInfo.GetInstantEffectHeader(InstantEffectType.Requisition);

        var target = GetTarget(effect, ability, caster, targetType);
        var casterName = caster.Name.Translate();
        var descr = _stringBuilder.AppendFormat(description, target, effect.Value, casterName).ToString();

        if (!_tooltipsMap.ContainsKey(effect.EffectType.ToString()))
        {
            var tooltipItem = GetTooltipListItem(descr, header, transform);
            _tooltipsMap.Add(effect.EffectType.ToString(), tooltipItem);
        }
    }

    /// <summary>
    /// Same layout as ShowRequisitionTooltip, using the Steal strings and key.
    /// </summary>
    private void ShowStealTooltip(StealCardEffect effect, Ability ability, Character caster,
        Transform transform, TargetType targetType)
    {
        var description = _descriptionInfo.GetInstantEffectDescription(InstantEffectType.Steal);
        var name = _descriptionInfo.GetInstantEffectName(InstantEffectType.Steal);
        var header = _descriptionInfo.GetInstantEffectHeader(InstantEffectType.Steal);

        var target = GetTarget(effect, ability, caster, targetType);
        var casterName = caster.Name.Translate();
        var descr = _stringBuilder.AppendFormat(description, target, effect.Value, casterName).ToString();

        if (!_tooltipsMap.ContainsKey(effect.EffectType.ToString()))
        {
            var tooltipItem = GetTooltipListItem(descr, header, transform);
            _tooltipsMap.Add(effect.EffectType.ToString(), tooltipItem);
        }
    }

    /// <summary>
    /// Modificators.Buffs selects the buffs keyword and any other value the debuffs keyword; the
    /// description gets target, that keyword and Value.
    /// </summary>
    private void ShowAmplifyTooltip(AmplifyCardEffect effect, Ability ability, Character caster,
        Transform container, TargetType targetType)
    {
        var description = _descriptionInfo.GetInstantEffectDescription(InstantEffectType.Amplify);
        var name = _descriptionInfo.GetInstantEffectName(InstantEffectType.Amplify);
        var header = _descriptionInfo.GetInstantEffectHeader(InstantEffectType.Amplify);

        string modificator = "";
        if (effect.Modificator == Modificators.Buffs)
        {
            modificator = I2.Loc.LocalizationManager.GetTranslation("Keyword/Keyword_Buffs");
        }
        else
        {
            modificator = I2.Loc.LocalizationManager.GetTranslation("Keyword/Keyword_Debuffs");
        }

        var target = GetTarget(effect, ability, caster, targetType);

        var descr = _stringBuilder.AppendFormat(description, target, modificator, effect.Value).ToString();

        if (!_tooltipsMap.ContainsKey(effect.EffectType.ToString()))
        {
            var tooltipItem = GetTooltipListItem(descr, header, container);
            _tooltipsMap.Add(effect.EffectType.ToString(), tooltipItem);
        }
    }

    /// <summary>
    /// Grace always names debuffs and Anathema below always names buffs; neither passes a value to
    /// its description.
    /// </summary>
    private void ShowGraceTooltip(GraceCardEffect effect, Ability ability, Character caster,
        Transform container, TargetType targetType)
    {
        var description = _descriptionInfo.GetInstantEffectDescription(InstantEffectType.Grace);
        var name = _descriptionInfo.GetInstantEffectName(InstantEffectType.Grace);
        var header = _descriptionInfo.GetInstantEffectHeader(InstantEffectType.Grace);

        string modificator = I2.Loc.LocalizationManager.GetTranslation("Keyword/Keyword_Debuff");

        var target = GetTarget(effect, ability, caster, targetType);

        var descr = _stringBuilder.AppendFormat(description, target, modificator).ToString();

        if (!_tooltipsMap.ContainsKey(effect.EffectType.ToString()))
        {
            var tooltipItem = GetTooltipListItem(descr, header, container);
            _tooltipsMap.Add(effect.EffectType.ToString(), tooltipItem);
        }
    }

    private void ShowAnathemaTooltip(AnathemaCardEffectcs effect, Ability ability, Character caster,
        Transform container, TargetType targetType)
    {
        var description = _descriptionInfo.GetInstantEffectDescription(InstantEffectType.Anathema);
        var name = _descriptionInfo.GetInstantEffectName(InstantEffectType.Anathema);
        var header = _descriptionInfo.GetInstantEffectHeader(InstantEffectType.Anathema);

        string modificator = I2.Loc.LocalizationManager.GetTranslation("Keyword/Keyword_Buff");

        var target = GetTarget(effect, ability, caster, targetType);

        var descr = _stringBuilder.AppendFormat(description, target, modificator).ToString();

        if (!_tooltipsMap.ContainsKey(effect.EffectType.ToString()))
        {
            var tooltipItem = GetTooltipListItem(descr, header, container);
            _tooltipsMap.Add(effect.EffectType.ToString(), tooltipItem);
        }
    }

    /// <summary>
    /// Same keyword choice and placeholders as ShowAmplifyTooltip, with the Purge strings and key.
    /// </summary>
    private void ShowPurgeTooltip(PurgeCardEffect effect, Ability ability, Character caster,
        Transform container, TargetType targetType)
    {
        var description = _descriptionInfo.GetInstantEffectDescription(InstantEffectType.Purge);
        var name = _descriptionInfo.GetInstantEffectName(InstantEffectType.Purge);
        var header = _descriptionInfo.GetInstantEffectHeader(InstantEffectType.Purge);

        string modificator = "";
        if (effect.Modificator== Modificators.Buffs)
        {
            modificator = I2.Loc.LocalizationManager.GetTranslation("Keyword/Keyword_Buffs");
        }
        else
        {
            modificator = I2.Loc.LocalizationManager.GetTranslation("Keyword/Keyword_Debuffs");
        }

        var target = GetTarget(effect, ability, caster, targetType);

        var descr = _stringBuilder.AppendFormat(description, target, modificator, effect.Value).ToString();

        if (!_tooltipsMap.ContainsKey(effect.EffectType.ToString()))
        {
            var tooltipItem = GetTooltipListItem(descr, header, container);
            _tooltipsMap.Add(effect.EffectType.ToString(), tooltipItem);
        }
    }

    /// <summary>
    /// Shows previews for the queued card ids in the global cards container. Nothing happens when
    /// the container is missing or no ids are queued; otherwise the container is activated, earlier
    /// previews are destroyed and one preview is created per distinct id that resolves, so ids a,
    /// a, b with both known give two previews.
    /// </summary>
    private void CreateCardTooltip(Transform transform)
    {
        if (GlobalSkillTooltip.Instance.CardsContainer == null || _cardsToAdd == null ||
            _cardsToAdd.Count == 0)
        {
            return;
        }

        GlobalSkillTooltip.Instance.CardsContainer.SetActive(true);

        if (_cardObjectPool == null)
        {
            _cardObjectPool = new ObjectPool<CardLI>(GameSettings.UiSettings.CardTooltipPref);
        }

        _cardObjectPool.DestroyAll();

        // Duplicate ids are removed before creating previews.
        _cardsToAdd = _cardsToAdd.Distinct().ToList();

        foreach (var card in _cardsToAdd)
        {
            // Ids that DoubleCardDatabase cannot resolve are skipped without a preview.
            DoubleCard doubleCard = DoubleCardDatabase.GetDoubleCard(card);
            if (doubleCard != null)
            {
                CardLI createdCardli = _cardObjectPool.GetPooledObject();

                // The container is moved to the given transform's position on each iteration, so
                // all previews share that anchor.
                GlobalSkillTooltip.Instance.CardsContainer.transform.position = transform.position;
                createdCardli.transform.SetParent(GlobalSkillTooltip.Instance.CardsContainer.transform);
                createdCardli.gameObject.SetActive(true);
                // Scale is copied from the global card tooltip scale, not taken from the prefab.
                createdCardli.transform.localScale = new Vector3(GlobalSkillTooltip.Instance._cardTooltipScale.x,
                    GlobalSkillTooltip.Instance._cardTooltipScale.y, GlobalSkillTooltip.Instance._cardTooltipScale.z);

                // Every preview is set up with the campaign hero, whoever cast the ability.
                createdCardli.Setup(doubleCard, GameData.Current.CampaignData.Hero);
                // Keeps the preview's world x and y as its local x and y and sets z to 0.
                createdCardli.transform.localPosition = new Vector3(createdCardli.transform.position.x, createdCardli.transform.position.y, 0f);
            }
        }
    }

    /// <summary>
    /// Builds a verb-tag entry from formatted parts: the tag description with dmg and the
    /// multistrike text with multistrike, joined by a space; the damage description with
    /// effectDmgModifier as a percent, 0.75 shown as 75, and strenght; and a boost line only when
    /// boostDmg is above zero. VerbTag.None adds nothing. The entry has a null title and is
    /// followed by the damage boost entry.
    /// </summary>
    private void CreateVerbtagTooltip(VerbTag tag, Transform container, int dmg, string abilityId, int multistrike, 
        float effectDmgModifier,int strenght, int boostDmg, int dmgBuff)
    {
        if (tag == VerbTag.None)
            return;

        _stringBuilder.Clear();

        var description3 = _descriptionInfo.GetVerbTagDescription(tag);
        var descr3 = _stringBuilder.AppendFormat(description3, dmg.ToString()).ToString();

        _stringBuilder.Clear();

        var multistrikeDescr = _descriptionInfo.GetMultistrikeText();
         var multiDescr = _stringBuilder.AppendFormat(multistrikeDescr, multistrike).ToString();
        _stringBuilder.Clear();

        // The verb description and multistrike text become one line separated by a space.
        var allVerbTagDescr = _stringBuilder.Append(descr3 + " " + multiDescr).ToString();
        _stringBuilder.Clear();

        var description2 = _descriptionInfo.GetInstantEffectDescription(InstantEffectType.Damage);
        var effectDamageModifierInPercents = effectDmgModifier * 100; 
        var stgDescr = _stringBuilder.AppendFormat(description2, effectDamageModifierInPercents, strenght).ToString();
        _stringBuilder.Clear();

        string boostDescr = "";
        if (boostDmg >0)
        {
            var boostDamage = _descriptionInfo.GetBoostDamageText();
            boostDescr = _stringBuilder.AppendFormat(boostDamage, boostDmg).ToString();
        }
        _stringBuilder.Clear();

        _stringBuilder.AppendLine(allVerbTagDescr);
        _stringBuilder.AppendLine(stgDescr);

        if (boostDmg > 0)
        {
            _stringBuilder.AppendLine(boostDescr);
        }
     
        // Keyed by the verb tag's name, so each tag appears once per Show.
        if (!_tooltipsMap.ContainsKey(tag.ToString()))
        {
            var tooltipItem = GetTooltipListItem(_stringBuilder.ToString(), null, container);
            _tooltipsMap.Add(tag.ToString(), tooltipItem);
        }

        CreateBoostTooltip(boostDmg, container);
    }

    /// <summary>
    /// Builds the basic damage entry under the Damage key, then the damage boost entry. The body is
    /// the hit line, then the basic-damage line and the boost line, both prefixed with a 70% size
    /// tag and appended with no line break between them; the boost segment's tag is present even
    /// when its text is empty. ability must be non-null because its Id feeds
    /// EffectHelper.GetDamage.
    /// </summary>
    private void CreateBaseDamageTooltip(DamageEffect effect, Transform transform,
        Character caster, Ability ability, TargetType targetType)
    { 
        var d = "Keyword/Keyword_Deal_header".Translate();
        var d_m = "Keyword/Keyword_Deal_header_Multistrike".Translate();

        string d_descr_s = "Keyword/Keyword_Deal_descr_Single".Translate();
        string d_descr_m = "Keyword/Keyword_Deal_descr_Multistrike".Translate();

        string verbTag = "Keyword/Keyword_Deal_header_Basic".Translate();

        string basic_dmg = "Keyword/Keyword_BasicDmg".Translate();
        string boostAddon = "Keyword/Keyword_Boost_addon".Translate();

        var target = GetTarget(effect, ability, caster, targetType);

        // finalDmg is the fourth element of EffectHelper.GetDamage for this caster, modifier,
        // ability and buff.
        int finalDmg = EffectHelper.GetDamage(caster, effect.AttackModifier, ability.Id, effect.DamagePlayedBuff).Item4;

        string descr = "";
        string stgDescr = "";
        string boostDescr = "";
        // The two descriptions take their arguments in different orders: Multistrike 3 passes 3,
        // target, damage; a single hit passes damage, target.
        if (effect.Multistrike > 1)
        {
            descr = _stringBuilder.AppendFormat(d_descr_m, effect.Multistrike, target, finalDmg).ToString();
        }
        else
        {
            descr = _stringBuilder.AppendFormat(d_descr_s, finalDmg, target).ToString();
        }
        _stringBuilder.Clear();

        // The basic-damage line shows the modifier as a percent, 1.25 as 125, beside the fifth
        // element of the same GetDamage call.
        var stgDamage = EffectHelper.GetDamage(caster, effect.AttackModifier, ability.Id, effect.DamagePlayedBuff).Item5;
        var stDescriptionModifier = effect.AttackModifier * 100;
        stgDescr = _stringBuilder.AppendFormat(basic_dmg, stDescriptionModifier, stgDamage).ToString();
        _stringBuilder.Clear();

        if (effect.DamagePlayedBuff > 0)
        {
            boostDescr = _stringBuilder.AppendFormat(boostAddon, effect.DamagePlayedBuff).ToString();
        }
        _stringBuilder.Clear();

        string fullDescription = "";
        string header_d = "";
        // The header is the deal header filled with the basic verb keyword and, only for
        // multistrike, the multistrike header; otherwise that slot is empty.
        if (effect.Multistrike > 1)
        {
            header_d = d_m;
        }
        fullDescription = _stringBuilder.AppendFormat(d, verbTag, header_d).ToString();

        _stringBuilder.Clear();

        // AppendLine ends the hit line; the two smaller segments follow on the next line.
        _stringBuilder.AppendLine(descr);
        _stringBuilder.Append("<size=70%>" + stgDescr);
        _stringBuilder.Append("<size=70%>" + boostDescr);
      
        if (!_tooltipsMap.ContainsKey(InstantEffectType.Damage.ToString()))
        {
            var tooltipItem = GetTooltipListItem(_stringBuilder.ToString(), fullDescription, transform);
            _tooltipsMap.Add(InstantEffectType.Damage.ToString(), tooltipItem);
        }

        CreateBoostTooltip(effect.DamagePlayedBuff, transform);
    }

    /// <summary>
    /// Same structure as CreateBaseDamageTooltip, keyed Piercing, with the piercing keyword in the
    /// header and the fixed piercing description as an extra body line after the hit line.
    /// </summary>
    private void CreatePiercingDamageTooltip(PiercingDamageEffect effect, Transform transform,
        Character caster,Ability ability, TargetType targetType)
    {
        var d = "Keyword/Keyword_Deal_header".Translate();
        var d_m = "Keyword/Keyword_Deal_header_Multistrike".Translate();

        string d_descr_s = "Keyword/Keyword_Deal_descr_Single".Translate();
        string d_descr_m = "Keyword/Keyword_Deal_descr_Multistrike".Translate();

        string texteffect = "Keyword/Keyword_Piercing".Translate();
        string RedtextEffect = "Keyword/Keyword_Piercing_descr".Translate();

        string basic_dmg = "Keyword/Keyword_BasicDmg".Translate();
        string boostAddon = "Keyword/Keyword_Boost_addon".Translate();

        var target = GetTarget(effect, ability, caster, targetType);

        int finalDmg = EffectHelper.GetDamage(caster, effect.AttackModifier, ability.Id, effect.DamagePlayedBuff).Item4;

        string descr = "";
        if (effect.Multistrike > 1)
        {
            descr = _stringBuilder.AppendFormat(d_descr_m, effect.Multistrike, target, finalDmg).ToString();
        }
        else
        {
            descr = _stringBuilder.AppendFormat(d_descr_s, finalDmg, target).ToString();
        }

        _stringBuilder.Clear();

        string description3 = RedtextEffect;


        string effectDescription = description3;

        var stgDamage = EffectHelper.GetDamage(caster, effect.AttackModifier, ability.Id, effect.DamagePlayedBuff).Item5;
        var stDescriptionModifier = effect.AttackModifier * 100;

        string stgDescr = _stringBuilder.AppendFormat(basic_dmg, stDescriptionModifier, stgDamage).ToString();
        _stringBuilder.Clear();

        string boostDescr = "";
        if (effect.DamagePlayedBuff > 0)
        {
            boostDescr = _stringBuilder.AppendFormat(boostAddon, effect.DamagePlayedBuff).ToString();
        }
        _stringBuilder.Clear();

        string fullDescription = "";
        string header_d = "";
        if (effect.Multistrike > 1)
        {
            header_d = d_m;
        }
        // texteffect takes the header's first slot where the base damage entry uses the basic verb
        // keyword.
        fullDescription = _stringBuilder.AppendFormat(d, texteffect, header_d).ToString();

        _stringBuilder.Clear();

        _stringBuilder.AppendLine(descr);
        _stringBuilder.AppendLine(effectDescription);
        _stringBuilder.Append("<size=70%>" +  stgDescr);
        _stringBuilder.Append("<size=70%>" + boostDescr);

        if (!_tooltipsMap.ContainsKey(InstantEffectType.Piercing.ToString()))
        {
            var tooltipItem = GetTooltipListItem(_stringBuilder.ToString(), fullDescription, transform);
            _tooltipsMap.Add(InstantEffectType.Piercing.ToString(), tooltipItem);
        }

        CreateBoostTooltip(effect.DamagePlayedBuff, transform);
    }

    /// <summary>
    /// Same structure keyed Crush, but effect.Damage takes the place of the attack modifier both in
    /// GetDamage and in the percent, so a Damage of 2 shows 200.
    /// </summary>
    private void CreateCrushDamageTooltip(CrushEffect effect, Transform transform,
        Character caster,Ability ability, TargetType targetType)
    {
        var d = "Keyword/Keyword_Deal_header".Translate();
        var d_m = "Keyword/Keyword_Deal_header_Multistrike".Translate();

        string d_descr_s = "Keyword/Keyword_Deal_descr_Single".Translate();
        string d_descr_m = "Keyword/Keyword_Deal_descr_Multistrike".Translate();

        string verbTag = "Keyword/Keyword_Deal_header_Basic".Translate();

        string texteffect = "Keyword/Keyword_Crush".Translate();
        string RedtextEffect = "Keyword/Keyword_Crush_descr".Translate();

        string basic_dmg = "Keyword/Keyword_BasicDmg".Translate();
        string boostAddon = "Keyword/Keyword_Boost_addon".Translate();

        var target = GetTarget(effect, ability, caster, targetType);

        int finalDmg = EffectHelper.GetDamage(caster, effect.Damage, ability.Id, effect.DamagePlayedBuff).Item4;

        string descr = "";
        if (effect.Multistrike > 1)
        {
            descr = _stringBuilder.AppendFormat(d_descr_m, effect.Multistrike, target, finalDmg).ToString();
        }
        else
        {
            descr = _stringBuilder.AppendFormat(d_descr_s, finalDmg, target).ToString();
        }

        _stringBuilder.Clear();

        string description3 = RedtextEffect;


        string effectDescription = description3;

        var stgDamage = EffectHelper.GetDamage(caster, effect.Damage, ability.Id, effect.DamagePlayedBuff).Item5;
        var stDescriptionModifier = effect.Damage* 100;

        string stgDescr = _stringBuilder.AppendFormat(basic_dmg, stDescriptionModifier, stgDamage).ToString();
        _stringBuilder.Clear();

        string boostDescr = "";
        if (effect.DamagePlayedBuff > 0)
        {
            boostDescr = _stringBuilder.AppendFormat(boostAddon, effect.DamagePlayedBuff).ToString();
        }
        _stringBuilder.Clear();

        string fullDescription = "";
        string header_d = "";
        if (effect.Multistrike > 1)
        {
            header_d = d_m;
        }
        fullDescription = _stringBuilder.AppendFormat(d, texteffect, header_d).ToString();

        _stringBuilder.Clear();

        _stringBuilder.AppendLine(descr);
        _stringBuilder.AppendLine(effectDescription);
        _stringBuilder.Append("<size=70%>" + stgDescr);
        _stringBuilder.Append("<size=70%>" + boostDescr);

        if (!_tooltipsMap.ContainsKey(InstantEffectType.Crush.ToString()))
        {
            var tooltipItem = GetTooltipListItem(_stringBuilder.ToString(), fullDescription, transform);
            _tooltipsMap.Add(InstantEffectType.Crush.ToString(), tooltipItem);
        }

        CreateBoostTooltip(effect.DamagePlayedBuff, transform);
    }

    /// <summary>
    /// Same structure keyed Devouring; its extra body line is the devouring description formatted
    /// with the caster's translated name, and the header uses the devouring name keyword.
    /// </summary>
    private void CreateDevoiuveringDamageTooltip(DevouringDmgEffect effect, Transform transform,
        Character caster, Ability ability, TargetType targetType)
    {
        var d = "Keyword/Keyword_Deal_header".Translate();
        var d_m = "Keyword/Keyword_Deal_header_Multistrike".Translate();
        
        string d_descr_s = "Keyword/Keyword_Deal_descr_Single".Translate();
        string d_descr_m = "Keyword/Keyword_Deal_descr_Multistrike".Translate();

        string verbTag = "Keyword/Keyword_Deal_header_Basic".Translate();

        string texteffect = "Keyword/Keyword_Devouring_descr".Translate();

        string basic_dmg = "Keyword/Keyword_BasicDmg".Translate();
        string boostAddon = "Keyword/Keyword_Boost_addon".Translate();

        string effect_name = "Keyword/Keyword_Devouring".Translate();

        var target = GetTarget(effect, ability, caster, targetType);

        int finalDmg = EffectHelper.GetDamage(caster, effect.AttackModifier, ability.Id, effect.DamagePlayedBuff).Item4;

        string descr = "";
        string stgDescr = "";
        string boostDescr = "";
        string effectDescription = "";
        if (effect.Multistrike > 1)
        {
            descr = _stringBuilder.AppendFormat(d_descr_m, effect.Multistrike, target, finalDmg).ToString();
        }
        else
        {
            descr = _stringBuilder.AppendFormat(d_descr_s, finalDmg, target).ToString();
        }

        _stringBuilder.Clear();

        string description3 = texteffect;
        var character = caster.Name.Translate();
        effectDescription = _stringBuilder.AppendFormat(description3, character).ToString();
        _stringBuilder.Clear();

        var stgDamage = EffectHelper.GetDamage(caster, effect.AttackModifier, ability.Id, effect.DamagePlayedBuff).Item5;
        var stDescriptionModifier = effect.AttackModifier * 100;

        stgDescr = _stringBuilder.AppendFormat(basic_dmg, stDescriptionModifier, stgDamage).ToString();
        _stringBuilder.Clear();

        if (effect.DamagePlayedBuff > 0)
        {
            boostDescr = _stringBuilder.AppendFormat(boostAddon, effect.DamagePlayedBuff).ToString();
        }
        _stringBuilder.Clear();

        string fullDescription = "";

        string header_d = "";
        if (effect.Multistrike > 1)
        {
            header_d = d_m;
        }

        fullDescription = _stringBuilder.AppendFormat(d, effect_name, header_d).ToString();
       
        _stringBuilder.Clear();

        _stringBuilder.AppendLine(descr);
        _stringBuilder.AppendLine(effectDescription);
        _stringBuilder.Append("<size=70%>" + stgDescr);
        _stringBuilder.Append("<size=70%>" + boostDescr);

        if (!_tooltipsMap.ContainsKey(InstantEffectType.Devouring.ToString()))
        {
            var tooltipItem = GetTooltipListItem(_stringBuilder.ToString(), fullDescription, transform);
            _tooltipsMap.Add(InstantEffectType.Devouring.ToString(), tooltipItem);
        }

        CreateBoostTooltip(effect.DamagePlayedBuff, transform);

    }

    /// <summary>
    /// Adds the damage boost entry when boost is above zero. All damage kinds share the DMGBoost
    /// key, so only the first boost value in a Show appears: a base damage boost of 2 followed by
    /// an armor-damage boost of 3 shows 2.
    /// </summary>
    private void CreateBoostTooltip(int boost, Transform container)
    {
        if (boost > 0)
        {
            var description1 = I2.Loc.LocalizationManager.GetTranslation("Keyword/Keyword_Boost_descr");
            _stringBuilder.Clear();
            _stringBuilder.AppendFormat(description1, boost);

            var title = "Keyword/Keyword_Boost".Translate();
            if (!_tooltipsMap.ContainsKey("DMGBoost"))
            {
                var tooltipItem = GetTooltipListItem(_stringBuilder.ToString(), title, container);
                _tooltipsMap.Add("DMGBoost", tooltipItem);
            }
        }
    }

    /// <summary>
    /// Status boosts use their own SEBoost key and description, so a damage boost and a status
    /// boost can both appear under the same boost title.
    /// </summary>
    private void ShowStatusEffectBoostDescription(int buff, Transform container)
    {
        if (buff > 0)
        {
            var description1 = I2.Loc.LocalizationManager.GetTranslation("Keyword/Keyword_BoostStatus_descr");
            _stringBuilder.Clear();
            _stringBuilder.AppendFormat(description1, buff);

            var title = "Keyword/Keyword_Boost".Translate();
            if (!_tooltipsMap.ContainsKey("SEBoost"))
            {
                var tooltipItem = GetTooltipListItem(_stringBuilder.ToString(), title, container);
                _tooltipsMap.Add("SEBoost", tooltipItem);
            }
        }
    }

    /// <summary>
    /// Takes an item from the pool, fills title and description, activates it and parents it to
    /// this component's transform at the local origin with identity rotation. The background is the
    /// red sprite only when _ability is set and Red; scale is reset to one.
    /// </summary>
    private SkillTooltipListItem GetTooltipListItem(string description, string title, Transform container)
    {
        var pooledObject = _objectPool.GetPooledObject();
        pooledObject.SetData(title, description);

        pooledObject.gameObject.SetActive(true);
        pooledObject.transform.SetParent(transform);
        pooledObject.transform.localPosition = new Vector3(0, 0, 0);
        pooledObject.transform.localRotation = Quaternion.identity;

        if (_ability != null && _ability.AbilityManaType == AbilityManaType.Red)
        {
            pooledObject.GetComponent<Image>().sprite = _redTooltipSprite;
        }
        else
        {
            pooledObject.GetComponent<Image>().sprite = _blueTooltipSprite;
        }

        if (_isAICard == false)
        {
            pooledObject.transform.localScale = new Vector3(1, 1, 1);
        } else
        {
            pooledObject.transform.localScale = new Vector3(1, 1, 1);
        }
        return pooledObject;
    }

    /// <summary>
    /// Builds the armor entry under the Armor key. It clears the builder first and returns for
    /// VerbTag.None. The body starts with the armor description formatted with the target and the
    /// third element of EffectHelper.GetArmor, followed by a line break.
    /// </summary>
    private void CreatreArmorTooltip(Character caster,
        VerbTag tag, int effectValue, Transform transform, Effect e, Ability ability,
        TargetType targetType)
    {
        _stringBuilder.Clear();
        if (tag == VerbTag.None)
            return;

        var classAbility = "Keyword/Keyword_Basic";
        var bonusText = "Keyword/Keyword_Bonus";

        int basicArmor = EffectHelper.GetArmor(caster, effectValue).Item3;

        var c_ability = I2.Loc.LocalizationManager.GetTranslation(classAbility);
        var bonus = I2.Loc.LocalizationManager.GetTranslation(bonusText);

        var target = GetTarget(e, ability, caster, targetType);
        var stgRedText = _descriptionInfo.GetInstantEffectHeader(InstantEffectType.Armor);
        var basicPart = _descriptionInfo.GetInstantEffectDescription(InstantEffectType.Armor);
        
       var basicDescription = _stringBuilder.AppendFormat(basicPart, target, basicArmor).AppendLine();

        // The protection bonus adds the caster's Protection status value, truncated to int so 2.7
        // counts as 2, to the Protection stat from CharacterStatHelper; status 2 and stat 1 give a
        // bonus line of 3, and a sum of zero or less writes no line.
        var status = caster.GetStatusEffect(StatusEffectType.Protection);
        int cbaDes = CharacterStatHelper.GetStatValue(caster, StatType.Protection, true);
        int statusBonusArmor = 0;

        if (status != null)
        {
            statusBonusArmor += (int)status.Value;
        }
        statusBonusArmor += cbaDes;

        if(statusBonusArmor> 0)
        {
            _stringBuilder.AppendLine();
            var statusBuffEffect = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(StatusEffectType.Protection);
            _stringBuilder.AppendFormat(bonus, statusBonusArmor, statusBuffEffect);
        }

        // With a Protection status present, another bonus line follows carrying the fourth element
        // of GetArmor; a Corossion status adds one with the fifth element.
        if (caster.GetStatusEffect(StatusEffectType.Protection) != null)
        {
            cbaDes = EffectHelper.GetArmor(caster, effectValue).Item4;
            
            _stringBuilder.AppendLine();
            var statusBonus = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(StatusEffectType.Encircle);
            _stringBuilder.AppendFormat(bonus, cbaDes, statusBonus);
        }

        if (caster.GetStatusEffect(StatusEffectType.Corossion) != null)
        {
            cbaDes = EffectHelper.GetArmor(caster, effectValue).Item5;
            _stringBuilder.AppendLine();
            var statusMalus = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(StatusEffectType.Encircle);
            _stringBuilder.AppendFormat(bonus, cbaDes, statusMalus);
        }

        // ArmorEffect and DelayArmorEffect both land on this key, so whichever runs first decides
        // the text.
        if (!_tooltipsMap.ContainsKey(InstantEffectType.Armor.ToString()))
        {
            var tooltipItem = GetTooltipListItem(_stringBuilder.ToString(), stgRedText, transform);
            _tooltipsMap.Add(InstantEffectType.Armor.ToString(), tooltipItem);
        }
    }

    /// <summary>
    /// Decides whether an effect lands on the caster's side. Caster, CasterGroup and
    /// CasterGroupOther always do; Target, TargetGroup and TargetGroupOther do unless targetType is
    /// Enemy or Enemy_group; any other target value counts as not self.
    /// </summary>
    private static bool isSelfEffect(Effect effect, TargetType targetType)
    {
        var possibleTarget = targetType;
        switch (effect.Target)
        {
            case AbilityEffectTarget.Caster:
                return true;
            case AbilityEffectTarget.CasterGroup:
                return true;
            case AbilityEffectTarget.CasterGroupOther:
                return true;
            case AbilityEffectTarget.Target:
                if(possibleTarget== TargetType.Enemy || possibleTarget == TargetType.Enemy_group)
                {
                    return false;
                }
                else
                {
                    return true;
                }              
            case AbilityEffectTarget.TargetGroup:
                if (possibleTarget == TargetType.Enemy || possibleTarget == TargetType.Enemy_group)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            case AbilityEffectTarget.TargetGroupOther:
                if (possibleTarget == TargetType.Enemy || possibleTarget == TargetType.Enemy_group)
                {
                    return false;
                }
                else
                {                    
                    return true;
                }
            default:
                return false;
        }
    }

    /// <summary>
    /// Returns the text naming who an effect hits. With no ability it decides from the effect's own
    /// target alone: caster-side targets give the caster's translated name, everything else the
    /// generic enemy keyword. The enemy case yields that keyword, never the current enemy's name.
    /// </summary>
    private static string GetTarget(Effect e, Ability ability, Character caster, TargetType targetType)
    {
        if (ability == null)
        {
            if (e.Target == AbilityEffectTarget.Caster || e.Target == AbilityEffectTarget.CasterGroup
                || e.Target == AbilityEffectTarget.CasterGroupOther)
            {
                return I2.Loc.LocalizationManager.GetTranslation(caster.Name);
            }
            else
            {
                return I2.Loc.LocalizationManager.GetTranslation("Keyword/Keyword_enemy");
            }
        }

        // From here on the caller's targetType has no effect; the ability's PossibleTarget decides
        // instead.
        targetType = ability.PossibleTarget;

        if (isSelfEffect(e, targetType))
        {
            var selfTarget = I2.Loc.LocalizationManager.GetTranslation(caster.Name);
           
            return selfTarget;
        }

        if (e.Target == AbilityEffectTarget.Caster || e.Target == AbilityEffectTarget.CasterGroup)
        {
            var selfTarget = I2.Loc.LocalizationManager.GetTranslation(caster.Name);
            return selfTarget;
        }
        else
        {
            var enemyTarget = I2.Loc.LocalizationManager.GetTranslation("Keyword/Keyword_enemy");
            return enemyTarget;
        }
    }
}
