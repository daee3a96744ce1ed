/*
 * Perk type marked as card removal; its description is an empty string.
 */
using CoreGame.Data.Ability;
using I2.Loc;
using UnityEngine;

[CreateAssetMenu(fileName = "Card Remove Perk", menuName = "Perk/Card Remove Perk", order = 1201)]
public class RemoveCardPerk : Perk
{
    public override PerkType PerkType => PerkType.RemoveCard;

    public override string Description()
    {
        return "";
    }
}
