/*
 * Serializable per-node map record holding type, sin, prefab index, circle position and floor,
 * next to an empty CampaignMapGenerationData class.
 */
using UnityEngine;
using System;

public class CampaignMapGenerationData
{
	public CampaignMapGenerationData()
	{
	}
}

[Serializable]
public class CampaignMapNodeData
{
	public BattleType BattleType => CampaignHelper.GetBattleTypeFromNodeData(this);
	public CampaignMapNodeType NodeType;
	public SinType NodeSinType;
	public int NodeSubstructurePrefabIndex;
	public int FloorCirclePositionIndex;
	public int FloorNumber;
	/// <summary>
	/// Floor followed by a two-digit position, e.g. floor 3, position 7 gives "307".
	/// </summary>
	public string NodeMapId => $"{FloorNumber}{FloorCirclePositionIndex:00}";
}
