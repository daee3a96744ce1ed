/*
 * Serializable record pairing a rule attribute with its name, description and header strings.
 */
using I2.Loc;
using CoreGame.Constans;
using System;
[Serializable]
public class RuleDescription
{
	public RuleAttribute type;
	public string Name;
	public string Description;
	public string Header;
}
