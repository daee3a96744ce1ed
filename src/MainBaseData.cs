/*
 * Serializable main-base view state: the camera position, which building category lists are
 * expanded, and the last selected hero id.
 */
using System;
using UnityEngine;

[Serializable]
public class MainBaseData
{
    public Vector3 MainVirtualCameraPosition;
    public bool BuildableCategoryExpanded = true;
    public bool NotBuildableCategoryExpanded = true;
    public bool BuiltCategoryExpanded = true;
    public string PreviouslySelectedHeroId = "";
}
