/*
 * Lists a character's status effects as pooled list items and keeps one prebuilt tooltip per
 * StatusEffectType. Init must run first: it binds the character, creates the pool and builds the
 * tooltips. RefreshPanel then rebuilds the list from the character's current effects. Tooltips for
 * exactly the effects the character has are shown on item hover or when the map tooltip mode turns
 * on, and all are hidden on hover exit or when the mode turns off.
 */
using System.Collections.Generic;
using CoreGame.Characters;
using CoreGame.Data.Ability;
using CoreGame.Data.Enumerations;
using Extensions;
using I2.Loc;
using Tools;
using Tools.Pooling;
using UnityEngine;

using Character = CoreGame.Data.Characters.Character;

public class StatEffectPanel : MonoBehaviour
{
    [SerializeField] private StatEffectListItem _liPref;
    [SerializeField] private Transform _container;
    [SerializeField] private SkillTooltipListItem _skillTooltipListItemPref;
    [SerializeField] private Transform _tooltipContainer;

    [SerializeField] private EffectDescription _tooltipDesctription = default;

    /// <summary>
    /// InitTooltips fills this once with an entry for every StatusEffectType value, so a lookup by
    /// any effect type finds a tooltip.
    /// </summary>
    private Dictionary<StatusEffectType, SkillTooltipListItem> _tooltipsDict =
        new Dictionary<StatusEffectType, SkillTooltipListItem>();

    private ObjectPool<StatEffectListItem> _objectPool;
    private Character _character;
    private List<StatusEffectType> _statEffectToRemove = new List<StatusEffectType>();
    
    public IEnumerable<StatEffectListItem> StatEffectListItems => _objectPool.ActiveObjects;

    private void OnEnable()
    {
        // The handler is attached only if MapInputManager exists when the panel is enabled; a
        // manager created later gets no subscription until the next enable.
        if (MapInputManager.IsInstantiated)
        {
            MapInputManager.Instance.OnTooltipModeStateChanged += OnTooltipModeStateChanged;
        }
    }

    private void OnDisable()
    {
        if (MapInputManager.IsInstantiated)
        {
            MapInputManager.Instance.OnTooltipModeStateChanged -= OnTooltipModeStateChanged;
        }
    }

    public void Init(Character character)
    {
        _character = character;
        // Every Init makes a new pool, replacing any previous one.
        _objectPool = new ObjectPool<StatEffectListItem>(_liPref, _container);
        InitTooltips(character);
    }

    private void OnTooltipModeStateChanged()
    {
        if (MapInputManager.IsTooltipModeOn)
        {
            ActivateAllStatusEffectTooltips();
        }
        else
        {
            HideAllStatusEffectTooltips();
        }
    }

    private void InitTooltips(Character character)
    {
        var sb = new System.Text.StringBuilder();
        var statusEffects = (StatusEffectType[])System.Enum.GetValues(typeof(StatusEffectType));
        var count = statusEffects.Length;

        for (int i = 0; i < count; i++)
        {
            StatusEffectType effectType = statusEffects[i];
            string desc = _tooltipDesctription.GetEffectDescription(effectType);
            string name = _tooltipDesctription.GetEffectName(effectType);
            var go = Instantiate(_skillTooltipListItemPref, _tooltipContainer);

            // Only the Panic description is used as a format string, with the character's
            // translated name as argument {0}. The builder is never cleared, which works because
            // Panic comes up once in the loop.
            if (effectType == StatusEffectType.Panic)
            {
                sb.AppendFormat(desc, character.Name.Translate(true));
                go.SetData(name, sb.ToString());
            }
            else
            {
                go.SetData(name, desc);
            }
            
            // Add throws on a key already present, so Init may run only once per panel.
            _tooltipsDict.Add(effectType, go);
        }
    }

    public void RefreshPanel()
    {
        // All pooled items are deactivated first, then one is reused or created per current
        // effect, so effects that are gone leave no item behind.
        _objectPool.DisableAll();
        SpawnStatEffectLi();
    }

    public void HideAllStatusEffectTooltips()
    {
        _tooltipContainer.gameObject.SetActive(false);
        foreach (StatusEffectType effectType in (StatusEffectType[])System.Enum.GetValues(typeof(StatusEffectType)))
        {
            _tooltipsDict[effectType].gameObject.SetActive(false);
        }
    }

    public void ActivateAllStatusEffectTooltips()
    {
        // Hiding everything first turns off the tooltips of effects the character no longer has.
        HideAllStatusEffectTooltips();
        _tooltipContainer.gameObject.SetActive(true);

        foreach (var effect in _character.StatusEffects)
        {
            // Any effect type is found here because InitTooltips registered every enum value.
            _tooltipsDict[effect.Type].gameObject.SetActive(true);
        }
    }

    private StatEffectListItem CreateStatEffectLi(StatusEffect statusEffect)
    {
        StatEffectListItem li = _objectPool.GetPooledObject();
        // Re-parenting keeps every item under the list container, wherever the pooled object was
        // attached before.
        li.transform.SetParent(_container);
        li.SetData(statusEffect, controller: this);
        li.gameObject.SetActive(value: true);
        return li;
    }

    private void SpawnStatEffectLi()
    {
        if (_character == null) return;

        var statusEffects = _character.StatusEffects;

        // With no effects, the list stays empty after RefreshPanel's DisableAll.
        if (statusEffects == null || statusEffects.Count == 0) return;

        foreach (StatusEffect statEffect in statusEffects)
        {
            CreateStatEffectLi(statEffect);
        }
    }
}
