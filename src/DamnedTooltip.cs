/*
 * Builds a stacked tooltip for one soul. The first entry holds the soul's translated name, one
 * description line per soul effect and the will cost, and further entries explain each status
 * effect those lines mention. Show resets the shared builder, tag list, name map and pooled
 * entries, then CreateTooltip runs. GetSoulEffectDescription formats each effect into the shared
 * builder and records in _tags the status effects it names. FillTooltip takes a pooled entry for
 * every new title, and Hide disables all entries.
 */
using System.Collections.Generic;
using System.Text;
using Assets.Scripts.CoreGame.Data.Souls;
using Assets.Scripts.CoreGame.Enumerations;
using CoreGame.Data.Ability;
using CoreGame.Data.Enumerations;
using Extensions;
using I2.Loc;
using Tools.Pooling;
using UnityEngine;

public class DamnedTooltip : MonoBehaviour
{
	[SerializeField] private DamnedTooltipLitItem _tooltipListItemPref;
	[SerializeField] private Transform _tooltipContainer;
	
	/// <summary>
	/// Entries already shown in the current tooltip, keyed by their title, so FillTooltip can skip
	/// a second entry with the same name.
	/// </summary>
	private Dictionary<string, DamnedTooltipLitItem> _tooltipsMap = new Dictionary<string, DamnedTooltipLitItem>();
	private ObjectPool<DamnedTooltipLitItem> _objectPool;
	private StringBuilder _stringBuilder = new StringBuilder();
	/// <summary>
	/// Status effects named by the soul's effects, gathered while formatting and turned into extra
	/// entries after the soul entry; the same effect can appear here more than once and is filtered
	/// by title later.
	/// </summary>
	private List<StatusEffectType> _tags = new List<StatusEffectType>();

	public void Show(SoulDataHolder dataHolder, Transform position = null)
	{
		// The prefab stays hidden even when the soul is null, since it is the template handed to
		// the pool.
		_tooltipListItemPref.gameObject.SetActive(false);
		
		if (dataHolder == null) return;
		// The pool is built on the first call and reused by every later call.
		if (_objectPool is null)
		{
			_objectPool = new ObjectPool<DamnedTooltipLitItem>(_tooltipListItemPref, _tooltipContainer);
		}

		// Without a position, the container stays where it was last placed.
		if (position != null)
		{
			_tooltipContainer.position = position.position;
		}
		
		// All four resets are needed on each call. Without them the builder and tags would carry
		// text and tags from the previous soul, and a stale name map would make FillTooltip skip
		// entries the pool has just disabled.
		_stringBuilder.Clear();
		_objectPool.DisableAll();
		_tooltipsMap.Clear();
		_tags.Clear();
		
		CreateTooltip(dataHolder);
	}

	private void CreateTooltip(SoulDataHolder dataHolder)
	{
		if (dataHolder == null) return;
		
		var soulName = LocalizationManager.GetTranslation(dataHolder.NameKey);

		foreach (var e in dataHolder.SoulsEffects)
		{
			// Each effect's text is written straight into _stringBuilder inside
			// GetSoulEffectDescription, so the AppendLine here ends every effect on its own line,
			// giving one multi-line description for the soul entry.
			_stringBuilder.Append(GetSoulEffectDescription(e)).AppendLine();
		}
		
		// The soul entry is created before any tag entry, so its title is in the map when the tags
		// are checked.
		FillTooltip(soulName, _stringBuilder.ToString(), dataHolder.WillCost);

		// This runs only after all effects are formatted, since _tags is complete only then; a tag
		// whose name is already used yields no second entry.
		foreach (var tag in _tags)
		{
			CreateTagTooltip(tag);
		}
	}

