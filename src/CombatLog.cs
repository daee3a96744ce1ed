/*
 * Turns combat outcomes into localized rich-text lines in an on-screen log. Each Show method takes
 * an entry through GetLogLI and looks up a translated template by key. It then fills the
 * template's numbered placeholders with colored character names, numbers, effect names or sprite
 * tags, using one shared StringBuilder, and writes the result to the entry. ShowAbilityLog walks
 * an AbilityResult and calls the private helpers once for each outcome it finds; the public
 * helpers, including the Damned group, are called directly for single events. Start must run
 * before any Show method, since it creates the pool and the builder.
 */
using CoreGame.Abilities;
using System.Text;
using TMPro;
using Tools.Pooling;
using UnityEngine;

/// <summary>
/// Each Show call adds exactly one entry, except ShowAbilityLog, which can add many or none
/// depending on the result it is given.
/// </summary>
public class CombatLog : SingletonMonoBehaviour<CombatLog>
{
    /// <summary>
    /// Parent that every log entry is moved under when GetLogLI takes it from the pool.
    /// </summary>
    [SerializeField] private Transform _container;
    /// <summary>
    /// Prefab handed to the pool in Start; every log line is an instance taken from that pool.
    /// </summary>
    [SerializeField] private TextMeshProUGUI _textPref;

    /// <summary>
    /// Source of every log entry; stays null until Start runs, so a Show call that arrives earlier
    /// finds no pool.
    /// </summary>
    private ObjectPool<TextMeshProUGUI> objectPool;

    /// <summary>
    /// One builder shared by every Show method. GetLogLI clears it before each entry, and each
    /// method clears it again after writing, so text from one entry never carries into the next.
    /// Every method relies on it being empty when it starts appending.
    /// </summary>
    private StringBuilder stringBuilder;

    //log texts
    private const string ATTACK_LOG = "Keyword/CombatLog_Attack";
    /// <summary>
    /// The values are localization keys, not text. Each translated template is filled positionally
    /// by AppendFormat, so the argument order in a Show method must match the {0}, {1}... order in
    /// the translation. This key serves both the Precise modifier line and the critical line.
    /// </summary>
    private const string ATTACK_MODIFIER_LOG = "Keyword/CombatLog_AttackModified";
    private const string ATTACK_DODGED_LOG = "Keyword/CombatLog_AttackDodged";
    private const string ATTACK_SHIELDED_LOG = "Keyword/CombatLog_AttackShielded";
    private const string ATTACK_COUNTERED_LOG = "Keyword/CombatLog_AttackCountered";
    private const string ATTACK_DAMAGE_EFFECT_LOG = "Keyword/CombatLog_DamageEffect";
    private const string HEALING_LOG = "Keyword/CombatLog_Heal";
    private const string DRAW_X_CARD = "Keyword/CombatLog_Draw";
    private const string ADD_CARD_TO_PILE = "Keyword/CombatLog_AddCardToPile";
    private const string DRAW_PILE = "UI/UI_Draw_Pile";
    private const string DISCARD_PILE = "UI/UI_Discard_Pile";
    private const string HAND_PILE = "Keyword/Keyword_Hand";
    private const string GAIN_SELF_EFFECT_LOG = "Keyword/CombatLog_Gain";
    private const string APPLY_ENEMY_EFFECT_LOG = "Keyword/CombatLog_Apply";
    private const string NO_TARGET_EFFECT_LOG = "Keyword/CombatLog_NoTargetApply";
    private const string BONUS_FROM_EFFCT_LOG = "Keyword/CombatLog_BonusEffect";
    private const string REGAINING_ARMOR_LOG = "Keyword/CombatLog_ArmorEffect";
    private const string DISCARD_X_CARD_LOG = "Keyword/CombatLog_ArmorEffect";

    /// <summary>
    /// Singular and plural word for card; ShowDiscardXCardLog picks one from its count.
    /// </summary>
    private const string CARD = "UI/UI_CARD";
    private const string CARDS = "UI/UI_CARDS";

