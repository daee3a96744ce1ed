/*
 * Loads the game's static data tables as a coroutine, at most once per completed pass.
 * Coroutine-based loaders are awaited in place, and the plain synchronous inits are separated by
 * yield return null so each one runs on its own frame instead of all in one.
 */
using System.Collections;

using CoreGame.Data.Ability;
using CoreGame.Data.FX;
using Assets.Scripts.CoreGame.Data.Souls;
using CoreGame.Data.Characters;
using CoreGame.Data.Skin;
using Visuals.Icons;

public static class DatabasesInitializer
{
    private static bool _initialized;

    public static IEnumerator Initialize()
    {
        if (_initialized)
        {
            yield break;
        }

        yield return FXDatabase.InitFxDatabase();
        yield return AbilityIconsDatabase.InitIconDatabase();
        AudioDatabase.InitAudioDatabase();
        yield return null;
        AbilityDatabase.InitAbilitityDatabase();
        yield return null;
        DoubleCardDatabase.Init();
        yield return null;
        SoulsDatabase.InitSoulsDatabase();
        // The table's static constructor already ran the same init once, so the count is logged here.
        UnityEngine.Debug.Log($"SoulsDatabase: {SoulsDatabase.GetSoulsDict().Count} souls");
        yield return null;
        PerksDatabase.InitPerksDatabase();
        yield return null;
        SkinDatabase.InitSkinDatabase();
        yield return null;
        CharacterDatabase.InitCharacterDatabase();
        yield return null;
        yield return AvatarsDatabase.InitAvatarDatabase();
        
        // Set only after every step has finished, so a pass that stops early leaves the flag false
        // and the next call starts again from the top.
        _initialized = true;
    }

    public static void InitializeImmediate()
    {
    }
}
