/*
 * Drives a fixed three-slot hero roster in which each slot pairs a hero data holder with a
 * position behaviour, and two lookups map between them. Awake subscribes to every slot's
 * highlight, click and downlight events and marks all slots locked. Show then selects the
 * previously chosen hero, or the first one, and only after that unlocks the heroes reported as
 * unlocked, so listeners of OnHeroSelected still see the older lock state. Selecting a slot
 * refreshes every slot's indicator and raises OnHeroSelected once for the chosen hero. Hovering a
 * locked slot shows a tooltip naming the unlocking building, or a prologue or future-update
 * message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGame.Characters;
using Extensions;
using Tools;
using UnityEngine;

public class CharacterSelectionPanelRosterManager : MonoBehaviour
{
    /// <summary>
    /// When true, clicking a locked slot still selects it; when false, clicks on locked slots are
    /// ignored by RosterPositionBehaviourOnClicked.
    /// </summary>
    [SerializeField]
    private bool _canSelectLocked = true;

    [HeaderAttribute("Jeanne")]
    [SerializeField]
    private HeroDataHolder _jeanneDataHolder = null;
    [SerializeField]
    private CharacterSelectionPanelRosterPositionBehaviour _rosterPositionBehaviourJeanne = null;

    [HeaderAttribute("Hernan")]
    [SerializeField]
    private HeroDataHolder _hernanDataHolder = null;
    [SerializeField]
    private CharacterSelectionPanelRosterPositionBehaviour _rosterPositionBehaviourHernan = null;

    [HeaderAttribute("Oscar")]
    [SerializeField]
    private HeroDataHolder _oscarDataHolder = null;
    [SerializeField]
    private CharacterSelectionPanelRosterPositionBehaviour _rosterPositionBehaviourOscar = null;

    /// <summary>
    /// Localization term for the tooltip on a locked but unlockable hero; TranslateAndReplace
    /// inserts the unlocking building's name.
    /// </summary>
    [SerializeField, I2.Loc.TermsPopup("")]
    private string _unlockHeroBuildingKey = "UI/CityView_CharacterSelection_CharacterUnlockTooltip";
    [SerializeField, I2.Loc.TermsPopup("")]
    private string _unavailableInPrologueKey = "UI/UI_UnavailablePrologue";
    [SerializeField, I2.Loc.TermsPopup("")]
    private string _unavailableUntilUpdateKey = "UI/UI_AvailableFutureUpdate";
    
    public event Action<HeroDataHolder> OnHeroSelected;

    /// <summary>
    /// Yields the holders in the fixed order Jeanne, Hernan, Oscar, with a new iterator on each
    /// enumeration, so First() always returns Jeanne's holder.
    /// </summary>
    public IEnumerable<HeroDataHolder> AllAvailableHeroes
    {
        get
        {
            yield return _jeanneDataHolder;
            yield return _hernanDataHolder;
            yield return _oscarDataHolder;
        }
    }

    /// <summary>
    /// Same slot order as AllAvailableHeroes; this is the order SelectRosterPositionBehaviour
    /// visits, while the panel reorders slots by sibling index for navigation.
    /// </summary>
    public IEnumerable<CharacterSelectionPanelRosterPositionBehaviour> RosterPositionBehaviours
    {
        get
        {
            yield return _rosterPositionBehaviourJeanne;
            yield return _rosterPositionBehaviourHernan;
            yield return _rosterPositionBehaviourOscar;
        }
    }

    #region Unity methods

    private void Awake()
    {
        _rosterPositionBehaviourJeanne.OnHighlighted += RosterPositionBehaviourOnHighlighted;
        _rosterPositionBehaviourJeanne.OnClicked     += RosterPositionBehaviourOnClicked;
        _rosterPositionBehaviourJeanne.OnDownlighted += RosterPositionBehaviourOnDownlighted;
        _rosterPositionBehaviourHernan.OnHighlighted += RosterPositionBehaviourOnHighlighted;
        _rosterPositionBehaviourHernan.OnClicked     += RosterPositionBehaviourOnClicked;
        _rosterPositionBehaviourHernan.OnDownlighted += RosterPositionBehaviourOnDownlighted;
        _rosterPositionBehaviourOscar.OnHighlighted  += RosterPositionBehaviourOnHighlighted;
        _rosterPositionBehaviourOscar.OnClicked      += RosterPositionBehaviourOnClicked;
        _rosterPositionBehaviourOscar.OnDownlighted  += RosterPositionBehaviourOnDownlighted;

        // Every slot starts locked, and only Awake ever locks a slot, so a hero unlocked by a
        // later Show stays unlocked for this component's lifetime.
        foreach (HeroDataHolder heroDataHolder in AllAvailableHeroes)
        {
            SetLockedHero(heroDataHolder, true);
        }
    }

    #endregion
    
    public void Initialize()
    {
    }

    public void Show()
    {
        var previouslySelectedHeroId = PlayerProfileHelper.PlayerMetaProgressionData.MainBaseData.PreviouslySelectedHeroId;
        HeroDataHolder heroDataHolder = null;
        foreach (HeroDataHolder availableHeroDataHolder in AllAvailableHeroes)
        {
            // Equals is called on the hero's id, so a null stored id simply matches nothing and
            // falls through to the first hero.
            if (availableHeroDataHolder.Hero.Id.Equals(previouslySelectedHeroId))
            {
                heroDataHolder = availableHeroDataHolder;
                break;
            }
        }

        if (heroDataHolder == null)
        {
            heroDataHolder = AllAvailableHeroes.First();
        }
        
        // Raises OnHeroSelected before the unlock loop below runs.
        SelectHero(heroDataHolder);

        var unlockedHeroesCollection = CharactersHelper.GetUnlockedHeroeDataHolders();
        foreach (HeroDataHolder unlockedHeroDataHolder in unlockedHeroesCollection)
        {
            SetLockedHero(unlockedHeroDataHolder, false);
        }
    }

    public void SelectNextHero()
    {
    }

    public void SelectPreviousHero()
    {
    }

    /// <summary>
    /// Maps the holder to its slot through GetRosterPositionBehaviour, so an unrecognised id ends
    /// up selecting Jeanne's slot.
    /// </summary>
    public void SelectHero(HeroDataHolder targetHeroDataHolder)
    {
        CharacterSelectionPanelRosterPositionBehaviour targetRosterPositionBehaviour =
            GetRosterPositionBehaviour(targetHeroDataHolder);
        SelectRosterPositionBehaviour(targetRosterPositionBehaviour);
    }

    /// <summary>
    /// Only changes the slot's IsLocked flag and locked indicator; the current selection is left
    /// untouched.
    /// </summary>
    public void SetLockedHero(HeroDataHolder targetHeroDataHolder,
                              bool                     lockedState)
    {
        GetRosterPositionBehaviour(targetHeroDataHolder).SetLockedState(lockedState);
    }

    #region Callbacks

    /// <summary>
    /// Unlocked slots get no tooltip. For a locked slot, an unlockable hero gets the building-based
    /// message and any other hero gets the prologue or future-update message, depending on the
    /// build.
    /// </summary>
    private void RosterPositionBehaviourOnHighlighted(CharacterSelectionPanelRosterPositionBehaviour rosterPositionBehaviour)
    {
        if (!rosterPositionBehaviour.IsLocked)
        {
            return;
        }

        var forHero = GetHeroDataHolder(rosterPositionBehaviour);
        var canBeUnlocked = CharactersHelper.CanHeroBeUnlocked(forHero);

        if (canBeUnlocked)
        {
            // Scans every character-unlock module of every game building for one whose
            // HeroesToUnlock contains this holder. The break leaves only the innermost loop, so
            // when several modules list the hero, the last one found is kept.
            Buildings.BuildingDataHolder buildingDataHolder = null;
            Buildings.CharacterUnlockBuildingModuleDataHolder
                characterUnlockBuildingModuleDataHolder = null;
            foreach (Buildings.BuildingDataHolder searchingBuildingDataHolder in
                Buildings.BuildingsHelper.AllGameBuildings)
            {
                foreach (Buildings.CharacterUnlockBuildingModuleDataHolder characterUnlockBuldingModuleDataHolder in Buildings.BuildingsHelper
                    .GetBuildingModuleDataHolders<Buildings.CharacterUnlockBuildingModuleDataHolder>(
                        searchingBuildingDataHolder).Where(buildingModuleDataHolder => buildingModuleDataHolder != null))
                {
                    if (characterUnlockBuldingModuleDataHolder.HeroesToUnlock != null)
                    {
                        foreach (HeroDataHolder heroDataHolder in characterUnlockBuldingModuleDataHolder
                            .HeroesToUnlock)
                        {
                            if (heroDataHolder == forHero)
                            {
                                buildingDataHolder = searchingBuildingDataHolder;
                                characterUnlockBuildingModuleDataHolder =
                                    characterUnlockBuldingModuleDataHolder;
                                break;
                            }
                        }
                    }
                }
            }

            // No building lists the hero, so the tooltip falls back to the same messages as a hero
            // that cannot be unlocked.
            if (buildingDataHolder == null || characterUnlockBuildingModuleDataHolder == null)
            {
                if (GameSettings.VersionSettings.IsProlog)
                {
                    GlobalTooltip.ShowTooltip("", _unavailableInPrologueKey.Translate(), rosterPositionBehaviour.transform.position);
                    return;
                }
                
                GlobalTooltip.ShowTooltip("", _unavailableUntilUpdateKey.Translate(), rosterPositionBehaviour.transform.position);
                
            }
            else
            {
                GlobalTooltip.ShowTooltip("", _unlockHeroBuildingKey.TranslateAndReplace(buildingDataHolder.TemporaryBuildingData.Name), rosterPositionBehaviour.transform.position);
            }
            return;
        }

        if (GameSettings.VersionSettings.IsProlog)
        {
            GlobalTooltip.ShowTooltip("", _unavailableInPrologueKey.Translate(), rosterPositionBehaviour.transform.position);
            return;
        }
        GlobalTooltip.ShowTooltip("", _unavailableUntilUpdateKey.Translate(), rosterPositionBehaviour.transform.position);
    }

    /// <summary>
    /// With _canSelectLocked true, both locked and unlocked slots get selected; with it false, only
    /// unlocked ones do.
    /// </summary>
    private void RosterPositionBehaviourOnClicked(CharacterSelectionPanelRosterPositionBehaviour rosterPositionBehaviour)
    {
        if (_canSelectLocked || !rosterPositionBehaviour.IsLocked)
        {
            SelectRosterPositionBehaviour(rosterPositionBehaviour);
        }
    }

    /// <summary>
    /// Hides the shared global tooltip whatever the slot's lock state, since highlighting may or
    /// may not have opened one.
    /// </summary>
    private void RosterPositionBehaviourOnDownlighted(CharacterSelectionPanelRosterPositionBehaviour rosterPositionBehaviour)
    {
        GlobalTooltip.HideTooltip();
    }

    #endregion

    #region Helper methods

    /// <summary>
    /// Every slot's indicator is set on each call, so exactly one slot shows as selected. The event
    /// fires only for the slot that matches the target; a target outside the roster would deselect
    /// all slots and raise nothing.
    /// </summary>
    private void SelectRosterPositionBehaviour(CharacterSelectionPanelRosterPositionBehaviour targetRosterPositionBehaviour)
    {
        foreach (CharacterSelectionPanelRosterPositionBehaviour rosterPositionBehaviour in
            RosterPositionBehaviours)
        {
            bool shouldBeSelectedNow = rosterPositionBehaviour == targetRosterPositionBehaviour;
            rosterPositionBehaviour.SetSelectionState(shouldBeSelectedNow);

            if (shouldBeSelectedNow)
            {
                RaiseHeroSelectedEvent(GetHeroDataHolder(rosterPositionBehaviour));
            }
        }
    }

    /// <summary>
    /// Matches by HeroId against Hernan and then Oscar; any other id, including Jeanne's or an
    /// unknown one, returns Jeanne's slot.
    /// </summary>
    private CharacterSelectionPanelRosterPositionBehaviour GetRosterPositionBehaviour(HeroDataHolder targetHeroDataHolder)
    {
        if (targetHeroDataHolder.HeroId.Equals(_hernanDataHolder.HeroId))
            return _rosterPositionBehaviourHernan;
        if (targetHeroDataHolder.HeroId.Equals(_oscarDataHolder.HeroId))
            return _rosterPositionBehaviourOscar;

        return _rosterPositionBehaviourJeanne;
    }

    /// <summary>
    /// Compares slot references; any behaviour other than Hernan's or Oscar's, including one from
    /// outside the roster, maps to Jeanne's holder.
    /// </summary>
    private HeroDataHolder GetHeroDataHolder(CharacterSelectionPanelRosterPositionBehaviour targetRosterPositionBehaviour)
    {
        if (targetRosterPositionBehaviour == _rosterPositionBehaviourHernan)
            return _hernanDataHolder;
        if (targetRosterPositionBehaviour == _rosterPositionBehaviourOscar)
            return _oscarDataHolder;

        return _jeanneDataHolder;
    }

    private void RaiseHeroSelectedEvent(HeroDataHolder heroDataHolder)
    {
        OnHeroSelected?.Invoke(heroDataHolder);
    }

    #endregion
}
