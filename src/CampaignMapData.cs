/*
 * Serializable map data: the campaign's sin types, the first being primary, plus node arrays per
 * floor.
 */
using System.Linq;
using UnityEngine;

[System.Serializable]
public class CampaignMapData
{
    public SinType[] SinTypes;
    public CampaignMapNodeData[][] FloorsWithNodes;

    public SinType PrimarySinType => SinTypes.FirstOrDefault();

    public CampaignMapData(SinType[] sinTypes) 
    {
        SinTypes = sinTypes;
    }
}
