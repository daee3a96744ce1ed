/*
 * Hover target that shows a translated tooltip whose description is formatted with the current
 * battle hero's translated name, and hides it when the pointer leaves.
 */
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using Extensions;

public class TemoporaryDamnedLimitInfo : MonoBehaviour , IPointerEnterHandler, IPointerExitHandler
{
    private string Title = "UI/UI_WraithLimit";
    private string Description = "UI/UI_WraithLimit_descr";
    private StringBuilder stringBuilder = new StringBuilder();

    public void OnPointerEnter(PointerEventData eventData)
    {
	    stringBuilder.Clear();
	    // Needs a running battle, since it reads the hero from BattleData; the shared builder is
	    // cleared first so text does not pile up across hovers.
	    stringBuilder.AppendFormat(Description.Translate(true), GameData.Current.BattleData.Hero.Name.Translate(true));

	    SingletonMonoBehaviour<GlobalTooltip>.Instance.Show(
		    Title.Translate(true),
		    stringBuilder.ToString(),
		    transform.position);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
	    SingletonMonoBehaviour<GlobalTooltip>.Instance.Hide();
    }
}