    /// <summary>
    /// Keys for the Damned region methods. Several of these constants hold the same key string, so
    /// those events share one template and must pass arguments in the same placeholder order.
    /// </summary>
    private const string DAMNED_INCREASE_HAND = "Keyword/CombatLog_DamnedEffect_IncreaseHand";
    private const string DAMNED_INIT_REDRAW = "Keyword/CombatLog_DamnedEffect_Draw";
    private const string DAMNED_REDUCE_ARMOR = "Keyword/CombatLog_DamnedEffect_ReduceArmor";
    private const string DAMNED_ARMOR_LOSS = "Keyword/CombatLog_DamnedEffect_GiveStatusEffect";
    private const string DAMNED_HEALING = "Keyword/CombatLog_DamnedEffect_Healing";
    private const string DAMNED_GAIN_REDRAW_EFFECT = "Keyword/CombatLog_DamnedEffect_GiveRedrawEffect";
    private const string DAMNED_ENEMY_GAIN = "Keyword/CombatLog_DamnedEffect_GiveStatusEffect";
    private const string DAMNED_DMG_FOR_PROFANUM = "Keyword/CombatLog_Attack";
    private const string DAMNED_DMG_FOR_DEBUFF = "Keyword/CombatLog_Attack";
    private const string DAMNED_CARD_FOR_DMG = "Keyword/CombatLog_AddCardToPile";
    private const string DAMNED_STATUS_CARD_BONUS = "Keyword/CombatLog_DamnedEffect_GiveStatusEffect";
    private const string DAMNED_REMOVE_DEBUFF_AFTER_REDRAW = "Keyword/CombatLog_DamnedEffect_RemoveStatusEffect";
    private const string DAMNED_SOULSHARD_EFFECT_BONUS = "Keyword/CombatLog_DamnedEffect_GiveStatusEffect";
    private const string DAMNED_MULTISTRIKE_EFFECT_BONUS = "Keyword/CombatLog_DamnedEffect_MultistrikeBonus";

    /// <summary>
    /// Builds the pool from the prefab and the shared builder; both stay null until this runs.
    /// </summary>
    private void Start()
    {
        objectPool = new ObjectPool<TextMeshProUGUI>(_textPref);
        stringBuilder = new StringBuilder();
    }

    /// <summary>
    /// Prepares one entry: takes a pooled text, activates it, moves it under _container and resets
    /// its local scale to 1. SetParent keeps world scale by default, which can change the local
    /// scale, so the reset stops entries from differing in size. The builder is cleared here so the
    /// caller starts appending from empty.
    /// </summary>
    private TextMeshProUGUI GetLogLI()
    {
        var log = objectPool.GetPooledObject();
        log.gameObject.SetActive(true);
        log.transform.SetParent(_container);
        log.transform.localScale = new Vector3(1, 1, 1);
        stringBuilder.Clear();
        return log;
    }