	/// <summary>
	/// Looks up the localized format string for the effect type and fills its placeholders from
	/// paramInt1, paramInt2, paramString and the status effect fields, whose meaning depends on the
	/// case; types without a case add nothing.
	/// </summary>
	private string GetSoulEffectDescription(SoulsEffect se)
	{
		StringBuilder builder = new StringBuilder();
		
		var damnedDescription = GameSettings.UiSettings.DamnedDescriptionDatabase.GetDescription(se.EffectType);

		switch (se.EffectType)
		{
			case SoulEffectType.IncreaseHandSize:
				// Shows the resulting hand size rather than the bonus: a base hand of 5 with
				// paramInt1 of 2 prints 7.
				int handSize = GameSettings.MainGameSettings.HandSize + se.paramInt1;
				_stringBuilder.AppendFormat(damnedDescription, handSize);
				break;
			case SoulEffectType.ReduceArmorOfBoth:
				_stringBuilder.AppendFormat(damnedDescription, se.paramInt1);
				break;
			case SoulEffectType.HealHpCombatStart:
				_stringBuilder.AppendFormat(damnedDescription, se.paramInt1 );
				break;
			case SoulEffectType.HealAfterDealDmg:
				_stringBuilder.AppendFormat(damnedDescription, se.paramInt1);
				break;
			case SoulEffectType.ArmorLoss:
				int threshold = se.paramInt1;
				// paramInt1 fills the first placeholder as the threshold and paramInt2 the second
				// as the armor lost.
				int armorLoss = se.paramInt2;
				string statusEffect = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(se.StatusEffectType);
				_stringBuilder.AppendFormat(damnedDescription, threshold, armorLoss, statusEffect);
				_tags.Add(se.StatusEffectType);
				break;
			case SoulEffectType.RegainArmorAfterReadrow:
				int minRedraw = se.paramInt1;
				int armor = se.paramInt2;
				_stringBuilder.AppendFormat(damnedDescription, minRedraw, armor);
				break;
			case SoulEffectType.InitialRedraw:
				_stringBuilder.AppendFormat(damnedDescription, se.paramInt1);
				break;
			case SoulEffectType.GainReadrawEffect:
				string gainEffect = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(se.StatusEffectType);
				_tags.Add(se.StatusEffectType);
				_stringBuilder.AppendFormat(damnedDescription, gainEffect);
				break;
			case SoulEffectType.EnemyGain:
				int chance = se.paramInt1;
				string enemyStatusEffect = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(se.StatusEffectType);
				_stringBuilder.AppendFormat(damnedDescription, chance, enemyStatusEffect);
				_tags.Add(se.StatusEffectType);
				break;
			case SoulEffectType.DmgForProfanum:
				// Here paramInt2 fills the first placeholder and paramInt1 the second, the reverse
				// of the other two-number cases.
				int dmg = se.paramInt2;
				int stack = se.paramInt1;
				_stringBuilder.AppendFormat(damnedDescription, dmg, stack);
				break;
			case SoulEffectType.DmgForDebuff:
				_stringBuilder.AppendFormat(damnedDescription, se.paramInt1);
				break;
			case SoulEffectType.CardForDmg:
				int damage = se.paramInt1;
				int armorForDmg = se.paramInt2;
				// paramString is a double card id, and the name shown is the translated name of
				// that card's blue ability.
				string ability = LocalizationManager.GetTranslation(AbilityDatabase.GetAbilityById(DoubleCardDatabase.GetDoubleCard(se.paramString).BlueAbilityId).Name);
				_stringBuilder.AppendFormat(damnedDescription, damage, armorForDmg, ability);
				break;
			case SoulEffectType.RemoveDebuffAfterRedraw:
				// This format string is appended as is, with no placeholders filled.
				_stringBuilder.Append(damnedDescription);
				break;
			case SoulEffectType.StatusCardBonus:
				var effect = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(se.StatusEffectType);
				var bonus = se.paramInt1;
				var effect2 = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(se.StatusEffectType2);
				_stringBuilder.AppendFormat(damnedDescription, effect, bonus, effect2);
				_tags.Add(se.StatusEffectType);
				_tags.Add(se.StatusEffectType2);
				break;
			case SoulEffectType.SoulshardEffectBonus1:
				var bonus1 = se.paramInt1;
				var effect1 = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(se.StatusEffectType);
				_stringBuilder.AppendFormat(damnedDescription, bonus1, effect1);
				_tags.Add(se.StatusEffectType);
				break;
			case SoulEffectType.SoulshardEffectBonus2:
				var bonus5 = se.paramInt1;
				var effect4 = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(se.StatusEffectType);
				_stringBuilder.AppendFormat(damnedDescription, bonus5, effect4);
				_tags.Add(se.StatusEffectType);
				break;
			case SoulEffectType.PlayerGainStatus:
				var bonus2 = se.paramInt1;
				var effectName = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(se.StatusEffectType);
				_stringBuilder.AppendFormat(damnedDescription, bonus2, effectName);
				_tags.Add(se.StatusEffectType);
				break;
			case SoulEffectType.EnemyGainReadrawEffect:
				var gainEffects = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(se.StatusEffectType);
				_stringBuilder.AppendFormat(damnedDescription, gainEffects);
				_tags.Add(se.StatusEffectType);
				break;
			case SoulEffectType.MultistrikeBonus:
				_stringBuilder.AppendFormat(damnedDescription, se.paramInt1);
				break;
			case SoulEffectType.StatusCardBonus2:
				var cardName = AbilityDatabase.GetCardName(se.paramString);
				var statusBonus = se.paramInt1;
				var statusEffects = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(se.StatusEffectType);
				_stringBuilder.AppendFormat(damnedDescription, cardName, statusBonus, statusEffects);
				_tags.Add(se.StatusEffectType);
				break;
			case SoulEffectType.EvokeDamage:
				// Names the current enemy while a battle with an enemy is running, and otherwise
				// falls back to a generic translated enemy keyword.
				string name = "Keyword_Enemy".Translate(true);
				if (GameData.Current.BattleData != null && GameData.Current.BattleData.CurrentEnemy != null)
				{
					name = GameData.Current.BattleData.CurrentEnemy.Name.Translate(true);
				}
				_stringBuilder.AppendFormat(damnedDescription, se.paramInt1, name);
				break;
			case SoulEffectType.EvokeArmor:
				// The armor, status and heal Evoke texts all name the campaign hero.
				_stringBuilder.AppendFormat(damnedDescription, se.paramInt1, GameData.Current.CampaignData.Hero.Name.Translate(true));
				break;
			case SoulEffectType.EvokeStatusEffect:
				string statusEffectName = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(se.StatusEffectType);
				_stringBuilder.AppendFormat(damnedDescription, se.paramInt1, statusEffectName, GameData.Current.CampaignData.Hero.Name.Translate(true));
				_tags.Add(se.StatusEffectType);
				break;
			case SoulEffectType.EvokeHeal:
				_stringBuilder.AppendFormat(damnedDescription, se.paramInt1, GameData.Current.CampaignData.Hero.Name.Translate(true));
				break;
		}
		
		return builder.ToString();
	}

	/// <summary>
	/// Adds an entry for one status effect with its own name and description; it shows no will cost
	/// icons, because willCost defaults to 0.
	/// </summary>
	private void CreateTagTooltip(StatusEffectType statusEffectType)
	{
		string name = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(statusEffectType);
		string description = GameSettings.UiSettings.DescriptionDatabase.GetEffectDescription(statusEffectType);

		FillTooltip(name, description);
	}

	private void FillTooltip(string name, string description, int willCost = 0)
	{
		// A title already used in this tooltip is skipped, so a status effect named by several
		// soul effects appears only once.
		if (_tooltipsMap.ContainsKey(name)) return;
		var obj = _objectPool.GetPooledObject();
		obj.gameObject.SetActive(true);
		obj.SetData(name, description, willCost);

		_tooltipsMap.Add(name, obj);
	}

	public void Hide()
	{
		// Before the first Show there is no pool and nothing to hide.
		if (!(_objectPool is null))
		{
			_objectPool.DisableAll();
		}
	}
}
