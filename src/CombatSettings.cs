/*
 * Combat tuning asset with a single float for extra death animation display time, read through
 * GameSettings.CombatSettings.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Combat settings", menuName = "Settings/Combat settings", order = 1258)]
public class CombatSettings : ScriptableObject
{
    public float DeathAnimationExtraDisplayTime = 1.5f;
}
