// Stand-in for Unity's UI package (UnityEngine.EventSystems), written for this project: events are delivered by code, nothing reads a device.
using System;
using System.Collections.Generic;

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

        public virtual bool IsActive() => isActiveAndEnabled;

        public bool IsDestroyed() => this == null;
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) => this.eventSystem = eventSystem;

        public EventSystem eventSystem { get; }
        public bool used { get; private set; }

        public void Use() => used = true;

        public void Reset() => used = false;

        public GameObject selectedObject
        {
            get { return eventSystem != null ? eventSystem.currentSelectedGameObject : null; }
            set
            {
                if (eventSystem != null)
                {
                    eventSystem.SetSelectedGameObject(value, this);
                }
            }
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject rawPointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
        public List<GameObject> hovered = new List<GameObject>();
        public bool eligibleForClick { get; set; }
        public int pointerId { get; set; } = -1;
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public float clickTime { get; set; }
        public int clickCount { get; set; }
        public Vector2 scrollDelta { get; set; }
        public bool useDragThreshold { get; set; }
        public bool dragging { get; set; }
        public InputButton button { get; set; }

        public bool IsPointerMoving() => delta.sqrMagnitude > 0f;
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public BaseRaycaster module;
        public float distance;
        public float index;
        public int depth;
        public int sortingLayer;
        public int sortingOrder;
        public Vector3 worldPosition;
        public Vector3 worldNormal;
        public Vector2 screenPosition;

        public bool isValid => module != null && gameObject != null;

        public void Clear() => this = default(RaycastResult);
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public interface IDropHandler : IEventSystemHandler
    {
        void OnDrop(PointerEventData eventData);
    }

    public interface IScrollHandler : IEventSystemHandler
    {
        void OnScroll(PointerEventData eventData);
    }

    public interface ISelectHandler : IEventSystemHandler
    {
        void OnSelect(BaseEventData eventData);
    }

    public interface IDeselectHandler : IEventSystemHandler
    {
        void OnDeselect(BaseEventData eventData);
    }

    public interface ISubmitHandler : IEventSystemHandler
    {
        void OnSubmit(BaseEventData eventData);
    }

    /// <summary>
    /// Delivers an event to the handlers on a GameObject, as a device's input module would: the
    /// path a test takes to press, drag or click a view.
    /// </summary>
    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static readonly EventFunction<IPointerEnterHandler> pointerEnterHandler = (h, d) => h.OnPointerEnter((PointerEventData)d);
        public static readonly EventFunction<IPointerExitHandler> pointerExitHandler = (h, d) => h.OnPointerExit((PointerEventData)d);
        public static readonly EventFunction<IPointerDownHandler> pointerDownHandler = (h, d) => h.OnPointerDown((PointerEventData)d);
        public static readonly EventFunction<IPointerUpHandler> pointerUpHandler = (h, d) => h.OnPointerUp((PointerEventData)d);
        public static readonly EventFunction<IPointerClickHandler> pointerClickHandler = (h, d) => h.OnPointerClick((PointerEventData)d);
        public static readonly EventFunction<IBeginDragHandler> beginDragHandler = (h, d) => h.OnBeginDrag((PointerEventData)d);
        public static readonly EventFunction<IDragHandler> dragHandler = (h, d) => h.OnDrag((PointerEventData)d);
        public static readonly EventFunction<IEndDragHandler> endDragHandler = (h, d) => h.OnEndDrag((PointerEventData)d);
        public static readonly EventFunction<IDropHandler> dropHandler = (h, d) => h.OnDrop((PointerEventData)d);
        public static readonly EventFunction<IScrollHandler> scrollHandler = (h, d) => h.OnScroll((PointerEventData)d);
        public static readonly EventFunction<ISelectHandler> selectHandler = (h, d) => h.OnSelect(d);
        public static readonly EventFunction<IDeselectHandler> deselectHandler = (h, d) => h.OnDeselect(d);
        public static readonly EventFunction<ISubmitHandler> submitHandler = (h, d) => h.OnSubmit(d);

        /// <summary>Calls each active and enabled handler of type T on the object; true if there was one.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            List<T> handlers = Handlers<T>(target);
            foreach (T handler in handlers)
            {
                // An exception thrown by a handler escapes here and the remaining handlers are not
                // called. Unity catches each exception, logs it and goes on to the next handler.
                functor(handler, eventData);
            }
            return handlers.Count > 0;
        }

        /// <summary>Executes on the object, or on the nearest parent, that handles T.</summary>
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            GameObject handlerObject = GetEventHandler<T>(root);
            if (handlerObject != null)
            {
                Execute(handlerObject, eventData, callbackFunction);
            }
            return handlerObject;
        }

        public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler => Handlers<T>(go).Count > 0;

        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
            {
                if (CanHandleEvent<T>(t.gameObject))
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        private static List<T> Handlers<T>(GameObject go)
        {
            var result = new List<T>();
            if (go == null || !go.activeInHierarchy)
            {
                return result;
            }
            foreach (Component component in go.GetComponents<Component>())
            {
                if (component is T handler && (!(component is Behaviour behaviour) || behaviour.isActiveAndEnabled))
                {
                    result.Add(handler);
                }
            }
            return result;
        }
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        internal static readonly List<BaseRaycaster> Enabled = new List<BaseRaycaster>();

        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);

        public abstract Camera eventCamera { get; }

        protected override void OnEnable()
        {
            base.OnEnable();
            Enabled.Add(this);
        }

        protected override void OnDisable()
        {
            Enabled.Remove(this);
            base.OnDisable();
        }
    }

    /// <summary>
    /// Keeps the selected object and which event system is current, and gathers the hits of the
    /// enabled raycasters (the canvases' GraphicRaycasters), topmost first.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> _systems = new List<EventSystem>();

        [SerializeField] private GameObject m_FirstSelected;
        [NonSerialized] private GameObject _selected;

        public static EventSystem current
        {
            get
            {
                _systems.RemoveAll(s => s == null);
                return _systems.Count > 0 ? _systems[0] : null;
            }
            set
            {
                if (_systems.Remove(value))
                {
                    _systems.Insert(0, value);
                }
            }
        }

        public bool sendNavigationEvents { get; set; } = true;
        public int pixelDragThreshold { get; set; } = 10;

        public GameObject firstSelectedGameObject
        {
            get { return m_FirstSelected; }
            set { m_FirstSelected = value; }
        }

        public GameObject currentSelectedGameObject => _selected;

        public bool alreadySelecting { get; private set; }

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (alreadySelecting || selected == _selected)
            {
                // A nested call made while selecting returns silently in this stub, whereas Unity
                // logs an error before returning.
                return;
            }
            alreadySelecting = true;
            ExecuteEvents.Execute(_selected, pointer, ExecuteEvents.deselectHandler);
            _selected = selected;
            ExecuteEvents.Execute(_selected, pointer, ExecuteEvents.selectHandler);
            alreadySelecting = false;
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (BaseRaycaster raycaster in BaseRaycaster.Enabled.ToArray())
            {
                if (raycaster != null && raycaster.IsActive())
                {
                    raycaster.Raycast(eventData, raycastResults);
                }
            }
            // This stub orders hits by depth and then distance only. Unity's comparer first weighs
            // the raycasters' cameras, sort priorities, sorting layers and sorting orders, and
            // reaches depth and distance later.
            raycastResults.Sort((a, b) => b.depth != a.depth ? b.depth.CompareTo(a.depth) : a.distance.CompareTo(b.distance));
        }

        /// <summary>True when a UI graphic that takes raycasts lies under the mouse.</summary>
        public bool IsPointerOverGameObject(int pointerId = -1)
        {
            var hits = new List<RaycastResult>();
            // This stub makes a fresh raycast at the mouse position, and pointerId only fills in
            // the event. Unity instead asks the current input module whether that pointer's last
            // raycast hit an object.
            RaycastAll(new PointerEventData(this) { pointerId = pointerId, position = Input.mousePosition }, hits);
            return hits.Count > 0;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            _systems.Add(this);
            if (m_FirstSelected != null && _selected == null)
            {
                SetSelectedGameObject(m_FirstSelected);
            }
        }

        protected override void OnDisable()
        {
            _systems.Remove(this);
            base.OnDisable();
        }
    }
}
