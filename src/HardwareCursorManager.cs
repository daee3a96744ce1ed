/*
 * Sets the hardware cursor image from CursorData. It listens to CursorChanged, and on each frame
 * while the cursor is visible it reports the left mouse button as Clicked or Idle through
 * CursorData.SetState. UpdateCursor skips repeats of the last applied type and state, then
 * SetCursorState picks the clicked or idle texture and hotspot from the set for that type.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class HardwareCursorManager : MonoBehaviour
{

    [System.Serializable]
    public class CursorTextureSet
    {
        public Texture2D IdleTexture;
        public Vector2 IdleHotspot;
        [Space(5)]
        public Texture2D ClickedTexture;
        public Vector2 ClickedHotspot;
    }

    public CursorTextureSet Normal;
    public CursorTextureSet Attack;
    public CursorTextureSet RangedAttack;
    public CursorTextureSet Activate;

    private CursorType _lastType;
    private CursorState _lastState;
    /// <summary>
    /// Stays false until the first event, so the first call is applied even if it matches the
    /// default type and state values.
    /// </summary>
    private bool _hasApplied;

    void Awake()
    {
        CursorData.CursorChanged += UpdateCursor;
    }

    void OnDestroy()
    {
        CursorData.CursorChanged -= UpdateCursor;
    }

    void Update()
    {
        if (Cursor.visible)
        {
            CursorData.SetState(Input.GetMouseButton(0) ? CursorState.Clicked : CursorState.Idle);
        }
    }

    void UpdateCursor(CursorType type, CursorState state)
    {
        if (_hasApplied && _lastType == type && _lastState == state)
        {
            return;
        }

        _hasApplied = true;
        _lastState = state;
        _lastType = type;
        // A type without a case here is still recorded as last, so the cursor keeps its previous
        // image.
        switch (type)
        {
            case CursorType.Normal:
                SetCursorState(Normal, state);
                break;
            case CursorType.Attack:
                SetCursorState(Attack, state);
                break;
            case CursorType.RangedAttack:
                SetCursorState(RangedAttack, state);
                break;
            case CursorType.Activate:
                SetCursorState(Activate, state);
                break;
        }
    }

    void SetCursorState(CursorTextureSet set, CursorState state)
    {
        Texture2D texture;
        Vector2 hotspot;

        if (state == CursorState.Clicked)
        {
            texture = set.ClickedTexture;
            hotspot = set.ClickedHotspot;
        }
        else
        {
            texture = set.IdleTexture;
            hotspot = set.IdleHotspot;
        }

        Cursor.SetCursor(texture, hotspot, CursorMode.Auto);
    }
}