    public void ShowAbilityLog(AbilityResult abilityResult)
    {
        // Names are wrapped in TextMeshPro color tags built from NameTextColor. ToHtmlStringRGB
        // gives six hex digits with no alpha, so pure red gives "FF0000" and the tag
        // "<color=#FF0000>".
        string casterName = $"<color=#{ColorUtility.ToHtmlStringRGB(abilityResult.Caster.NameTextColor)}>{I2.Loc.LocalizationManager.GetTranslation
            (abilityResult.Caster.Name)}</color>";
        string targetName = $"<color=#{ColorUtility.ToHtmlStringRGB(abilityResult.Target.NameTextColor)}>{I2.Loc.LocalizationManager.GetTranslation
            (abilityResult.Target.Name)}</color>";

        // A miss adds the dodged line but does not return, so the per-character loop below still
        // runs and logs whatever results the list holds.
        if (abilityResult.IsHit == false)
        {
            ShowAttackDodgedLog(targetName, casterName);
        }

        // Each character result goes through a fixed series of independent checks, so one
        // character can add several lines. The order of the checks is the order in which entries
        // are requested.
        foreach (var characterAttackResult in abilityResult.CharactersAbilityResult)
        {
            // Subject of every line written for this character in the checks below.
            string targetCharName = $"<color=#{ColorUtility.ToHtmlStringRGB(abilityResult.Target.NameTextColor)}>{I2.Loc.LocalizationManager.GetTranslation
            (characterAttackResult.Target.Character.Name)}</color>";

            // Precise is read from the character's current status effects rather than from the
            // result. Its value is shown as a percentage, so a value of 15 prints "+15%".
            var precise = characterAttackResult.Target.Character.GetStatusEffect(CoreGame.Data.Enumerations.StatusEffectType.Precise);
            if (precise != null)
            {
                ShowAttackModificLog(CoreGame.Data.Enumerations.StatusEffectType.Precise, precise.Value);
            }
            // The crit line shows half of DamageTaken. Since damage is an integer the halving
            // truncates, so 7 damage prints "+3" and 1 damage prints "+0".
            if (characterAttackResult.IsCrit == true)
            {
                ShowAttackCritLog(characterAttackResult.DamageTaken / 2);
            }

            if (characterAttackResult.UsedShieldCount > 0)
            {
                ShowAttackShieldedLog(targetCharName, casterName);
            }

            // HP damage and armor damage below use the same template and differ only in the sprite
            // tag.
            if (characterAttackResult.DamageTaken > 0)
            {
                ShowHpDmgLog(casterName, targetCharName, characterAttackResult.DamageTaken);
            }

            if (characterAttackResult.AddedHpPoints > 0)
            {
                ShowHealingLog(targetCharName, characterAttackResult.AddedHpPoints);
            }

            if (characterAttackResult.AddedArmorPoints > 0)
            {
                ShowRegainArmorLog(targetCharName, characterAttackResult.AddedArmorPoints);
            }

            // UsedArmor() is a method, called once for the check and again for the value.
            if (characterAttackResult.UsedArmor() > 0)
            {
                ShowArmorDmgLog(casterName, targetCharName, characterAttackResult.UsedArmor());
            }

            if (characterAttackResult.AdditionalSkillsCount > 0)
            {
                ShowDrawXCardLog(targetCharName, characterAttackResult.AdditionalSkillsCount);
            }

            if (characterAttackResult.DiscardCardCount > 0)
            {
                ShowDiscardXCardLog(targetCharName, characterAttackResult.DiscardCardCount);
            }

            // Status effects are split by whether the affected character is the caster. Effects on
            // the caster use the gain template, which names only the character; effects on others
            // use the apply template, which names both caster and target. A null or empty list
            // skips both blocks. A fractional value is truncated by the int cast, so 2.9 shows as
            // 2.
            if (characterAttackResult.Target.Character == abilityResult.Caster && characterAttackResult.StatusEffects != null && characterAttackResult.StatusEffects.Count > 0)
            {
                foreach (var se in characterAttackResult.StatusEffects)
                {
                    ShowSelfStatusEffectLog(targetCharName, se.Type, (int)se.Value);
                }
            }

            if (characterAttackResult.Target.Character != abilityResult.Caster && characterAttackResult.StatusEffects != null && characterAttackResult.StatusEffects.Count > 0)
            {
                foreach (var se in characterAttackResult.StatusEffects)
                {
                    ShowEnemyStatusEffectLog(casterName, se.Type, (int)se.Value, targetCharName);
                }
            }
        }
    }

    /// <summary>
    /// Placeholders: {0} attacker, {1} damage, {2} the sprite tag with index 7, {3} target.
    /// ShowDamnedAttackLog also routes through here.
    /// </summary>
    private void ShowHpDmgLog(string casterName, string targetName, int dmg)
    {
        var log = GetLogLI();
        string text = I2.Loc.LocalizationManager.GetTranslation(ATTACK_LOG);
        string sprite = "<sprite=7/>";
        log.text = stringBuilder.AppendFormat(text, casterName, dmg.ToString(), sprite, targetName).ToString();
        stringBuilder.Clear();
    }

    /// <summary>
    /// Placeholders: {0} the signed percentage, {1} the effect name from DescriptionDatabase. The
    /// float is formatted with the current culture, so 12.5 can print as "+12.5%" or "+12,5%".
    /// </summary>
    private void ShowAttackModificLog(CoreGame.Data.Enumerations.StatusEffectType statusEffectType, float modifier)
    {
        var log = GetLogLI();
        string text = I2.Loc.LocalizationManager.GetTranslation(ATTACK_MODIFIER_LOG);
        string mod = $"+{modifier}%";
        string type = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(statusEffectType);
        log.text = stringBuilder.AppendFormat(text, mod, type).ToString();
        stringBuilder.Clear();
    }

    /// <summary>
    /// Reuses the modifier template, with a flat "+value" instead of a percentage and the
    /// translated critical keyword in {1}.
    /// </summary>
    private void ShowAttackCritLog(float value)
    {
        var log = GetLogLI();
        string text = I2.Loc.LocalizationManager.GetTranslation(ATTACK_MODIFIER_LOG);
        string mod = $"+{value}";
        log.text = stringBuilder.AppendFormat(text, mod, I2.Loc.LocalizationManager.GetTranslation("Keyword/Kayword_Critical")).ToString();
        stringBuilder.Clear();
    }

    /// <summary>
    /// Sends targetName as {0} and casterName as {1}. ShowAbilityLog passes the ability's target as
    /// casterName and its caster as targetName, so in practice {0} holds the caster and {1} the
    /// target.
    /// </summary>
    private void ShowAttackDodgedLog(string casterName, string targetName)
    {
        var log = GetLogLI();
        string text = I2.Loc.LocalizationManager.GetTranslation(ATTACK_DODGED_LOG);
        log.text = stringBuilder.AppendFormat(text, targetName, casterName).ToString();
        stringBuilder.Clear();
    }

    /// <summary>
    /// Parameters arrive as target then caster, but the template receives caster as {0} and target
    /// as {1}.
    /// </summary>
    private void ShowAttackShieldedLog(string targetName, string casterName)
    {
        var log = GetLogLI();
        string text = I2.Loc.LocalizationManager.GetTranslation(ATTACK_SHIELDED_LOG);
        log.text = stringBuilder.AppendFormat(text, casterName, targetName).ToString();
        stringBuilder.Clear();
    }

    /// <summary>
    /// Takes the name as already formatted, so the caller supplies any color tag. {0} name, {1}
    /// damage.
    /// </summary>
    public void ShowAttackCounteredLog(string counterAttackCaster, int dmg)
    {
        var log = GetLogLI();
        string text = I2.Loc.LocalizationManager.GetTranslation(ATTACK_COUNTERED_LOG);
        log.text = stringBuilder.AppendFormat(text, counterAttackCaster, dmg).ToString();
        stringBuilder.Clear();
    }

    /// <summary>
    /// {0} healed character, {1} healed points as text.
    /// </summary>
    private void ShowHealingLog(string targetName, int healPoint)
    {
        var log = GetLogLI();
        string text = I2.Loc.LocalizationManager.GetTranslation(HEALING_LOG);
        log.text = stringBuilder.AppendFormat(text, targetName, healPoint.ToString()).ToString();
        stringBuilder.Clear();
    }

    /// <summary>
    /// Public and also reached from ShowAbilityLog. {0} character, {1} armor points gained.
    /// </summary>
    public void ShowRegainArmorLog(string targetName, int value)
    {
        var log = GetLogLI();
        string text = I2.Loc.LocalizationManager.GetTranslation(REGAINING_ARMOR_LOG);
        log.text = stringBuilder.AppendFormat(text, targetName, value.ToString()).ToString();
        stringBuilder.Clear();
    }

    /// <summary>
    /// Same template and argument order as ShowHpDmgLog; only the sprite index in {2} differs, 6
    /// here against 7 there.
    /// </summary>
    private void ShowArmorDmgLog(string casterName, string targetName, int dmg)
    {
        var log = GetLogLI();
        string text = I2.Loc.LocalizationManager.GetTranslation(ATTACK_LOG);
        string sprite = "<sprite=6/>";
        log.text = stringBuilder.AppendFormat(text, casterName, dmg.ToString(), sprite, targetName).ToString();
        stringBuilder.Clear();
    }

    /// <summary>
    /// Used for damage dealt by a status effect. {0} target, {1} damage, {2} effect name.
    /// </summary>
    public void ShowDamageEffectLog(string targetName, int dmg, CoreGame.Data.Enumerations.StatusEffectType seType)
    {
        var log = GetLogLI();
        string type = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(seType);
        string text = I2.Loc.LocalizationManager.GetTranslation(ATTACK_DAMAGE_EFFECT_LOG);
        log.text = stringBuilder.AppendFormat(text, targetName, dmg, type).ToString();
        stringBuilder.Clear();
    }

    /// <summary>
    /// From ShowAbilityLog the count is AdditionalSkillsCount. {0} character, {1} count.
    /// </summary>
    private void ShowDrawXCardLog(string targetName, int count)
    {
        var log = GetLogLI();
        string text = I2.Loc.LocalizationManager.GetTranslation(DRAW_X_CARD);
        log.text = stringBuilder.AppendFormat(text, targetName, count.ToString()).ToString();
        stringBuilder.Clear();
    }

    /// <summary>
    /// Any count above 1 picks the plural word, for example 3 gives CARDS. A count of 1, or 0 or
    /// less if passed directly, picks the singular.
    /// </summary>
    private void ShowDiscardXCardLog(string targetName, int count)
    {
        var log = GetLogLI();
        string text = I2.Loc.LocalizationManager.GetTranslation(DISCARD_X_CARD_LOG);
        string cardsText = "";
        if (count > 1)
        {
            cardsText = I2.Loc.LocalizationManager.GetTranslation(CARDS);
        }
        else
        {
            cardsText = I2.Loc.LocalizationManager.GetTranslation(CARD);
        }
        log.text = stringBuilder.AppendFormat(text, targetName, count.ToString(), cardsText).ToString();
        stringBuilder.Clear();
    }

    /// <summary>
    /// All three pile names are translated on every call, even though only one is used. A PileType
    /// other than Draw, Discard or Hand leaves {2} empty. {0} caster, {1} card name exactly as
    /// given.
    /// </summary>
    public void ShowAddacrdToPileLog(string casterName, string cardName, PileType pileType)
    {
        var log = GetLogLI();
        string dicardPile = I2.Loc.LocalizationManager.GetTranslation(DISCARD_PILE);
        string drawPile = I2.Loc.LocalizationManager.GetTranslation(DRAW_PILE);
        string handPile = I2.Loc.LocalizationManager.GetTranslation(HAND_PILE);
        string text = I2.Loc.LocalizationManager.GetTranslation(ADD_CARD_TO_PILE);
        string pileTypeText = "";
        switch (pileType)
        {
            case PileType.Draw: pileTypeText = drawPile; break;
            case PileType.Discard: pileTypeText = dicardPile; break;
            case PileType.Hand: pileTypeText = handPile; break;
        }
        log.text = stringBuilder.AppendFormat(text, casterName, cardName, pileTypeText).ToString();
        stringBuilder.Clear();
    }

    /// <summary>
    /// {0} character, {1} effect name, {2} value as text.
    /// </summary>
    private void ShowSelfStatusEffectLog(string targetName, CoreGame.Data.Enumerations.StatusEffectType statusEffectType, int value)
    {
        var log = GetLogLI();
        string statusEffect = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(statusEffectType);
        string text = I2.Loc.LocalizationManager.GetTranslation(GAIN_SELF_EFFECT_LOG);
        log.text = stringBuilder.AppendFormat(text, targetName, statusEffect, value.ToString()).ToString();
        stringBuilder.Clear();
    }

    /// <summary>
    /// {0} caster, {1} effect name, {2} value, {3} affected character.
    /// </summary>
    private void ShowEnemyStatusEffectLog(string casterName, CoreGame.Data.Enumerations.StatusEffectType statusEffectType, int value, string targetName)
    {
        var log = GetLogLI();
        string statusEffect = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(statusEffectType);
        string text = I2.Loc.LocalizationManager.GetTranslation(APPLY_ENEMY_EFFECT_LOG);
        log.text = stringBuilder.AppendFormat(text, casterName, statusEffect, value.ToString(), targetName).ToString();
        stringBuilder.Clear();
    }

    /// <summary>
    /// Only {0} caster and {1} effect name; no value or target is passed.
    /// </summary>
    private void ShowEffectWithoutTargetLog(string casterName, CoreGame.Data.Enumerations.StatusEffectType statusEffectType)
    {
        var log = GetLogLI();
        string statusEffect = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(statusEffectType);
        string text = I2.Loc.LocalizationManager.GetTranslation(NO_TARGET_EFFECT_LOG);
        log.text = stringBuilder.AppendFormat(text, casterName, statusEffect).ToString();
        stringBuilder.Clear();
    }

    #region DamnedLogs

    /// <summary>
    /// Damned methods take a localization key for the Damned name and translate it without a color
    /// tag. Hero and enemy names are colored as in ShowAbilityLog. {0} Damned name, {1} hand size.
    /// </summary>
    public void ShowDamnedIncreaseHandLog(string damnedNameKey, int handSize)
    {
        TextMeshProUGUI log = GetLogLI();
        string damnedName = I2.Loc.LocalizationManager.GetTranslation(damnedNameKey);
        string text = I2.Loc.LocalizationManager.GetTranslation(DAMNED_INCREASE_HAND);
        log.text = stringBuilder.AppendFormat(text, damnedName, handSize).ToString();
        stringBuilder.Clear();
    }

    /// <summary>
    /// {0} Damned name, {1} card count, {2} hero.
    /// </summary>
    public void ShowDamnedInitRedrawLog(string damnedNameKey, int numOfCards, CoreGame.Data.Characters.Character hero)
    {
        TextMeshProUGUI log = GetLogLI();
        string damnedName = I2.Loc.LocalizationManager.GetTranslation(damnedNameKey);
        string heroName = $"<color=#{ColorUtility.ToHtmlStringRGB(hero.NameTextColor)}>{I2.Loc.LocalizationManager.GetTranslation(hero.Name)}</color>";
        string text = I2.Loc.LocalizationManager.GetTranslation(DAMNED_INIT_REDRAW);
        log.text = stringBuilder.AppendFormat(text, damnedName, numOfCards, heroName).ToString();
        stringBuilder.Clear();
    }

    /// <summary>
    /// {0} Damned name, {1} the sprite tag with index 6, {2} armor value, {3} hero, {4} enemy.
    /// </summary>
    public void ShowDamnedReduceArmorLog(string damnedNameKey, int armorValue, 
        CoreGame.Data.Characters.Character hero, CoreGame.Data.Characters.Character enemy)
    {
        TextMeshProUGUI log = GetLogLI();
        string damnedName = I2.Loc.LocalizationManager.GetTranslation(damnedNameKey);
        string heroName = $"<color=#{ColorUtility.ToHtmlStringRGB(hero.NameTextColor)}>{I2.Loc.LocalizationManager.GetTranslation(hero.Name)}</color>";
        string enemyName = $"<color=#{ColorUtility.ToHtmlStringRGB(enemy.NameTextColor)}>{I2.Loc.LocalizationManager.GetTranslation(enemy.Name)}</color>";
        string armor = "<sprite=6/>";
        string text = I2.Loc.LocalizationManager.GetTranslation(DAMNED_REDUCE_ARMOR);

        log.text = stringBuilder.AppendFormat(text, damnedName, armor, armorValue, heroName, enemyName).ToString();
        stringBuilder.Clear();
    }

    /// <summary>
    /// {0} Damned name, {1} effect name, {2} value, {3} hero. Its key matches the keys of the
    /// enemy-gain, status-card and soulshard methods.
    /// </summary>
    public void ShowDamnedArmorLossLog(string damnedNameKey, CoreGame.Data.Enumerations.StatusEffectType statusEffect,
        int effectValue, CoreGame.Data.Characters.Character hero)
    {
        TextMeshProUGUI log = GetLogLI();
        string damenedName = I2.Loc.LocalizationManager.GetTranslation(damnedNameKey);
        string effect = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(statusEffect);
        string heroName = $"<color=#{ColorUtility.ToHtmlStringRGB(hero.NameTextColor)}>{I2.Loc.LocalizationManager.GetTranslation(hero.Name)}</color>";
        string text = I2.Loc.LocalizationManager.GetTranslation(DAMNED_ARMOR_LOSS);
        log.text = stringBuilder.AppendFormat(text, damenedName, effect, effectValue, heroName).ToString();
        stringBuilder.Clear();
    }

    /// <summary>
    /// {0} Damned name, {1} HP value, {2} hero.
    /// </summary>
    public void ShowDamnedHealingLog(string damnedNameKey, int hpValue, CoreGame.Data.Characters.Character hero)
    {
        TextMeshProUGUI log = GetLogLI();
        string damenedName = I2.Loc.LocalizationManager.GetTranslation(damnedNameKey);
        string heroName = $"<color=#{ColorUtility.ToHtmlStringRGB(hero.NameTextColor)}>{I2.Loc.LocalizationManager.GetTranslation(hero.Name)}</color>";
        string text = I2.Loc.LocalizationManager.GetTranslation(DAMNED_HEALING);
        log.text = stringBuilder.AppendFormat(text, damenedName, hpValue, heroName).ToString();
        stringBuilder.Clear();
    }

    /// <summary>
    /// No value is passed. {0} Damned name, {1} effect name, {2} hero.
    /// </summary>
    public void ShowDamnedPlayerGainRedrawEffectLog(string damnedNameKey,
        CoreGame.Data.Enumerations.StatusEffectType statusEffect, CoreGame.Data.Characters.Character hero)
    {
        TextMeshProUGUI log = GetLogLI();
        string damnedName = I2.Loc.LocalizationManager.GetTranslation(damnedNameKey);
        string seName = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(statusEffect);
        string heroName = $"<color=#{ColorUtility.ToHtmlStringRGB(hero.NameTextColor)}>{I2.Loc.LocalizationManager.GetTranslation(hero.Name)}</color>";
        string text = I2.Loc.LocalizationManager.GetTranslation(DAMNED_GAIN_REDRAW_EFFECT);
        log.text = stringBuilder.AppendFormat(text, damnedName, seName, heroName).ToString();
        stringBuilder.Clear();
    }

    /// <summary>
    /// Same order as ShowDamnedArmorLossLog, but with the enemy in {3}.
    /// </summary>
    public void ShowDamnedEnemyGainLog(string damnedNameKey,
        CoreGame.Data.Enumerations.StatusEffectType statusEffect, int seValue, CoreGame.Data.Characters.Character enemy)
    {
        TextMeshProUGUI log = GetLogLI();
        string damnedName = I2.Loc.LocalizationManager.GetTranslation(damnedNameKey);
        string seName = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(statusEffect);
        string enemyName = $"<color=#{ColorUtility.ToHtmlStringRGB(enemy.NameTextColor)}>{I2.Loc.LocalizationManager.GetTranslation(enemy.Name)}</color>";
        string text = I2.Loc.LocalizationManager.GetTranslation(DAMNED_ENEMY_GAIN);
        log.text = stringBuilder.AppendFormat(text, damnedName, seName, seValue, enemyName).ToString();
        stringBuilder.Clear();
    }

    /// <summary>
    /// Builds no entry itself. ShowHpDmgLog does, so this line looks like an ordinary HP-damage
    /// line with the uncolored Damned name in the attacker slot.
    /// </summary>
    public void ShowDamnedAttackLog(string damnedKey, int hpDamage, CoreGame.Data.Characters.Character target)
    {
        string damned = I2.Loc.LocalizationManager.GetTranslation(damnedKey);
        string targetName = $"<color=#{ColorUtility.ToHtmlStringRGB(target.NameTextColor)}>{I2.Loc.LocalizationManager.GetTranslation(target.Name)}</color>";
        ShowHpDmgLog(damned, targetName, hpDamage);
    }

    /// <summary>
    /// {0} Damned name, {1} effect name, {2} value, {3} hero, the same order as the two methods
    /// that follow.
    /// </summary>
    public void ShowDamnedStatusCardBonusEffect(string damnedNameKey,
        CoreGame.Data.Enumerations.StatusEffectType statusEffect, int seValue, CoreGame.Data.Characters.Character hero)
    {
        TextMeshProUGUI log = GetLogLI();
        string seName = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(statusEffect);
        string damenedName = I2.Loc.LocalizationManager.GetTranslation(damnedNameKey);
        string heroName = $"<color=#{ColorUtility.ToHtmlStringRGB(hero.NameTextColor)}>{I2.Loc.LocalizationManager.GetTranslation(hero.Name)}</color>";
        string text = I2.Loc.LocalizationManager.GetTranslation(DAMNED_STATUS_CARD_BONUS);
        log.text = stringBuilder.AppendFormat(text, damenedName, seName, seValue, heroName).ToString();
        stringBuilder.Clear();
    }

    public void ShowDamnedRemoveStatusEffectAfterRedrawLog(string damnedNameKey,
        CoreGame.Data.Enumerations.StatusEffectType statusEffect, int seValue, CoreGame.Data.Characters.Character hero)
    {
        TextMeshProUGUI log = GetLogLI();
        string seName = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(statusEffect);
        string damenedName = I2.Loc.LocalizationManager.GetTranslation(damnedNameKey);
        string heroName = $"<color=#{ColorUtility.ToHtmlStringRGB(hero.NameTextColor)}>{I2.Loc.LocalizationManager.GetTranslation(hero.Name)}</color>";
        string text = I2.Loc.LocalizationManager.GetTranslation(DAMNED_REMOVE_DEBUFF_AFTER_REDRAW);
        log.text = stringBuilder.AppendFormat(text, damenedName, seName, seValue, heroName).ToString();
        stringBuilder.Clear();
    }

    public void ShowDamnedSoulshardEffectBonusLog(string damnedNameKey,
        CoreGame.Data.Enumerations.StatusEffectType statusEffect, int seValue, CoreGame.Data.Characters.Character hero)
    {
        TextMeshProUGUI log = GetLogLI();
        string seName = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(statusEffect);
        string damenedName = I2.Loc.LocalizationManager.GetTranslation(damnedNameKey);
        string heroName = $"<color=#{ColorUtility.ToHtmlStringRGB(hero.NameTextColor)}>{I2.Loc.LocalizationManager.GetTranslation(hero.Name)}</color>";
        string text = I2.Loc.LocalizationManager.GetTranslation(DAMNED_SOULSHARD_EFFECT_BONUS);
        log.text = stringBuilder.AppendFormat(text, damenedName, seName, seValue, heroName).ToString();
        stringBuilder.Clear();
    }

    /// <summary>
    /// {0} Damned name, {1} bonus, {2} hero.
    /// </summary>
    public void ShowDamnedMultistrikeEffect(string damnedNameKey, int multistriceBonus, CoreGame.Data.Characters.Character hero)
    {
        TextMeshProUGUI log = GetLogLI();
        string damenedName = I2.Loc.LocalizationManager.GetTranslation(damnedNameKey);
        string heroName = $"<color=#{ColorUtility.ToHtmlStringRGB(hero.NameTextColor)}>{I2.Loc.LocalizationManager.GetTranslation(hero.Name)}</color>";
        string text = I2.Loc.LocalizationManager.GetTranslation(DAMNED_MULTISTRIKE_EFFECT_BONUS);
        log.text = stringBuilder.AppendFormat(text, damenedName, multistriceBonus, heroName).ToString();
        stringBuilder.Clear();
    }

    #endregion DamnedLogs
}
