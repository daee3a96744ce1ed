using System;
using UnityEngine;
using Assets.Scripts.Visuals.UI;

/// <summary>
/// Helper class for writing out field and description pairs in the inspector
/// </summary>
[Serializable]
public class VerbTagDescription
{
    /// <summary>
    /// Pairs a VerbTag with its name and description text.
    /// </summary>
    public VerbTag Type;
    public string Name;
    public string Description;
}
