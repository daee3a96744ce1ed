using I2.Loc;
using CoreGame.Data.Enumerations;
using System;
/// <summary>
/// This class represenets an internal tooltip for instant effects
/// </summary>
[Serializable]
public class InstantEffectsDescriptions
{
	/// <summary>
	/// One entry per instant effect type; the string fields hold I2 term keys, not display text.
	/// </summary>
	public InstantEffectType Type;
	[TermsPopup]
	public string Header;
	[TermsPopup]
	public string Name;
	[TermsPopup]
	public string Description;
}
