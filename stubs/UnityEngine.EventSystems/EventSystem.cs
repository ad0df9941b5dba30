// Stand-ins for UnityEngine.EventSystems (Unity is not available here): UIBehaviour, the base of the UI components
// with Unity's overridable messages, the pointer enter/exit and select handlers and their event data, and the
// EventSystem that the data belongs to, which keeps the selected object. There are no raycasts: the start (example/)
// sends pointer events itself.
using UnityEngine;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        /// <summary>
        /// Active in the hierarchy and enabled.
        /// </summary>
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    /// <summary>
    /// The scene's event system; current is the one enabled first. It keeps the selected object, which a new selection
    /// tells (ISelectHandler).
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        private static readonly System.Collections.Generic.List<EventSystem> s_liEventSystems = new System.Collections.Generic.List<EventSystem>();

        public static EventSystem current
        {
            get { return s_liEventSystems.Count > 0 ? s_liEventSystems[0] : null; }
        }

        public GameObject currentSelectedGameObject { get; private set; }

        /// <summary>
        /// Whether a selection is being made (during SetSelectedGameObject).
        /// </summary>
        public bool alreadySelecting { get; private set; }

        public void SetSelectedGameObject(GameObject _goSelected)
        {
            if (alreadySelecting || _goSelected == currentSelectedGameObject)
            {
                return;
            }
            alreadySelecting = true;
            currentSelectedGameObject = _goSelected;
            if (_goSelected != null)
            {
                foreach (ISelectHandler handler in _goSelected.GetComponents<ISelectHandler>())
                {
                    handler.OnSelect(new BaseEventData(this));
                }
            }
            alreadySelecting = false;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_liEventSystems.Add(this);
        }

        protected override void OnDisable()
        {
            s_liEventSystems.Remove(this);
            base.OnDisable();
        }
    }

    public class BaseEventData
    {
        protected readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem _eventSystem)
        {
            m_EventSystem = _eventSystem;
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem _eventSystem) : base(_eventSystem)
        {
        }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData _eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData _eventData);
    }

    public interface ISelectHandler : IEventSystemHandler
    {
        void OnSelect(BaseEventData _eventData);
    }
}
