/*
 * One enemy action in the queue, shown as a coloured square: red when the action was picked as red
 * and blue otherwise. Leaving the pointer hides the global tooltip.
 */
using CoreGame.Abilities;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CoreGame.Data.Characters;
using CoreGame.Data.Skin;

public class EnemyAbilityQueueLi : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    #region Properties
    [SerializeField] Image _image;

    [SerializeField] TextMeshProUGUI _dmgInfo;

    AbilityType _type;
    #endregion

    #region API
    public void OnPointerEnter(PointerEventData eventData)
    {
        
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        GlobalTooltip.Instance.Hide();
    }

    public void Setup(AIActionQueueItem action)
    {
        _type = action.PickedAbility.AbilityType;
        // The sprite is cleared, so only the colour tint identifies the action. The damage text is
        // hidden on every Setup.
        _image.sprite = null;
        
        if (action.IsPickedRed)
        {
            _image.color = Color.red;
        }
        else
        {
            _image.color = Color.blue;
        }

        _dmgInfo.gameObject.SetActive(false);
    }
    #endregion
}
