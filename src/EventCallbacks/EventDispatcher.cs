using System.Collections.Concurrent;
using UnityEngine;
using UnityEngine.Scripting;

namespace EventCallbacks
{
	//Information about what is happening. Use this class to inherit all other event classes, if they share common params.
	[Preserve]
	public abstract class EventInfo
	{
		public string EventDescription;
	}


	/// <summary>
	/// Preserve stops Unity's code stripping from removing event types that nothing references
	/// directly.
	/// </summary>
	[Preserve]
	public class HeroClickedEventInfo : EventInfo
	{
		public CoreGame.Data.Characters.Hero Hero;
	}
	[Preserve]
	public class CharacterClickedEventInfo : EventInfo
	{
		public CoreGame.Data.Characters.Character ClickedCharacter;
	}
}
