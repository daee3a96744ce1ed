/// <summary>
/// Exposes an analytics debug flag whose getter always returns false.
/// </summary>
public static class AnalyticsHelperSettings
{
    public const string AnalyticsDebugPreferenceKey = "Analytics debug preference";

    public static bool AnalyticsDebug => AnalyticsDebugActive();

    private static bool AnalyticsDebugActive()
    {
        return false;
    }
}
