/*
 * Each test builds a fresh hero (100 HP, attack 10, accuracy 100, armor cap 50) and enemy (80 HP,
 * armor 6) under a fixed random seed. It installs a bare profile so that GameData.Current points
 * at a campaign holding the hero, then plays one-effect cards at the enemy. Results are checked on
 * the CharacterAbilityResult entries; CreateAbilityResult only reports them, so the tests apply a
 * result themselves when later turns need it. Dispose restores the previous static profile so
 * other test classes see it unchanged.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using CoreGame.Abilities;
using CoreGame.Data.Ability;
using CoreGame.Data.Ability.Effects;
using CoreGame.Data.Characters;
using CoreGame.Data.Enumerations;
using CoreGame.Data.Game.Tactic;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The battle rules (EffectHelper) as a battle reaches them: a card is played through
    /// AbilityHelper.CreateAbilityResult, and the status states count effects down with
    /// EffectHelper.ApplyStatusEffect over GetStatusEffectTargets.
    /// </summary>
    public class BattleRulesTests : IDisposable
    {
        /// <summary>
        /// The static private field that holds the current profile; the tests swap it directly.
        /// </summary>
        private static readonly FieldInfo _profileField =
            typeof(PlayerProfileData).GetField("_playerProfileData", BindingFlags.NonPublic | BindingFlags.Static);

        /// <summary>
        /// Whatever profile was installed before this test, put back in Dispose.
        /// </summary>
        private readonly object _previousProfile;
        private readonly PlayerProfileData _profile;
        private readonly BattleData _battle;
        private readonly Hero _hero;
        private readonly Enemy _enemy;

        public BattleRulesTests()
        {
            // A fixed seed makes hit and crit rolls repeat from run to run.
            UnityEngine.Random.InitState(1);
            // Empties the record of abilities already used, so plays from earlier tests cannot
            // affect this one.
            AbilityHelper.ClearAbilityUsedMap();
            _hero = new Hero { Id = "Hero", Name = "Hero", MaxHp = 100, CurrentHp = 100, Attack = 10, Accuracy = 100, BaseArmorCap = 50 };
            _enemy = new Enemy { Id = "Enemy", Name = "Enemy", MaxHp = 80, CurrentHp = 80, Attack = 5, Accuracy = 100, CurrentArmor = 6 };

            // The profile's own start loads the shipped settings; the rules only read its GameData.
            _previousProfile = _profileField.GetValue(null);
            // GetUninitializedObject runs no constructor, so every field starts at its default and
            // only GameData is filled in.
            _profile = (PlayerProfileData)RuntimeHelpers.GetUninitializedObject(typeof(PlayerProfileData));
            _profile.GameData = new GameData(new CampaignData { Hero = _hero });
            _profileField.SetValue(null, _profile);

            // GameData.Current reads the profile installed just above, so the profile must be set
            // first.
            _battle = GameData.Current.BattleData;
            // Clear drops any battle state left over from earlier tests.
            _battle.Clear();
            _battle.Hero = _hero;
            _battle.CurrentEnemy = _enemy;
            _battle.Turn = 1;
        }

        public void Dispose() => _profileField.SetValue(null, _previousProfile);

        [Fact]
        public void ArmorAbsorbsAStrikeFirstAndTheRestHitsHp()
        {
            // 150% of strength 10 = 15 a strike: armor 6 takes 6 of the first, 9 reach HP; the
            // second finds no armor left and deals all 15.
            var entry = Play(Strike(1.5f, 2));

            // TrueDamage 30 is both strikes before armor (15 + 15). DamageWasBlocked is true
            // because armor absorbed part of the damage.
            Assert.Equal(6, entry.UsedArmor());
            Assert.Equal(24, entry.DamageTaken);
            Assert.Equal(new[] { 9, 15 }, entry.DamageDatas.Select(d => d.Damage));
            Assert.Equal(30, entry.TrueDamage);
            Assert.True(entry.DamageWasBlocked);
            // The battle's DamageInfo keeps running totals of the hero's damage, split between
            // armor and HP.
            Assert.Equal(6, _battle.DamageInfo.HeroDealtDamageToArmor);
            Assert.Equal(24, _battle.DamageInfo.HeroDealtDamageToHp);
        }

        [Fact]
        public void WithoutArmorTheCardsNumberGoesToHp()
        {
            // Strength = Damage 10 + Rage 4 - Weak 2 = 12; the card shows 150% of it.
            _enemy.CurrentArmor = 0;
            _hero.AddStatusEffect(StatusEffectType.Rage, 4, 1);
            _hero.AddStatusEffect(StatusEffectType.Weak, 2, 1);

            // The 18 shown is 150% of strength 12, and it matches what the played card then deals.
            var shown = EffectHelper.GetDamage(_hero, 1.5f, "Tests.Strike", 0);
            var entry = Play(Strike(1.5f, 1));

            Assert.Equal((15, 0, 0, 18, 12), shown);
            Assert.Equal(18, entry.DamageTaken);
            Assert.Empty(entry.UsedArmorPoints);
            Assert.False(entry.DamageWasBlocked);
        }

        [Fact]
        public void ShieldedBlocksAWholeStrikePerStackAndPiercingSkipsArmor()
        {
            // One Shielded stack blocks one whole strike.
            _enemy.AddStatusEffect(StatusEffectType.Shielded, 1, 1);
            var shielded = Play(Strike(1.5f, 2));

            Assert.Equal(1, shielded.UsedShieldCount);
            // The first strike is blocked whole; the second deals 15, of which armor 6 takes 6 and
            // 9 reach HP.
            Assert.Equal(new[] { true, false }, shielded.DamageDatas.Select(d => d.IsBlocked));
            Assert.Equal(9, shielded.DamageTaken);
            Assert.Equal(6, shielded.UsedArmor());

            _enemy.RemoveStatusEffect(StatusEffectType.Shielded);
            // The shielded play was only reported, so the enemy still has 6 armor; piercing skips
            // it and deals all 15 to HP.
            var pierced = Play(new PiercingDamageEffect { Target = AbilityEffectTarget.Target, AttackModifier = 1.5f });

            Assert.Equal(15, pierced.DamageTaken);
            Assert.Equal(0, pierced.UsedArmor());
        }

        [Fact]
        public void ACritDealsHalfAsMuchAgain()
        {
            _enemy.CurrentArmor = 0;
            // A crit chance of 100 makes every roll crit.
            _hero.CrytChance = 100;

            var entry = Play(new DamageEffect { Target = AbilityEffectTarget.Target, AttackModifier = 1.5f, CanCrit = true });

            Assert.True(entry.IsCrit);
            // 150% of 15 is 22.5, and the fraction is dropped.
            Assert.Equal(22, entry.DamageTaken);
        }

        [Fact]
        public void AMissedCardOnlyShowsAMissOnTheTarget()
        {
            // Accuracy 100 x success 5% gives a 5% hit chance; seed 1's roll is above it.
            UnityEngine.Random.InitState(1);
            // Reseeding right before the play gives the same roll no matter what ran earlier.
            var result = AbilityHelper.CreateAbilityResult(Register("Tests.Miss", 0.05f, Strike(1.5f, 1)), _enemy, false);

            Assert.False(result.IsHit);
            // A miss still yields one entry for the target, holding a single missed damage record.
            var entry = Assert.Single(result.CharactersAbilityResult);
            Assert.Same(_enemy, entry.Target);
            var miss = Assert.Single(entry.DamageDatas);
            Assert.True(miss.Missed);
            Assert.Equal(0, entry.DamageTaken);
            Assert.Equal(0, entry.UsedArmor());
            Assert.Equal(0, _battle.DamageInfo.HeroDealtDamageToHp + _battle.DamageInfo.HeroDealtDamageToArmor);
        }

        [Fact]
        public void StatusEffectsCountDownAtEachEndOfTurn()
        {
            // The hero taunts itself for 2; the result is put on it as the battle applies results.
            var entry = Play(new AddStatusEffect { Target = AbilityEffectTarget.Caster, StatusEffect = StatusEffectType.Taunt, Value = 2 });
            var taunt = Assert.Single(entry.StatusEffects);
            Assert.Same(_hero, entry.Target);
            Assert.Equal((StatusEffectType.Taunt, 2f, 1), (taunt.Type, taunt.Value, taunt.Turn));
            // The reported taunt is put on the hero by hand, the way the battle applies results.
            _hero.AddStatusEffect(taunt.Type, (int)taunt.Value, _battle.Turn);

            // Temperance: armor + the lower of 10% max HP (10) and 50% current armor.
            _hero.CurrentArmor = 6;
            _hero.AddStatusEffect(StatusEffectType.Temperance, 2, 1);
            _enemy.AddStatusEffect(StatusEffectType.Taunt, 1, 1);

            // First end of turn: the hero's Taunt drops 2 to 1 and the enemy's Taunt of 1 is
            // removed. Temperance adds the lower of 10 and 3 (half of 6), giving 9 armor, and
            // drops to 1.
            EndTurn();
            Assert.Equal(1f, _hero.GetStatusEffect(StatusEffectType.Taunt).Value);
            Assert.Null(_enemy.GetStatusEffect(StatusEffectType.Taunt));
            Assert.Equal(9, _hero.CurrentArmor);
            Assert.Equal(1f, _hero.GetStatusEffect(StatusEffectType.Temperance).Value);

            // Second end of turn: Taunt runs out. Temperance adds the lower of 10 and 4 (half of 9
            // is 4.5, with the fraction dropped), giving 13, and is removed.
            EndTurn();
            Assert.Null(_hero.GetStatusEffect(StatusEffectType.Taunt));
            Assert.Null(_hero.GetStatusEffect(StatusEffectType.Temperance));
            Assert.Equal(13, _hero.CurrentArmor);

            // With no Temperance left, armor stays at 13 and no status remains.
            EndTurn();
            Assert.Equal(13, _hero.CurrentArmor);
            Assert.Empty(_hero.StatusEffects);
        }

        [Fact]
        public void GraceAndAnathemaTakeTheHighestDebuffAndBuffPerkBuffsIncluded()
        {
            // Hero debuffs: Bleeding 3 and Weak 2 plus a perk buff of 2, so Weak (4) is the
            // highest. Enemy buffs: Rage 5 and Protection 4 plus 2, so Protection (6) is the
            // highest. Poison counts as a debuff, not a buff.
            _hero.AddStatusEffect(StatusEffectType.Rage, 10, 1);
            _hero.AddStatusEffect(StatusEffectType.Bleeding, 3, 1);
            _hero.AddStatusEffect(StatusEffectType.Weak, 2, 1);
            _hero.AddStatusEffectBuff(StatusEffectType.Weak, 2);
            _enemy.AddStatusEffect(StatusEffectType.Poison, 9, 1);
            _enemy.AddStatusEffect(StatusEffectType.Rage, 5, 1);
            _enemy.AddStatusEffect(StatusEffectType.Protection, 4, 1);
            _enemy.AddStatusEffectBuff(StatusEffectType.Protection, 2);

            var result = AbilityHelper.CreateAbilityResult(Register("Tests.Cleanse", 1f,
                new GraceCardEffect { Target = AbilityEffectTarget.Caster },
                new AnathemaCardEffectcs { Target = AbilityEffectTarget.Target }), _enemy, false);

            Assert.Equal(new[] { StatusEffectType.Weak }, EffectHelper.GetCharacterAbilityResult(result, _hero).StatusEffectsToRemove);
            Assert.Equal(new[] { StatusEffectType.Protection }, EffectHelper.GetCharacterAbilityResult(result, _enemy).StatusEffectsToRemove);
            // A spirit removes the returned debuff by reference, so it must be the stored one.
            Assert.Same(_hero.StatusEffects[2], EffectHelper.GetDebuffWithHighestValue(_hero));

            // Only Poison, a debuff, remains, so Anathema finds no buff to remove.
            _enemy.StatusEffects.RemoveAll(s => s.Type != StatusEffectType.Poison);
            var noBuff = Play(new AnathemaCardEffectcs { Target = AbilityEffectTarget.Target });
            Assert.Empty(noBuff.StatusEffectsToRemove);
            Assert.Null(EffectHelper.GetBuffWithHighestValue(_enemy));
        }

        [Fact]
        public void ArmorCardsAddProtectionLessCorrosionAndStopAtTheCap()
        {
            // 5 + Protection stat 2 + Protection status 3 - Corrosion 1 = 9.
            _hero.Protection = 2;
            // Armor 30 against a cap of 50 leaves room for the card's 9.
            _hero.CurrentArmor = 30;
            _hero.AddStatusEffect(StatusEffectType.Protection, 3, 1);
            _hero.AddStatusEffect(StatusEffectType.Corossion, 1, 1);

            var card = Play(new ArmorEffect { Target = AbilityEffectTarget.Caster, Value = 5 });
            Assert.Equal(9, card.AddedArmorPoints);

            // The console's b_hp / b_armor fill to max HP and to the armor cap through the rules.
            _hero.CurrentHp = 60;
            var heal = new AbilityResult();
            // A huge heal stops at max HP: 100 - 60 = 40 are added.
            EffectHelper.ApplyEffect(new HealEffect { Value = 10000f }, _hero, heal);
            var armor = new AbilityResult();
            // The card above was only reported, so armor is still 30; filling to the cap of 50
            // adds 20.
            EffectHelper.ApplyEffect(new ArmorEffect { Value = 10000 }, _hero, armor);

            Assert.Equal(40, heal.CharactersAbilityResult[0].AddedHpPoints);
            Assert.Equal(20, armor.CharactersAbilityResult[0].AddedArmorPoints);
        }

        [Fact]
        public void ADealtDamageRuleAsksForHpDamageOnlyWhenItSaysSoAndForSomeDamageOtherwise()
        {
            // Nothing dealt yet: "if the hero has dealt damage" keeps the hero's armor card back.
            var anyDamage = new RuleData { RuleType = CoreGame.Constans.RuleAttribute.CharacterHasDealtAnyDamage, Target = RuleTargetType.Caster };
            // No damage has been dealt yet, so the rule fails and the result has no entries at
            // all.
            var before = AbilityHelper.CreateAbilityResult(Register("Tests.IfDealt", 1f,
                new ArmorEffect { Target = AbilityEffectTarget.Caster, Value = 5, EffectRule = anyDamage }), _enemy, false);

            Assert.Empty(before.CharactersAbilityResult);

            // A strike of 5 that armor 6 takes whole deals no HP damage, so an HP-only rule fails.
            var hpOnly = new RuleData { RuleType = CoreGame.Constans.RuleAttribute.CharacterHasDealtAnyDamage, Target = RuleTargetType.Caster, HPOnly = true };
            // 50% of strength 10 is a strike of 5.
            var result = AbilityHelper.CreateAbilityResult(Register("Tests.IfHpHit", 1f, Strike(0.5f, 1),
                new ArmorEffect { Target = AbilityEffectTarget.Caster, Value = 5, EffectRule = hpOnly }), _enemy, false);

            // The only entry is the enemy's, so the HP-only armor effect was skipped.
            var entry = Assert.Single(result.CharactersAbilityResult);
            Assert.Same(_enemy, entry.Target);
            Assert.Equal(5, entry.UsedArmor());
            Assert.Equal(0, entry.DamageTaken);
        }

        [Fact]
        public void NobodyToTargetOrADeadTargetLeavesEverythingAlone()
        {
            var none = new AbilityResult { Caster = _hero };
            // A null target produces no entry.
            EffectHelper.ApplyEffect(Strike(1.5f, 1), null, none);
            // The lone enemy has no other group member to hit, so nothing is targeted.
            var result = AbilityHelper.CreateAbilityResult(Register("Tests.Others", 1f,
                new DamageEffect { Target = AbilityEffectTarget.TargetGroupOther, AttackModifier = 1.5f }), _enemy, false);

            Assert.Empty(none.CharactersAbilityResult);
            Assert.Empty(result.CharactersAbilityResult);
            Assert.False(EffectHelper.ApplyStatusEffect(null, StatusEffectType.Pinpoint));
            // With a null second argument, the hit chance never allows the effect.
            Assert.False(EffectHelper.CanUseEffect(EffectHelper.GetHitChance(_enemy, null)));

            // A target at 0 HP counts as dead.
            _enemy.CurrentHp = 0;
            _enemy.AddStatusEffect(StatusEffectType.Taunt, 2, 1);
            var dead = AbilityHelper.CreateAbilityResult(Register("Tests.Strike", 1f, Strike(1.5f, 1)), _enemy, false);

            Assert.Empty(dead.CharactersAbilityResult);
            // A dead character's statuses do not count down: Taunt stays at 2.
            Assert.False(EffectHelper.ApplyStatusEffect(_enemy, StatusEffectType.Taunt));
            Assert.Equal(2f, _enemy.GetStatusEffect(StatusEffectType.Taunt).Value);

            // With no GameData, the target list is null rather than empty.
            _profile.GameData = null;
            Assert.Null(EffectHelper.GetStatusEffectTargets());
        }

        private static DamageEffect Strike(float modifier, int multistrike) =>
            new DamageEffect { Target = AbilityEffectTarget.Target, AttackModifier = modifier, Multistrike = multistrike };

        /// <summary>
        /// Registers a card aimed at enemies and returns its id, ready to pass to
        /// CreateAbilityResult.
        /// </summary>
        private static string Register(string id, float successChance, params Effect[] effects)
        {
            var ability = new Ability { Id = id, PossibleTarget = TargetType.Enemy, SuccessChance = successChance };
            ability.Effects.AddRange(effects);
            AbilityDatabase.AddNewAbility(ability);
            return id;
        }

        /// <summary>
        /// The hero plays a sure-hit card of this one effect at the enemy; the entry of the
        /// effect's target.
        /// </summary>
        private CharacterAbilityResult Play(Effect effect)
        {
            // A success chance of 1 with accuracy 100 always hits, so the IsHit assertion does not
            // depend on the roll.
            var result = AbilityHelper.CreateAbilityResult(Register("Tests.Strike", 1f, effect), _enemy, false);
            Assert.True(result.IsHit);
            // Single also checks that the card touched only one character.
            return Assert.Single(result.CharactersAbilityResult);
        }

        /// <summary>
        /// OnEndTurnStatusEffectState: Taunt, then Temperance, for the hero and the enemy.
        /// </summary>
        private static void EndTurn()
        {
            // Taunt is counted down for every target before Temperance, in the order the state
            // uses.
            foreach (var type in new[] { StatusEffectType.Taunt, StatusEffectType.Temperance })
            {
                foreach (var character in EffectHelper.GetStatusEffectTargets())
                {
                    EffectHelper.ApplyStatusEffect(character, type);
                }
            }
        }
    }
}
