/*
 * Achievement identifiers for enemies, bosses, characters, buildings, resources and cards, each an
 * enum member with an implicit integer value counted from 0.
 */
namespace Achievements
{
    /// <summary>
    /// Values follow position: ACH_ENEMY_ANY is 0 and ACH_BOSS_BELZEBUB, the last, is 32, so
    /// inserting a member earlier shifts every later number.
    /// </summary>
    public enum AchievementType
    {
        ACH_ENEMY_ANY,
        ACH_ENEMY_GUNNERY_DEMON,
        ACH_ENEMY_CERBERUS,
        ACH_CARD_PLAY_MASOCHIST,
        ACH_CARD_OBTAIN_RARE_ANY,
        ACH_CARD_OBTAIN_SHOP_ANY,
        ACH_CLEAR_FLOOR,
        ACH_SOULR_REWARD,
        ACH_ENEMY_FEASTER,
        ACH_ENEMY_FURY,
        ACH_ENEMY_LILITH,
        ACH_ENEMY_MINOS,
        ACH_ENEMY_CARDINAL,
        ACH_ENEMY_KOSCHEI,
        ACH_ENEMY_CHERNOBOG,
        ACH_ENEMY_KING,
        ACH_BOSS_MOLOCH,
        ACH_BOSS_ABADDON,
        ACH_BOSS_ASMODEUS,
        ACH_BOSS_LUCIFER,
        ACH_BOSS_ALL,
        ACH_CHAR_HERNAN,
        ACH_CHAR_VLAD,
        ACH_BUILDINGS_JEANNE,
        ACH_BUILDINGS_VLAD,
        ACH_BUILDINGS_HERNAN,
        ACH_RESOURCE_FILTH,
        ACH_RESOURCE_SKULLS,
        ACH_RESOURCE_IDOLS,
        ACH_RESOURCE_DESIRES,
        ACH_RESOURCE_RELICS,
        ACH_ENEMY_ALL,
        ACH_BOSS_BELZEBUB,
    }
}
