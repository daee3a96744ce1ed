// Stand-in for the UnityEngine UI module (engine not here).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Marks a canvas as hit-testable; no raycasts run without a renderer.</summary>
    public class GraphicRaycaster : UIBehaviour
    {
    }
}
