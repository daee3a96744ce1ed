/*
 * Serializable tutorial progress: a count of tutorial battles fought and the set of tutorial ids
 * already shown. MarkTutorialAsSeen adds an id once and raises the static OnTutorialMarkedSeen
 * only on that first add.
 */
using System;
using CoreGame.Data.Characters;
using UnityEngine;

[Serializable]
public class TutorialsData
{
    public int TutorialBattlesFought;

    [SerializeField] private SerializableHashset<string> _shownTutorialsKeys = new SerializableHashset<string>();

    /// <summary>
    /// Finished once the battle count reaches the number of consecutive tutorial hero holders in
    /// settings. For example, 3 holders need 3 battles.
    /// </summary>
    public bool IsTutorialFinished => TutorialBattlesFought >= GameSettings.TutorialsSettings.ConsecutiveTutorialHeroesDataHolders.Length;

    [field: NonSerialized]
    public static event Action<string> OnTutorialMarkedSeen;

    public bool HasTutorialBeenSeen(string key) => _shownTutorialsKeys.Contains(key);

    public void MarkTutorialAsSeen(string key)
    {
        if (_shownTutorialsKeys.Contains(key) == false)
        {
            _shownTutorialsKeys.Add(key);
            OnTutorialMarkedSeen?.Invoke(key);
        }
    }

    /// <summary>
    /// Replaces the seen set without raising any event. Passing false also resets the battle count.
    /// </summary>
    public void ClearAllTutorials(bool justPopups)
    {
        _shownTutorialsKeys = new SerializableHashset<string>();

        if (justPopups == false)
        {
            TutorialBattlesFought = 0;
        }
    }

    public void AssertData()
    {
    }
}
