/*
 * Asset wrapper so a double card can be authored in the editor and loaded from Resources.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data Holder", menuName = "Double Card/Data Holder", order = 1201)]
public class DoubleCardDataHolder : ScriptableObject
{
    public DoubleCard DoubleCard;
}
