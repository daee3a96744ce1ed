/*
 * Drives the perk web of the character development screen. On each open it links two rings of
 * nodes into a neighbour graph, binds each node to one of the hero's perks and subscribes to the
 * node's pointer events. Hovering a node shows its description and, for a blocked perk, a warning
 * tooltip. Clicking shows either that warning or a purchase confirmation. On confirmation the perk
 * is activated, its soulshard cost is paid, its effects are applied to the hero, and every node's
 * state is recomputed from the graph, the shards, preview mode and prologue settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.CoreGame.Data.Souls;
using Extensions;
using I2.Loc;
using UnityEngine;

public class SkillWeb : MonoBehaviour
{
    /// <summary>
    /// Localization terms shown in popups and tooltips. The purchase term is used as a format
    /// string, with the perk cost as its first argument.
    /// </summary>
    [TermsPopup] [SerializeField] private string _buyPerkTag = "UI/UI_Skill_Purchase_Confirm";
    [TermsPopup] [SerializeField] private string _alreadyAcquiredNodeErrorKey = "UI/UI_SkillsWeb_AlreadyAcquiredError";
    [TermsPopup] [SerializeField] private string _cannotAffordNodeErrorKey = "UI/UI_SkillsWeb_CannotAffordError";
    [TermsPopup] [SerializeField] private string _wrongNodeModeNodeErrorKey = "UI/UI_SkillsWeb_WrongNodeModeError";
    [TermsPopup] [SerializeField] private string _unavailableInPrologueNodeErrorKey = "UI/UI_SkillsWeb_NotAvailableInPrologueError";
    [TermsPopup] [SerializeField] private string _noAcquiredNeighbourNodeErrorKey = "UI/UI_SkillsWeb_NoAcquiredNeighboursError";
    /// <summary>
    /// Inner and outer rings of nodes. Their order matches the hero's perk list, inner ring first.
    /// </summary>
    [SerializeField] private List<SkillWebNode> _smallCircle;
    [SerializeField] private List<SkillWebNode> _largeCircle;
    [SerializeField] private CharacterDevelopmentScreenManager _characterDevelopmentScreenManager;

    /// <summary>
    /// Both maps are cleared and rebuilt on every open. The first maps a perk back to its node, and
    /// the second holds each node's neighbours for the adjacency rule.
    /// </summary>
    private Dictionary<PerkData, SkillWebNode> _perksDataWithSkillWebNodes = new Dictionary<PerkData, SkillWebNode>(15);
    private Dictionary<SkillWebNode, List<SkillWebNode>> _skillWebNodesWithNeighbours = new Dictionary<SkillWebNode, List<SkillWebNode>>(15);
    /// <summary>
    /// Holds the perk between the confirmation popup and its callback.
    /// </summary>
    private PerkData _selectedPerkData;

    public static CoreGame.Data.Characters.Hero Hero => GameData.Current.CampaignData.Hero;

    /// <summary>
    /// Returns the first inner node, so _smallCircle must not be empty.
    /// </summary>
    public SkillWebNode FirstToSelect => _smallCircle[0];

    private enum PerkAcquirementErrorType { NoError, AlreadyAcquired, CannotAfford, WrongNodeMode, UnavailableInPrologue, NoAcquiredNeighbour }

    /// <summary>
    /// Must run before any node event fires, because the handlers read maps that are filled here.
    /// </summary>
    public void OnWindowOpened()
    {
        SetupSkillWeb(GameData.Current.CampaignData.Hero);
    }

    private void SetupSkillWeb(CoreGame.Data.Characters.Hero hero)
    {
        _perksDataWithSkillWebNodes.Clear();
        _skillWebNodesWithNeighbours.Clear();
        // The handlers of an earlier open are removed first, so each node has one subscription.
        OnDestroy();

        SetupLeftRightNeighbours(_largeCircle);
        SetupLeftRightNeighbours(_smallCircle);

        SetupUpDownNeighbours(_largeCircle, _smallCircle);

        SkillWebNode skillWebNode;

        // hero.Perks is indexed inner ring first. With 5 inner and 10 outer nodes, outer node 0
        // gets perk 5, so the hero needs at least 15 perks.
        for (int i = 0; i < _smallCircle.Count; i++)
        {
            skillWebNode = _smallCircle[i];
            skillWebNode.Initialize(hero.Perks[i]);
            skillWebNode.OnPointerEntered += PerkNodeOnEntered;
            skillWebNode.OnPointerClicked += PerkNodeOnClicked;
            skillWebNode.OnPointerExited += PerkNodeOnExited;

            _perksDataWithSkillWebNodes[skillWebNode.PerkData] = skillWebNode;
        }

        for (int i = 0; i < _largeCircle.Count; i++)
        {
            skillWebNode = _largeCircle[i];
            skillWebNode.Initialize(hero.Perks[i + _smallCircle.Count]);
            skillWebNode.OnPointerEntered += PerkNodeOnEntered;
            skillWebNode.OnPointerClicked += PerkNodeOnClicked;
            skillWebNode.OnPointerExited += PerkNodeOnExited;

            _perksDataWithSkillWebNodes[skillWebNode.PerkData] = skillWebNode;
        }

        UpdateSkillWebNodesStates();
    }

    /// <summary>
    /// Links each node to its two ring neighbours, wrapping at both ends. In a ring of 5, node 0
    /// gets nodes 4 and 1, and node 4 gets nodes 3 and 0.
    /// </summary>
    private void SetupLeftRightNeighbours(List<SkillWebNode> nodes)
    {
        for (int i = 0; i < nodes.Count; i++)
        {
            SkillWebNode centerNode = nodes[i];

            SkillWebNode leftNode;
            SkillWebNode rightNode;

            int index = i - 1;
            if (index < 0)
            {
                index = nodes.Count - 1;
            }

            leftNode = nodes[index];

            index = i + 1;
            if (index > (nodes.Count - 1))
            {
                index = 0;
            }

            rightNode = nodes[index];

            AddSkillWebNodeNeighbours(centerNode, leftNode, rightNode);
        }
    }

    /// <summary>
    /// Only odd outer nodes link inward, each to the two inner nodes given by the ceiling and floor
    /// of half its index, and links are added in both directions. With 10 outer and 5 inner nodes,
    /// i = 3 gives 1.5, so inner nodes 2 and 1. i = 9 gives 4.5: its ceiling of 5 wraps to inner
    /// node 0 and its floor gives inner node 4. Even outer nodes keep only their ring neighbours.
    /// </summary>
    private void SetupUpDownNeighbours(List<SkillWebNode> outerCircle, List<SkillWebNode> innerCircle)
    {
        for (int i = 0; i < outerCircle.Count; i++)
        {
            if (i % 2 != 0)
            {
                float indexInOuterCircle = i / 2f;

                int firstNodeInIndex = Mathf.CeilToInt(indexInOuterCircle);
                int secondNodeInIndex = Mathf.FloorToInt(indexInOuterCircle);

                if (firstNodeInIndex >= innerCircle.Count)
                {
                    firstNodeInIndex = 0;
                }

                if (secondNodeInIndex >= outerCircle.Count)
                {
                    secondNodeInIndex = 0;
                }

                AddSkillWebNodeNeighbours(outerCircle[i], innerCircle[firstNodeInIndex], innerCircle[secondNodeInIndex]);
                AddSkillWebNodeNeighbours(innerCircle[firstNodeInIndex], outerCircle[i]);
                AddSkillWebNodeNeighbours(innerCircle[secondNodeInIndex], outerCircle[i]);
            }
        }
    }

    /// <summary>
    /// Each entry is tested against every perk kind separately, so one holder can grant several
    /// effects in one purchase. Runs after the cost is paid, then refreshes the character panel and
    /// all node states.
    /// </summary>
    private void ApplyPerk(PerksDataHolder perksData)
    {
        var hero = GameData.Current.CampaignData.Hero;
        foreach (var perk in perksData.Perks)
        {
            if (perk is SpecificDamnedPerk specificDamnedPerk)
            {
                var damnedData = SoulsDatabase.GetDamnedDataHolderById(specificDamnedPerk.DamnedId);
                // Opens a choice popup offering only this one damned soul.
                PopupManager.GetNewWindow<DamnedChoicePopupManager>().Show(new SoulDataHolder[] { damnedData }, 0, null, damnedData.NameKey.Translate());
            }

            if (perk is CardRewardPerk cardRewardPerk)
            {
                hero.AddUnlockedAbilities(false, cardRewardPerk.Cards.ToArray());
            }

            if (perk is UpgradeCardsPerk cardUpgradePerk)
            {
                // Each copy of the base card adds one upgraded card, then every base copy is
                // removed, so two base copies become two upgraded cards. ToList takes the matches
                // first, so adding to the same list while Where enumerates it cannot throw.
                foreach (var card in hero.UnlockedAbilities.Where(x => x == cardUpgradePerk.BaseCardId).ToList())
                {
                    hero.AddUnlockedAbility(cardUpgradePerk.CardToUpgrade);
                }
                hero.UnlockedAbilities.RemoveAll(x => x == cardUpgradePerk.BaseCardId);

                foreach (var card in hero.SpecialAbilities.Where(x => x == cardUpgradePerk.BaseCardId).ToList())
                {
                    hero.SpecialAbilities.Add(cardUpgradePerk.CardToUpgrade);
                }
                hero.SpecialAbilities.RemoveAll(x => x == cardUpgradePerk.BaseCardId);

                foreach (var card in hero.ShopAbilities.Where(x => x == cardUpgradePerk.BaseCardId).ToList())
                {
                    hero.ShopAbilities.Add(cardUpgradePerk.CardToUpgrade);
                }
                hero.ShopAbilities.RemoveAll(x => x == cardUpgradePerk.BaseCardId);

                // Applies the same base-to-upgrade swap to the hero's double cards.
                DoubleCardHelper.UpgradeDoubleCard(cardUpgradePerk.BaseCardId, cardUpgradePerk.CardToUpgrade, hero.DoubeCards);
            }

            if (perk is RemoveCardPerk)
            {
                SingletonMonoBehaviour<FloorActionView>.Instance.ShowDeckChangeView();
            }

            if (perk is CharacterStatPerk characterStatPerk)
            {
                hero.ChangeCharacterStat(characterStatPerk.StatTypes, characterStatPerk.Bonus);
            }

            if (perk is StatusEffectBuffPerk statusEffectBuffPerk)
            {
                hero.AddStatusEffectBuff(statusEffectBuffPerk.StatusEffectType, statusEffectBuffPerk.Value);
            }
        }

        SingletonMonoBehaviour<CharacterDevelopmentScreenManager>.Instance.UpdateCharacterInformation();

        UpdateSkillWebNodesStates();
    }

    /// <summary>
    /// Creates the list on first use, then appends. A node can be a target several times, from both
    /// ring and cross links.
    /// </summary>
    private void AddSkillWebNodeNeighbours(SkillWebNode targetSkillWebNode, params SkillWebNode[] neighbouringSkillWebNodes)
    {
        if (!_skillWebNodesWithNeighbours.ContainsKey(targetSkillWebNode))
        {
            _skillWebNodesWithNeighbours[targetSkillWebNode] = new List<SkillWebNode>(4);
        }

        _skillWebNodesWithNeighbours[targetSkillWebNode].AddExclusiveRange(neighbouringSkillWebNodes);
    }

    /// <summary>
    /// Refreshes only nodes that have a neighbour entry, and the ring setup gives every node one.
    /// </summary>
    private void UpdateSkillWebNodesStates()
    {
        foreach (var targetNode in _skillWebNodesWithNeighbours.Keys)
        {
            SkillWebNode.SkillWebNodeState skillWebNodeState = DetermineSkillWebNodeState(targetNode);
            targetNode.UpdateNodeState(skillWebNodeState);
        }
    }

    /// <summary>
    /// Before any perk is bought, only the start list decides, so the start nodes are open without
    /// neighbours. After that, an owned perk is Aquired and a perk with no acquirement error is
    /// Available. Any error, including too few shards, makes it Unavailable.
    /// </summary>
    private SkillWebNode.SkillWebNodeState DetermineSkillWebNodeState(SkillWebNode skillWebNode)
    {
        if (!CharacterPerksHelper.HasHeroAnyAcquiredPerks(Hero))
        {
            if (CharacterPerksHelper.IsPerkDataHolderIdAvailableAtStart(skillWebNode.PerkData.Id))
            {
                return SkillWebNode.SkillWebNodeState.Available;
            }
            else
            {
                return SkillWebNode.SkillWebNodeState.Unavailable;
            }
        }

        if (skillWebNode.PerkAcquired)
        {
            return SkillWebNode.SkillWebNodeState.Aquired;
        }
        else if (GetPerkAcquirementError(skillWebNode.PerkData) == PerkAcquirementErrorType.NoError)
        {
            return SkillWebNode.SkillWebNodeState.Available;
        }
        else
        {
            return SkillWebNode.SkillWebNodeState.Unavailable;
        }
    }

    private bool IsAnySkillWebNodeNeighbourAcquired(SkillWebNode skillWebNode)
    {
        // The node must be in the neighbour map, which the ring setup guarantees for every node.
        return _skillWebNodesWithNeighbours[skillWebNode].Any(neighbour => neighbour.PerkAcquired);
    }

    /// <summary>
    /// The checks run in a fixed priority and the first one hit is returned: prologue lock, preview
    /// mode, already owned, no owned neighbour, then cost. For example, an owned perk in preview
    /// mode reports WrongNodeMode. The perk must belong to a node set up on the last open, or the
    /// map lookup throws.
    /// </summary>
    private PerkAcquirementErrorType GetPerkAcquirementError(PerkData perkData)
    {
        int perkCost = perkData.DataHolder.SoulshardCost;
        var targetSkillWebNode = _perksDataWithSkillWebNodes[perkData];
        bool isAlreadyAcquired = perkData.IsActivated;
        // A cost equal to the balance is affordable, so 50 against 50 passes.
        bool cannotAfford = perkCost > GameData.Current.CampaignData.Soulshards;
        bool isInPerkPreviewMode = _characterDevelopmentScreenManager.IsPreview;
        bool isPerkUnavailableInPrologue = GameSettings.VersionSettings.IsProlog && !CharacterPerksHelper.IsPerkDataHolderIdAvailableInPrologue(perkData.Id);

        // While the hero owns nothing, a start-list perk needs no owned neighbour, and the && then
        // skips the neighbour lookup.
        bool shouldPerkBeAvailableAsFirstAcquired = CharacterPerksHelper.HasHeroAnyAcquiredPerks(Hero) == false && CharacterPerksHelper.IsPerkDataHolderIdAvailableAtStart(perkData.Id) == true;
        bool noAcquiredNeighbour = shouldPerkBeAvailableAsFirstAcquired == false && IsAnySkillWebNodeNeighbourAcquired(targetSkillWebNode) == false;

        if (isPerkUnavailableInPrologue)
        {
            return PerkAcquirementErrorType.UnavailableInPrologue;
        }

        if (isInPerkPreviewMode)
        {
            return PerkAcquirementErrorType.WrongNodeMode;
        }

        if (isAlreadyAcquired)
        {
            return PerkAcquirementErrorType.AlreadyAcquired;
        }

        if (noAcquiredNeighbour)
        {
            return PerkAcquirementErrorType.NoAcquiredNeighbour;
        }

        if (cannotAfford)
        {
            return PerkAcquirementErrorType.CannotAfford;
        }

        return PerkAcquirementErrorType.NoError;
    }

    /// <summary>
    /// Maps each error to its localization term. NoError has no term.
    /// </summary>
    private string GetAcquirementWarningKey(PerkAcquirementErrorType perkAcquirementErrorType)
    {
        switch (perkAcquirementErrorType)
        {
            case PerkAcquirementErrorType.AlreadyAcquired:
                return _alreadyAcquiredNodeErrorKey;
            case PerkAcquirementErrorType.CannotAfford:
                return _cannotAffordNodeErrorKey;
            case PerkAcquirementErrorType.WrongNodeMode:
                return _wrongNodeModeNodeErrorKey;
            case PerkAcquirementErrorType.UnavailableInPrologue:
                return _unavailableInPrologueNodeErrorKey;
            case PerkAcquirementErrorType.NoAcquiredNeighbour:
                return _noAcquiredNeighbourNodeErrorKey;
            case PerkAcquirementErrorType.NoError:
                break;
        }

        return "";
    }

    /// <summary>
    /// A blocked perk gets a one-button warning naming its first error. Otherwise a Yes/No popup
    /// quotes the cost, and the perk is remembered for the callback.
    /// </summary>
    private void RequestConfirmationOfPerkAcquirement(PerkData perkData)
    {
        var warning = GetPerkAcquirementError(perkData);
        if (warning == PerkAcquirementErrorType.NoError)
        {
            var purchaseConfirmMessage = string.Format(_buyPerkTag.Translate(), perkData.DataHolder.SoulshardCost);
            _selectedPerkData = perkData;
            PopupManager.ShowGenericPopup(
                purchaseConfirmMessage,
                null,
                GenericPopupPerkAcquirementConfirmationRequestOnOptionSelected,
                PopupGenericButtonType.Yes, PopupGenericButtonType.No
            );
            return;
        }

        PopupManager.ShowGenericPopup(GetAcquirementWarningKey(warning).Translate(), null, null, PopupGenericButtonType.Confirm);
    }

    /// <summary>
    /// Only option index 0 buys the perk. Any other index leaves everything unchanged.
    /// </summary>
    private void GenericPopupPerkAcquirementConfirmationRequestOnOptionSelected(int optionIndex)
    {
        if (optionIndex != 0)
        {
            return;
        }

        // Marked active and paid before ApplyPerk so the state refresh inside it already shows the
        // node as owned and the shards left.
        _selectedPerkData.IsActivated = true;
        GameData.Current.CampaignData.AddSoulshards(-_selectedPerkData.DataHolder.SoulshardCost);
        ApplyPerk(_selectedPerkData.DataHolder);

        // After the effects are applied, the reward and upgrade previews play if the perk has
        // cards to show.
        var abilities = CharacterPerksHelper.GetPerkRewardAbility(_selectedPerkData);
        if (abilities != null && abilities.Count > 0)
        {
            SingletonMonoBehaviour<PerkCardRewardPanel>.Instance.Show(abilities);
            StartCoroutine(SingletonMonoBehaviour<PerkCardRewardPanel>.Instance.DrawCard());
        }


        var card = CharacterPerksHelper.GetPerkUpgradeCard(_selectedPerkData);
        if (card != null)
        {
            SingletonMonoBehaviour<PerkUpgradeCard>.Instance.Show(card.BaseCardId, card.CardToUpgrade);
            SingletonMonoBehaviour<PerkUpgradeCard>.Instance.SendCardToEndPos();
        }
    }

    /// <summary>
    /// The description always shows. A blocked perk then gets its warning as a tooltip. An open
    /// perk gets a tooltip with the damned soul's name and effects, but only when its perks name
    /// one that the database returns.
    /// </summary>
    private void ShowNodeDescription(SkillWebNode node)
    {
        string description = CharacterPerksHelper.GetDescription(node.PerkId);
        SingletonMonoBehaviour<CharacterDevelopmentScreenManager>.Instance.ShowDescription(description);

        var warning = GetPerkAcquirementError(node.PerkData);
        if (warning != PerkAcquirementErrorType.NoError)
        {
            string tooltipTitle = GetAcquirementWarningKey(warning).Translate();
            SingletonMonoBehaviour<GlobalTooltip>.Instance.Show(null, tooltipTitle, node.transform.position);
            return;
        }

        var damnedId = GetDamned(node.PerkData.DataHolder.Perks);
        var damned = SoulsDatabase.GetDamnedDataHolderById(damnedId);

        if (damned == null)
        {
            return;
        }

        SingletonMonoBehaviour<GlobalTooltip>.Instance.Show(damned.NameKey.Translate(), DamnedHelper.GetDamnedEffectsDescriptionTranslation(damned), node.transform.position);
    }

    /// <summary>
    /// Returns the id of the first SpecificDamned entry, or null when there is none.
    /// </summary>
    private string GetDamned(List<Perk> perks)
    {
        foreach (var perk in perks)
        {
            if (perk.PerkType == global::PerkType.SpecificDamned)
            {
                return ((SpecificDamnedPerk)perk).DamnedId;
            }
        }

        return null;
    }

    private void HideNodeDescription(SkillWebNode node)
    {
        SingletonMonoBehaviour<CharacterDevelopmentScreenManager>.Instance.HideDescription();
        SingletonMonoBehaviour<GlobalTooltip>.Instance.Hide();
    }

    private void PerkNodeOnEntered(SkillWebNode skillWebNode)
    {
        ShowNodeDescription(skillWebNode);
    }

    private void PerkNodeOnClicked(SkillWebNode skillWebNode)
    {
        RequestConfirmationOfPerkAcquirement(skillWebNode.PerkData);
    }

    private void PerkNodeOnExited(SkillWebNode skillWebNode)
    {
        HideNodeDescription(skillWebNode);
    }

    /// <summary>
    /// Hides the tooltip when the web is disabled, so it does not outlive the window. The instance
    /// check skips the call when no tooltip exists.
    /// </summary>
    private void OnDisable()
    {
        if (SingletonMonoBehaviour<GlobalTooltip>.IsInstantiated)
        {
            SingletonMonoBehaviour<GlobalTooltip>.Instance.Hide();
        }
    }
    
    /// <summary>
    /// Unsubscribes every node, and is also called at each setup. Removing a handler that was never
    /// added does nothing, so the first open is unaffected.
    /// </summary>
    private void OnDestroy()
    {
        for (int i = 0; i < _smallCircle.Count; i++)
        {
            _smallCircle[i].OnPointerEntered -= PerkNodeOnEntered;
            _smallCircle[i].OnPointerClicked -= PerkNodeOnClicked;
            _smallCircle[i].OnPointerExited -= PerkNodeOnExited;
        }

        for (int i = 0; i < _largeCircle.Count; i++)
        {
            _largeCircle[i].OnPointerEntered -= PerkNodeOnEntered;
            _largeCircle[i].OnPointerClicked -= PerkNodeOnClicked;
            _largeCircle[i].OnPointerExited -= PerkNodeOnExited;
        }
    }
}
