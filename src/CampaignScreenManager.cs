using System.Collections;
using UnityEngine;

/// <summary>
/// The campaign floor screen's hero row and character screens.
/// </summary>
public class CampaignScreenManager : SingletonMonoBehaviour<CampaignScreenManager>
{
    [SerializeField] private FloorHeroListItem _heroListItem;
    [SerializeField] private CharacterScreensManager _characterScreensManager;

    public CharacterScreensManager CharacterScreensManager => _characterScreensManager;

    private void Start()
    {
        InitHeroesListItems();
    }

    /// <summary>
    /// Rebuilds the hero row from the campaign hero, so HP, armour and avatar changes show.
    /// </summary>
    public void InitHeroesListItems()
    {
        _heroListItem.Init(GameData.Current.CampaignData.Hero);
    }

    /// <summary>
    /// Runs as a coroutine and ends when the hero row's healing effect has played.
    /// </summary>
    public IEnumerator ShowHealingAnimation(int hpToRestore)
    {
        yield return _heroListItem.ShowHealingAnimation(hpToRestore);
    }
}
