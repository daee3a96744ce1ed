/*
 * Runs the battle draw pile widget, the counterpart of the discard pile. It shows one placeholder
 * image per card left to draw and a hover tooltip, and opens a preview of the draw pile on click
 * or when the draw input action is pressed. Awake runs the base singleton setup before building
 * the pool.
 */
using System.Linq;
using Tools.Pooling;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DrawPile : SingletonMonoBehaviour<DrawPile>, IPointerEnterHandler, IPointerExitHandler,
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
    /// Read on each access, so it never holds stale battle data.
    /// </summary>
    private CoreGame.Data.Game.Tactic.BattleData _battleData => GameData.Current.BattleData;

    protected override void Awake()
    {
        base.Awake();

        _objectPool = new ObjectPool<Image>(_cardPref, _cardsContainer);
    }

    /// <summary>
    /// Resets the pool, then activates cardsInDrawPile images. For example, going from 5 to 4 cards
    /// leaves 4 visible.
    /// </summary>
    public void RefreshDeckVisuals(int cardsInDrawPile)
    {
        _objectPool.DisableAll();

        for (int i = 0; i < cardsInDrawPile; i++)
        {
            _objectPool.GetPooledObject().gameObject.SetActive(true);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        GlobalTooltip.Instance.Show(I2.Loc.ScriptLocalization.UI.UI_Draw_Pile, I2.Loc.ScriptLocalization.UI.UI_Draw_Pile_descr, transform.position);
    }

    private void Update()
    {
        if (InputActions.BattleOpenDraw.WasPressed())
        {
            TryShowDeckView();
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        TryShowDeckView();
    }

    public void TryShowDeckView()
    {
        // Inside an unfinished tutorial fight the draw pile preview does not open.
        if (GameData.CurrentNodeType == CampaignMapNodeType.TutorialFight && !_battleData.TutorialData.IsTutorialFinished)
        {
            return;
        }

        // Each ability in the draw pile becomes its double card, in pile order.
        var deckCards = GameData.Current.BattleData.HeroesDrawPile.Select(abilityData =>
        {
            return DoubleCardDatabase.GetDoubleCard(abilityData.Id);
        })
        .ToList();

        _deckView.SetCardsSourceTransform(this.transform);
        _deckView.Show(I2.Loc.ScriptLocalization.UI.UI_Draw_Pile, deckCards, false);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        GlobalTooltip.Instance.Hide();
    }
}
