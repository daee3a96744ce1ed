/*
 * Checks the current battle's hero and enemy for hit points at or below zero.
 */
using CoreGame.Data.Game.Tactic;

public static class BattleHelper
{
    static BattleData BattleData => GameData.Current.BattleData;
    public static bool IsHeroDead() => BattleData.Hero.CurrentHp <= 0;
    public static bool IsEnemyDead() => BattleData.CurrentEnemy.CurrentHp <= 0;
}
