/*
 * Shows an integer experience value as plain text in a label.
 */
using UnityEngine;
using TMPro;

public class ExpListItem : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI _expText;

    public void SetData(int exp)
    {
        _expText.text = exp.ToString();
    }
}
