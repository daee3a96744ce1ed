/*
 * Positions a single shared skill tooltip. Each Show overload fills the tooltip view, resets the
 * card container's rotation, places the card tooltip and records a target position. Update moves
 * the tooltip object to that position every frame, and when a track target is given it follows
 * that transform instead. The static IsTooltipActive switch blocks both Show overloads.
 */
using CoreGame.Data.Ability;
using Tools;
using UnityEngine;
using CoreGame.Data.Ability.Effects;
using CoreGame.Data.Characters;
using CoreGame.Data.Enumerations;

public class GlobalSkillTooltip : SingletonMonoBehaviour<GlobalSkillTooltip>
{
    [SerializeField] private SkillTooltip tooltip;
    public GameObject CardsContainer;
    [SerializeField] private RectTransform _tooltipObj;
    [SerializeField] private RectTransform _cardTooltipObj;
    [SerializeField] private RectTransform _canvasRectTransform;
    public Vector3 _cardTooltipScale;
    /// <summary>
    /// When false, both Show overloads return at once; ShowDMGTooltip and Hide still run.
    /// </summary>
    public static bool IsTooltipActive = true;

    private Vector3 _targetPos;
    private Ability _ability;
    /// <summary>
    /// While set, Update replaces the stored container position with this transform's position each
    /// frame.
    /// </summary>
    private Transform _trackPositionTarget;

    public void Show(Ability ability, Transform container, Transform cardContainer, Character caster, Transform trackPositionTarget = null)
    {
        if (!IsTooltipActive)
        {
            return;
        }

        CardsContainer.SetActive(true);
        CardsContainer.transform.rotation = Quaternion.identity;

        tooltip.Show(ability, tooltip.transform, caster, CardsContainer.transform, ability.PossibleTarget);
        
        _targetPos = container.position;
        _cardTooltipObj.position = cardContainer.position;
        _cardTooltipObj.localRotation = Quaternion.identity;
        
        _trackPositionTarget = trackPositionTarget;
    }

    public void Show(InstantEffectType effectType, Transform container, Effect effect, Ability ability, Character caster, Transform cardTooltipContainer,TargetType targetType, Transform trackPositionTarget = null)
    {
        if (!IsTooltipActive)
        {
            return;
        }

        CardsContainer.SetActive(true);
        CardsContainer.transform.rotation = Quaternion.identity;

        // The tooltip's previous content is cleared before it is refilled for the given effect.
        tooltip.ClearMap();
        
        
        tooltip.RefillTooltip(effectType, tooltip.transform, effect, ability, caster, CardsContainer.transform,targetType);
        
        _targetPos = container.position;

        // The card tooltip is moved only when both its object and the given container exist.
        if (_cardTooltipObj != null && cardTooltipContainer != null)
        {
            _cardTooltipObj.position = cardTooltipContainer.position;
            _cardTooltipObj.localRotation = Quaternion.identity;
        }

        _trackPositionTarget = trackPositionTarget;
    }

    /// <summary>
    /// Does not reset the track target, so a target left by an earlier Show call keeps overriding
    /// this container's position.
    /// </summary>
    public void ShowDMGTooltip(Effect e, Character caster, string abilityId, Transform container, TargetType possibleTarget)
    {
        CardsContainer.SetActive(true);
        tooltip.ClearMap();
        tooltip.ShowDMGTooltip(e, caster, abilityId, tooltip.transform, possibleTarget);
        _targetPos = container.position;
    }

    public void Hide()
    {
        CardsContainer.SetActive(false);
        tooltip.Hide();
    }

    private void Update()
    {
        // With no tooltip object assigned, nothing is positioned.
        if (_tooltipObj == null)
        {
            return;
        }

        if (_trackPositionTarget != null)
        {
            _targetPos = _trackPositionTarget.position;
        }
        

        _tooltipObj.position = _targetPos;
        _tooltipObj.position = _targetPos;
    }
}
