/*
 * When the left mouse button is released, this casts a ray from the city camera through the
 * cursor. If it hits an object under a NadirBuildingManager, that building is selected in the
 * construction menu. Clicks over UI are ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MainBaseCityViewBuildingsDetector : MonoBehaviour
{
    [SerializeField] private Camera _cityCamera;
    [SerializeField] private ConstructionMenuManager _constructionMenuManager;

    private void Start()
    {
        SingletonMonoBehaviour<Tools.InputManager>.Instance.RegisterKeyUpCallback(OnPointerClick, KeyCode.Mouse0);
    }

    private void OnPointerClick()
    {
        if (EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }
        
        Vector3 mousePosition = Input.mousePosition;

        // The bool result is not used; on a miss, hit keeps its default with a null transform,
        // which the next check catches.
        Physics.Raycast(_cityCamera.ScreenPointToRay(mousePosition), out var hit);
        if (hit.transform == null)
        {
            return;
        }
        
        // Searches the hit object and its parents, so colliders on child objects still find their
        // building.
        var nadirBuilding = hit.transform.GetComponentInParent<Buildings.NadirBuildingManager>();
        if (nadirBuilding != null)
        {
            _constructionMenuManager.SelectBuildingFromCityView(nadirBuilding);
        }
    }
}
