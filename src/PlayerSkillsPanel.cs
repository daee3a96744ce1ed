/*
 * A singleton panel that passes ability additions and removals to the hand cards manager's draw
 * and discard coroutines. Afterwards it refreshes the draw and discard pile counts and the deck
 * visuals. Batch removal waits one second, then starts one discard per ability a tenth of a second
 * apart without waiting for each to finish, and updates the piles after the last one starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CoreGame.Abilities;
using CoreGame.Data.Ability;
using CoreGame.Data.Characters;
using CoreGame.Data.Enumerations;
using CoreGame.Data.Game.Tactic;
using Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PlayerSkillsPanel : SingletonMonoBehaviour<PlayerSkillsPanel>
{
    [SerializeField] private TextMeshProUGUI _drawPileText;
    [SerializeField] private TextMeshProUGUI _discardPileText;
    private BattleData _battleData => GameData.Current.BattleData;

    public void UpdatePilesPrefab()
    {
        // Both the text and the deck visuals read the hero piles at call time, so this is called
        // after the piles change.
        _discardPileText.text = _battleData.HeroesDiscardPile.Count().ToString();
        _drawPileText.text = _battleData.HeroesDrawPile.Count().ToString();
        DiscardPile.Instance.RefreshDeckVisuals(_battleData.HeroesDiscardPile.Count);
        DrawPile.Instance.RefreshDeckVisuals(_battleData.HeroesDrawPile.Count);
    }

    public void RemoveAbilities(List<AbilityData> datas)
    {
        StartCoroutine(RemoveAbilitiesListItems(datas));
    }

    private IEnumerator RemoveAbilitiesListItems(List<AbilityData> datas)
    {
        // With three abilities, the discards start at about 1.0, 1.1 and 1.2 seconds, and the
        // piles update at about 1.3 seconds. Null entries are skipped without a delay.
        yield return new WaitForSeconds(1);
        foreach (var data in datas)
        {
            if (data != null)
            {
                // The owner is cast to Hero, which gives null for other character types. The
                // lookup matches on id only.
                StartCoroutine(RemoveListItem(data.Id, data.Owner as Hero));
                yield return new WaitForSeconds(0.1f);
            }
        }
        UpdatePilesPrefab();
    }

    public IEnumerator RemoveListItem(string abilityId, Character owner)
    {
        CardLI liToRemove = GetListItemToRemove(abilityId, owner);
        if (liToRemove != null)
        {
            // Waits for the manager's discard of this single card.
            yield return HandCardsManager.Instance.DiscardCards(liToRemove);
        }
        else
        {
            yield break;
        }
    }

    
    public void AddAbilitiesListItems(List<AbilityData> abilityDatas)
    {
        StartCoroutine(AddAbilitiesListItemsCoroutine(abilityDatas));
    }
    
    public IEnumerator AddAbilitiesListItemsCoroutine(List<AbilityData> abilityDatas)
    {
        // Waits for the whole draw to finish before refreshing the pile counts.
        yield return HandCardsManager.Instance.DrawCards(abilityDatas.ToArray());
        UpdatePilesPrefab();
    }
    
    public IEnumerator RemoveAllListItems()
    {
        // Discards every card currently in hand in one call, mapping each hand card data to its
        // list item.
        yield return HandCardsManager.Instance.DiscardCards(HandCardsManager.Instance.HandCardsDataList.Extract(handCardData => handCardData.CardListItem).ToArray());
        UpdatePilesPrefab();
    }
    
    public IEnumerator RemoveListItem(CardLI li)
    {
        if (li == null)
        {
            yield break;
        }
        yield return HandCardsManager.Instance.DiscardCards(li);
    }

    private CardLI GetListItemToRemove(string doubleCardId, Character owner)
    {
        // Matches on the double card's id alone. When several cards share the id, the first match
        // is returned.
        var itemsToRemove = HandCardsManager.Instance.HandCardsDataList.Where(x => x.DoubleCard.Id == doubleCardId).ToList();
        if (itemsToRemove == null || itemsToRemove.Count == 0)
        {
            return null;
        }
        return itemsToRemove.FirstOrDefault();
    }
    
    public void RefreshLi()
    {
        foreach (var handCardData in HandCardsManager.Instance.HandCardsDataList)
        {
            // Asks each card in hand to refresh its own display.
            handCardData.CardListItem.Refresh();
        }
    }
}
