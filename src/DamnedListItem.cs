/*
 * Unity list entry that shows one soul's avatar and opens a DamnedTooltip for it on pointer hover
 * or UI selection. Setup must run first: it binds the SoulDataHolder the tooltip reads and hides
 * the lock indicator and FX slot, which SpawnFx later shows for one Spine animation.
 */
using CoreGame.Data.Skin;
using CoreGame.Data.FX;
using Assets.Scripts.CoreGame.Data.Souls;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DamnedListItem : MonoBehaviour, IPointerExitHandler, IPointerEnterHandler, ISelectHandler,
    IDeselectHandler
{
    [SerializeField] private TMPro.TextMeshProUGUI _valuText;
    [SerializeField] private Image _icon;
    [SerializeField] private DamnedTooltip _tooltip;
    [SerializeField] private Spine.Unity.SkeletonGraphic _vfxSlot;
    [SerializeField] private Image _lockIndicator;

    public string id;
    public SoulDataHolder DataHolder { get; private set; }

    private SoulDataHolder _soulData;
    private CoreGame.Data.Game.Tactic.BattleData _battleData => GameData.Current.BattleData;

    public void Setup(SoulDataHolder soulData)
    {
        _icon.sprite = AvatarsDatabase.GetAvatar(soulData.AvatarId);
        DataHolder = soulData;
        _soulData = soulData;
        _lockIndicator.gameObject.SetActive(false);

        // A fresh GUID on every Setup call gives each binding its own id string.
        id = System.Guid.NewGuid().ToString();
        _vfxSlot.gameObject.SetActive(false);
    }

    public void Refresh()
    {
    }

    public void PlayeAnimation()
    {
        var anim = GetComponent<Animator>();
        if (anim == null)
            return;
        anim.SetTrigger("Activated");
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Before Setup binds data, hovering shows no tooltip.
        if (DataHolder == null)
        {
            return;
        }

        _tooltip.gameObject.SetActive(true);
        _tooltip.Show(DataHolder, transform);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        _tooltip.Hide();
    }

    public void OnSelect(BaseEventData eventData)
    {
        // Selection reuses the pointer handlers with null event data, which they ignore, so
        // keyboard or gamepad focus shows the same tooltip.
        OnPointerEnter(null);
    }

    public void OnDeselect(BaseEventData eventData)
    {
        OnPointerExit(null);
    }

    public void SpawnFx(string fxId)
    {
        var fx = FXDatabase.GetFxById(fxId);
        if (fx == null)
            return;

        _vfxSlot.gameObject.SetActive(true);

        _vfxSlot.skeletonDataAsset = fx.GetSkeleton;
        _vfxSlot.Initialize(true);

        var animName = _vfxSlot.SkeletonDataAsset.GetSkeletonData(true).Animations.First().Name;
        // Plays the FX skeleton's first animation once, without looping, and hides the slot when
        // it completes. An unknown fxId returns earlier and leaves the slot hidden.
        _vfxSlot.AnimationState.SetAnimation(0, animName, false).Complete += d =>
        {
            _vfxSlot.gameObject.SetActive(false);
        };
    }
}
