/*
 * Derives a hero's level from its LevelDatas entries and compares two level readings when
 * experience is applied.
 */
using CoreGame.Data.Characters;
using Extensions;

public static class HeroLevelingHelper
{
    public static void ApplyExpChanges(Hero hero, int exp)
    {
        int heroLevelBeforeGainingExp = GetCurrentLevel(hero);
        int heroLevelAfterGainingExp = HeroLevelingHelper.GetCurrentLevel(hero);

        if (heroLevelAfterGainingExp > heroLevelBeforeGainingExp)
        {
            int num = heroLevelAfterGainingExp - heroLevelBeforeGainingExp;
            for (int i = 0; i < num; i++)
            {
            }
        }
    }

    public static int GetCurrentLevel(Hero hero)
    {
        int num = 0;
        // Adds one per entry, so the level equals LevelDatas.Length and an empty array gives 0.
        for (int i = 0; i < hero.LevelDatas.Length; i++)
        {
            num++;
        }

        return num;
    }
}
