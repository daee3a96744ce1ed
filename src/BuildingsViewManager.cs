/*
 * Connects the construction menu, the building detail view and the player's progression data, and
 * grants building-related achievements. Selecting a node in the menu hides the menu and opens that
 * building's details; confirming construction there constructs the building, marks the view as
 * constructed and re-checks achievements. Backing out refreshes the menu nodes, which also shows
 * the menu again, and closes the details. Whenever progression reports a constructed building, the
 * menu hides and details open with cost and requirements ignored. Start also checks every
 * achievement once against buildings already constructed.
 */
using Achievements;
using Buildings;
using UnityEngine;

using System;
using System.Collections.Generic;

public class BuildingsViewManager : MonoBehaviour
{
    [SerializeField]
    private ConstructionMenuManager _constructionMenuManager;
    [SerializeField]
    private NadirBuildingViewManager _nadirBuildingViewManager;

    /// <summary>
    /// Read from GameSettings on every access.
    /// </summary>
    private AchievementsParameters AchivmentsParameters => GameSettings.AchievementsParameters;

    private void Start()
    {
        PlayerProfileHelper.PlayerMetaProgressionData.OnBuildingConstructed += PlayerMetaProgressionDataOnBuildingConstructed;
        _constructionMenuManager.OnBuildingSelected += ConstructionMenuManagerOnBuildingSelected;
        _nadirBuildingViewManager.OnBuildingConstructButtonSelected += NadirBuildingViewManagerOnBuildingConstructButtonSelected;
        _nadirBuildingViewManager.OnBackedOut += NadirBuildingViewManagerOnBackedOut;

        // Single building IDs are wrapped in one-item lists so the same all-constructed check
        // serves them.
        List<string> caravelListBuildings = new List<string>();
        caravelListBuildings.Add(AchivmentsParameters.CaravelWreckBuildingId);
        if (IsAllBuildigsConstructed(caravelListBuildings))
        {
            AchievementsHelper.GiveAchievement(AchievementType.ACH_CHAR_HERNAN);
        }

        List<string> hourseGuildListBuildings = new List<string>();
        hourseGuildListBuildings.Add(AchivmentsParameters.ChurchOfTheDragonBuildingId);
        if (IsAllBuildigsConstructed(hourseGuildListBuildings))
        {
            AchievementsHelper.GiveAchievement(AchievementType.ACH_CHAR_VLAD);
        }

        if (IsAllBuildigsConstructed(AchivmentsParameters.JeanneBuildings))
        {
            AchievementsHelper.GiveAchievement(AchievementType.ACH_BUILDINGS_JEANNE);
        }

        if (IsAllBuildigsConstructed(AchivmentsParameters.CortezBuildings))
        {
            AchievementsHelper.GiveAchievement(AchievementType.ACH_BUILDINGS_HERNAN);
        }

        if (IsAllBuildigsConstructed(AchivmentsParameters.VladBuildings))
        {
            AchievementsHelper.GiveAchievement(AchievementType.ACH_BUILDINGS_VLAD);
        }
    }

    private void PlayerMetaProgressionDataOnBuildingConstructed(BuildingData buildingData)
    {
        _constructionMenuManager.HideMenu();
        // Details for a just-constructed building ignore cost and requirements.
        _nadirBuildingViewManager.ShowBuildingDetails(buildingData, ignoreCostAndRequirements: true);
    }

    private void ConstructionMenuManagerOnBuildingSelected(BuildingNodeBehaviour buildingNodeBehaviour)
    {
        // The built state is passed as the ignore-cost-and-requirements flag, so an already built
        // building's details skip them while an unbuilt one shows them.
        bool isAlreadyBuilt = BuildingsHelper.IsBuildingBuilt(buildingNodeBehaviour.BuildingDataHolder);

        _constructionMenuManager.HideMenu();
        _nadirBuildingViewManager.ShowBuildingDetails(buildingNodeBehaviour.BuildingDataHolder.TemporaryBuildingData, isAlreadyBuilt);
    }

    private void NadirBuildingViewManagerOnBuildingConstructButtonSelected(BuildingData buildingData)
    {
        // Construction comes before the achievement checks, so the set checks below already see
        // the new building; the two character achievements here compare the ID directly instead.
        BuildingsHelper.ConstructBuilding(buildingData);
        _nadirBuildingViewManager.SetCurrentBuildingAsConstructed();

        if (buildingData.Id.Equals(AchivmentsParameters.CaravelWreckBuildingId))
        {
            AchievementsHelper.GiveAchievement(AchievementType.ACH_CHAR_HERNAN);
        }

        if (buildingData.Id.Equals(AchivmentsParameters.ChurchOfTheDragonBuildingId))
        {
            AchievementsHelper.GiveAchievement(AchievementType.ACH_CHAR_VLAD);
        }

        if (IsAllBuildigsConstructed(AchivmentsParameters.JeanneBuildings))
        {
            AchievementsHelper.GiveAchievement(AchievementType.ACH_BUILDINGS_JEANNE);
        }

        if (IsAllBuildigsConstructed(AchivmentsParameters.CortezBuildings))
        {
            AchievementsHelper.GiveAchievement(AchievementType.ACH_BUILDINGS_HERNAN);
        }

        if (IsAllBuildigsConstructed(AchivmentsParameters.VladBuildings))
        {
            AchievementsHelper.GiveAchievement(AchievementType.ACH_BUILDINGS_VLAD);
        }
    }

    /// <summary>
    /// Returns true only when every ID is a key in the constructed buildings dictionary; the first
    /// missing ID ends the loop, and an empty list returns true. Example: with A and B constructed,
    /// A and B passes, while A and C fails at C.
    /// </summary>
    public bool IsAllBuildigsConstructed(List<string> buildingsId)
    {
        var constructedBuildings = PlayerProfileData.Instance.PlayerMetaProgressionData.ConstructedBuildings;
        foreach (string id in buildingsId)
        {
            if(!constructedBuildings.ContainsKey(id))
            {
                return false;
            }
        }
        return true;
    }

    private void NadirBuildingViewManagerOnBackedOut()
    {
        // Nodes are refreshed before the details hide, so the menu reappears with current
        // requirements.
        _constructionMenuManager.UpdateBuildingsNodes();
        _nadirBuildingViewManager.HideBuildingDetails();
    }

    private void OnDestroy()
    {
        PlayerProfileHelper.PlayerMetaProgressionData.OnBuildingConstructed -= PlayerMetaProgressionDataOnBuildingConstructed;
    }
}
