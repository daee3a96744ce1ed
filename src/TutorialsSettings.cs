/*
 * Asset listing the heroes for consecutive tutorial battles; the array length is the tutorial
 * battle count.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Tutotials settings",
	menuName = "Settings/Tutorials",
	order = 1228)]
public class TutorialsSettings : ScriptableObject {
	/// <summary>
	/// Counts array slots, so an empty array means zero tutorial battles.
	/// </summary>
	public int TutorialBattlesCount => ConsecutiveTutorialHeroesDataHolders.Length;

	[Tooltip("Also used to determine the amount of tutorial battles. " +
	         "Cannot have empty positions.")]
	public HeroDataHolder[] ConsecutiveTutorialHeroesDataHolders = new HeroDataHolder[0];
}
