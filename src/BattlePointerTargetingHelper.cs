/*
 * Finds which stele, if any, lies under the mouse and whether the highlighted hand card can target
 * it. The singleton casts all physics rays from the pointer at most once per frame and caches the
 * hits, so every static query in the same frame reads one shared result. The camera defaults to
 * Camera.main unless SetPointerCamera sets another.
 */
using Assets.Scripts.Tools;
using UnityEngine;

public class BattlePointerTargetingHelper : Singleton<BattlePointerTargetingHelper>
{
    private Camera _pointerCamera;
    private RaycastHit[] _raycastHits;
    /// <summary>
    /// Frame number of the cached hits; -1 means no raycast has run yet.
    /// </summary>
    private int _raycastFrame = -1;
    
    private static RaycastHit[] RaycastHits => Instance.GetPointerRaycastHits();
    private Camera PointerCamera => _pointerCamera ?? (_pointerCamera = Camera.main);
    
    public static bool IsPointerOverTargetableStele(HandCardData highlightedHandCardData, out SacrumProfanumLI targetStele)
    {
        targetStele = null;
        // The RaycastHits property is read on each pass, but after the first read in a frame it
        // returns the cached array.
        for (int i = 0; i < RaycastHits.Length; i++)
        {
            RaycastHit hit = RaycastHits[i];
            SacrumProfanumLI currentStele = hit.transform?.GetComponentInParent<SacrumProfanumLI>();
            if (currentStele == null) continue;

            bool canTarget = CanTargetStela(currentStele, highlightedHandCardData);
            // Only the first hit with a stele in its parents counts, and that stele is handed out
            // even when the card cannot target it.
            targetStele = currentStele;
            return canTarget;
        }

        return false;
    }
    
    public static bool CanTargetStela(SacrumProfanumLI stela, HandCardData cardData)
    {
        if (stela == null || cardData == null)
        {
            return false;
        }
        return DoubleCardHelper.CanUseDoubleCard(cardData.CardListItem.DoubleCard, stela.SelectAbility);
    }
    
    public static void SetPointerCamera(Camera camera)
    {
        Instance._pointerCamera = camera;
    }
    
    
    private RaycastHit[] GetPointerRaycastHits()
    {
        if (_raycastFrame > -1 && _raycastFrame == Time.frameCount)
        {
            return _raycastHits;
        }

        //z is distance from the camera to the object
        Vector3 mousePosVector = new Vector3(Input.mousePosition.x, Input.mousePosition.y,
            SacrumProfanumActionPanel.Instance.transform.position.z - PointerCamera.transform.position.z);
        Vector3 clickPos = PointerCamera.ScreenToWorldPoint(mousePosVector);
        // ScreenToWorldPoint puts the point at the panel's depth in front of the camera. This
        // shift moves it back by the camera-to-panel distance, so for a camera looking along world
        // forward the ray starts at the camera's depth and runs forward through the panel.
        clickPos.z += PointerCamera.transform.position.z - SacrumProfanumActionPanel.Instance.transform.position.z;
        Vector3 targetForward = Vector3.forward;
        _raycastHits = Physics.RaycastAll(clickPos, targetForward);
        _raycastFrame = Time.frameCount;

        return _raycastHits;
    }
}
