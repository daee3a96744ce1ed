/*
 * Shows one damned soul as a draggable, selectable UI card with its avatar, value and will cost
 * icons. The card never moves itself: drag, click, submit and selection input become events for a
 * manager to handle. Slot placement is only recorded through AttachToDamnedCardSlotBehaviour. As a
 * pooled object, Disable clears every subscriber and the slot link, and Reset reactivates it.
 */
using System;
using Assets.Scripts.CoreGame.Data.Souls;
using CoreGame.Data.Characters;
using CoreGame.Data.Skin;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DamnedCardBehaviour : MonoBehaviour, IPoolable, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public Button Button;
    [SerializeField] private CanvasGroup canvasGroup;
    [SerializeField] private Image _damnedImage;
    [SerializeField] private TextMeshProUGUI _valueText;
    [SerializeField] private GameObject _selectionFrame;
    [SerializeField] private UiEventsPropagator _uiEventsPropagator;
    /// <summary>
    /// One icon per point of will cost; Initialize turns on the first WillCost of them.
    /// </summary>
    [SerializeField] private GameObject[] _willCostIcons;

    private SoulDataHolder _damnedData;
    private bool _allowedMove;
    private DamnedScreenManager _manager;

    #region Events

    public event Action<DamnedCardBehaviour> OnBegunDrag;
    public event Action<DamnedCardBehaviour> OnContinuedDrag;
    public event Action<DamnedCardBehaviour> OnEndedDrag;
    public event Action<DamnedCardBehaviour> OnLeftClicked;
    public event Action<DamnedCardBehaviour> OnRightClicked;
    public event Action<DamnedCardSlotBehaviour> OnAttachedSlotSelected;
    public event Action OnUnallowadActionTried;

    #endregion Events

    public bool IsActive => isActiveAndEnabled;
    public SoulDataHolder DamnedData => _damnedData;
    public bool AllowedMove => _allowedMove;
    public DamnedCardSlotBehaviour AttachedDamnedCardSlotBehaviour { get; private set; }

    private void Awake()
    {
        // Submit and double-click both go to OnCardSubmit, which raises OnRightClicked.
        _uiEventsPropagator.OnSelected += OnButtonSelected;
        _uiEventsPropagator.OnSubmitted += OnCardSubmit;
        _uiEventsPropagator.OnPointerDoubleClicked += OnCardSubmit;
        SetSelectedState(false);
    }

    public void OnCardSubmit(GameObject obj)
    {
        OnRightClicked?.Invoke(this);
    }
    /// <summary>
    /// Reads the data immediately, so a null holder throws; must run again after each pool Reset
    /// before the card shows new data.
    /// </summary>
    public void Initialize(SoulDataHolder damnedData, bool allowedMove)
    {
        _damnedData = damnedData;

        _allowedMove = allowedMove;

        var sprite = AvatarsDatabase.GetAvatar(_damnedData.AvatarId);
        _damnedImage.sprite = sprite;

        _valueText.text = _damnedData.Value.ToString();

        // With 4 icons and WillCost 2, indices 0 and 1 show and 2 and 3 hide; a WillCost above the
        // icon count just shows all icons.
        for (int i = 0; i < _willCostIcons.Length; i++)
        {
            _willCostIcons[i].SetActive(i < _damnedData.WillCost);
        }
    }

    public void AttachToDamnedCardSlotBehaviour(DamnedCardSlotBehaviour damnedCardSlotBehaviour)
    {
        AttachedDamnedCardSlotBehaviour = damnedCardSlotBehaviour;
    }
    
    /// <summary>
    /// A card that may not move reports the attempt instead of dragging. Raycast blocking is turned
    /// off during the drag so the slot under the pointer, not the card, receives the drop.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!_allowedMove)
        {
            ReportUnallowedAction();
            return;
        }

        canvasGroup.blocksRaycasts = false;
        OnBegunDrag?.Invoke(this);
    }

    /// <summary>
    /// OnDrag and OnEndDrag re-check the flag, so a refused drag raises no further events.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        if (!_allowedMove)
            return;

        OnContinuedDrag?.Invoke(this);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!_allowedMove)
            return;

        canvasGroup.blocksRaycasts = true;
        OnEndedDrag?.Invoke(this);
    }

    /// <summary>
    /// Selection is forwarded as the card's slot, which is null if the card is not attached
    /// anywhere.
    /// </summary>
    private void OnButtonSelected(GameObject obj)
    {
        OnAttachedSlotSelected?.Invoke(AttachedDamnedCardSlotBehaviour);
    }

    public void SetSelectedState(bool newSelectedState)
    {
        _selectionFrame.SetActive(newSelectedState);
    }

    public void OnClick()
    {
        _uiEventsPropagator.OnSelect(null);
    }

    private void ReportUnallowedAction()
    {
        OnUnallowadActionTried?.Invoke();
    }

    public override string ToString()
    {
        return string.Format("{0} with damned: {1}", nameof(DamnedCardBehaviour), _damnedData);
    }

    /// <summary>
    /// Dropping all subscribers and the slot link means a reused card carries no handlers or
    /// placement from its previous use.
    /// </summary>
    public void Disable()
    {
        gameObject.SetActive(false);

        OnBegunDrag = null;
        OnContinuedDrag = null;
        OnEndedDrag = null;
        OnLeftClicked = null;
        OnRightClicked = null;
        OnAttachedSlotSelected = null;
        OnUnallowadActionTried = null;

        AttachedDamnedCardSlotBehaviour = null;
    }

    public void Reset()
    {
        gameObject.SetActive(true);
    }

}
