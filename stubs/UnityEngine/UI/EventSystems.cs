// Stand-in for Unity's engine API (UnityEngine.EventSystems): EventSystem, event data, handler interfaces, ExecuteEvents, EventTrigger.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems {
    /// <summary>
    /// Imitates Unity's UI event system: the handler interfaces, event-data classes, ExecuteEvents
    /// dispatch up the transform chain, selection in EventSystem, and EventTrigger callbacks.
    /// Pointer input enters only through the static Deliver call. Deliver keeps hover, press and
    /// drag state in statics shared by every EventSystem instance. There is no input module polling
    /// each frame.
    /// </summary>
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerMoveHandler : IEventSystemHandler { void OnPointerMove(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
    public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }
    public interface IUpdateSelectedHandler : IEventSystemHandler { void OnUpdateSelected(BaseEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface IMoveHandler : IEventSystemHandler { void OnMove(AxisEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
    public interface ICancelHandler : IEventSystemHandler { void OnCancel(BaseEventData eventData); }

    public enum MoveDirection { Left, Up, Right, Down, None }
    public enum EventTriggerType {
        PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5, Drop = 6, Scroll = 7,
        UpdateSelected = 8, Select = 9, Deselect = 10, Move = 11, InitializePotentialDrag = 12, BeginDrag = 13, EndDrag = 14,
        Submit = 15, Cancel = 16
    }

    public abstract class UIBehaviour : MonoBehaviour {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() => isActiveAndEnabled;
        protected virtual void OnCanvasGroupChanged() { }
    }

    public abstract class AbstractEventData {
        protected bool m_Used;
        public virtual void Reset() => m_Used = false;
        public virtual bool used => m_Used;
    }

    public class BaseEventData : AbstractEventData {
        private readonly EventSystem m_EventSystem;
        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
        public BaseInputModule currentInputModule => m_EventSystem != null ? m_EventSystem.currentInputModule : null;
        public GameObject selectedObject {
            get => m_EventSystem != null ? m_EventSystem.currentSelectedGameObject : null;
            set { if (m_EventSystem != null) m_EventSystem.SetSelectedGameObject(value, this); }
        }
    }

    public class AxisEventData : BaseEventData {
        public AxisEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 moveVector { get; set; }
        public MoveDirection moveDir { get; set; } = MoveDirection.None;
    }

    public class PointerEventData : BaseEventData {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public GameObject pointerEnter { get; set; }
        public GameObject lastPress { get; private set; }
        public GameObject rawPointerPress { get; set; }
        private GameObject m_PointerPress;
        public GameObject pointerPress {
            get => m_PointerPress;
            set { if (m_PointerPress == value) return; lastPress = m_PointerPress; m_PointerPress = value; }
        }
        public GameObject pointerDrag { get; set; }
        public GameObject pointerClick { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
        public List<GameObject> hovered = new List<GameObject>();
        public bool eligibleForClick { get; set; }
        public int pointerId { get; set; } = -1;
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public Vector2 scrollDelta { get; set; }
        public Vector3 worldPosition { get; set; }
        public Vector3 worldNormal { get; set; }
        public float clickTime { get; set; }
        public int clickCount { get; set; }
        public bool useDragThreshold { get; set; } = true;
        public bool dragging { get; set; }
        public InputButton button { get; set; }
        public override string ToString() => "<b>Position</b>: " + position + " <b>button</b>: " + button + " <b>pointerEnter</b>: " + pointerEnter + " <b>pointerPress</b>: " + pointerPress;
    }

    public struct RaycastResult {
        private GameObject m_GameObject;
        public GameObject gameObject { get => m_GameObject; set => m_GameObject = value; }
        public float distance;
        public float index;
        public int depth;
        public int sortingLayer;
        public int sortingOrder;
        public Vector3 worldPosition;
        public Vector3 worldNormal;
        public Vector2 screenPosition;
        public int displayIndex;
        public void Clear() { this = default; }
        public override string ToString() => gameObject == null ? "" : "Name: " + gameObject.name;
    }

    public static class ExecuteEvents {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);
        public static T ValidateEventData<T>(BaseEventData data) where T : class {
            if (data is T t) return t;
            throw new ArgumentException("Invalid type: " + (data == null ? "null" : data.GetType().Name) + " passed to event expecting " + typeof(T).Name);
        }
        public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } = (h, d) => h.OnPointerEnter(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerExitHandler> pointerExitHandler { get; } = (h, d) => h.OnPointerExit(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, d) => h.OnPointerDown(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, d) => h.OnPointerUp(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IInitializePotentialDragHandler> initializePotentialDrag { get; } = (h, d) => h.OnInitializePotentialDrag(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IBeginDragHandler> beginDragHandler { get; } = (h, d) => h.OnBeginDrag(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IDragHandler> dragHandler { get; } = (h, d) => h.OnDrag(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IEndDragHandler> endDragHandler { get; } = (h, d) => h.OnEndDrag(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IDropHandler> dropHandler { get; } = (h, d) => h.OnDrop(ValidateEventData<PointerEventData>(d));
        public static EventFunction<ISelectHandler> selectHandler { get; } = (h, d) => h.OnSelect(d);
        public static EventFunction<IDeselectHandler> deselectHandler { get; } = (h, d) => h.OnDeselect(d);
        public static EventFunction<ISubmitHandler> submitHandler { get; } = (h, d) => h.OnSubmit(d);
        public static EventFunction<ICancelHandler> cancelHandler { get; } = (h, d) => h.OnCancel(d);

        // Every enabled component of type T on the target, in component order.
        private static List<T> Handlers<T>(GameObject target) where T : IEventSystemHandler {
            var list = new List<T>();
            if (target == null || !target.activeInHierarchy) return list;
            foreach (var c in target.GetComponents<Component>()) {
                if (c is T h && (!(c is Behaviour b) || b.isActiveAndEnabled)) list.Add(h);
            }
            return list;
        }
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler {
            var handlers = Handlers<T>(target);
            foreach (var h in handlers) {
                try { functor(h, eventData); } catch (Exception e) { Debug.LogException(e); }
            }
            return handlers.Count > 0;
        }
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData callbackData, EventFunction<T> callbackFunction) where T : IEventSystemHandler {
            for (Transform t = root == null ? null : root.transform; t != null; t = t.parent) {
                if (Execute(t.gameObject, callbackData, callbackFunction)) return t.gameObject;
            }
            return null;
        }
        public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler => Handlers<T>(go).Count > 0;
        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler {
            for (Transform t = root == null ? null : root.transform; t != null; t = t.parent) {
                if (CanHandleEvent<T>(t.gameObject)) return t.gameObject;
            }
            return null;
        }
    }

    public class EventSystem : UIBehaviour {
        private static readonly List<EventSystem> s_Systems = new List<EventSystem>();
        private static EventSystem s_Current;
        /// <summary>
        /// This getter falls back to the first active registered system and then to a scene search,
        /// caching what it finds. Unity's getter returns only the first registered system, or null
        /// when none is registered.
        /// </summary>
        public static EventSystem current {
            get {
                if (s_Current != null && s_Current.isActiveAndEnabled) return s_Current;
                foreach (var s in s_Systems) if (s != null && s.isActiveAndEnabled) return s_Current = s;
                return s_Current = FindObjectOfType<EventSystem>();
            }
            set { s_Current = value; }
        }

        [SerializeField] private GameObject m_FirstSelected;
        private GameObject m_CurrentSelected;
        private bool m_SelectionGuard;
        public GameObject firstSelectedGameObject { get => m_FirstSelected; set => m_FirstSelected = value; }
        public GameObject currentSelectedGameObject => m_CurrentSelected;
        public GameObject lastSelectedGameObject { get; private set; }
        public bool alreadySelecting => m_SelectionGuard;
        /// <summary>
        /// This is always true here, whereas Unity reports whether the application currently has
        /// focus.
        /// </summary>
        public bool isFocused => true;
        public BaseInputModule currentInputModule => GetComponent<BaseInputModule>();

        protected override void OnEnable() { base.OnEnable(); if (!s_Systems.Contains(this)) s_Systems.Add(this); }
        protected override void OnDisable() { s_Systems.Remove(this); if (s_Current == this) s_Current = null; base.OnDisable(); }
        protected override void Start() {
            base.Start();
            if (m_CurrentSelected == null && m_FirstSelected != null) SetSelectedGameObject(m_FirstSelected);
        }

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer) {
            // A reentrant call made while a selection change is running returns silently here,
            // whereas Unity logs an error before returning.
            if (m_SelectionGuard || selected == m_CurrentSelected) return;
            m_SelectionGuard = true;
            try {
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
                lastSelectedGameObject = m_CurrentSelected;
                m_CurrentSelected = selected;
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
            } finally { m_SelectionGuard = false; }
        }

        /// <summary>
        /// This reads the hover state left by Deliver, whereas Unity asks the current input module
        /// whether the pointer is over an object.
        /// </summary>
        public bool IsPointerOverGameObject() => s_Hovered != null && s_Hovered.activeInHierarchy;
        /// <summary>
        /// The pointer id is ignored, so every pointer gets the same answer, whereas Unity checks
        /// the given pointer.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId) => IsPointerOverGameObject();
        public override string ToString() => "EventSystem, selected: " + m_CurrentSelected;

        // ---- Stand-in only: the host's pointer. Deliver does what Unity's input module does for one pointer event. ----
        private static GameObject s_Hovered, s_Pressed, s_ClickHandler, s_Dragged;

        // kind: click, down, up, enter, exit, select, deselect, begindrag, drag, enddrag, drop, submit, cancel.
        // Returns whether some component handled the event.
        public static bool Deliver(GameObject target, string kind, Vector2 position = default, PointerEventData.InputButton button = PointerEventData.InputButton.Left) {
            var es = current;
            kind = (kind ?? "").ToLowerInvariant().Replace(" ", "").Replace("pointer", "");
            if (kind == "exit") return Exit(target, NewPointer(es, target, position, button));
            if (target == null || !target.activeInHierarchy || !Raycastable(target)) return false;
            var e = NewPointer(es, target, position, button);
            switch (kind) {
                case "click":
                    bool down = Deliver(target, "down", position, button);
                    return Deliver(target, "up", position, button) || down;
                case "down": {
                    e.eligibleForClick = true; e.delta = Vector2.zero; e.dragging = false; e.useDragThreshold = true;
                    e.pressPosition = position; e.pointerPressRaycast = e.pointerCurrentRaycast;
                    var selectHandler = ExecuteEvents.GetEventHandler<ISelectHandler>(target);
                    if (es != null && selectHandler != es.currentSelectedGameObject) es.SetSelectedGameObject(null, e);
                    var pressed = ExecuteEvents.ExecuteHierarchy(target, e, ExecuteEvents.pointerDownHandler);
                    s_ClickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
                    s_Pressed = pressed != null ? pressed : s_ClickHandler;
                    return pressed != null;
                }
                case "up": {
                    e.pointerPress = s_Pressed; e.rawPointerPress = target; e.pointerClick = s_ClickHandler; e.eligibleForClick = true;
                    e.clickCount = 1; e.clickTime = Time.unscaledTime;
                    bool handled = s_Pressed != null
                        ? ExecuteEvents.Execute(s_Pressed, e, ExecuteEvents.pointerUpHandler)
                        : ExecuteEvents.ExecuteHierarchy(target, e, ExecuteEvents.pointerUpHandler) != null;
                    var clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
                    if (clickHandler != null && clickHandler == s_ClickHandler)
                        handled |= ExecuteEvents.Execute(clickHandler, e, ExecuteEvents.pointerClickHandler);
                    s_Pressed = null; s_ClickHandler = null;
                    return handled;
                }
                case "enter": return Enter(target, e);
                case "select": if (es == null) return false; es.SetSelectedGameObject(target, e); return true;
                case "deselect": if (es == null) return false; es.SetSelectedGameObject(null, e); return true;
                case "begindrag": {
                    s_Dragged = ExecuteEvents.GetEventHandler<IDragHandler>(target);
                    if (s_Dragged == null) s_Dragged = ExecuteEvents.GetEventHandler<IBeginDragHandler>(target);
                    e.pointerDrag = s_Dragged; e.pressPosition = position;
                    ExecuteEvents.Execute(s_Dragged, e, ExecuteEvents.initializePotentialDrag);
                    e.dragging = true;
                    return ExecuteEvents.Execute(s_Dragged, e, ExecuteEvents.beginDragHandler);
                }
                case "drag": {
                    var dragged = s_Dragged != null ? s_Dragged : ExecuteEvents.GetEventHandler<IDragHandler>(target);
                    e.pointerDrag = dragged; e.dragging = true;
                    return ExecuteEvents.Execute(dragged, e, ExecuteEvents.dragHandler);
                }
                case "drop":
                    e.pointerDrag = s_Dragged;
                    return ExecuteEvents.ExecuteHierarchy(target, e, ExecuteEvents.dropHandler) != null;
                case "enddrag": {
                    var dragged = s_Dragged != null ? s_Dragged : ExecuteEvents.GetEventHandler<IEndDragHandler>(target);
                    e.pointerDrag = dragged; e.dragging = false; s_Dragged = null;
                    return ExecuteEvents.Execute(dragged, e, ExecuteEvents.endDragHandler);
                }
                case "submit": return ExecuteEvents.ExecuteHierarchy(target, e, ExecuteEvents.submitHandler) != null;
                case "cancel": return ExecuteEvents.ExecuteHierarchy(target, e, ExecuteEvents.cancelHandler) != null;
                default: throw new ArgumentException("EventSystem.Deliver: unknown event kind '" + kind + "'");
            }
        }

        // A raycaster hits an object through its enabled colliders: one whose 2D colliders are all disabled is not under the pointer.
        private static bool Raycastable(GameObject go) {
            var colliders = go.GetComponents<Collider2D>();
            return colliders.Length == 0 || Array.Exists(colliders, c => c.enabled);
        }

        private static PointerEventData NewPointer(EventSystem es, GameObject target, Vector2 position, PointerEventData.InputButton button) {
            var e = new PointerEventData(es) { position = position, button = button, pointerId = -1 - (int)button, pointerEnter = s_Hovered };
            e.pointerCurrentRaycast = new RaycastResult { gameObject = target, screenPosition = position };
            return e;
        }

        private static List<GameObject> Chain(GameObject go) {
            var list = new List<GameObject>();
            for (Transform t = go == null ? null : go.transform; t != null; t = t.parent) list.Add(t.gameObject);
            return list;
        }

        // Enter goes to the target and each parent not already under the pointer; the previous hovered chain gets exits up to the common parent.
        private static bool Enter(GameObject target, PointerEventData e) {
            var oldChain = Chain(s_Hovered);
            var newChain = Chain(target);
            if (s_Hovered == target) return false;
            foreach (var go in oldChain) {
                if (newChain.Contains(go)) break;
                ExecuteEvents.Execute(go, e, ExecuteEvents.pointerExitHandler);
            }
            s_Hovered = target;
            e.pointerEnter = target;
            bool handled = false;
            foreach (var go in newChain) {
                if (oldChain.Contains(go)) break;
                e.hovered.Add(go);
                handled |= ExecuteEvents.Execute(go, e, ExecuteEvents.pointerEnterHandler);
            }
            return handled;
        }

        private static bool Exit(GameObject target, PointerEventData e) {
            bool handled = false;
            foreach (var go in Chain(target)) handled |= ExecuteEvents.Execute(go, e, ExecuteEvents.pointerExitHandler);
            if (s_Hovered == target || s_Hovered == null || target == null || Chain(s_Hovered).Contains(target)) s_Hovered = null;
            e.pointerEnter = null;
            return handled;
        }
    }

    public abstract class BaseInputModule : UIBehaviour {
        protected EventSystem eventSystem => GetComponent<EventSystem>();
        /// <summary>
        /// This creates the BaseInput with new, whereas Unity fetches it from, or adds it as a
        /// component to, the module's own object.
        /// </summary>
        public BaseInput input => m_Input ??= new BaseInput();
        private BaseInput m_Input;
        public abstract void Process();
        public virtual bool IsPointerOverGameObject(int pointerId) => EventSystem.current != null && EventSystem.current.IsPointerOverGameObject(pointerId);
    }
    public class BaseInput : UIBehaviour {
        public virtual Vector2 mousePosition => Input.mousePosition;
        public virtual bool GetMouseButtonDown(int button) => Input.GetMouseButtonDown(button);
        public virtual bool GetMouseButtonUp(int button) => Input.GetMouseButtonUp(button);
        public virtual bool GetMouseButton(int button) => Input.GetMouseButton(button);
        public virtual float GetAxisRaw(string axisName) => Input.GetAxisRaw(axisName);
        public virtual bool GetButtonDown(string buttonName) => Input.GetButtonDown(buttonName);
    }
    public abstract class PointerInputModule : BaseInputModule {
    }
    public class StandaloneInputModule : PointerInputModule {
        /// <summary>
        /// This does nothing, so no mouse, touch or keyboard input is read each frame, whereas
        /// Unity's module processes those events here.
        /// </summary>
        public override void Process() { }
    }

    public abstract class BaseRaycaster : UIBehaviour {
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
        public abstract Camera eventCamera { get; }
    }
    // Raycasts are the host's business (it names the object under the pointer); these keep their settings only.
    public class PhysicsRaycaster : BaseRaycaster {
        public override Camera eventCamera { get { var c = GetComponent<Camera>(); return c != null ? c : Camera.main; } }
        public int depth => 0;
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) { }
    }
    public class Physics2DRaycaster : PhysicsRaycaster { }

    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler,
        IPointerClickHandler, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler,
        IScrollHandler, IUpdateSelectedHandler, ISelectHandler, IDeselectHandler, IMoveHandler, ISubmitHandler, ICancelHandler {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }
        [Serializable] public class Entry {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }
        [SerializeField] private List<Entry> m_Delegates;
        public List<Entry> triggers { get => m_Delegates ??= new List<Entry>(); set => m_Delegates = value; }
        private void Fire(EventTriggerType id, BaseEventData eventData) {
            foreach (var entry in triggers.ToArray()) if (entry != null && entry.eventID == id) entry.callback?.Invoke(eventData);
        }
        public virtual void OnPointerEnter(PointerEventData eventData) => Fire(EventTriggerType.PointerEnter, eventData);
        public virtual void OnPointerExit(PointerEventData eventData) => Fire(EventTriggerType.PointerExit, eventData);
        public virtual void OnPointerDown(PointerEventData eventData) => Fire(EventTriggerType.PointerDown, eventData);
        public virtual void OnPointerUp(PointerEventData eventData) => Fire(EventTriggerType.PointerUp, eventData);
        public virtual void OnPointerClick(PointerEventData eventData) => Fire(EventTriggerType.PointerClick, eventData);
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) => Fire(EventTriggerType.InitializePotentialDrag, eventData);
        public virtual void OnBeginDrag(PointerEventData eventData) => Fire(EventTriggerType.BeginDrag, eventData);
        public virtual void OnDrag(PointerEventData eventData) => Fire(EventTriggerType.Drag, eventData);
        public virtual void OnEndDrag(PointerEventData eventData) => Fire(EventTriggerType.EndDrag, eventData);
        public virtual void OnDrop(PointerEventData eventData) => Fire(EventTriggerType.Drop, eventData);
        public virtual void OnScroll(PointerEventData eventData) => Fire(EventTriggerType.Scroll, eventData);
        public virtual void OnUpdateSelected(BaseEventData eventData) => Fire(EventTriggerType.UpdateSelected, eventData);
        public virtual void OnSelect(BaseEventData eventData) => Fire(EventTriggerType.Select, eventData);
        public virtual void OnDeselect(BaseEventData eventData) => Fire(EventTriggerType.Deselect, eventData);
        public virtual void OnMove(AxisEventData eventData) => Fire(EventTriggerType.Move, eventData);
        public virtual void OnSubmit(BaseEventData eventData) => Fire(EventTriggerType.Submit, eventData);
        public virtual void OnCancel(BaseEventData eventData) => Fire(EventTriggerType.Cancel, eventData);
    }
}
