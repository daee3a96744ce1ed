/*
 * Holds one ability's data and turns its list of effects into localized rich-text descriptions for
 * the UI. GetBaseInfo and GetBaseInfoShortVersion walk the Effects list twice. The first pass
 * covers effects with no rule. The second covers each ruled effect, preceded by its rule text from
 * GetRuleInfo. Each effect goes to GetEffectInfo or GetEffectInfoShortVersion, which run it
 * through a long chain of independent type checks. Those checks fill templates from the
 * description database or localization terms with values from EffectHelper, and colour a number
 * green or red when it differs from the unmodified value. All of this writes into two static
 * StringBuilders shared by every Ability, so each method clears what it owns and hands back a
 * copied string, while the switch-to-ability case re-enters the short form and relies on a static
 * id set to stop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using CoreGame.Data.Characters;
using CoreGame.Data.Enumerations;
using CoreGame.Data.Ability.Effects;

using Assets.Scripts.CoreGame.Data.Ability.Effects;
using Visuals.Icons;
using System.Linq;
using static Extensions.StringTranslationExtensions;
using CoreGame.Abilities;
using CoreGame.Constans;
using Assets.Scripts.CoreGame.Data.Souls;
using Assets.Scripts.Visuals.UI;
using I2.Loc;

namespace CoreGame.Data.Ability
{
    /// <summary>
    /// Public data fields filled from outside, plus static description helpers that read them. The
    /// helpers are static so they can describe an ability other than this one, as the switch case
    /// does with an ability fetched from AbilityDatabase.
    /// </summary>
    public class Ability
    {
        /// <summary>
        /// Passed to every EffectHelper value lookup as the ability's key, and added to
        /// switchedAbilityIds while a switch description writes this ability's effects.
        /// </summary>
        public string Id;
        /// <summary>
        /// Used as a localization term: the CreateXSpecificCard blocks pass another ability's Name
        /// straight to LocalizationManager.GetTranslation.
        /// </summary>
        public string Name;
        /// <summary>
        /// Key handed to AbilityIconsDatabase.GetIcon, not a path or sprite itself.
        /// </summary>
        public string Icon;

        /// <summary>
        /// Looks the sprite up again on every read, because nothing caches it.
        /// </summary>
        public Sprite IconSprite => AbilityIconsDatabase.GetIcon(Icon);

        public string Fx;
        public string Sfx;
        public string Anim;
        /// <summary>
        /// Drives isSelfEffect and isTargetHero, so it decides whether an effect reads as landing
        /// on the caster's side or the enemy's. That choice picks the Apply or Gain verb, the
        /// Suffer, Deal, Recover or Give tag, the target name and which sprite is placed around a
        /// short-form line.
        /// </summary>
        public TargetType PossibleTarget;
        /// <summary>
        /// Starts at 1 unless the loader sets another value.
        /// </summary>
        public float SuccessChance = 1;
        public AbilityRarityLevel RarityLevel;
        public AbilityType AbilityType;
        public int Charges;

        /// <summary>
        /// Starts empty, so an ability with no effects produces an empty description rather than
        /// failing. Order is kept within each of the two description passes, but ruled effects
        /// always come after all unruled ones.
        /// </summary>
        public List<Effect> Effects = new List<Effect>();

        public List<AbilityTag> Tags = new List<AbilityTag>();
        public int Cost;
        public int CurrencyCost;

        /// <summary>
        /// The CreateXCardsOfSpecificColor blocks read it to name the opposite colour: a Blue
        /// ability creates cards named with the red-card keyword, and any other mana type gets the
        /// blue-card keyword.
        /// </summary>
        public AbilityManaType AbilityManaType;
        public int SlabCharges;
        /// <summary>
        /// Scratch builder shared by GetEffectInfo, GetEffectInfoShortVersion, GetRuleInfo,
        /// ShowMultistrikeDescription and ShowAbilityBuffDescription. Each of these either clears
        /// it or appends to it. The Show helpers must therefore run while it holds the current
        /// effect's text, and any caller must copy the result out with ToString before calling
        /// another of these methods.
        /// </summary>
        static StringBuilder stringBuilder = new StringBuilder();
        /// <summary>
        /// Second shared builder, written only by the two GetBaseInfo methods and the arrow
        /// helpers. Keeping it apart from stringBuilder lets those loops collect whole lines while
        /// the per-effect methods clear and refill stringBuilder for each effect.
        /// </summary>
        static StringBuilder stringBuilder2 = new StringBuilder();
        /// <summary>
        /// Ids of the abilities whose effects a switch description is writing out, so two abilities
        /// that switch to each other are written out once each instead of without end.
        /// </summary>
        static HashSet<string> switchedAbilityIds = new HashSet<string>();

        /// <summary>
        /// Builds the long description, one line per effect. Unruled effects come first in list
        /// order, then each ruled effect is preceded by its rule line. For example, Effects [A
        /// (with rule), B] yields B, then rule(A), then A. The targets list is only passed through
        /// to GetEffectInfo.
        /// </summary>
        public string GetBaseInfo(Character caster, TargetType targetType, List<Character> targets = null)
        {
            // The builder is static and still holds the previous call's text, so it must be
            // emptied before the passes start.
            stringBuilder2.Clear();


            // First pass: plain effects, each turned into a line by GetEffectInfo.
            foreach (var e in Effects)
            {
                if(e.EffectRule == null)
                    stringBuilder2.AppendLine(GetEffectInfo(this,e, caster, targetType, targets));
            }

            // Second pass: ruled effects, kept after the plain ones no matter where they sit in
            // Effects.
            foreach (var e in Effects)
            {
                if(e.EffectRule != null)
                {
                    // GetRuleInfo clears and fills the shared stringBuilder and returns a copied
                    // string. That string is appended here before GetEffectInfo clears the same
                    // builder for the effect text, so the two calls must stay in this order inside
                    // one statement each.
                    stringBuilder2.AppendLine(GetRuleInfo(e.EffectRule, e, this, caster));
                    stringBuilder2.AppendLine(GetEffectInfo(this, e, caster, targetType, targets));
                }
            }

            // ToString copies the text, so later calls that reuse stringBuilder2 do not change the
            // string already returned.
            return stringBuilder2.ToString();
        }

        /// <summary>
        /// Long description of one effect. Every type test below is an independent if, not an
        /// else-if. An effect whose type satisfies several tests collects text from each of them,
        /// unless a later block clears the builder first, as the SacrificeDamned, ArmorDamage,
        /// status-damage and SwitchToX blocks do. Unknown effect types add nothing, and the result
        /// is then an empty string.
        /// </summary>
        public static string GetEffectInfo(Ability ability, Effect effect, Character caster,
            TargetType targetType, List<Character> targets = null)
        {
            // Drops whatever the last description, rule or nested call left in the shared builder.
            stringBuilder.Clear();

            // The EvokeDamned template gets the effect's Count as its only argument.
            if(effect is EvokeDamnedsEffect)
            {
                var dmg = (EvokeDamnedsEffect)effect;
                
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.EvokeDamned);
                stringBuilder.AppendFormat(s1, dmg.Count);
            }
            
            if(effect is ScorchDamnedEffect)
            {
                var dmg = (ScorchDamnedEffect)effect;
                
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.ScorchDamned);
                stringBuilder.Append( s1);
            }

            // The template is filled with the effect's Value, the Heal name and a target name.
            // When isSelfEffect says the effect does not land on the caster's side, the target is
            // replaced with the SacrificeDamned enemy keyword.
            if (effect is SacrificeDamnedHealEffect)
            {
                var dmg = (SacrificeDamnedHealEffect)effect;
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.SacrificeDamnedArmorRegen);
                string s2 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Heal);
                string s3 = GetTarget(dmg, ability, caster);

                if(!isSelfEffect(effect,  ability.PossibleTarget ) )
                {
                    s3 = LocalizationManager.GetTranslation("Keyword/SacrificeDamned_target_enemy");
                }
                
                // Clearing here drops any text earlier blocks added for this same effect, so this
                // block's sentence stands alone.
                stringBuilder.Clear();
                stringBuilder.AppendFormat(s1, dmg.Value, s2, s3);
            }

            if (effect is SlaveryEffect)
            {
                var dmg = (SlaveryEffect)effect;
                
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Slavery);
                stringBuilder.AppendFormat(s1, dmg.Value);
            }
            
            // Same shape as the heal block, with the Damage name in the second slot. The target
            // comes straight from GetTarget, with no enemy-keyword override.
            if (effect is SacrificeDamnedDamageEffect)
            {
                var dmg = (SacrificeDamnedDamageEffect)effect;
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.SacrificeDamnedDamage);
                string s2 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Damage);
                string s3 = GetTarget(dmg, ability, caster);
                
                stringBuilder.Clear();
                stringBuilder.AppendFormat(s1, dmg.Value, s2, s3);
            }

            // Four separate EffectHelper calls read different tuple items. Items 4 and 1 come from
            // calls with 0 in the fourth argument, and items 2 and 3 from calls with 1 there.
            if (effect is SacrificeDamnedAddStatusEffect)
            {
                var statusEffect = (SacrificeDamnedAddStatusEffect)effect;
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.SacrificeDamnedAddStatusEffect);
                int startStatusEffectValue = EffectHelper.GetStatusEffectValue(caster,statusEffect.Type, statusEffect.Value, 0, ability.Id).Item4;
                int originalStatusEffectValue = EffectHelper.GetStatusEffectValue(caster, statusEffect.Type, statusEffect.Value,0, ability.Id).Item1;
                int enemyHasStatus = EffectHelper.GetStatusEffectValue(caster,statusEffect.Type, statusEffect.Value,1, ability.Id).Item2;
                int enemyPlusValue =EffectHelper.GetStatusEffectValue(caster, statusEffect.Type, statusEffect.Value, 1, ability.Id).Item3;

                string sign = startStatusEffectValue.ToString();
                // Red wins over green. If either item 2 or item 3 of the second call pair is
                // non-zero the number is red, even when it rose. Otherwise it is green only when
                // item 4 is above item 1. For example, items 1 and 4 of 3 and 5 with items 2 and 3
                // both 0 give a green 5, and equal values stay plain.
                if(enemyHasStatus != 0 || enemyPlusValue != 0  )
                {
                    sign = string.Format("<color=\"red\"> {0} </color>",startStatusEffectValue);
                }
                else if(startStatusEffectValue > originalStatusEffectValue)
                {
                    sign = string.Format("<color=\"green\"> {0} </color>",startStatusEffectValue);
                }
                
                string s2 = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(statusEffect.Type);
                // For effects not on the caster's side, the Apply keyword is put in front of the
                // possibly coloured number, and the target slot becomes the enemy keyword below.
                if(!isSelfEffect( effect, ability.PossibleTarget))
                {
                    sign = LocalizationManager.GetTranslation("Keyword/Keyword_Apply") + " " + sign;
                }
                    
                string s3 = GetTarget(statusEffect, ability, caster);

                if(!isSelfEffect(effect, ability.PossibleTarget))
                {
                    // The null-coalescing keeps the third format argument non-null if the term has
                    // no translation.
                    s3 = LocalizationManager.GetTranslation("Keyword/SacrificeDamned_target_enemy") ?? "";
                }
                    
                stringBuilder.Clear();
                stringBuilder.AppendFormat(s1, sign, s2, s3);
            }

            // Armor from EffectHelper.GetArmor: item 1 is the base compared against item 3. A rise
            // gives green, a drop gives red, and equal values stay plain. For example, 4 to 6
            // shows a green 6.
            if (effect is SacrificeDamnedRegenArmor)
            {
                var dmg = (SacrificeDamnedRegenArmor)effect;
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.SacrificeDamnedArmorRegen);
                string s2 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Armor);

                int originalValue = EffectHelper.GetArmor(caster, dmg.Value).Item1;
                int heroValue = EffectHelper.GetArmor(caster, dmg.Value).Item3;

                string value = heroValue.ToString();
                if(heroValue > originalValue)
                {
                    value = string.Format("<color=\"green\"> {0} </color>",heroValue);
                }
                 if(heroValue < originalValue)
                 {
                    value = string.Format("<color=\"red\"> {0} </color>",heroValue);
                }

                string s3 = GetTarget(dmg, ability, caster);
                
                stringBuilder.Clear();
                stringBuilder.AppendFormat(s1, value, s2, s3);
            }

            // Only Left and Right pick a keyword. Any other side leaves the argument empty, and
            // the template is still formatted with it.
            if (effect is ChainCardEffect)
            {
                var c = (ChainCardEffect)effect;
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Chain);
                string s2 = "";
                if (c.Slab == Assets.Scripts.CoreGame.Enumerations.Side.Left)
                    s2 = LocalizationManager.GetTermTranslation("Keyword/Keyword_Chain_left");
                if (c.Slab == Assets.Scripts.CoreGame.Enumerations.Side.Right)
                    s2 = LocalizationManager.GetTermTranslation("Keyword/Keyword_Chain_right");
                    
                stringBuilder.AppendFormat(s1, s2);
            }

            // The Delay keyword is used as a template, filled with one pre-built phrase. For
            // example, Value 5 gives " <Heal> 5 <HP>", with a leading space and the translated
            // words.
            if (effect is DelayHpEffect)
            {
                var c = (DelayHpEffect)effect;
                string s1 =  ("Keyword/Keyword_Delay").Translate();
                
                string s4 = ("Keyword/Keyword_Heal").Translate();
                string s5 = $" {s4} {c.Value} {LocalizationManager.GetTranslation("Keyword/Keyword_HP")}";
                stringBuilder.AppendFormat(s1, s5);
            }

            // The first argument is the caster's translated name when the effect is on the
            // caster's side. On the other side it is the enemy keyword only when no current enemy
            // is known and the caster is a Hero, and in every other case it is empty.
            if (effect is ArmorMutiplier)
            {
                var c = (ArmorMutiplier)effect;
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.ArmorMultilierEffect);
                string s2 = "";
                if(isSelfEffect( effect, ability.PossibleTarget))
                {
                    s2 = LocalizationManager.GetTranslation(caster.Name);
                }
                else
                {
                    // Outside a battle there may be no game data or battle data, and so no enemy.
                    if(GameData.Current?.BattleData?.CurrentEnemy == null && caster is Hero)
                    {
                        s2 = LocalizationManager.GetTranslation("Keyword/Keyword_enemy");
                    }
                }
                
                    
                // The multiplier goes in the second slot, so the template's placeholders must not
                // go above {1}.
                stringBuilder.AppendFormat(s1, s2, c.Multiplier);
            }

            // The damned type is looked up by the effect's Id.
            if(effect is SummonDamnedEffect)
            {
                var c = (SummonDamnedEffect)effect;
                string delayInfo = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.SummonDamnedEffect);
                
                var holder = SoulsDatabase.GetDamnedDataHolderById(c.Id);

                // With an unknown id the ability's Id goes to the Unity log and this effect adds
                // no text.
                if(holder == null)
                {
                    Debug.Log(ability.Id);
                }
                else
                {
                    string nameKey = LocalizationManager.GetTranslation(holder.NameKey);

                    // The template gets the count and the translated name of the summoned damned.
                    stringBuilder.AppendFormat(delayInfo, c.Count, nameKey );
                }
            }

            // Same Delay template as the HP case, filled with " <value> <Armor>", so the number
            // comes before the word here.
            if (effect is DelayArmorEffect)
            {
                var c = (DelayArmorEffect)effect;
                string s1 =  ("Keyword/Keyword_Delay").Translate();
                
                string s4 = ("Keyword/Keyword_Armor").Translate();
                string s5 = $" {c.Value} {s4}";
                stringBuilder.AppendFormat(s1, s5);
            }
            
            // The Delay keyword is filled with " verb value status". The verb is Gain when the
            // effect is on the caster's side and Apply otherwise.
            if(effect is DelayStatusEffect)
            {
                var c = (DelayStatusEffect)effect;
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.DelayStatusEffect);
                string s4 = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(c.StatusEffectType);

                s1 =("Keyword/Keyword_Delay").Translate();
                string s45 = ("Keyword/Keyword_Gain").Translate();
                if(!isSelfEffect( effect, ability.PossibleTarget))
                {
                    s45 = LocalizationManager.GetTranslation("Keyword/Keyword_Apply");
                }

                string s5 = $" {s45} {c.Value} {s4}";
                stringBuilder.AppendFormat(s1, s5);
            }

            // The template gets the effect's lower-case value field.
            if (effect is EradicateSoulshardsEffect)
            {
                var ef = (EradicateSoulshardsEffect)effect;
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.EradicateSoulshards);
                
                stringBuilder.AppendFormat(s1, ef.value);
            }

            // Only the steal count reaches the template.
            if (effect is Assets.Scripts.CoreGame.Data.Ability.Effects.StealCardEffect)
            {
                var ef = (Assets.Scripts.CoreGame.Data.Ability.Effects.StealCardEffect)effect;
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(
                    InstantEffectType.Steal);
                string targetName = GetTarget(effect, ability, caster);
                
                stringBuilder.AppendFormat(s1, ef.Value);
            }
            // Anathema always names the singular Buff keyword, and Grace below always names the
            // singular Debuff keyword.
            if (effect is AnathemaCardEffectcs)
            {
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Anathema);
                stringBuilder.AppendFormat(s1, LocalizationManager.GetTranslation("Keyword/Keyword_Buff"));
            }
            // The Buffs modificator gets the plural Buffs keyword. Every other modificator gets
            // Debuffs. The count goes in the second slot.
            if (effect is PurgeCardEffect)
            {
                var ef = effect as PurgeCardEffect;
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Purge);
                if (ef.Modificator == Assets.Scripts.CoreGame.Enumerations.Modificators.Buffs)
                    stringBuilder.AppendFormat(s1, LocalizationManager.GetTranslation("Keyword/Keyword_Buffs"), ef.Value);
                else
                    stringBuilder.AppendFormat(s1, LocalizationManager.GetTranslation("Keyword/Keyword_Debuffs"), ef.Value);
            } 
            if (effect is RequisitionCardEffect)
            {
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Requisition);
                stringBuilder.AppendFormat(s1, (effect as RequisitionCardEffect).Value);
            }
            // The template gets the augmented status effect's name and the multiplier.
            if (effect is AugmentCardEffect)
            {
                var ef = effect as AugmentCardEffect;
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Augment);
                string s2 = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(ef.Type);
                
                stringBuilder.AppendFormat(s1, s2, ef.Multiplier);
            }
            // This block and the Stealth, BindTheDamned, BanishDamned, Ethereal and Dizzy blocks
            // append their database text as is. Any placeholders in those texts stay unfilled.
            if (effect is RegroupEffect)
            {
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Regroup);
                stringBuilder.Append(s1);
            }
            if (effect is AmplifyCardEffect)
            {
                var ef = effect as AmplifyCardEffect;
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Amplify);
                if (ef.Modificator == Assets.Scripts.CoreGame.Enumerations.Modificators.Buffs)
                    stringBuilder.AppendFormat(s1, LocalizationManager.GetTranslation("Keyword/Keyword_Buffs"), ef.Value);
                else
                    stringBuilder.AppendFormat(s1, LocalizationManager.GetTranslation("Keyword/Keyword_Debuffs"), ef.Value);
            }
            if (effect is GraceCardEffect)
            {
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Grace);
                stringBuilder.AppendFormat(s1, LocalizationManager.GetTranslation("Keyword/Keyword_Debuff"));
            }
            if (effect is StealthEffect)
            {
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Stealth);
                stringBuilder.Append(s1);
            }
 
            if (effect is BindTheDamnedEffect)
            {
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.BindTheDamned);
                stringBuilder.Append(s1);
            }

            if (effect is BanishDamnedEffect)
            {
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.BanishDamned);
                stringBuilder.Append(s1);
            }

            if (effect is EtherealEffect)
            {
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Ethereal);
                stringBuilder.Append(s1);
            }

            if (effect is DizzyEffect)
            {
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Dizzy);
                stringBuilder.Append(s1);
            }

            // Clearing first discards earlier text for this effect, because the shared builder is
            // borrowed to format the multiplied label.
            if (effect is ArmorDamageEffect)
            {
                ArmorDamageEffect effectArmorDamage = effect as ArmorDamageEffect;
                string s12 = ("Keyword/Keyword_Deal_Multiplied").Translate();

                stringBuilder.Clear();
                // The label is kept only when Multistrike is above 1. For Multistrike 3 the
                // Deal_Multiplied term is formatted with 3, while 0 or 1 formats an empty string,
                // which yields an empty label.
                if(effectArmorDamage.Multistrike <= 1)
                {
                    s12 = "";
                }
                s12 = stringBuilder.AppendFormat(s12, effectArmorDamage.Multistrike).ToString();
                // Cleared again so that only the final sentence, with the label in its only slot,
                // remains.
                stringBuilder.Clear();

                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.ArmorDamage);
                
                stringBuilder.AppendFormat(s1, s12);
            }

            // The Rage template is filled with the effect's raw AttackModifier, followed by the
            // multistrike and boost lines when they apply.
            if (effect is RageDamageEffect)
            {
                RageDamageEffect rageEffect = effect as RageDamageEffect;
                int damage = EffectHelper.GetRageDamage(caster, rageEffect.AttackModifier,ability.Id,rageEffect.DamagePlayedBuff);

                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.RageDamage);
                
                stringBuilder.AppendFormat(s1, rageEffect.AttackModifier);
                ShowMultistrikeDescription(rageEffect.Multistrike); 
                ShowAbilityBuffDescription(rageEffect.DamagePlayedBuff);
            }

            // The status name and the multiplied label fill the template. Multistrike is therefore
            // shown inside the sentence, not through ShowMultistrikeDescription as in the plain
            // damage blocks.
            if (effect is SelfStatusEffectDamage)
            {
                SelfStatusEffectDamage statusEffect = effect as SelfStatusEffectDamage;

                string xLabel = "";
                if(GameData.Current != null && GameData.Current.BattleData != null && GameData.Current.BattleData.CurrentEnemy != null)
                {
                    xLabel =  EffectHelper.GetStatusEffectDamage
                    (caster,statusEffect.AttackModifier, ability.Id,statusEffect.DamagePlayedBuff,statusEffect.StatusEffect).ToString();
                }
                else
                {
                    xLabel = LocalizationManager.GetTranslation("Keyword/Keyword_X");
                }

                 string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.SelfStatusEffectDmg);
                 string s4 = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(statusEffect.StatusEffect);
                
                string s12 = ("Keyword/Keyword_Deal_Multiplied").Translate();

                stringBuilder.Clear();
                // Same multiplied-label rule as ArmorDamage: the label shows only for Multistrike
                // above 1.
                if(statusEffect.Multistrike <= 1)
                {
                    s12 = "";
                }
                s12 = stringBuilder.AppendFormat(s12, statusEffect.Multistrike).ToString();
                stringBuilder.Clear();

                
                // This append comes after the second Clear, so this block's sentence replaces
                // anything earlier blocks wrote for this effect. The boost line is then appended
                // to it.
                stringBuilder.AppendFormat(s1, s4, s12);
                
                ShowAbilityBuffDescription(statusEffect.DamagePlayedBuff);
            }

            // Mirrors the SelfStatusEffectDamage block but uses the EnemyStatusEffectDmg template.
            if (effect is EnemyStatusEffectDamage)
            {
                EnemyStatusEffectDamage statusEffect = effect as EnemyStatusEffectDamage;

                string xLabel = "";
                // Checks for a current enemy through the full null chain, like the SelfStatusEffectDamage block.
                if(GameData.Current != null && GameData.Current.BattleData != null && GameData.Current.BattleData.CurrentEnemy != null)
                {
                    xLabel =  EffectHelper.GetStatusEffectDamage
                    (caster,statusEffect.AttackModifier, ability.Id,statusEffect.DamagePlayedBuff,statusEffect.StatusEffect).ToString();
                }
                else
                {
                    xLabel = LocalizationManager.GetTranslation("Keyword/Keyword_X");
                }

                 string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.EnemyStatusEffectDmg);
                 string s4 = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(statusEffect.StatusEffect);
                
                string s12 = ("Keyword/Keyword_Deal_Multiplied").Translate();

                stringBuilder.Clear();
                if(statusEffect.Multistrike <= 1)
                {
                    s12 = "";
                }
                s12 = stringBuilder.AppendFormat(s12, statusEffect.Multistrike).ToString();
                stringBuilder.Clear();

                stringBuilder.AppendFormat(s1, s4, s12);
                ShowAbilityBuffDescription(statusEffect.DamagePlayedBuff);
            }

            // Reads the damage tuple twice: item 1 as the unmodified value and item 4 as the value
            // shown. Output is "<verb tag> <number> <name>". For example, 6 base and 8 shown gives
            // Deal or Suffer, a green 8, and the Damage name.
            if (effect is DamageEffect)
            {
                DamageEffect attackEffect = effect as DamageEffect;

                int startDamage = EffectHelper.GetDamage(caster, attackEffect.AttackModifier, ability.Id, attackEffect.DamagePlayedBuff).Item1;
                int damage = EffectHelper.GetDamage(caster, attackEffect.AttackModifier, ability.Id, attackEffect.DamagePlayedBuff).Item4;
                string color = damage.ToString();

                // Both checks run, but at most one can match. Equal values keep the plain number,
                // and the spaces inside the colour tag mean a coloured number shows padded.
                if(damage > startDamage)
                {
                    color = string.Format("<color=\"green\"> {0} </color>", damage);
                }

                if(damage < startDamage)
                {
                    color = string.Format("<color=\"red\"> {0} </color>", damage);
                }

                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Damage);
                // For Damage the verb tag is always Suffer or Deal, so GetArmorHpVerbTag never
                // returns an empty string here.
                stringBuilder.Append(GetArmorHpVerbTag(InstantEffectType.Damage, effect, ability) + " " + color + " " + s1);
                // Each helper adds its own new line only when it has something to say, so plain
                // damage stays on one line.
                ShowMultistrikeDescription(attackEffect.Multistrike);
                ShowAbilityBuffDescription(attackEffect.DamagePlayedBuff);
            }

            // Same flow as DamageEffect, with the Devouring name and tag type.
            if (effect is DevouringDmgEffect)
            {
                DevouringDmgEffect attackEffect = effect as DevouringDmgEffect;

                int startDamage = EffectHelper.GetDamage(caster, attackEffect.AttackModifier, ability.Id, attackEffect.DamagePlayedBuff).Item1;
                int damage = EffectHelper.GetDamage(caster, attackEffect.AttackModifier, ability.Id, attackEffect.DamagePlayedBuff).Item4;
                
                string color = damage.ToString();
                
                if(damage > startDamage)
                {
                    color = string.Format("<color=\"green\"> {0} </color>", damage);
                }

                if(damage < startDamage)
                {
                    color = string.Format("<color=\"red\"> {0} </color>", damage);
                }

                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Devouring);
                stringBuilder.Append(GetArmorHpVerbTag(InstantEffectType.Devouring, effect, ability) + " " + color + " " + s1 );
                ShowMultistrikeDescription(attackEffect.Multistrike);
                ShowAbilityBuffDescription(attackEffect.DamagePlayedBuff);
            }

            // Same flow again, with the Piercing name and tag type.
            if (effect is PiercingDamageEffect)
            {
                PiercingDamageEffect attackEffect = effect as PiercingDamageEffect;
                
               int startDamage = EffectHelper.GetDamage(caster, attackEffect.AttackModifier, ability.Id, attackEffect.DamagePlayedBuff).Item1;
                int damage =  EffectHelper.GetDamage(caster, attackEffect.AttackModifier, ability.Id, attackEffect.DamagePlayedBuff).Item4;
                string color = damage.ToString();

                if(damage > startDamage)
                {
                    color = string.Format("<color=\"green\"> {0} </color>", damage);
                }
                if(damage < startDamage)
                {
                    color = string.Format("<color=\"red\"> {0} </color>", damage);
                }

                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Piercing);
                stringBuilder.Append(GetArmorHpVerbTag(InstantEffectType.Piercing, effect, ability) + " " + color + " " + s1);
                ShowMultistrikeDescription(attackEffect.Multistrike);
                ShowAbilityBuffDescription(attackEffect.DamagePlayedBuff);
            }

            // Crush feeds the effect's Damage field to GetDamage, where the other damage blocks
            // pass AttackModifier.
            if (effect is CrushEffect)
            {
                CrushEffect crushEffect = effect as CrushEffect;
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Crush);
                int startDamage = EffectHelper.GetDamage(caster, crushEffect.Damage, ability.Id, crushEffect.DamagePlayedBuff).Item1;
                int damage = EffectHelper.GetDamage(caster, crushEffect.Damage, ability.Id, crushEffect.DamagePlayedBuff).Item4;
                string color = damage.ToString();
                
                if(damage > startDamage)
                {
                    color = string.Format("<color=\"green\"> {0} </color>", damage);
                }

                if(damage < startDamage)
                {
                    color = string.Format("<color=\"red\"> {0} </color>", damage);
                }

                stringBuilder.Append(GetArmorHpVerbTag(InstantEffectType.Crush, effect, ability) + " " + color + " " + s1);

                ShowMultistrikeDescription(crushEffect.Multistrike);
                ShowAbilityBuffDescription(crushEffect.DamagePlayedBuff);
            }

            // The template gets the status name and an optional multiplier phrase.
            if (effect is StatusEffectDamageEffect)
            {
                StatusEffectDamageEffect attackEffect = effect as StatusEffectDamageEffect;
                string s3 = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(attackEffect.Type);
                string descriptionTxt = "";
                // The phrase exists only when Multiplier is 2 or more. For example, 3 formats the
                // Multiplier_descr term with 3, while 1 leaves it empty. A fresh StringBuilder is
                // used so the shared one, which may already hold text, is not touched.
                if (attackEffect.Multiplier >= 2)
                {
                    string s2 = LocalizationManager.GetTranslation("Keyword/Keyword_Multiplier_descr");
                    descriptionTxt = new StringBuilder().AppendFormat(s2, attackEffect.Multiplier).ToString();
                }
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.StatusEffectDamage);
                
                stringBuilder.AppendFormat(s1, s3, descriptionTxt);
                ShowMultistrikeDescription(attackEffect.Multistrike);
                ShowAbilityBuffDescription(attackEffect.DamagePlayedBuff);
            }

            if (effect is FinisherCardEffect)
            {
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Finisher);
                
                stringBuilder.Append(s1);
            }


            // Shows the effect's raw Value with no EffectHelper adjustment, so heals are never
            // coloured.
            if (effect is HealEffect)
            {
                HealEffect healEffect = effect as HealEffect;
                
                stringBuilder.Append(LocalizationManager.GetTranslation("Keyword/Keyword_Heal") + " ");
                stringBuilder.Append(
                    $"{healEffect.Value} {LocalizationManager.GetTranslation("Keyword/Keyword_HP")}");
            }

            // The verb is Apply for effects aimed away from the caster's side and Gain for the
            // caster's own side.
            if (effect is AddStatusEffect)
            {
                AddStatusEffect addStatusEffect = effect as AddStatusEffect;
                string verb = "";
                if(!isSelfEffect(effect, ability.PossibleTarget))
                {
                    verb = LocalizationManager.GetTranslation("Keyword/Keyword_Apply");
                }
                else
                {
                    verb = LocalizationManager.GetTranslation("Keyword/Keyword_Gain");
                }

                    // Four identical EffectHelper calls, each keeping one tuple item. All four
                    // pass the effect's Boost, the ability Id and the IsDelay flag, and Value is
                    // cast to int.
                    int value = EffectHelper.GetStatusEffectValue (caster, addStatusEffect.StatusEffect,(int)addStatusEffect.Value,addStatusEffect.Boost,ability.Id, addStatusEffect.IsDelay).Item1;
                    int endValue = EffectHelper.GetStatusEffectValue(caster, addStatusEffect.StatusEffect, (int)addStatusEffect.Value, addStatusEffect.Boost,ability.Id, addStatusEffect.IsDelay).Item4;
                    int enemyHasStatus = EffectHelper.GetStatusEffectValue(caster,addStatusEffect.StatusEffect, (int)addStatusEffect.Value,addStatusEffect.Boost,ability.Id, addStatusEffect.IsDelay).Item2;
                    int enemyPlusValue =EffectHelper.GetStatusEffectValue(caster, addStatusEffect.StatusEffect, (int)addStatusEffect.Value, addStatusEffect.Boost,ability.Id, addStatusEffect.IsDelay).Item3;

                    string sign = endValue.ToString();
                    // Same colouring rule as the sacrifice block: red whenever item 2 or item 3 is
                    // non-zero, else green if item 4 beats item 1.
                    if(enemyHasStatus != 0 || enemyPlusValue != 0  )
                    {
                        sign = string.Format("<color=\"red\"> {0} </color>",endValue);
                    }
                    else if(endValue > value)
                    {
                        sign = string.Format("<color=\"green\"> {0} </color>",endValue);
                    }
                
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(addStatusEffect.StatusEffect);
                // Panic, Encircle and Intimidation show the verb and name with no number. Every
                // other status gets verb, value and name.
                if(addStatusEffect.StatusEffect == StatusEffectType.Panic || addStatusEffect.StatusEffect == StatusEffectType.Encircle || addStatusEffect.StatusEffect == StatusEffectType.Intimidation)
                    stringBuilder.Append(verb + " " + s1 + " ");
                else
                    stringBuilder.Append(verb + " " + sign + " " + s1 + " ");

                // A Boost above 0 adds its own line under the status text.
                ShowAbilityBuffDescription(addStatusEffect.Boost);
            }

            if (effect is UnplayableCardEffect)
            {
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Unplayable);
                stringBuilder.Append(s1);
            }
            
            if (effect is TemporaryCardEffect)
            {
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Temporary);
                stringBuilder.Append(s1);
            }
            
            // Same GetArmor comparison as the sacrifice armor block: item 1 against item 3. The
            // output is "<number> <Armor name>" with no verb tag.
            if (effect is ArmorEffect)
            {
                ArmorEffect armorEffect = effect as ArmorEffect;
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Armor);

                int startDamage = EffectHelper.GetArmor(caster, armorEffect.Value).Item1;
                int damage = EffectHelper.GetArmor(caster, armorEffect.Value).Item3;
                string color = damage.ToString();
                
                if(damage > startDamage)
                {
                    color = string.Format("<color=\"green\"> {0} </color>", damage);
                }

                if(damage < startDamage)
                {
                    color = string.Format("<color=\"red\"> {0} </color>", damage);
                }
                stringBuilder.Append(color + " " + s1);
            }
            
           

            if (effect is BurnEffect)
            {
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Burn);
                stringBuilder.Append(s1);
            }
            
            if (effect is RouletteEffect)
            {
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Roulette);
                stringBuilder.Append(s1);
            }

            // The discard count is the template's only argument.
            if (effect is DiscradCardEffect)
            {
                var discardEffect = effect as DiscradCardEffect;
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.DiscardXCard);
                stringBuilder.AppendFormat(s1, discardEffect.DiscardCardCount);
            }

            // Card names come from the Blue variant that DoubleCardHelper returns for the effect's
            // CardId.
            if (effect is CreateXSpecificCard)
            {
                var createXSpecificCard = effect as CreateXSpecificCard;
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.CreateXSpecificCards);
                string doubleAbilityId = DoubleCardHelper.GetAbility(createXSpecificCard.CardId, AbilityManaType.Blue);
                if (doubleAbilityId == null)
                {
                    // Returns a fixed message with the card id at once. All later type checks are
                    // skipped, and the shared builder keeps its partial text until the next Clear.
                    return "Nie madouble karty o id " + createXSpecificCard.CardId;
                }
                string s5 = LocalizationManager.GetTranslation(AbilityDatabase.GetAbilityById(doubleAbilityId).Name);
                string s6 = "";
                // Draw, Discard and Hand each pick a pile word. Any other pile leaves the third
                // argument empty.
                switch (createXSpecificCard.Pile)
                {
                    case PileType.Draw:
                        s6 = LocalizationManager.GetTranslation("UI/UI_Draw_Pile");
                        break;
                    case PileType.Discard:
                        s6 = LocalizationManager.GetTranslation("UI/UI_Discard_Pile");
                        break;
                    case PileType.Hand:
                        s6 = LocalizationManager.GetTranslation("Keyword/Keyword_Hand");
                        break;
                }
                // Arguments are count, card name and pile, so the template may use {0} to {2}.
                stringBuilder.AppendFormat(s1, createXSpecificCard.CardCopyCount.ToString(), s5, s6);
            }

            // Creates cards of the colour opposite to this ability's mana type, placed in the
            // chosen pile.
            if (effect is CreateXCardsOfSpecificColor)
            {
                var createXCardsOfSpecificColor = effect as CreateXCardsOfSpecificColor;

                string s7 = "";
                string s6 = "";

                switch (createXCardsOfSpecificColor.Pile)
                {
                    case PileType.Draw:
                        s6 = LocalizationManager.GetTranslation("UI/UI_Draw_Pile");
                        break;
                    case PileType.Discard:
                        s6 = LocalizationManager.GetTranslation("UI/UI_Discard_Pile");
                        break;
                    case PileType.Hand:
                        s6 = LocalizationManager.GetTranslation("Keyword/Keyword_Hand");
                        break;
                }

                // A Blue ability gets the red-card keyword. Every other mana type gets the
                // blue-card keyword.
                if (ability.AbilityManaType == AbilityManaType.Blue)
                {
                    s7 = LocalizationManager.GetTranslation("Keyword/Keyword_RedCard");
                }
                else
                {
                    s7 = LocalizationManager.GetTranslation("Keyword/Keyword_BlueCard");
                }

                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.CreateXCardsSpecificsColor);
                stringBuilder.AppendFormat(s1, createXCardsOfSpecificColor.CardCount, s7, s6);
            }

            if (effect is TrickEffect)
            {
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Trick);
                stringBuilder.Append(s1);
            }

            if(effect is RestoreEffect)
            {
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Restore);
                stringBuilder.Append(s1);
            }

            // The nested description calls GetEffectInfoShortVersion, which clears the same static
            // stringBuilder. The text is therefore gathered in local builders and copied back at
            // the end. The Clear here also means SwitchToX replaces anything earlier blocks wrote.
            if (effect is SwitchToXEffect)
            {
                stringBuilder.Clear();
                var builder = new StringBuilder();
                var castedEffect = (SwitchToXEffect)effect;
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.SwitchToX);
                // The switched-to ability is described from the current enemy's point of view,
                // or the caster's when no enemy is set, using this ability's target type.
                var ab = AbilityDatabase.GetAbilityById(castedEffect.AbilityId);
                var data = GameData.Current?.BattleData;
                var effectStringBuilder = new StringBuilder();
                var enemy = data?.CurrentEnemy ?? caster;
                // HashSet.Add returns false when this id is already being described further up the
                // call chain. In that case the loop below is skipped and the template is filled
                // with an empty description.
                bool firstVisit = switchedAbilityIds.Add(ab.Id);
                    
                // Example: A switches to B and B switches back to A. Describing A adds B and
                // writes B's effects. Those reach A, which is added and written. A's switch to B
                // then finds B in the set and stops with empty text.
                for (int i = 0; firstVisit && i < ab.Effects.Count; i++)
                {
                    var f = ab.Effects[i];
                    var description = GetEffectInfoShortVersion(ab, f, enemy, ability.PossibleTarget);

                    // Joins the nested descriptions with ", ". Three effects give "x, y, z".
                    if (i == 0)
                        effectStringBuilder.Append(description);
                    else
                        effectStringBuilder.Append(", " + description);
                }
                // Removing only what this call added lets a later, separate description expand the
                // same ability again.
                if (firstVisit) switchedAbilityIds.Remove(ab.Id);

                string effectDescription = effectStringBuilder.ToString();
                builder.AppendFormat(s1, effectDescription);
                // Copies the finished sentence back into the shared builder so the common return
                // below hands it out.
                stringBuilder.Clear();
                stringBuilder.Append(builder.ToString());
            }

            // Returns a copy of whatever the blocks left in the shared builder.
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Turns the verb tag into its display name, or an empty string when the effect type has no
        /// tag.
        /// </summary>
        private static string GetArmorHpVerbTag(InstantEffectType effectType, Effect effect, Ability ability)
        {
            var tag = GetVerbTag(effectType, effect, ability);

            if(tag != VerbTag.None)
            {
                return GameSettings.UiSettings.DescriptionDatabase.GetVerbTagName(tag);
            }

            return "";
        }

        /// <summary>
        /// Maps an effect type and its side to a verb tag. Damage-like types give Suffer on the
        /// caster's side and Deal otherwise. Armor gives Recover on the caster's side and Give
        /// otherwise. Every other type gives None.
        /// </summary>
        public static VerbTag GetVerbTag(InstantEffectType effectType, Effect effect, Ability ability)
        {
            // A null ability is treated as TargetType.None, so isSelfEffect then judges only by
            // the effect's own target.
            TargetType targetType = TargetType.None;

            if(ability != null)
                targetType = ability.PossibleTarget;

            // Six effect types count as damage here: Piercing, Damage, Crush, both status-damage
            // kinds and Devouring.
            if(effectType == InstantEffectType.Piercing || effectType == InstantEffectType.Damage
            || effectType == InstantEffectType.Crush || effectType == InstantEffectType.SelfStatusEffectDmg
            || effectType == InstantEffectType.EnemyStatusEffectDmg || effectType == InstantEffectType.Devouring)
            {
                if(isSelfEffect(effect, targetType))
                {
                    return VerbTag.Suffer;
                }

                return VerbTag.Deal;
            }

            if(effectType == InstantEffectType.Armor)
            {
                if(isSelfEffect(effect, targetType))
                {
                    return VerbTag.Recover;
                }

                return VerbTag.Give;
            }

            return VerbTag.None;
        }

        /// <summary>
        /// Formats the condition line for a ruled effect. It clears and fills the shared
        /// stringBuilder and returns a copied string, so the caller must take the result before
        /// calling any effect method.
        /// </summary>
        static string GetRuleInfo(RuleData ruleData, Effect e, Ability ability, Character caster)
        {
            // Stays empty for rule types not handled below, and the opening size tag is then
            // discarded with it.
            string ruleStr = "";

            stringBuilder.Clear();

            // Every handled rule is prefixed with a 70% size tag, so the condition text shows
            // smaller than the effect text.
            stringBuilder.Append("<size=70%>");
            string s1 = GameSettings.UiSettings.DescriptionDatabase.GetRuleName(ruleData.RuleType);
            switch (ruleData.RuleType)
            {
                case RuleAttribute.AbilityIsUsedFirstTime:

                    stringBuilder.Append(s1);
                    ruleStr = stringBuilder.ToString();
                    break;

                // The template gets the target name, the HP threshold and a comparison word.
                // LargeThan picks the higher keyword, and every other comparison type picks lower.
                // For example, intParameter 10 with LargeThan fills target, 10 and the If_Higher
                // text.
                case RuleAttribute.CharacterHasASpecifiedHPValue:

                    string hpIf = GetRuleTarget(ruleData, caster, e, ability);
                    int parm0 = ruleData.intParameter;
                    string sign0 = ("Keyword/Keyword_If_Lower").Translate();

                    if(ruleData.TypeOfComparison == TypeOfComparison.LargeThan)
                        sign0 = ("Keyword/Keyword_If_Higher").Translate();

                    stringBuilder.AppendFormat(s1, hpIf, parm0, sign0);
                    ruleStr = stringBuilder.ToString();
                    break;

                // Same layout as the HP case, with the armor threshold.
                case RuleAttribute.CharacterHasASpecifiedArmorValue:

                    string armorIf = GetRuleTarget(ruleData, caster, e, ability);
                    int parm1 = ruleData.intParameter;
                    string sign1 = ("Keyword/Keyword_If_Lower").Translate();

                    if(ruleData.TypeOfComparison == TypeOfComparison.LargeThan)
                        sign1 = ("Keyword/Keyword_If_Higher").Translate();

                    stringBuilder.AppendFormat(s1, armorIf, parm1, sign1);
                    ruleStr = stringBuilder.ToString();
                    break;

                // Negation swaps the has keyword for the has-no keyword. The third argument is the
                // status effect's display name.
                case RuleAttribute.CharacterHasSpecifiedStatusEffect:

                    string statusEffectIf = GetRuleTarget(ruleData, caster, e, ability);
                    string sign2 = ("Keyword/Keyword_If_Has").Translate();

                    if(ruleData.Negation)
                        sign2 = ("Keyword/Keyword_If_HasNo").Translate();

                    string param2 = GameSettings.UiSettings.DescriptionDatabase.GetEffectName((ruleData.StatusEffect));

                    stringBuilder.AppendFormat(s1, statusEffectIf, sign2, param2);
                    ruleStr = stringBuilder.ToString();
                    break;

                // Buff unless BuffType is Debuff. Negation picks the Hasnt keyword instead of
                // HasAny.
                case RuleAttribute.CharacterHasAnyTypeBuffOrDebuff:

                    string buffOrDebuffIf = GetRuleTarget(ruleData, caster, e, ability);
                    string sign3 = ("Keyword/Keyword_If_HasAny").Translate();
                    if(ruleData.Negation)
                        sign3 = ("Keyword/Keyword_If_Hasnt").Translate();


                    string param3 = ("Keyword/Keyword_Buff").Translate();
                    if(ruleData.BuffType == StatusEffectModificator.Debuff)
                    {
                        param3 = ("Keyword/Keyword_Debuff").Translate();
                    }
                    

                    stringBuilder.AppendFormat(s1, buffOrDebuffIf, sign3, param3);
                    ruleStr = stringBuilder.ToString();
                    break;

                // Only target and the has or hasn't keyword are passed, so this template can use
                // only {0} and {1}.
                case RuleAttribute.CharacterHasDealtAnyDamage:

                    string anyDamageIf = GetRuleTarget(ruleData, caster, e, ability);
                    string sign4 = ("Keyword/Keyword_If_Has").Translate();

                    if(ruleData.Negation)
                        sign4 = ("Keyword/Keyword_If_Hasnt").Translate();

                    stringBuilder.AppendFormat(s1, anyDamageIf, sign4);
                    ruleStr = stringBuilder.ToString();
                    break;
            }

            

            return ruleStr;
        }

        /// <summary>
        /// Decides whether an effect lands on the caster's side. With no ability target type, only
        /// Caster, CasterGroup and CasterGroupOther count. Otherwise caster-side targets always
        /// count, and target-side ones count unless the ability aims at Enemy or Enemy_group.
        /// </summary>
        private static bool isSelfEffect(Effect effect, TargetType possibleTarget)
        {
            if(possibleTarget == TargetType.None)
            {
                if(effect.Target == AbilityEffectTarget.Caster || effect.Target == AbilityEffectTarget.CasterGroup || effect.Target == AbilityEffectTarget.CasterGroupOther)
                {
                    return true;
                }
                
                return false;
            }

            // Caster-side targets are true in either branch, so only target-side effects depend on
            // the ability's target type.
            switch (effect.Target)
            {
                case AbilityEffectTarget.Caster:
                    return true;
                    
                case AbilityEffectTarget.CasterGroup:
                    return true;

                case AbilityEffectTarget.CasterGroupOther:
                    return true;
                    
                // For example, Target on an ability with Caster_group counts as self, while Target
                // on an Enemy ability does not.
                case AbilityEffectTarget.Target:
                    if(possibleTarget == TargetType.Enemy || possibleTarget == TargetType.Enemy_group)
                        return false;
                    return true;

                case AbilityEffectTarget.TargetGroup:
                    if(possibleTarget == TargetType.Enemy || possibleTarget == TargetType.Enemy_group)
                        return false;
                    return true;
                    
                case AbilityEffectTarget.TargetGroupOther:
                    if(possibleTarget == TargetType.Enemy || possibleTarget == TargetType.Enemy_group)
                        return false;
                    return true;             
            }

            // Any other effect target counts as not self.
            return false;
        }

        /// <summary>
        /// Short counterpart of GetBaseInfo with the same two-pass order. Each effect text is
        /// wrapped with a sprite tag, placed before the text for effects landing on the hero and
        /// after it otherwise. Each piece gets its own line.
        /// </summary>
        public string GetBaseInfoShortVersion(Character caster, TargetType targetType, IEnumerable<Character> targets = null)
        {
            stringBuilder2.Clear();
            
            foreach (var e in Effects)
            {
                if(e.EffectRule == null)
                {
                    // The hero and enemy sprite helpers are exclusive, so exactly one sprite is
                    // written per non-switch effect.
                    ShowHeroTargetArrow(caster, e.Target, this.PossibleTarget, e);
                    stringBuilder2.Append(GetEffectInfoShortVersion(this, e, caster, targetType, targets));
                    ShowEnemyTargetArrow(caster, e.Target, this.PossibleTarget, e);
                    stringBuilder2.AppendLine();
                }
            }

            foreach (var e in Effects)
            {
                if(e.EffectRule != null)
                {
                    // The rule gets its own line above the effect it conditions.
                    stringBuilder2.Append(GetRuleInfo(e.EffectRule, e, this, caster));
                    stringBuilder2.AppendLine();
                    ShowHeroTargetArrow(caster, e.Target, this.PossibleTarget, e);
                    stringBuilder2.Append(GetEffectInfoShortVersion(this, e, caster, targetType, targets));
                    ShowEnemyTargetArrow(caster, e.Target, this.PossibleTarget, e);
                    stringBuilder2.AppendLine();
                }
            }

            return stringBuilder2.ToString();
        }

        /// <summary>
        /// Switch effects get no sprite, and non-hero effects get none here either.
        /// </summary>
        private void ShowHeroTargetArrow(Character caster, AbilityEffectTarget effectTarget, TargetType abilityTarget, Effect e)
        {
            if(e is SwitchToXEffect)
                return;

            if(!isTargetHero(caster, effectTarget, abilityTarget))
                return;
            
            stringBuilder2.Append("<sprite=11/>");
        }

        /// <summary>
        /// Writes its sprite after the effect text, only for non-switch effects that isTargetHero
        /// rejects.
        /// </summary>
        private void ShowEnemyTargetArrow(Character caster, AbilityEffectTarget effectTarget, TargetType abilityTarget, Effect  e)
        {
            if(e is SwitchToXEffect)
                return;

            if(isTargetHero(caster, effectTarget, abilityTarget))
                return;

            stringBuilder2.Append("<sprite=10/>");
        }

        /// <summary>
        /// True when the effect lands on the hero, seen from either side. A Hero caster must use a
        /// caster-side ability target and a caster-side effect target. An Enemy caster must aim the
        /// ability at Enemy or Enemy_group and use a target-side effect target.
        /// </summary>
        private static bool isTargetHero(Character caster, AbilityEffectTarget effectTarget, TargetType abilityTarget)
        {
            if(caster is Hero)
            {
                if(abilityTarget == TargetType.None || abilityTarget == TargetType.Caster_group || abilityTarget == TargetType.Caster_group_other || abilityTarget == TargetType.Caster_group_dead)
                {
                    if(effectTarget == AbilityEffectTarget.Caster || effectTarget == AbilityEffectTarget.CasterGroup || effectTarget == AbilityEffectTarget.CasterGroupOther)
                    {
                        return true;
                    }
                }
            }

            // Example: an Enemy casting an Enemy-targeted ability whose effect hits Target is
            // hitting the hero, so this returns true.
            if(caster is Enemy)
            {
                if(abilityTarget == TargetType.Enemy || abilityTarget == TargetType.Enemy_group)
                {
                    if(effectTarget == AbilityEffectTarget.Target || effectTarget == AbilityEffectTarget.TargetGroup || effectTarget == AbilityEffectTarget.TargetGroupOther)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Short effect text with a sprite before it when it lands on the hero, and after it
        /// otherwise. The targets argument is not forwarded, because null is passed instead.
        /// </summary>
        public static string GetEffectInfoWithArrow(TargetType abilityEffectTarget,
            Ability ability, Effect effect, Character caster, IEnumerable<Character> targets = null, bool isDelayEffet = false)
        {
            string effectInfo = GetEffectInfoShortVersion(ability, effect, caster, abilityEffectTarget, null, isDelayEffet);
            // The local builder shadows the static one, so the short-form text just returned is
            // not overwritten when the sprites are added.
            StringBuilder stringBuilder = new StringBuilder();

            bool isRightTarget =  isTargetHero(caster, effect.Target, abilityEffectTarget);

            if(isRightTarget)
            {
                stringBuilder.Append("<sprite=11/>");
            }

            stringBuilder.Append(effectInfo);

            if(!isRightTarget)
            {
                stringBuilder.Append("<sprite=10/>");
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Compact form used on cards. Number and icon come first, verbs are mostly left out, and
        /// piles appear as sprites. Some types are checked twice, such as EvokeDamneds and
        /// EradicateSoulshards, and the second check rewrites the first one's text. The result has double newlines
        /// collapsed.
        /// </summary>
        public static string GetEffectInfoShortVersion(Ability ability, Effect effect, Character caster,
            TargetType targetType, IEnumerable<Character> targets = null, bool isDelayEffet = false)
        {
            // Same reset as the long form: the shared builder must be empty before the type checks
            // append.
            stringBuilder.Clear();
            
            if(effect is EvokeDamnedsEffect)
            {
                var dmg = (EvokeDamnedsEffect)effect;
                
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.EvokeDamned);
                stringBuilder.AppendFormat(s1, dmg.Count);
            }

            if(effect is ScorchDamnedEffect)
            {
                var dmg = (ScorchDamnedEffect)effect;
                
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.ScorchDamned);
                stringBuilder.Append( s1);
            }

            if (effect is SlaveryEffect)
            {
                var dmg = (SlaveryEffect)effect;
                
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Slavery);
                stringBuilder.AppendFormat(s1, dmg.Value);
            }

            if (effect is SacrificeDamnedDamageEffect)
            {
                var dmg = (SacrificeDamnedDamageEffect)effect;
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.SacrificeDamnedDamage);
                string s2 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Damage);
                string s3 = GetTarget(dmg, ability, caster);
                
                stringBuilder.Clear();
                stringBuilder.AppendFormat(s1, dmg.Value, s2, s3);
            }

            // Mirrors the long form, but for effects aimed away from the caster's side the Apply
            // keyword is put in front of both the number and the status name.
            if (effect is SacrificeDamnedAddStatusEffect)
            {
                var statusEffect = (SacrificeDamnedAddStatusEffect)effect;
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.SacrificeDamnedAddStatusEffect);

                int startStatusEffectValue = EffectHelper.GetStatusEffectValue(caster,statusEffect.Type, statusEffect.Value, 0, ability.Id).Item4;
                int originalStatusEffectValue = EffectHelper.GetStatusEffectValue(caster, statusEffect.Type, statusEffect.Value, 0, ability.Id).Item1;
                int enemyHasStatus = EffectHelper.GetStatusEffectValue(caster, statusEffect.Type, statusEffect.Value, 1, ability.Id).Item2;
                int enemyPlusValue = EffectHelper.GetStatusEffectValue(caster, statusEffect.Type, statusEffect.Value, 1, ability.Id).Item3;

                string sign = startStatusEffectValue.ToString();
                if(enemyHasStatus != 0 || enemyPlusValue != 0  )
                {
                    sign = string.Format("<color=\"red\"> {0} </color>",startStatusEffectValue);
                }
                else if(startStatusEffectValue > originalStatusEffectValue)
                {
                    sign = string.Format("<color=\"green\"> {0} </color>",startStatusEffectValue);
                }
                
                string s2 = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(statusEffect.Type);
                if(!isSelfEffect( effect, ability.PossibleTarget))
                {
                    sign = LocalizationManager.GetTranslation("Keyword/Keyword_Apply") + " " + sign;
                }
                    
                string s3 = GetTarget(statusEffect, ability, caster);

                if(!isSelfEffect(effect, ability.PossibleTarget))
                {
                    s3 = LocalizationManager.GetTranslation("Keyword/SacrificeDamned_target_enemy") ?? "";
                    s2 = LocalizationManager.GetTranslation("Keyword/Keyword_Apply") +" "+ s2;
                }
                    
                stringBuilder.Clear();
                stringBuilder.AppendFormat(s1, sign, s2, s3);
            }
            if (effect is SacrificeDamnedRegenArmor)
            {
                var dmg = (SacrificeDamnedRegenArmor)effect;
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.SacrificeDamnedArmorRegen);
                string s2 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Armor);

                int originalValue = EffectHelper.GetArmor(caster, dmg.Value).Item1;
                int heroValue = EffectHelper.GetArmor(caster, dmg.Value).Item3;

                string value = heroValue.ToString();
                if(heroValue > originalValue)
                {
                    value = string.Format("<color=\"green\"> {0} </color>",heroValue);
                }
                 if(heroValue < originalValue)
                 {
                    value = string.Format("<color=\"red\"> {0} </color>",heroValue);
                }

                string s3 = GetTarget(dmg, ability, caster);
                
                stringBuilder.Clear();
                stringBuilder.AppendFormat(s1, value, s2, s3);
            }
             if (effect is SacrificeDamnedHealEffect)
            {
                var dmg = (SacrificeDamnedHealEffect)effect;
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.SacrificeDamnedArmorRegen);
                string s2 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Heal);
                string s3 = GetTarget(dmg, ability, caster);
                
                if(!isSelfEffect(effect, ability.PossibleTarget))
                {
                    s3 = LocalizationManager.GetTranslation("Keyword/SacrificeDamned_target_enemy");
                }

                stringBuilder.Clear();
                stringBuilder.AppendFormat(s1, dmg.Value, s2, s3);
            }

            if (effect is Assets.Scripts.CoreGame.Data.Ability.Effects.StealCardEffect)
            {
                var ef = (Assets.Scripts.CoreGame.Data.Ability.Effects.StealCardEffect)effect;
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Steal);
                string targetName = GetTarget(effect, ability, caster);
                
                stringBuilder.AppendFormat(s1, ef.Value);
            }

            if (effect is RequisitionCardEffect)
            {
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Requisition);
                stringBuilder.AppendFormat(s1, (effect as RequisitionCardEffect).Value);
            }
            
            if (effect is AnathemaCardEffectcs)
            {
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Anathema);
                stringBuilder.AppendFormat(s1, LocalizationManager.GetTranslation("Keyword/Keyword_Buff"));
            }
            if (effect is GraceCardEffect)
            {
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Grace);
                stringBuilder.AppendFormat(s1, LocalizationManager.GetTranslation("Keyword/Keyword_Debuff"));
            }
            if (effect is StealthEffect)
            {
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Stealth);
                stringBuilder.Append(s1);
            }

            if (effect is FinisherCardEffect)
            {
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Finisher);
                stringBuilder.Append(s1);
            }

            if (effect is DizzyEffect)
            {
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Dizzy);
                stringBuilder.Append(s1);
            }

            if (effect is AugmentCardEffect)
            {
                var ef = effect as AugmentCardEffect;
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Augment);
                string s2 = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(ef.Type);
                
                stringBuilder.AppendFormat(s1, s2, ef.Multiplier);
            }

            // The short damage form drops the verb tag and shows only the number and name, with
            // the same green and red rules.
            if (effect is DamageEffect)
            {
                DamageEffect attackEffect = effect as DamageEffect;

                int startDamage = EffectHelper.GetDamage(caster, attackEffect.AttackModifier, ability.Id, attackEffect.DamagePlayedBuff).Item1;
                int damage = EffectHelper.GetDamage(caster, attackEffect.AttackModifier, ability.Id, attackEffect.DamagePlayedBuff).Item4;
                string color = damage.ToString();

                if(damage > startDamage)
                {
                    color = string.Format("<color=\"green\"> {0} </color>", damage);
                }

                if(damage < startDamage)
                {
                    color = string.Format("<color=\"red\"> {0} </color>", damage);
                }

                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Damage);
                stringBuilder.Append(color + " " + s1);
                ShowMultistrikeDescription(attackEffect.Multistrike);
                ShowAbilityBuffDescription(attackEffect.DamagePlayedBuff);
            }

            if (effect is DevouringDmgEffect)
            {
                DevouringDmgEffect attackEffect = effect as DevouringDmgEffect;

                int startDamage = EffectHelper.GetDamage(caster, attackEffect.AttackModifier, ability.Id, attackEffect.DamagePlayedBuff).Item1;
                int damage = EffectHelper.GetDamage(caster, attackEffect.AttackModifier, ability.Id, attackEffect.DamagePlayedBuff).Item4;
                
                string color = damage.ToString();
                
                if(damage > startDamage)
                {
                    color = string.Format("<color=\"green\"> {0} </color>", damage);
                }

                if(damage < startDamage)
                {
                    color = string.Format("<color=\"red\"> {0} </color>", damage);
                }

                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Devouring);
                stringBuilder.Append(color + " " + s1 );
                ShowMultistrikeDescription(attackEffect.Multistrike);
                ShowAbilityBuffDescription(attackEffect.DamagePlayedBuff);
            }

            if (effect is PiercingDamageEffect)
            {
                PiercingDamageEffect attackEffect = effect as PiercingDamageEffect;

                int startDamage = EffectHelper.GetDamage(caster, attackEffect.AttackModifier, ability.Id, attackEffect.DamagePlayedBuff).Item1;
                int damage = EffectHelper.GetDamage(caster, attackEffect.AttackModifier, ability.Id, attackEffect.DamagePlayedBuff).Item4;
                
                string color = damage.ToString();

                if(damage > startDamage)
                {
                    color = string.Format("<color=\"green\"> {0} </color>", damage);
                }

                if(damage < startDamage)
                {
                    color = string.Format("<color=\"red\"> {0} </color>", damage);
                }

                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Piercing);
                stringBuilder.Append(color + " " + s1);
                ShowMultistrikeDescription(attackEffect.Multistrike);
                ShowAbilityBuffDescription(attackEffect.DamagePlayedBuff);
            }

            // Same borrowing of the shared builder to build the multiplied label as in the long
            // form. The two clears leave only this effect's sentence.
            if (effect is ArmorDamageEffect)
            {
                ArmorDamageEffect effectArmorDamage = effect as ArmorDamageEffect;
                string s12 = ("Keyword/Keyword_Deal_Multiplied").Translate();

                stringBuilder.Clear();
                if(effectArmorDamage.Multistrike <= 1)
                {
                    s12 = "";
                }
                s12 = stringBuilder.AppendFormat(s12, effectArmorDamage.Multistrike).ToString();
                stringBuilder.Clear();

                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.ArmorDamage);
                stringBuilder.AppendFormat(s1, s12);
            }

            if (effect is StatusEffectDamageEffect)
            {
                StatusEffectDamageEffect attackEffect = effect as StatusEffectDamageEffect;
                string s3 = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(attackEffect.Type);
                string descriptionTxt = "";
                if (attackEffect.Multiplier >= 2)
                {
                    string s2 = LocalizationManager.GetTranslation("Keyword/Keyword_Multiplier_descr");
                    descriptionTxt = new StringBuilder().AppendFormat(s2, attackEffect.Multiplier).ToString();
                }
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.StatusEffectDamage);
                
                stringBuilder.AppendFormat(s1, s3, descriptionTxt);
                ShowMultistrikeDescription(attackEffect.Multistrike);
                ShowAbilityBuffDescription(attackEffect.DamagePlayedBuff);
            }


            if(effect is RageDamageEffect)
            {
                RageDamageEffect rageEffect = effect as RageDamageEffect;
                int damage = EffectHelper.GetRageDamage(caster, rageEffect.AttackModifier, ability.Id, rageEffect.DamagePlayedBuff);

                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.RageDamage);
                stringBuilder.AppendFormat(s1, rageEffect.AttackModifier);
                ShowMultistrikeDescription(rageEffect.Multistrike);
                ShowAbilityBuffDescription(rageEffect.DamagePlayedBuff);
            }

            if (effect is CrushEffect)
            {
                CrushEffect crushEffect = effect as CrushEffect;
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Crush);

                int startDamage = EffectHelper.GetDamage(caster, crushEffect.Damage, ability.Id, crushEffect.DamagePlayedBuff).Item1;
                int damage = EffectHelper.GetDamage(caster, crushEffect.Damage, ability.Id, crushEffect.DamagePlayedBuff).Item4;
                string color = damage.ToString();
                
                if(damage > startDamage)
                {
                    color = string.Format("<color=\"green\"> {0} </color>", damage);
                }

                if(damage < startDamage)
                {
                    color = string.Format("<color=\"red\"> {0} </color>", damage);
                }

                stringBuilder.Append(color + " " + s1);
                ShowMultistrikeDescription(crushEffect.Multistrike);
                ShowAbilityBuffDescription(crushEffect.DamagePlayedBuff);
            }

            if (effect is HealEffect)
            {
                HealEffect healEffect = effect as HealEffect;
                
                stringBuilder.Append(LocalizationManager.GetTranslation("Keyword/Keyword_Heal") + " ");
                stringBuilder.Append($"{healEffect.Value} {LocalizationManager.GetTranslation("Keyword/Keyword_HP")}");
            }

            // Shows status name then value, with no Apply or Gain verb. When ability is null, a
            // null id is passed to EffectHelper rather than reading ability.Id.
            if (effect is AddStatusEffect)
            {
                AddStatusEffect addStatusEffect = effect as AddStatusEffect;
                string sign = "";
                
                // The two branches differ only in the id argument. Both use the same
                // red-then-green colour rule.
                if(ability == null)
                {
                    int value = EffectHelper.GetStatusEffectValue(caster, addStatusEffect.StatusEffect, (int)addStatusEffect.Value, addStatusEffect.Boost, null, addStatusEffect.IsDelay).Item1;
                    int endValue = EffectHelper.GetStatusEffectValue(caster, addStatusEffect.StatusEffect, (int)addStatusEffect.Value, addStatusEffect.Boost, null, addStatusEffect.IsDelay).Item4;
                    int enemyHasStatus = EffectHelper.GetStatusEffectValue(caster, addStatusEffect.StatusEffect, (int)addStatusEffect.Value, addStatusEffect.Boost, null, addStatusEffect.IsDelay).Item2;
                    int enemyPlusValue = EffectHelper.GetStatusEffectValue(caster, addStatusEffect.StatusEffect, (int)addStatusEffect.Value, addStatusEffect.Boost, null, addStatusEffect.IsDelay).Item3;

                    sign = endValue.ToString();
                    if(enemyHasStatus != 0 || enemyPlusValue != 0  )
                    {
                        sign = string.Format("<color=\"red\"> {0} </color>",endValue);
                    }
                    else if(endValue > value)
                    {
                        sign = string.Format("<color=\"green\"> {0} </color>",endValue);
                    }
                }
                else
                {
                    int value = EffectHelper.GetStatusEffectValue(caster, addStatusEffect.StatusEffect, (int)addStatusEffect.Value, addStatusEffect.Boost, ability.Id, addStatusEffect.IsDelay).Item1;
                    int endValue = EffectHelper.GetStatusEffectValue(caster, addStatusEffect.StatusEffect, (int)addStatusEffect.Value, addStatusEffect.Boost, ability.Id, addStatusEffect.IsDelay).Item4;
                    int enemyHasStatus = EffectHelper.GetStatusEffectValue(caster, addStatusEffect.StatusEffect, (int)addStatusEffect.Value, addStatusEffect.Boost, ability.Id, addStatusEffect.IsDelay).Item2;
                    int enemyPlusValue = EffectHelper.GetStatusEffectValue(caster, addStatusEffect.StatusEffect, (int)addStatusEffect.Value, addStatusEffect.Boost, ability.Id, addStatusEffect.IsDelay).Item3;

                    sign = endValue.ToString();
                    if(enemyHasStatus != 0 || enemyPlusValue != 0  )
                    {
                        sign = string.Format("<color=\"red\"> {0} </color>",endValue);
                    }
                    else if(endValue > value)
                    {
                        sign = string.Format("<color=\"green\"> {0} </color>",endValue);
                    }
                }
                
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(addStatusEffect.StatusEffect);

                // The same three status types omit the number.
                if(addStatusEffect.StatusEffect == StatusEffectType.Panic || addStatusEffect.StatusEffect == StatusEffectType.Encircle || addStatusEffect.StatusEffect == StatusEffectType.Intimidation)
                    stringBuilder.Append(s1 + " ");
                else
                    stringBuilder.Append(s1 + " " + sign);
                
                ShowAbilityBuffDescription(addStatusEffect.Boost);
            }

            if (effect is UnplayableCardEffect)
            {
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Unplayable);
                stringBuilder.Append(s1);
            }

            if (effect is TemporaryCardEffect)
            {
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Temporary);
                stringBuilder.Append(s1);
            }
            
            if (effect is ArmorEffect)
            {
                ArmorEffect armorEffect = effect as ArmorEffect;
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Armor);

                int startDamage = EffectHelper.GetArmor(caster, armorEffect.Value).Item1;
                int damage = EffectHelper.GetArmor(caster, armorEffect.Value).Item3;
                string color = damage.ToString();
                
                if(damage > startDamage)
                {
                    color = string.Format("<color=\"green\"> {0} </color>", damage);
                }

                if(damage < startDamage)
                {
                    color = string.Format("<color=\"red\"> {0} </color>", damage);
                }
                stringBuilder.Append(color + " " + s1);
            }
            
            if (effect is BurnEffect)
            {
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Burn);
                stringBuilder.Append(s1);
            }
            
            if (effect is RouletteEffect)
            {
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Roulette);
                stringBuilder.Append(s1);
            }

            // Only the short form handles AddSkillsEffect, formatting the DrawXCards template with
            // the skill count.
            if (effect is AddSkillsEffect)
            {
                var addCardEffect = effect as AddSkillsEffect;
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.DrawXCards);
                stringBuilder.AppendFormat(s1, addCardEffect.SkillsCount);
            }

            if (effect is DiscradCardEffect)
            {
                var discardEffect = effect as DiscradCardEffect;
                // The short form takes the effect's description text from the database, where the
                // long form takes the name.
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectDescription(InstantEffectType.DiscardXCard);
                stringBuilder.AppendFormat(s1, discardEffect.DiscardCardCount);
            }

            if (effect is EtherealEffect)
            {
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Ethereal);
                stringBuilder.Append(s1);
            }

            // Card and pile are shown as a sprite, the count and the card name, with no template.
            // The same early return applies when no Blue variant exists.
            if (effect is CreateXSpecificCard)
            {
                var createXSpecificCard = effect as CreateXSpecificCard;
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.CreateXSpecificCards);
                // The Blue-variant lookup is null-checked here, as in the long form.
                string doubleAbilityId = DoubleCardHelper.GetAbility(createXSpecificCard.CardId, AbilityManaType.Blue);
                if (doubleAbilityId == null)
                {
                    return "Nie madouble karty o id " + createXSpecificCard.CardId;
                }
                string s5 = LocalizationManager.GetTranslation(AbilityDatabase.GetAbilityById(doubleAbilityId).Name);
                string s6 = "";
                string s7 = "";
                switch (createXSpecificCard.Pile)
                {
                    case PileType.Draw:
                        s6 = LocalizationManager.GetTranslation("UI/UI_Draw_Pile");
                        s7 = "<sprite=0/>";
                        break;
                    case PileType.Discard:
                        s6 = LocalizationManager.GetTranslation("UI/UI_Discard_Pile");
                        s7 = "<sprite=1/>";
                        break;
                    case PileType.Hand:
                        s6 = LocalizationManager.GetTranslation("Keyword/Keyword_Hand");
                        s7 = "<sprite=5/>";
                        break;
                }
                // For example, two copies placed in the draw pile produce "<sprite=0/> 2 "
                // followed by the translated card name.
                stringBuilder.Append($"{s7} {createXSpecificCard.CardCopyCount} {s5}");
            }

            if (effect is PurgeCardEffect)
            {
                var ef = effect as PurgeCardEffect;
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Purge);
                if (ef.Modificator == Assets.Scripts.CoreGame.Enumerations.Modificators.Buffs)
                    stringBuilder.AppendFormat(s1, LocalizationManager.GetTranslation("Keyword/Keyword_Buffs"), ef.Value);
                else
                    stringBuilder.AppendFormat(s1, LocalizationManager.GetTranslation("Keyword/Keyword_Debuffs"), ef.Value);
            }
            
            if (effect is RegroupEffect)
            {
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Regroup);
                stringBuilder.Append(s1);
            }

            if (effect is AmplifyCardEffect)
            {
                var ef = effect as AmplifyCardEffect;
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Amplify);
                if (ef.Modificator == Assets.Scripts.CoreGame.Enumerations.Modificators.Buffs)
                    stringBuilder.AppendFormat(s1, LocalizationManager.GetTranslation("Keyword/Keyword_Buffs"), ef.Value);
                else
                    stringBuilder.AppendFormat(s1, LocalizationManager.GetTranslation("Keyword/Keyword_Debuffs"), ef.Value);
            }
            
            if (effect is BindTheDamnedEffect)
            {
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.BindTheDamned);
                stringBuilder.Append(s1);
            }
            
            if (effect is BanishDamnedEffect)
            {
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.BanishDamned);
                stringBuilder.Append(s1);
            }
            
            if (effect is ChainCardEffect)
            {
                var c = (ChainCardEffect)effect;
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Chain);
                string s2 = "";
                if (c.Slab == Assets.Scripts.CoreGame.Enumerations.Side.Left)
                    s2 = LocalizationManager.GetTermTranslation("Keyword/Keyword_Chain_left");
                if (c.Slab == Assets.Scripts.CoreGame.Enumerations.Side.Right)
                    s2 = LocalizationManager.GetTermTranslation("Keyword/Keyword_Chain_right");
                    
                stringBuilder.AppendFormat(s1, s2);
            }

            if (effect is TrickEffect)
            {
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Trick);
                stringBuilder.Append(s1);
            }

            if (effect is EradicateSoulshardsEffect)
            {
                var ef = (EradicateSoulshardsEffect)effect;
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.EradicateSoulshards);
                
                stringBuilder.AppendFormat(s1, ef.value);
            }

            if (effect is DelayHpEffect)
            {
                var c = (DelayHpEffect)effect;
               
                string s1 =  ("Keyword/Keyword_Delay").Translate();
                string s4 = ("Keyword/Keyword_Heal").Translate();
                string s5 = $" {s4} {c.Value} {LocalizationManager.GetTranslation("Keyword/Keyword_HP")}";
                stringBuilder.AppendFormat(s1, s5);
            }

            if (effect is DelayArmorEffect)
            {
                var c = (DelayArmorEffect)effect;
                string s1 =  ("Keyword/Keyword_Delay").Translate();

                string s4 = ("Keyword/Keyword_Armor").Translate();
                string s5 = $" {c.Value} {s4}";
                stringBuilder.AppendFormat(s1, s5);
            }

            if (effect is ArmorMutiplier)
            {
                var c = (ArmorMutiplier)effect;
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.ArmorMultilierEffect);
                string s2 = "";
                if(isSelfEffect(c, ability.PossibleTarget))
                {
                    s2 = LocalizationManager.GetTranslation(caster.Name);
                }
                else
                {
                    if(GameData.Current?.BattleData?.CurrentEnemy == null && caster is Hero)
                    {
                        s2 = LocalizationManager.GetTranslation("Keyword/Keyword_enemy");
                    }
                }
                    
                stringBuilder.AppendFormat(s1, s2, c.Multiplier);
            }


            if(effect is DelayStatusEffect)
            {
                var c = (DelayStatusEffect)effect;
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.DelayStatusEffect);
                string s4 = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(c.StatusEffectType);

                s1 =("Keyword/Keyword_Delay").Translate();
                string s45 = ("Keyword/Keyword_Gain").Translate();
                if(!isSelfEffect( effect, ability.PossibleTarget))
                {
                    s45 = LocalizationManager.GetTranslation("Keyword/Keyword_Apply");
                }

                string s5 = $" {s45} {c.Value} {s4}";
                stringBuilder.AppendFormat(s1, s5);
            }

            // Pile sprite, count and the opposite-colour card word, with no template.
            if (effect is CreateXCardsOfSpecificColor)
            {
                var createXCardsOfSpecificColor = effect as CreateXCardsOfSpecificColor;

                string sprite = "";

                // Draw, Discard and Hand each set a sprite. Any other pile leaves it empty, and
                // the line then starts with a space.
                switch (createXCardsOfSpecificColor.Pile)
                {
                    case PileType.Draw:
                        LocalizationManager.GetTranslation("UI/UI_Draw_Pile");
                        sprite = "<sprite=0/>";
                        break;
                    case PileType.Discard:
                        sprite = "<sprite=1/>";
                        LocalizationManager.GetTranslation("UI/UI_Discard_Pile");
                        break;
                    case PileType.Hand:
                        sprite = "<sprite=5/>";
                        LocalizationManager.GetTranslation("Keyword/Keyword_Hand");
                        break;
                }

                string s7 = "";
                if (ability.AbilityManaType == AbilityManaType.Blue)
                {
                    s7 = LocalizationManager.GetTranslation("Keyword/Keyword_RedCard");
                }
                else
                {
                    s7 = LocalizationManager.GetTranslation("Keyword/Keyword_BlueCard");
                }

                // For example, three cards for a Blue ability placed in hand give "<sprite=5/> 3 "
                // followed by the red-card word.
                stringBuilder.Append($"{sprite} {createXCardsOfSpecificColor.CardCount} {s7}");
            }

            if(effect is RestoreEffect)
            {
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.Restore);
                stringBuilder.Append(s1);
            }

            // Mirrors the long-form self status damage block: status name and multiplied label
            // into the template, plus the boost line.
            if (effect is SelfStatusEffectDamage)
            {
                SelfStatusEffectDamage statusEffect = effect as SelfStatusEffectDamage;

                string xLabel = "";
                if(GameData.Current != null && GameData.Current.BattleData != null && GameData.Current.BattleData.CurrentEnemy != null)
                {
                    xLabel =  EffectHelper.GetStatusEffectDamage
                    (caster,statusEffect.AttackModifier, ability.Id,statusEffect.DamagePlayedBuff,statusEffect.StatusEffect).ToString();
                }
                else
                {
                    xLabel = LocalizationManager.GetTranslation("Keyword/Keyword_X");
                }

                 string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.SelfStatusEffectDmg);
                 string s4 = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(statusEffect.StatusEffect);
                
                string s12 = ("Keyword/Keyword_Deal_Multiplied").Translate();

                stringBuilder.Clear();
                if(statusEffect.Multistrike <= 1)
                {
                    s12 = "";
                }
                s12 = stringBuilder.AppendFormat(s12, statusEffect.Multistrike).ToString();
                stringBuilder.Clear();
                
                stringBuilder.AppendFormat(s1, s4, s12);
                ShowAbilityBuffDescription(statusEffect.DamagePlayedBuff);
            }

            // Mirrors the long-form enemy status damage block.
            if (effect is EnemyStatusEffectDamage)
            {
                EnemyStatusEffectDamage statusEffect = effect as EnemyStatusEffectDamage;

                string xLabel = "";
                if(GameData.Current != null && GameData.Current.BattleData != null && GameData.Current.BattleData.CurrentEnemy != null)
                {
                    xLabel =  EffectHelper.GetStatusEffectDamage
                    (caster,statusEffect.AttackModifier, ability.Id,statusEffect.DamagePlayedBuff,statusEffect.StatusEffect).ToString();
                }
                else
                {
                    xLabel = LocalizationManager.GetTranslation("Keyword/Keyword_X");
                }

                 string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.EnemyStatusEffectDmg);
                 string s4 = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(statusEffect.StatusEffect);
                
                string s12 = ("Keyword/Keyword_Deal_Multiplied").Translate();

                stringBuilder.Clear();
                if(statusEffect.Multistrike <= 1)
                {
                    s12 = "";
                }
                s12 = stringBuilder.AppendFormat(s12, statusEffect.Multistrike).ToString();

                stringBuilder.Clear();
                stringBuilder.AppendFormat(s1, s4, s12);
                ShowAbilityBuffDescription(statusEffect.DamagePlayedBuff);
            }
            
            // Same guarded recursion as the long form. Nested effects are described from the
            // current enemy, or from the caster when none is set, using the outer ability's target
            // type.
            if (effect is SwitchToXEffect)
            {
                stringBuilder.Clear();
                var builder = new StringBuilder();
                var castedEffect = (SwitchToXEffect)effect;
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.SwitchToX);
                var ab = AbilityDatabase.GetAbilityById(castedEffect.AbilityId);
                var data = GameData.Current?.BattleData;
                var effectStringBuilder = new StringBuilder();
                var enemy = data?.CurrentEnemy ?? caster;
                // An id already in the set skips the loop, which stops two abilities that switch
                // to each other from recursing without end.
                bool firstVisit = switchedAbilityIds.Add(ab.Id);
                   
                 for (int i = 0; firstVisit && i < ab.Effects.Count; i++)
                {
                    var f = ab.Effects[i];
                    var description = GetEffectInfoShortVersion(ab, f, enemy, ability.PossibleTarget);

                    if (i == 0)
                        effectStringBuilder.Append(description);
                    else
                        effectStringBuilder.Append(", " + description);
                }
                if (firstVisit) switchedAbilityIds.Remove(ab.Id);
                
                string effectDescription = effectStringBuilder.ToString();
                builder.AppendFormat(s1, effectDescription);
                stringBuilder.Clear();
                stringBuilder.Append(builder.ToString());
            }

            // Unlike the long form, an unknown id is not logged.
            if (effect is SummonDamnedEffect)
            {
                var c = (SummonDamnedEffect)effect;
                string delayInfo = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.SummonDamnedEffect);
                
                var holder = SoulsDatabase.GetDamnedDataHolderById(c.Id);

                // An unknown damned id adds no text, as in the long form.
                if(holder != null)
                {
                    string nameKey = LocalizationManager.GetTranslation(holder.NameKey);

                    stringBuilder.AppendFormat(delayInfo, c.Count, nameKey );
                }
            }

            // Placed after every other check so that its Clear wins.
            if (effect is EvokeDamnedsEffect)
            {
                stringBuilder.Clear();
                var dmg = (EvokeDamnedsEffect)effect;
                
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.EvokeDamned);
                stringBuilder.AppendFormat(s1, dmg.Count);
            }

             // Like the EvokeDamned block above, this must stay last among the checks, or a later
             // block could append to its text.
             if (effect is EradicateSoulshardsEffect)
            {
                stringBuilder.Clear();
                var ef = (EradicateSoulshardsEffect)effect;
                string s1 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(InstantEffectType.EradicateSoulshards);
                
                stringBuilder.AppendFormat(s1, ef.value);
            }
            

            // Collapses double newlines in a single pass. For example, "a\n\n\nb" becomes
            // "a\n\nb", not "a\nb".
            return stringBuilder.ToString().Replace("\n\n","\n");
        }
        
        /// <summary>
        /// Adds a multistrike line only for values above 1. The template takes the count as {0}.
        /// </summary>
        private static void ShowMultistrikeDescription(int multistrike)
        {
            if (multistrike > 1)
            {
                stringBuilder.AppendLine();
                string s2 = LocalizationManager.GetTranslation("Keyword/Keyword_Deal_Multistrike");
                stringBuilder.AppendFormat(s2, multistrike);
            }
        }

        /// <summary>
        /// Adds a boost line only for a positive value. For example, 2 appends a new line, the
        /// Boost term, a space and 2.
        /// </summary>
        private static void ShowAbilityBuffDescription(int buff)
        {
            if(buff > 0)
            {
                stringBuilder.AppendLine();
                string s2 =  LocalizationManager.GetTranslation("Keyword/Keyword_Boost");
                stringBuilder.Append($"{s2} {buff}");
            }
        }

        private static void ShowReduceDescription(bool reduceStatusEffect, InstantEffectType instantEffectType)
        {
            if (reduceStatusEffect)
            {
                stringBuilder.AppendLine();
                string s2 =  LocalizationManager.GetTranslation("Keyword/Keyword_StatusReduction");
                string s3 = GameSettings.UiSettings.DescriptionDatabase.GetInstantEffectName(instantEffectType);
                stringBuilder.AppendFormat(s2, s3);
            }
        }

        /// <summary>
        /// Name for the target slot of sacrifice and steal templates. The caster's translated name
        /// is used for caster-side effects. Otherwise it is the current enemy's translated name
        /// when a battle enemy exists, and the enemy keyword when none does.
        /// </summary>
        private static string GetTarget(Effect e, Ability ability, Character caster)
        {
            if(isSelfEffect(e, ability.PossibleTarget) )
            {
                return LocalizationManager.GetTranslation(caster.Name);
            }


            if(e.Target == AbilityEffectTarget.Caster || e.Target == AbilityEffectTarget.CasterGroup)
            {
                return LocalizationManager.GetTranslation(caster.Name);
            }
            // The full null chain means this works outside a battle, falling through to the
            // keyword.
            if(GameData.Current != null && GameData.Current.BattleData != null && GameData.Current.BattleData.CurrentEnemy != null)
                return GameData.Current.BattleData.CurrentEnemy.Name.Translate();

            return LocalizationManager.GetTranslation("Keyword/Keyword_enemy");
        }

        /// <summary>
        /// Name for a rule's subject. A Caster rule target always names the caster. For other rule
        /// targets a Hero caster is checked against the enemy, named or the keyword, and any other
        /// caster is checked against the campaign hero.
        /// </summary>
        private static string GetRuleTarget(RuleData ruleData, Character caster, Effect e, Ability ability)
        {

            if(ruleData.Target == RuleTargetType.Caster)
            {
                return LocalizationManager.GetTranslation(caster.Name);
            }

            if(caster is Hero)
            {
                if(GameData.Current != null && GameData.Current.BattleData != null && GameData.Current.BattleData.CurrentEnemy != null)
                    return GameData.Current.BattleData.CurrentEnemy.Name.Translate();
                return LocalizationManager.GetTranslation("Keyword/Keyword_enemy");
            }

            // Reached only for non-Hero casters, such as an enemy whose rule checks the player's
            // hero. It reads GameData.Current directly, with no null check on the way.
            return GameData.Current.CampaignData.Hero.Name.Translate();
        }
    }
}
