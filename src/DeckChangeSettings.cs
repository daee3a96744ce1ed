/*
 * Deck change limits: a minimum deck size and a maximum difference between Sacrum and Profanum
 * card counts, read through GameSettings.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Deck change settings", menuName = "Settings/Deck change", order = 1246)]
public class DeckChangeSettings : ScriptableObject
{
    public int MinDeckSize = 12;
    public int SacrumProfanumCardsCountMaxDifference = 2;
}
