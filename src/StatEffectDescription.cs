/*
 * Serializable record pairing a status effect type with localization terms for its header, name
 * and description.
 */
using I2.Loc;
using CoreGame.Data.Enumerations;
using System;
[Serializable]
public class StatEffectDescription
{
	public StatusEffectType EffectType;
	[TermsPopup]
	public string Header;
	[TermsPopup]
	public string Name;
	[TermsPopup]
	public string Description;
}
