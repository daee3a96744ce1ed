using System;
using Assets.Scripts.CoreGame.Enumerations;
using UnityEngine;

/// <summary>
/// Struct-like structure that stores localization key of description, that should be used for the Soul Effect
/// </summary>
[Serializable]
public class DamnedDescriptionData
{
    /// <summary>
    /// Only the first entry per effect type is used.
    /// </summary>
    [SerializeField] public SoulEffectType EffectType;
    /// <summary>
    /// Localization key, not display text.
    /// </summary>
    [SerializeField] public string Description;
}
