/*
 * Shows an ability's result by replacing the whole text of a serialized TextMeshPro label each
 * time SetText is called.
 */
using EventCallbacks;
using TMPro;
using UnityEngine;

namespace Visuals.UI.Battle
{
    public class AbilityResultPanel : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _abilityresulttext = null;

        public void SetText(string resultInfo)
        {
            _abilityresulttext.text = resultInfo;
        }
        
    }
}
