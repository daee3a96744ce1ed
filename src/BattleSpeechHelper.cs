/*
 * Turns translation keys into speech events for the player and the current enemy during a battle.
 * ShowPlayerSpeech and ShowEnemySpeech translate whatever key they get and raise their event
 * unless the translation is null or empty. The four Speak methods each read one key from the
 * current enemy. They skip if their flag in EnemyBattleSpeechData is already set, or if the key or
 * its translation is empty. Otherwise they raise the enemy event and then set the flag, so each of
 * those lines is spoken at most once while the flag stays set.
 */
using Assets.Scripts.CoreGame.Data.Souls;
using CoreGame.Data;
using CoreGame.Data.Characters;
using Extensions;

public static class BattleSpeechHelper
{
    /// <summary>
    /// Both properties read GameData.Current on every call, so they always follow whichever battle
    /// data is current at that moment.
    /// </summary>
    public static EnemyBattleSpeechData EnemyBattleSpeechData => GameData.Current.BattleData.EnemyBattleSpeechData;
    public static Enemy CurrentEnemy => GameData.Current.BattleData.CurrentEnemy;

    public static void ShowPlayerSpeech(string textToTranslate)
    {
        var playerSpeechRequestedEventData = new EventCallbacks.PlayerSpeechRequestedEventInfo();
        playerSpeechRequestedEventData.SpeechText = textToTranslate.Translate();

        // A key that translates to nothing raises no event, so callers never send blank speech.
        if (string.IsNullOrEmpty(playerSpeechRequestedEventData.SpeechText))
        {
            return;
        }

        EventCallbacks.EventSystem.RaiseEvent(playerSpeechRequestedEventData);
    }

    public static void ShowEnemySpeech(string textToTranslate)
    {
        var damnedSpeechRequestedEventData = new EventCallbacks.EnemySpeechRequestedEventInfo();
        damnedSpeechRequestedEventData.SpeechText = textToTranslate.Translate();

        if (string.IsNullOrEmpty(damnedSpeechRequestedEventData.SpeechText))
        {
            return;
        }

        EventCallbacks.EventSystem.RaiseEvent(damnedSpeechRequestedEventData);
    }

    public static void SpeakEnemyGreeting()
    {
        // The flag is checked before the key, so a line already spoken is never translated again.
        if (EnemyBattleSpeechData.Greeting || string.IsNullOrEmpty(CurrentEnemy.BattleSpeechGreetingTranslationKey))
        {
            return;
        }

        string translatedText = CurrentEnemy.BattleSpeechGreetingTranslationKey.Translate();

        if (string.IsNullOrEmpty(translatedText))
        {
            return;
        }

        ShowEnemyTranslatedSpeech(translatedText);

        // The flag is set only after the event is raised; the early returns above leave Greeting
        // false, so a later call tries again.
        EnemyBattleSpeechData.Greeting = true;
    }

    public static void SpeakEnemyFirstDamageDealt()
    {
        if (EnemyBattleSpeechData.FirstDamageDealt || string.IsNullOrEmpty(CurrentEnemy.BattleSpeechFirstDamageDealtTranslationKey))
        {
            return;
        }

        string translatedText = CurrentEnemy.BattleSpeechFirstDamageDealtTranslationKey.Translate();

        if (string.IsNullOrEmpty(translatedText))
        {
            return;
        }

        ShowEnemyTranslatedSpeech(translatedText);

        // Same order as the greeting: FirstDamageDealt stays false if the key or its translation
        // was empty.
        EnemyBattleSpeechData.FirstDamageDealt = true;
    }

    public static void SpeakEnemyLowHealth()
    {
        if (EnemyBattleSpeechData.LowHealth || string.IsNullOrEmpty(CurrentEnemy.BattleSpeechLowHealthTranslationKey))
        {
            return;
        }

        string translatedText = CurrentEnemy.BattleSpeechLowHealthTranslationKey.Translate();

        if (string.IsNullOrEmpty(translatedText))
        {
            return;
        }

        ShowEnemyTranslatedSpeech(translatedText);

        EnemyBattleSpeechData.LowHealth = true;
    }

    public static void SpeakEnemyDying()
    {
        if (EnemyBattleSpeechData.Dying || string.IsNullOrEmpty(CurrentEnemy.BattleSpeechDyingTranslationKey))
        {
            return;
        }

        string translatedText = CurrentEnemy.BattleSpeechDyingTranslationKey.Translate();

        if (string.IsNullOrEmpty(translatedText))
        {
            return;
        }

        ShowEnemyTranslatedSpeech(translatedText);

        EnemyBattleSpeechData.Dying = true;
    }

    /// <summary>
    /// Takes text that is already translated, unlike ShowEnemySpeech, so the Speak methods do not
    /// translate twice.
    /// </summary>
    private static void ShowEnemyTranslatedSpeech(string translatedText)
    {
        EventCallbacks.EventSystem.RaiseEvent(new EventCallbacks.EnemySpeechRequestedEventInfo { SpeechText = translatedText });
    }

}
