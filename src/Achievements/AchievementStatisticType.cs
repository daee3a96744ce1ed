namespace Achievements
{
    /// <summary>
    /// Steam statistics; AchievementsHelper sends the member name as the stat's API name. No code
    /// names a statistic yet, so there are no members.
    /// </summary>
    public enum AchievementStatisticType
    {
    }
}
