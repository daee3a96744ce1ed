/*
 * Serializable pair of an action type and a chance between 0 and 1.
 */
using System;
using I2.Loc;
using UnityEngine;

[Serializable]
public class NodeActionData
{
    public ActionType Type;
    
    [Range(0.0f, 1.0f)]
    public float Chance;

}
