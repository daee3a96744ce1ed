/*
 * Serializable flags for which battle speech moments an enemy has reached; Clear resets all four
 * to false.
 */
using System;

[Serializable]
public class EnemyBattleSpeechData
{
    public bool Greeting;
    public bool FirstDamageDealt;
    public bool LowHealth;
    public bool Dying;

    public void Clear()
    {
        Greeting = false;
        FirstDamageDealt = false;
        LowHealth = false;
        Dying = false;
    }
}
