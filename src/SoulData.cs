/*
 * Serializable flags recording whether two soul effects have been activated.
 */
using System;

[Serializable]
public class SoulData
{
    public bool IsGianRageEffectActivated;
    public bool IsRegenArmorAfterReadrawActivated;
}
