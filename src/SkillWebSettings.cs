/*
 * Asset, created from the Settings menu, holding two lists of perk id strings. Values set in the
 * inspector replace these defaults.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Skill web settings", menuName = "Settings/Skill web settings", order = 1243)]
public class SkillWebSettings : ScriptableObject
{
    public string[] PerksAvailableAtStart = new string[]
    {
        "00",
        "01",
        "02",
        "03",
        "04"
    };

    public string[] PerksUnavailableInPrologue = new string[]
    {
        "10",
        "11",
        "12",
        "13",
        "14",
        "15",
        "16",
        "17",
        "18",
        "19",
    };
}
