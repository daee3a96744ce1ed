/*
 * Static entry points that find the hero's soul effects of one SoulEffectType for the current
 * battle and apply them. They sum values into returned bonuses, change hero or enemy stats and
 * status effects, or build card lists. Most battle methods share one loop: query
 * Hero.GetSoulEffect with the battle's blocked damneds and banish pairs, apply each entry's
 * paramInt and StatusEffectType fields, call PlayDamnedAnimation, then write a combat log line
 * when Hero.GetSoulData finds the owning soul. The Evoke methods instead filter a given
 * SoulDataHolder through GetSoulEffects and neither animate nor log. All state is read through
 * GameData.Current.BattleData at call time, so a battle with a hero and a current enemy is
 * expected to be in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.CoreGame.Data.Souls;
using Assets.Scripts.CoreGame.Enumerations;
using CoreGame.Abilities;
using CoreGame.Characters;
using CoreGame.Data.Ability;
using CoreGame.Data.Ability.Effects;
using CoreGame.Data.Characters;
using CoreGame.Data.Enumerations;
using CoreGame.Data.Game.Tactic;

// ReSharper disable once CheckNamespace
public static class DamnedEffectHelper
{
    /// <summary>
    /// These properties are expression-bodied, so each access re-reads GameData.Current. Enemy is
    /// whichever enemy is current when a method runs, not one captured earlier.
    /// </summary>
    private static BattleData BattleData => GameData.Current.BattleData;
    private static Hero Hero => BattleData.Hero;
    private static Enemy Enemy => BattleData.CurrentEnemy;

    #region Hero

    /// <summary>
    /// Adds up paramInt1 of every MultistrikeBonus effect, so two effects of 1 and 2 return 3 and
    /// no effects return 0. Each contributing effect also animates and logs its own paramInt1.
    /// </summary>
    public static int GetMultistrikeBonus()
    {
        var result = 0;
        var souldEffects = Hero.GetSoulEffect(SoulEffectType.MultistrikeBonus, BattleData.BlockedDamneds,
            BattleData.BanishDamnedPairs);
        if (souldEffects == null || souldEffects.Count == 0) return result;

        foreach (var item in souldEffects)
        {
            result += item.paramInt1;

            PlayDamnedAnimation(item);

            var soulData = Hero.GetSoulData(item, BattleData.BanishDamnedPairs);
            if (soulData != null)
            {
                CombatLog.Instance.ShowDamnedMultistrikeEffect(soulData.NameKey, item.paramInt1, Hero);
            }
        }

        return result;
    }

    /// <summary>
    /// Returns only the summed IncreaseHandSize bonus, not a hand size. Each log line shows the
    /// base hand size plus that one effect's value, so with base 5 and effects of 1 and 2 the logs
    /// read 6 and 7 while the method returns 3.
    /// </summary>
    public static int GetHandSizeBonus()
    {
        var souldEffects = Hero.GetSoulEffect(SoulEffectType.IncreaseHandSize, BattleData.BlockedDamneds,
            BattleData.BanishDamnedPairs);
        var result = 0;
        if (souldEffects == null || souldEffects.Count == 0) return result;

        foreach (var item in souldEffects)
        {
            if (item != null)
            {
                result += item.paramInt1;
            }

            PlayDamnedAnimation(item);

            var soulData = Hero.GetSoulData(item, BattleData.BanishDamnedPairs);
            if (soulData != null)
            {
                var handSize = BattleData.GetBaseHandSize() + item.paramInt1;
                CombatLog.Instance.ShowDamnedIncreaseHandLog(soulData.NameKey, handSize);
            }
        }

        return result;
    }

    /// <summary>
    /// Passes each effect's paramInt1 to SetArmor on both the enemy and the hero, then animates it
    /// and logs it against both characters. An empty list simply skips the loop.
    /// </summary>
    public static void ApplyReduceArmoreSoulEffect()
    {
        var souldEffects = Hero.GetSoulEffect(SoulEffectType.ReduceArmorOfBoth, BattleData.BlockedDamneds,
            BattleData.BanishDamnedPairs);
        if (souldEffects == null) return;
        foreach (var item in souldEffects)
        {
            Enemy.SetArmor(item.paramInt1);
            Hero.SetArmor(item.paramInt1);

            PlayDamnedAnimation(item);

            var soulData = Hero.GetSoulData(item, BattleData.BanishDamnedPairs);
            if (soulData != null)
            {
                CombatLog.Instance.ShowDamnedReduceArmorLog(soulData.NameKey, item.paramInt1, Hero, Enemy);
            }
        }
    }

    /// <summary>
    /// The heal is applied here: each HealHpCombatStart paramInt1 goes straight into the hero's HP
    /// change, and nothing is returned.
    /// </summary>
    public static void ApplyHealSoulEffect()
    {
        var souldEffects = Hero.GetSoulEffect(SoulEffectType.HealHpCombatStart, BattleData.BlockedDamneds,
            BattleData.BanishDamnedPairs);
        if (souldEffects == null || souldEffects.Count == 0) return;
        foreach (var item in souldEffects)
        {
            Hero.ApplyHpChange(item.paramInt1);

            PlayDamnedAnimation(item);

            var soulData = Hero.GetSoulData(item, BattleData.BanishDamnedPairs);
            if (soulData != null)
            {
                CombatLog.Instance.ShowDamnedHealingLog(soulData.NameKey, item.paramInt1, Hero);
            }
        }
    }

    /// <summary>
    /// Sums HealAfterDealDmg values without applying or logging them; the total is returned for the
    /// caller to use. A null entry ends the loop and returns the total gathered so far, so entries
    /// after it are not counted.
    /// </summary>
    public static int GetHealAfterCastDmg()
    {
        var result = 0;
        var souldEffects = Hero.GetSoulEffect(SoulEffectType.HealAfterDealDmg, BattleData.BlockedDamneds,
            BattleData.BanishDamnedPairs);
        if (souldEffects == null || souldEffects.Count == 0) return result;
        foreach (var item in souldEffects)
        {
            if (item == null)
            {
                return result;
            }

            result += item.paramInt1;

            PlayDamnedAnimation(item);
        }

        return result;
    }

    /// <summary>
    /// Acts only when the hero's armor stat is exactly 0; any other value returns before effects
    /// are read. Each qualifying ArmorLoss effect gives the hero its StatusEffectType with
    /// paramInt2 and refreshes the stat panel so the new status shows.
    /// </summary>
    public static void ApplyGianRageEffect()
    {
        var heroArmor = CharacterStatHelper.GetStatValue(Hero, StatType.Armor, true);
        if (heroArmor != 0)
        {
            return;
        }

        var souldEffects = Hero.GetSoulEffect(SoulEffectType.ArmorLoss, BattleData.BlockedDamneds,
            BattleData.BanishDamnedPairs);
        if (souldEffects == null || souldEffects.Count == 0) return;

        foreach (var item in souldEffects)
        {
            // Armor is known to be 0 at this point, so only entries whose paramInt1 is below zero
            // are skipped.
            if (heroArmor > item.paramInt1)
                continue;
            Hero.AddStatusEffect(item.StatusEffectType, item.paramInt2, BattleData.Turn);

            PlayDamnedAnimation(item);
            Hero.View.RefreshStatEffectsPanel();

            var soulData = Hero.GetSoulData(item, BattleData.BanishDamnedPairs);
            if (soulData != null)
            {
                CombatLog.Instance.ShowDamnedArmorLossLog(soulData.NameKey, item.StatusEffectType, item.paramInt2, Hero);
            }
        }

        // Reached whenever armor was 0 and the effect list was non-empty, even if every entry was
        // skipped above.
        BattleData.SoulData.IsGianRageEffectActivated = true;
    }

    /// <summary>
    /// Does nothing once IsRegenArmorAfterReadrawActivated is set. Otherwise each effect whose
    /// paramInt1 threshold exceeds the hero's armor grants paramInt2 armor: armor 2 with threshold
    /// 5 and value 4 gives +4, while armor 5 gives nothing. Armor is read once before the loop, so
    /// gains from earlier entries do not change later checks.
    /// </summary>
    public static void ApplyRegenArmorAfterReadrawSoulEffect()
    {
        if (BattleData.SoulData.IsRegenArmorAfterReadrawActivated)
            return;

        var heroArmor = CharacterStatHelper.GetStatValue(Hero, StatType.Armor, true);
        var souldEffects = Hero.GetSoulEffect(SoulEffectType.RegainArmorAfterReadrow, BattleData.BlockedDamneds,
            BattleData.BanishDamnedPairs);
        if (souldEffects != null)
        {
            foreach (var item in souldEffects)
            {
                if (heroArmor >= item.paramInt1) continue;
                Hero.ApplyArmorChange(item.paramInt2);

                PlayDamnedAnimation(item);
            }
        }
    }

    /// <summary>
    /// Sums InitialRedraw paramInt1 values into the returned redraw count. Each entry logs its own
    /// count, not the total.
    /// </summary>
    public static int GetInitialRedrawBonus()
    {
        var result = 0;
        var souldEffects = BattleData.Hero.GetSoulEffect(SoulEffectType.InitialRedraw, BattleData.BlockedDamneds,
            BattleData.BanishDamnedPairs);
        if (souldEffects == null || souldEffects.Count == 0) return result;

        foreach (var item in souldEffects)
        {
            result += item.paramInt1;

            PlayDamnedAnimation(item);

            var soulData = Hero.GetSoulData(item, BattleData.BanishDamnedPairs);
            if (soulData != null)
            {
                var redrawCount = item.paramInt1;
                CombatLog.Instance.ShowDamnedInitRedrawLog(soulData.NameKey, redrawCount, Hero);
            }
        }

        return result;
    }

    #endregion

    #region Enemy

    /// <summary>
    /// When the enemy lacks the status, it is added with a value of 1 whatever paramInt1 is. Only
    /// this adding path animates and logs; raising an existing status happens silently.
    /// </summary>
    public static void ApplyEnemyReadrawEffect()
    {
        var souldEffects = Hero.GetSoulEffect(SoulEffectType.EnemyGainReadrawEffect, BattleData.BlockedDamneds,
            BattleData.BanishDamnedPairs);
        if (souldEffects == null || souldEffects.Count == 0) return;
        foreach (var item in souldEffects)
        {
            // The existing status is looked up on the enemy and, when present, raised by paramInt1.
            var statusEffect = Enemy.GetStatusEffect(item.StatusEffectType);
            if (statusEffect != null)
            {
                statusEffect.Value += item.paramInt1;
            }
            else
            {
                Enemy.AddStatusEffect(item.StatusEffectType, 1, BattleData.Turn);

                PlayDamnedAnimation(item);
                var soulData = Hero.GetSoulData(item, BattleData.BanishDamnedPairs);
                if (soulData != null)
                {
                    CombatLog.Instance.ShowDamnedPlayerGainRedrawEffectLog(soulData.NameKey, item.StatusEffectType, Enemy);
                }
            }
        }
    }

    /// <summary>
    /// Same rule for the hero: an existing status grows by paramInt1, a missing one starts at 1,
    /// and only the newly added case animates and logs.
    /// </summary>
    public static void ApplyHeroReadrawEffect()
    {
        var souldEffects = Hero.GetSoulEffect(SoulEffectType.GainReadrawEffect, BattleData.BlockedDamneds,
            BattleData.BanishDamnedPairs);
        if (souldEffects == null || souldEffects.Count == 0) return;
        foreach (var item in souldEffects)
        {
            var statusEffect = Hero.GetStatusEffect(item.StatusEffectType);
            if (statusEffect != null)
            {
                statusEffect.Value += item.paramInt1;
            }
            else
            {
                Hero.AddStatusEffect(item.StatusEffectType, 1, BattleData.Turn);

                PlayDamnedAnimation(item);
                var soulData = Hero.GetSoulData(item, BattleData.BanishDamnedPairs);
                if (soulData != null)
                {
                    CombatLog.Instance.ShowDamnedPlayerGainRedrawEffectLog(soulData.NameKey, item.StatusEffectType, Hero);
                }
            }
        }
    }

    /// <summary>
    /// Adds each EnemyGain StatusEffectType to the enemy with paramInt1 as its value, stamped with
    /// the current turn.
    /// </summary>
    public static void ApplyGainEnemyStatuslEffectDamnedEffect()
    {
        var souldEffects = Hero.GetSoulEffect(SoulEffectType.EnemyGain, BattleData.BlockedDamneds,
            BattleData.BanishDamnedPairs);
        if (souldEffects == null || souldEffects.Count == 0) return;
        foreach (var item in souldEffects)
        {
            Enemy.AddStatusEffect(item.StatusEffectType, item.paramInt1, BattleData.Turn);

            PlayDamnedAnimation(item);

            var soulData = Hero.GetSoulData(item, BattleData.BanishDamnedPairs);
            if (soulData != null)
            {
                CombatLog.Instance.ShowDamnedEnemyGainLog(soulData.NameKey, item.StatusEffectType, item.paramInt1,
                    Enemy);
            }
        }
    }

    /// <summary>
    /// Reads PlayerGainStatus effects and applies them to the hero. It reuses the enemy-gain log
    /// call with the hero as the target.
    /// </summary>
    public static void ApplyGainPlayerStatuslEffectDamnedEffect()
    {
        var souldEffects = Hero.GetSoulEffect(SoulEffectType.PlayerGainStatus, BattleData.BlockedDamneds,
            BattleData.BanishDamnedPairs);
        if (souldEffects == null || souldEffects.Count == 0) return;
        foreach (var item in souldEffects)
        {
            Hero.AddStatusEffect(item.StatusEffectType, item.paramInt1, BattleData.Turn);

            PlayDamnedAnimation(item);

            var soulData = Hero.GetSoulData(item, BattleData.BanishDamnedPairs);
            if (soulData != null)
            {
                CombatLog.Instance.ShowDamnedEnemyGainLog(soulData.NameKey, item.StatusEffectType, item.paramInt1,
                    Hero);
            }
        }
    }

    #endregion

    #region Battle

    /// <summary>
    /// Adds paramInt2 for each DmgForProfanum effect whose paramInt1 threshold is met by
    /// AIHelper.GetRedMana(). For example, red mana 3 with thresholds 2 and 4 adds only the first
    /// effect's value.
    /// </summary>
    public static int GetDmgForProfanum()
    {
        var result = 0;
        var souldEffects = Hero.GetSoulEffect(SoulEffectType.DmgForProfanum, BattleData.BlockedDamneds,
            BattleData.BanishDamnedPairs);
        if (souldEffects == null || souldEffects.Count == 0) return result;
        foreach (var item in souldEffects)
        {
            if (AIHelper.GetRedMana() >= item.paramInt1)
            {
                result += item.paramInt2;
                PlayDamnedAnimation(item);
            }

            var soulData = Hero.GetSoulData(item, BattleData.BanishDamnedPairs);
            if (soulData != null)
            {
                CombatLog.Instance.ShowDamnedAttackLog(soulData.NameKey, item.paramInt2, Enemy);
            }
        }

        return result;
    }

    /// <summary>
    /// Counts the debuffs reported on the enemy target of the ability result, then multiplies the
    /// summed paramInt1 values by that count. Effects of 3 and 2 with three debuffs listed give (3
    /// + 2) * 3 = 15. No enemy target, no status list, or no debuff in it returns 0 before any
    /// animation or log.
    /// </summary>
    public static int GetDmgForDebuff(AbilityResult result)
    {
        var dmg = 0;
        var souldEffects = Hero.GetSoulEffect(SoulEffectType.DmgForDebuff, BattleData.BlockedDamneds,
            BattleData.BanishDamnedPairs);

        if (souldEffects == null || souldEffects.Count == 0)
            return dmg;

        // Only the first result whose target is an Enemy is used; any other enemy targets are
        // ignored.
        var battleResult = result.CharactersAbilityResult
            .Where(t => t.Target is Enemy)
            .FirstOrDefault();

        if (battleResult == null || battleResult.StatusEffects == null || battleResult.StatusEffects.Count == 0)
            return dmg;

        var counterDebuffStatuses = 0;
        for (var i = 0; i < battleResult.StatusEffects.Count; i++)
        {
            var st = battleResult.StatusEffects[i];
            // Membership in EffectHelper.Debuffs decides what counts, so other statuses are
            // skipped. Repeated entries of one debuff type each count once.
            if (!EffectHelper.Debuffs.Contains(st.Type))
                continue;
            ++counterDebuffStatuses;
        }

        if (counterDebuffStatuses <= 0)
            return dmg;

        foreach (var item in souldEffects)
        {
            dmg += item.paramInt1;

            PlayDamnedAnimation(item);

            var soulData = Hero.GetSoulData(item, BattleData.BanishDamnedPairs);
            if (soulData != null)
            {
                CombatLog.Instance.ShowDamnedAttackLog(soulData.NameKey, item.paramInt1, Enemy);
            }
        }

        // The multiplication comes after logging, so each log line shows the per-debuff value
        // rather than the final damage.
        dmg *= counterDebuffStatuses;

        return dmg;
    }

    /// <summary>
    /// Builds AbilityData entries bound for the hero's hand without inserting them anywhere. Each
    /// CardForDmg effect whose paramInt1 threshold is met by the enemy target's TrueDamage adds
    /// paramInt2 copies of card paramString, so TrueDamage 8 with threshold 5 and count 2 yields
    /// two cards.
    /// </summary>
    public static List<AbilityData> GetCardsForDmg(AbilityResult result)
    {
        var returnList = new List<AbilityData>();
        var souldEffects = Hero.GetSoulEffect(SoulEffectType.CardForDmg, BattleData.BlockedDamneds,
            BattleData.BanishDamnedPairs);
        if (souldEffects == null || souldEffects.Count == 0) return returnList;

        var battleResult = result.CharactersAbilityResult
            .Where((t => t.Target is Enemy))
            .FirstOrDefault();

        if (battleResult == null)
            return returnList;

        foreach (var item in souldEffects)
        {
            // Damage equal to the threshold qualifies. Below it, the effect neither adds cards nor
            // animates.
            if (battleResult.TrueDamage < item.paramInt1)
                continue;
            // A paramInt2 of 0 or less adds no cards, but the animation below still plays.
            for (var i = 0; i < item.paramInt2; i++)
            {
                var effectData = new AbilityData
                {
                    Id = item.paramString,
                    Owner = Hero,
                    CardEndPosition = PileType.Hand
                };
                returnList.Add(effectData);

                AbilityDatabase.GetAbilityById(item.paramString);
            }

            PlayDamnedAnimation(item);
        }

        return returnList;
    }

    /// <summary>
    /// Each effect removes the hero's highest-valued debuff as chosen by
    /// EffectHelper.GetDebuffWithHighestValue, so two effects can remove two debuffs. When no
    /// debuff is left the method returns, and later effects are neither applied nor animated.
    /// </summary>
    public static void ApplyRemoveDebuffReadrawAfterRedrawEffect()
    {
        var souldEffects = Hero.GetSoulEffect(SoulEffectType.RemoveDebuffAfterRedraw, BattleData.BlockedDamneds,
            BattleData.BanishDamnedPairs);
        if (souldEffects == null || souldEffects.Count == 0) return;
        foreach (var item in souldEffects)
        {
            var debuff = EffectHelper.GetDebuffWithHighestValue(Hero);
            if (debuff == null)
                return;

            Hero.RemoveStatusEffect(debuff);

            PlayDamnedAnimation(item);

            var soulData = Hero.GetSoulData(item, BattleData.BanishDamnedPairs);
            if (soulData != null)
            {
                CombatLog.Instance.ShowDamnedRemoveStatusEffectAfterRedrawLog(soulData.NameKey, debuff.Type,
                    (int) debuff.Value, Hero);
            }
        }
    }

    /// <summary>
    /// Continues only if the ability named by result.AblityId contains at least one
    /// AddStatusEffect; the collected types serve only that check. Each StatusCardBonus effect then
    /// fires when BattleData.LastPlayingAbility adds its StatusEffectType, giving the hero
    /// StatusEffectType2 with value paramInt1.
    /// </summary>
    public static void ApplyStatusCardBonusEffect(AbilityResult result)
    {
        var souldEffects = Hero.GetSoulEffect(SoulEffectType.StatusCardBonus, BattleData.BlockedDamneds,
            BattleData.BanishDamnedPairs);
        if (souldEffects == null || souldEffects.Count == 0) return;
        var ability = AbilityDatabase.GetAbilityById(result.AblityId);

        var types = new List<StatusEffectType>();

        foreach (var item in ability.Effects)
        {
            if (!(item is AddStatusEffect))
                continue;

            var effect = item as AddStatusEffect;
            types.Add(effect.StatusEffect);
        }

        if (types.Count == 0)
            return;

        foreach (var item in souldEffects)
        {
            // The match is made against LastPlayingAbility, not against the ability looked up from
            // result above.
            if (!AbilityHelper.IsAbilityAddStatusEffect(BattleData.LastPlayingAbility, item.StatusEffectType))
                continue;
            Hero.AddStatusEffect(item.StatusEffectType2, item.paramInt1, BattleData.Turn);

            PlayDamnedAnimation(item);

            var soulData = Hero.GetSoulData(item, BattleData.BanishDamnedPairs);
            if (soulData != null)
            {
                CombatLog.Instance.ShowDamnedStatusCardBonusEffect(soulData.NameKey, item.StatusEffectType2,
                    item.paramInt1, Hero);
            }
        }
    }

    /// <summary>
    /// Matches each StatusCardBonus2 effect to the played card by exact string equality between
    /// paramString and result.AblityId. A match gives the hero StatusEffectType with value
    /// paramInt1.
    /// </summary>
    public static void ApplyStatusCardBonusEffect2(AbilityResult result)
    {
        var souldEffects = Hero.GetSoulEffect(SoulEffectType.StatusCardBonus2, BattleData.BlockedDamneds,
            BattleData.BanishDamnedPairs);
        if (souldEffects == null || souldEffects.Count == 0) return;

        var abilityId = result.AblityId;

        foreach (var item in souldEffects)
        {
            if (item.paramString != abilityId)
                continue;

            Hero.AddStatusEffect(item.StatusEffectType, item.paramInt1, BattleData.Turn);

            PlayDamnedAnimation(item);

            var soulData = Hero.GetSoulData(item, BattleData.BanishDamnedPairs);
            if (soulData != null)
            {
                CombatLog.Instance.ShowDamnedStatusCardBonusEffect(soulData.NameKey, item.StatusEffectType2,
                    item.paramInt1, Hero);
            }
        }
    }

    /// <summary>
    /// Grants each SoulshardEffectBonus1 status at a flat paramInt1, whatever number of soulshards
    /// was spent.
    /// </summary>
    public static void ApplySoulshardBonus1Effect()
    {
        var souldEffects = Hero.GetSoulEffect(SoulEffectType.SoulshardEffectBonus1, BattleData.BlockedDamneds,
            BattleData.BanishDamnedPairs);
        if (souldEffects == null || souldEffects.Count == 0) return;

        foreach (var item in souldEffects)
        {
            Hero.AddStatusEffect(item.StatusEffectType, item.paramInt1, BattleData.Turn);

            PlayDamnedAnimation(item);

            var soulData = Hero.GetSoulData(item, BattleData.BanishDamnedPairs);
            if (soulData != null)
            {
                CombatLog.Instance.ShowDamnedSoulshardEffectBonusLog(soulData.NameKey, item.StatusEffectType,
                    item.paramInt1, Hero);
            }
        }
    }

    public static void ApplySoulshardBonus2Effect()
    {
        var souldEffects = Hero.GetSoulEffect(SoulEffectType.SoulshardEffectBonus2, BattleData.BlockedDamneds,
            BattleData.BanishDamnedPairs);
        if (souldEffects == null || souldEffects.Count == 0) return;

        foreach (var item in souldEffects)
        {
            // Scales by soulshards spent: paramInt1 2 with 3 spent adds 6, and with none spent the
            // status is added with value 0.
            var value = item.paramInt1 * BattleData.SpentSoulshards;
            Hero.AddStatusEffect(item.StatusEffectType, value, BattleData.Turn);

            PlayDamnedAnimation(item);

            var soulData = Hero.GetSoulData(item, BattleData.BanishDamnedPairs);
            if (soulData != null)
            {
                CombatLog.Instance.ShowDamnedSoulshardEffectBonusLog(soulData.NameKey, item.StatusEffectType,
                    item.paramInt1,
                    Hero);
            }
        }
    }

    #endregion


    #region Helpers

    /// <summary>
    /// When no DamnedView instance exists the animation is skipped, so the callers' effects still
    /// apply without the view.
    /// </summary>
    public static void PlayDamnedAnimation(SoulsEffect soulsEffect)
    {
        if (DamnedView.IsInstantiated)
        {
            DamnedView.Instance.PlayAnimation(soulsEffect);
        }
    }

    #endregion

    #region Damned Effect

    /// <summary>
    /// Activate EvokeDmg effect
    /// </summary>
    public static int ActivateEvokeDmgEffect(SoulDataHolder soulData)
    {
        // Damage is only summed here from the given soul's EvokeDamage entries; nothing is
        // applied, animated or logged.
        var totalDmg = 0;

        var soulEffects = GetSoulEffects(SoulEffectType.EvokeDamage, soulData);
        if (soulEffects == null || soulEffects.Count == 0)
            return totalDmg;
        foreach (var item in soulEffects)
        {
            totalDmg += item.paramInt1;
        }

        return totalDmg;
    }

    /// <summary>
    /// Activate EvokeStatusEffect effect
    /// </summary>
    public static void ActivateEvokeStatusEffectEffect(SoulDataHolder soulData)
    {
        var soulEffects = GetSoulEffects(SoulEffectType.EvokeStatusEffect, soulData);
        if (soulEffects == null || soulEffects.Count == 0)
            return;
        foreach (var item in soulEffects)
        {
            // Each EvokeStatusEffect entry is applied straight to the hero, and no total is
            // returned.
            Hero.AddStatusEffect(item.StatusEffectType, item.paramInt1, BattleData.Turn);
        }
    }

    /// <summary>
    /// Activate EvokeArmor effect
    /// </summary>
    public static int ActivateEvokeArmorEffect(SoulDataHolder soulData)
    {
        var totalValue = 0;

        var soulEffects = GetSoulEffects(SoulEffectType.EvokeArmor, soulData);
        if (soulEffects == null || soulEffects.Count == 0)
            return totalValue;
        foreach (var item in soulEffects)
        {
            // Armor is applied per entry and the same amount is summed, so entries of 3 and 4
            // grant +3 and +4 and return 7.
            Hero.ApplyArmorChange(item.paramInt1);
            totalValue += item.paramInt1;
        }

        return totalValue;
    }

    /// <summary>
    /// Activate EvokeHeal effect
    /// </summary>
    public static int ActivateEvokeHealEffect(SoulDataHolder soulData)
    {
        var totalValue = 0;

        var soulEffects = GetSoulEffects(SoulEffectType.EvokeHeal, soulData);
        if (soulEffects == null || soulEffects.Count == 0)
            return totalValue;
        foreach (var item in soulEffects)
        {
            // HP is changed per entry while the total is kept, so the return value equals the
            // overall HP change applied.
            Hero.ApplyHpChange(item.paramInt1);
            totalValue += item.paramInt1;
        }

        return totalValue;
    }
    #endregion

    #region Helpers

    /// <summary>
    /// Filter soul effects
    /// </summary>
    public static List<SoulsEffect> GetSoulEffects(SoulEffectType soulEffectType, SoulDataHolder soulData)
    {
        // Returns a new list of the given soul's effects of one type, in stored order, while the
        // hero has at least one active damned; with none active it is empty. The active list acts
        // only as an on/off gate here. soulData's SoulsEffects is iterated directly, so soulData
        // must not be null.
        var returnList = new List<SoulsEffect>();

        var activeDamned = GameData.Current.BattleData.Hero.ActiveDamned;
        if (activeDamned == null || activeDamned.Count == 0)
            return returnList;

        foreach (var item in soulData.SoulsEffects)
        {
            if (item.EffectType != soulEffectType) continue;
            returnList.Add(item);
        }

        return returnList;
    }

    #endregion
}
