/*
 * Switches the localization language to the stored _Language when the object is clicked, through
 * the pointer handler or OnClick.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering; 
using UnityEngine.EventSystems;

namespace I2.Loc
{
	[AddComponentMenu("I2/Localization/SetLanguage Button")]
	public class SetLanguage : MonoBehaviour, IPointerClickHandler
	{
		public string _Language;

		void OnClick()
		{
			ApplyLanguage();
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			ApplyLanguage();
		}

		public void ApplyLanguage()
		{
			// When the HasLanguage check fails, CurrentLanguage stays unchanged.
			if (LocalizationManager.HasLanguage(_Language, true, true, true))
                LocalizationManager.CurrentLanguage = _Language;
		}
	}
}
