using JetBrains.Annotations;

public static class AddressableAutoBuildSettings
{
    public const string AutoBuildPreferenceKey = "Addressables auto build preference";
    public const string AutoBuildCleanPreferenceKey = "Addressables auto build clean preference";

    [PublicAPI]
    public static bool AutoBuild => AutoBuildActive();

    [PublicAPI]
    public static bool AutoBuildClean => AutoBuildCleanActive();

    private static bool AutoBuildActive()
    {
#if UNITY_EDITOR
        return UnityEditor.EditorPrefs.GetBool(AutoBuildPreferenceKey);
#else
        return false;
#endif
    }

    private static bool AutoBuildCleanActive()
    {
#if UNITY_EDITOR
        return UnityEditor.EditorPrefs.GetBool(AutoBuildCleanPreferenceKey);
#else
        return false;
#endif
    }
}
