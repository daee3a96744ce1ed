/*
 * A card that pairs a red ability id with a blue ability id under its own Id.
 */
using System;

[Serializable]
public class DoubleCard
{
	public string Id;
	public string RedAbilityId;
	public string BlueAbilityId;
}
