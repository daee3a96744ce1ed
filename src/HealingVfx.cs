/*
 * Shows a heal amount with a leading plus, so 12 becomes "+12".
 */
using TMPro;
using UnityEngine;

public class HealingVfx : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI _hpText;

    public void Setup(int hp)
    {
        _hpText.text = $"+{hp}";
    }
}
