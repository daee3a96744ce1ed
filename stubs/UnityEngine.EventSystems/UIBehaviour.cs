// Stand-in for the UnityEngine UI module's EventSystems (engine not here).
namespace UnityEngine.EventSystems
{
    /// <summary>Base of the UI components: the engine messages as overridable members.</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }
}
