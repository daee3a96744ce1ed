/*
 * Serializable flag recording whether the Profanum bonus attack has been used.
 */
using System;

[Serializable]
public class TurnData
{
    public bool ProfanumBonusAttackUsed;
}
