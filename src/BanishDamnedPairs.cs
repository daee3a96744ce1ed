using System;

/// <summary>
/// Struct-like structure that stores a connection between base damned (1st one) and the new damned (2nd one)
/// </summary>
[Serializable]
public class BanishDamnedPairs
{
    /// <summary>
    /// Id of the damned that is replaced.
    /// </summary>
    public string baseDamnedId;
    public string newDamnedId;
}
