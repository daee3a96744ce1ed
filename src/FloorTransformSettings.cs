/*
 * Serializable pair of a vertical offset and a scale multiplier for a floor, with the multiplier
 * defaulting to 1.
 */
using System;

[Serializable]
public class FloorTransformSettings
{
    public float YOffset;
    public float ScaleMultiplier = 1;
}
