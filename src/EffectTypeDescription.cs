/*
 * Serializable entry pairing an effect type with its name and description localization keys.
 */
using System;

[Serializable]
public class EffectTypeDescription
{
    public EffectType EffectType;

    public string Name;


    public string Description;
}
