using TMPro;
using UnityEngine;

/// <summary>
/// One tooltip row: a title and a description.
/// </summary>
public class SkillTooltipListItem : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _titleText;
    [SerializeField] private TextMeshProUGUI _descriptionText;

    public void SetData(string title, string description)
    {
        _titleText.text = title;
        _descriptionText.text = description;
    }
}
