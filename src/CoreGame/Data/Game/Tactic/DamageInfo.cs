/*
 * Four damage counters for hero and enemy, split into hit points and armor.
 */
namespace CoreGame.Data.Game.Tactic
{
    public class DamageInfo
    {
        public int HeroDealtDamageToHp = 0;
        public int HeroDealtDamageToArmor = 0;
        public int EnemyDealtDamageToArmor = 0;
        public int EnemyDealtDamageToHp = 0;
    }
}
