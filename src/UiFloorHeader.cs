/*
 * Updates a floor header panel from the map events that CircleMapManager raises, staying
 * subscribed only while the component is enabled. Each event either hides and clears the panel, or
 * shows it with a title and a description looked up from localization terms built from the event's
 * name. When the node's sin type is defined, the sin's name is added to the description in
 * parentheses.
 */
using System.Text;
using Extensions;
using I2.Loc;
using TMPro;
using UnityEngine;

public class UiFloorHeader : MonoBehaviour
{
    [SerializeField] private GameObject _container;

    [SerializeField] private TextMeshProUGUI _headerText;
    [SerializeField] private TextMeshProUGUI _descriptionText;

    /// <summary>
    /// Reused by OnMapEvent to join the description and the sin name, and cleared before each use.
    /// </summary>
    [SerializeField] private StringBuilder _sb = new StringBuilder();
    private const string SIN_GLUTTONY = "Lore/SinType_Gluttony_name";
    private const string SIN_WRATH = "Lore/SinType_Wrath_name";
    private const string SIN_GREED = "Lore/SinType_Greed_name";
    private const string SIN_HERESY = "Lore/SinType_Heresy_name";
    private const string SIN_LUST = "Lore/SinType_Lust_name";
    private const string SIN_PRIDE = "Lore/Sin_Name_Pride";

    private void OnMapEvent(CircleMapEvent mapEvent, SinType nodeSinType)
    {
        if (mapEvent == CircleMapEvent.Map_not_implemented)
        {
            _container.gameObject.SetActive(true);
            _headerText.text = "Not implemented";
            _descriptionText.text = "(hardcoded text)";
        }
        else if (mapEvent == CircleMapEvent.None)
        {
            _container.gameObject.SetActive(false);
            _headerText.text = string.Empty;
            _descriptionText.text = string.Empty;
        }
        else
        {
            _container.gameObject.SetActive(true);
            // Terms are built from the enum name: an event named X reads UI/X for the title and
            // UI/X_descr for the description.
            _headerText.text = LocalizationManager.GetTranslation($"UI/{mapEvent.ToString()}");
            if (nodeSinType != SinType.Undefined)
            {
                _sb.Clear();
                // The description comes first, then a line break, then the translated sin name
                // wrapped in parentheses.
                _sb.Append(LocalizationManager.GetTranslation($"UI/{mapEvent.ToString()}_descr")).AppendLine();
                _sb.Append("(" + GetSinTranslation(nodeSinType).Translate() + ")");
                _descriptionText.text = _sb.ToString();
            }
            else
            {
                _descriptionText.text = LocalizationManager.GetTranslation($"UI/{mapEvent.ToString()}_descr");
            }
        }
    }

    #region MonoBehaviour
    private void OnEnable()
    {
        CircleMapManager.Instance.OnMapEvent += OnMapEvent;
    }

    private void OnDisable()
    {
        // Skips the unsubscribe when no CircleMapManager instance exists, so disabling this
        // component never reaches for a missing manager.
        if (CircleMapManager.IsInstantiated)
        {
            CircleMapManager.Instance.OnMapEvent -= OnMapEvent;
        }
    }
    #endregion

    /// <summary>
    /// Maps the five listed sin types to their localization terms for the parenthesised sin name.
    /// </summary>
    private string GetSinTranslation(SinType sinType)
    {
        switch (sinType)
        {
            case SinType.Gluttony:
                return SIN_GLUTTONY;
            case SinType.Greed:
                return SIN_GREED;
            case SinType.Lust:
                return SIN_LUST;
            case SinType.Wrath:
                return SIN_WRATH;
            case SinType.Heresy:
                return SIN_HERESY;
            default:
                return "";
        }
    }
}
