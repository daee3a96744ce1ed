/*
 * Shows the icon of the ability an AI action queue entry has picked. While hovered, it shows an
 * enemy skill tooltip for that ability, with the action's affected characters as the targets.
 */
using System.Linq;
using Tools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using Ability = CoreGame.Data.Ability.Ability;
using Character = CoreGame.Data.Characters.Character;

public class AbilityListItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private EnemySkillInfo _skillInfo = default;
    [SerializeField] private Image _icon = default;
    
    private Ability _ability;
    private AIActionQueueItem _action;

    public void SetData(AIActionQueueItem action)
    {
        _action = action;
        _ability = action.PickedAbility;
        Sprite icon = Visuals.Icons.AbilityIconsDatabase.GetIcon(_ability.Icon);

        // When no icon is found, the sprite already on the Image is kept.
        if (icon != null)
        {
            _icon.sprite = icon;
        }
    }
    
    public void OnPointerEnter(PointerEventData eventData)
    {
        // The caster is read from the current battle's enemy at hover time and is not stored with
        // the action.
        Character caster = GameData.Current.BattleData.CurrentEnemy;
        var prospectiveTargets = _action.GetAffectedCharacters().ToList();
        
        _skillInfo.gameObject.SetActive(true);
        _skillInfo.SetData(_ability, caster, prospectiveTargets);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        _skillInfo.gameObject.SetActive(false);
    }
}
