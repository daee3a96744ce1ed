/*
 * Keeps inspector-set references to a skill list item and a skill tooltip, and offers an Init
 * entry taking an owner, ability and position.
 */
using TMPro;
using UnityEngine;
using DG.Tweening;
using CoreGame.Data.Characters;
using CoreGame.Data.Ability;
using CoreGame.Data.Ability.Effects;
using Tools;

public class SelectedCard : MonoBehaviour
{
    [SerializeField]
    private PlayerSkillListItem _skillPanel;

    [SerializeField]
    private SkillTooltip _skillTooltip;

    public void Init(Character abilityOwner, Ability ability, Vector2 position)
    {
    }

}
