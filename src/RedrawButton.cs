/*
 * Shows the localized redraw title and description in the shared global tooltip at this button's
 * position while the pointer is over it, and hides the tooltip on exit.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;

public class RedrawButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public void OnPointerEnter(PointerEventData eventData)
    {
        ShowTooltip();
    }
    
    public void OnPointerExit(PointerEventData eventData)
    {
        SingletonMonoBehaviour<GlobalTooltip>.Instance.Hide();
    }

    
    private void ShowTooltip()
    {
        string titleText = ScriptLocalization.UI.UI_Redraw_title;
        string descrText = ScriptLocalization.UI.UI_Redraw_Descr;
        
        SingletonMonoBehaviour<GlobalTooltip>.Instance.Show(titleText, descrText, transform.position);
    }
}
