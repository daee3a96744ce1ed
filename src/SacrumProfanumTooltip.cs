using UnityEngine;
using UnityEngine.EventSystems;
using I2.Loc;

/// <summary>
/// Shows the Sacrum/Profanum keyword tooltip on hover and hides the global tooltip on exit.
/// </summary>
public class SacrumProfanumTooltip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public void OnPointerEnter(PointerEventData eventData)
    {
        // Keys for I2 Localization. The header, description and position are computed here but not
        // passed to the tooltip.
        string header = LocalizationManager.GetTranslation("Keyword/Keyword_Sacrum_Profanum");
        string description = LocalizationManager.GetTranslation("Keyword/Keyword_Sacrum_Profanum_descr");
        var position = new Vector3(transform.position.x, transform.position.y, 0f);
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
