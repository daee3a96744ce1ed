/*
 * Shows a soulshard change as text, with a plus sign on positive amounts: 5 shows "+5" and -3
 * shows "-3".
 */
using Extensions;
using TMPro;
using UnityEngine;

public class SoulshardVfx : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _soulshardText;

    public void Setup(int soulshards)
    {
        var sign = "";
        if (soulshards > 0)
        {
            sign = "+";
        }

        _soulshardText.text = $"{sign}{soulshards}";
    }
}
