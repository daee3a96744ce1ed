#pragma warning disable 1591
#pragma warning disable 0649 // variable declared but not assigned

namespace Rewired.Integration.UnityUI {
    using UnityEngine;
    using UnityEngine.EventSystems;

    /// <summary>
    /// Mouse = 0 is the default value.
    /// </summary>
    public enum PointerEventType {
        Mouse,
        Touch
    }
}
