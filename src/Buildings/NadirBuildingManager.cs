/*
 * Drives one building marker in a scene: which model objects are shown and whether its Cinemachine
 * camera takes over. On Awake it checks whether the linked building is built, shows the
 * constructed objects to match, hides the semi-constructed ones, and registers itself with
 * BuildingsHelper. SetAsActive raises the camera priority and shows the semi-constructed objects
 * only while the building is unbuilt. SetAsInactive restores the remembered priority and hides
 * those objects. Both play the camera-moving sound.
 */
using Cinemachine;
using Extensions;
using System.Linq;
using UnityEngine;

namespace Buildings
{
    public class NadirBuildingManager : MonoBehaviour
    {
        public BuildingDataHolder ConnectedBuildingDataHolder;
        
        [SerializeField]
        private CinemachineVirtualCamera _virtualCamera;

        [SerializeField]
        private GameObject[] _semiConstructedBuildingObjects;

        [SerializeField]
        private GameObject[] _constructedBuildingObjects;

        private bool _isConstructed;

        private int _defaultVirtualCameraPriority;
        
        private void Awake()
        {
            if (ConnectedBuildingDataHolder == null)
            {
                Debug.LogWarning($"Nadir building marker: {name} doesn't have a building data holder attached.");
                // Without a data holder the marker is never registered and none of its objects are
                // toggled.
                return;
            }
            
            // The priority is captured before any SetAsActive call, so SetAsInactive can restore
            // this exact value.
            _defaultVirtualCameraPriority = _virtualCamera.Priority;

            _isConstructed = BuildingsHelper.IsBuildingBuilt(ConnectedBuildingDataHolder);

            SetActiveStateToSemiConstructedBuildingObjects(false);
            SetActiveStateToConstructedBuildingObjects(_isConstructed);

            BuildingsHelper.RegisterNadirBuildingMarker(this);
        }

        public void SetAsConstructed()
        {
            // The flag is kept so that a later SetAsActive does not show the semi-constructed
            // objects again.
            _isConstructed = true;

            SetActiveStateToSemiConstructedBuildingObjects(false);
            SetActiveStateToConstructedBuildingObjects(true);
        }
        
        public void SetAsActive()
        {
            // This is a relative increase. Example: a default of 5 becomes 15, and a second call
            // without SetAsInactive gives 25, yet SetAsInactive still restores 5.
            _virtualCamera.Priority += 10;

            SetActiveStateToSemiConstructedBuildingObjects(!_isConstructed);
            
            AudioManager.PlayOneShotSfxStatic(GameSettings.GeneralAudioSettings.CameraMovingAudioEvent, 0f);
        }

        public void SetAsInactive()
        {
            _virtualCamera.Priority = _defaultVirtualCameraPriority;

            SetActiveStateToSemiConstructedBuildingObjects(false);
            
            AudioManager.PlayOneShotSfxStatic(GameSettings.GeneralAudioSettings.CameraMovingAudioEvent, 0f);
        }

        private void SetActiveStateToSemiConstructedBuildingObjects(bool newActiveState)
        {
            // Null entries in the array are skipped.
            foreach (var buildingObject in _semiConstructedBuildingObjects.Where(buildingObject => buildingObject != null))
            {
                buildingObject.SetActive(newActiveState);
            }
        }

        private void SetActiveStateToConstructedBuildingObjects(bool newActiveState)
        {
            foreach (var buildingObject in _constructedBuildingObjects.Where(buildingObject => buildingObject != null))
            {
                buildingObject.SetActive(newActiveState);
            }
        }
    }
}
