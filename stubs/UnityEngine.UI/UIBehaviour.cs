// Stands in for UnityEngine.EventSystems.UIBehaviour: the base of every UI component, with the
// lifecycle messages as protected virtual methods (the engine calls them by name).
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }

        public virtual bool IsActive() => isActiveAndEnabled;

        // True when no enabled CanvasGroup on this object or above it turns the given flag off.
        internal bool StandInGroupsAllow(bool forClicks)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !(forClicks ? group.interactable : group.blocksRaycasts))
                    return false;
            }
            return true;
        }
    }
}
