/*
 * Shows the global tooltip with the localized Sacrum/Profanum keyword title and description while
 * the pointer is over this object, and hides it on exit.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using I2.Loc;

public class SacrumProfanumTooltip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public void OnPointerEnter(PointerEventData eventData)
    {
        // Keys for I2 Localization.
        string header = LocalizationManager.GetTranslation("Keyword/Keyword_Sacrum_Profanum");
        string description = LocalizationManager.GetTranslation("Keyword/Keyword_Sacrum_Profanum_descr");
        // Uses this object's x and y with z set to 0 as the position passed to the global tooltip.
        var position = new Vector3(transform.position.x, transform.position.y, 0f);
        SingletonMonoBehaviour<GlobalTooltip>.Instance.Show(header, description, position);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        SingletonMonoBehaviour<GlobalTooltip>.Instance.Hide();
    }


    private void OnMouseEnter()
    {
    }

    private void OnMouseExit()
    {
    }
}
