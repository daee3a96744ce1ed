/*
 * Runs the battle discard pile widget. It draws one placeholder image per discarded card, shows a
 * tooltip on hover, and opens a deck preview of the discarded cards on click or when the discard
 * input action is pressed. Awake runs the base singleton setup before building the image pool.
 */
using System.Linq;
using Tools.Pooling;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DiscardPile : SingletonMonoBehaviour<DiscardPile>, IPointerEnterHandler, IPointerExitHandler,
    IPointerClickHandler
{
    [SerializeField]
    private DeckPreviewManager _deckView;

    [SerializeField]
    private Image _cardPref;

    [SerializeField]
    private Transform _cardsContainer;

    private ObjectPool<Image> _objectPool;

    /// <summary>
    /// This is read on each access, so it follows whatever GameData.Current holds at that moment.
    /// </summary>
    private CoreGame.Data.Game.Tactic.BattleData _battleData => GameData.Current.BattleData;

    protected override void Awake()
    {
        base.Awake();

        _objectPool = new ObjectPool<Image>(_cardPref, _cardsContainer);
    }

    /// <summary>
    /// Every pooled image is disabled first, then exactly cardsInDiscardPile are activated. Passing
    /// 0 leaves the pile empty, and a smaller count shrinks it.
    /// </summary>
    public void RefreshDeckVisuals(int cardsInDiscardPile)
    {
        _objectPool.DisableAll();

        for (int i = 0; i < cardsInDiscardPile; i++)
        {
            _objectPool.GetPooledObject().gameObject.SetActive(true);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        GlobalTooltip.Instance.Show(I2.Loc.ScriptLocalization.UI.UI_Discard_Pile, I2.Loc.ScriptLocalization.UI.UI_Discard_Pile_descr, transform.position);
    }

    private void Update()
    {
        if (InputActions.BattleOpenDiscard.WasPressed())
        {
            TryShowDiscardPileView();
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        TryShowDiscardPileView();
    }

    public void TryShowDiscardPileView()
    {
        // During a tutorial fight the preview stays closed until the tutorial is finished. Outside
        // tutorial fights this check never blocks.
        if (GameData.CurrentNodeType == CampaignMapNodeType.TutorialFight && !_battleData.TutorialData.IsTutorialFinished)
        {
            return;
        }

        // Each discarded ability id is mapped to its double card, keeping the pile's order.
        var discardedCards = GameData.Current.BattleData.HeroesDiscardPile.Select(abilityData =>
        {
            return DoubleCardDatabase.GetDoubleCard(abilityData.Id);
        })
        .ToList();

        // The preview is given this pile's transform before Show is called.
        _deckView.SetCardsSourceTransform(this.transform);
        _deckView.Show(I2.Loc.ScriptLocalization.UI.UI_Discard_Pile, discardedCards, false);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        GlobalTooltip.Instance.Hide();
    }
}
