/*
 * Shows one perk as a button with an icon, cost text and highlight. It reports pointer enter,
 * click and exit to its owner through three Action fields, and UI navigation select and deselect
 * follow the same paths as hover. The owner calls Initialize, then UpdateNodeState whenever
 * availability changes. The stored state is reapplied on exit.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SkillWebNode : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
{
    public enum SkillWebNodeState { Available, Aquired, Unavailable }

    /// <summary>
    /// These are public delegate fields, so handlers can be added more than once. The owner removes
    /// its own handlers before re-adding them.
    /// </summary>
    public Action<SkillWebNode> OnPointerEntered;
    public Action<SkillWebNode> OnPointerClicked;
    public Action<SkillWebNode> OnPointerExited;

    [SerializeField] private Image _hilightIndicator;
    [SerializeField] private TextMeshProUGUI _costText;
    [SerializeField] private Button _perkNodeButton;
    [SerializeField] private Image _iconImage;

    private SkillWebNodeState _skillWebNodeState;
    private Color _defaultCostTextColor;

    public PerkData PerkData { get; private set; }

    public bool PerkAcquired => PerkData.IsActivated;

    public string PerkId => PerkData.Id;

    public Button PerkNodeButton => _perkNodeButton;

    private void Awake()
    {
        // Forwards button clicks as OnPointerClicked. The starting cost colour is captured so each
        // update can return to it.
        _perkNodeButton.onClick.AddListener(SkillWebNodeButtonOnClicked);
        _defaultCostTextColor = _costText.color;
    }

    public void Initialize(PerkData perkData)
    {
        // A null perk is logged but still stored, and UpdateNodeState and TriggerOnEnter then
        // return early.
        if (perkData == null)
        {
            Debug.LogError("SkillWebNode " + name + " was initialized with a null PerkData!");
        }

        PerkData = perkData;
    }

    public void UpdateNodeState(SkillWebNodeState newNodeState)
    {
        if (PerkData == null || PerkData.DataHolder == null)
        {
            return;
        }

        Sprite selectedIcon;
        string costValue;
        Color costTextColor = _defaultCostTextColor;

        if (newNodeState == SkillWebNodeState.Available)
        {
            selectedIcon = PerkData.DataHolder.AvailableIcon;
            costValue = PerkData.DataHolder.SoulshardCost.ToString();
        }
        else if (newNodeState == SkillWebNodeState.Aquired)
        {
            selectedIcon = PerkData.DataHolder.AcquiredIcon;
            costValue = "";
        }
        else
        {
            selectedIcon = PerkData.DataHolder.UnavailableIcon;
            costValue = PerkData.DataHolder.SoulshardCost.ToString();
        }

        // The cost turns the negative colour whenever it exceeds the soulshards, in any state.
        // With 40 shards, a cost of 50 is marked even on an Unavailable node.
        if (PerkData.DataHolder.SoulshardCost > CampaignHelper.CampaignData.Soulshards)
        {
            costTextColor = GameSettings.UiSettings.NegativeColor;
        }

        _iconImage.sprite = selectedIcon;
        _costText.text = costValue;
        _costText.color = costTextColor;
        _skillWebNodeState = newNodeState;
    }

    private void SkillWebNodeButtonOnClicked()
    {
        OnPointerClicked?.Invoke(this);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        TriggerOnEnter();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        TriggerOnExit();
    }

    public void TriggerOnExit()
    {
        OnPointerExited?.Invoke(this);

        _hilightIndicator.gameObject.SetActive(false);
        // Reapplies the last state to restore the icon and cost after the highlight is hidden.
        UpdateNodeState(_skillWebNodeState);
        SingletonMonoBehaviour<PerkCardRewardPanel>.Instance.Hide();
        SingletonMonoBehaviour<PerkUpgradeCard>.Instance.Hide();
    }

    public void OnSelect(BaseEventData eventData)
    {
        TriggerOnEnter();
    }

    public void TriggerOnEnter()
    {
        // The owner is told before the null checks, so its description and warning still show for
        // a node without a select icon. Only the highlight and card previews are skipped.
        OnPointerEntered?.Invoke(this);

        if (PerkData == null || PerkData.DataHolder == null || PerkData.DataHolder.OnSelectIcon == null)
        {
            return;
        }

        _hilightIndicator.gameObject.SetActive(true);
        var abilities = CharacterPerksHelper.GetPerkRewardAbility(PerkData);
        SingletonMonoBehaviour<PerkCardRewardPanel>.Instance.Show(abilities);


        var card = CharacterPerksHelper.GetPerkUpgradeCard(PerkData);
        if (card == null)
            return;

        SingletonMonoBehaviour<PerkUpgradeCard>.Instance.Show(card.BaseCardId, card.CardToUpgrade);

    }

    public void OnDeselect(BaseEventData eventData)
    {
        TriggerOnExit();
    }
}
