/*
 * Serializable collection of unlocked string ids, held in a SerializableHashset.
 */
using System;
using Extensions;
using UnityEngine;

[Serializable]
public class UnlocksData
{
    public SerializableHashset<string> UnlockedIds = new SerializableHashset<string>();
}
