// Stand-in for UnityEngine.EventSystems: EventSystem, event data, the handler interfaces, ExecuteEvents and the
// headless pointer (the host hovers and clicks objects; there is no screen to raycast against).
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is dropped, so selectedObject reads EventSystem.current;
        /// Unity's BaseEventData keeps the one it is given and reads that one's selection.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
        public GameObject selectedObject => EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position;
        public InputButton button;
        public GameObject pointerPress;
        public RaycastResult pointerCurrentRaycast;
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public bool isValid => gameObject != null;
    }

    public class BaseInputModule : UIBehaviour { }

    /// <summary>
    /// Only these trigger types exist here; Unity's enum also has drag, drop, scroll, move, submit
    /// and cancel types.
    /// </summary>
    public enum EventTriggerType { PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4, Select = 9, Deselect = 10 }

    /// <summary>Calls the callbacks set for each event type it receives (how a scene wires a method to Select, PointerEnter…).</summary>
    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, ISelectHandler, IDeselectHandler
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }
        public class Entry { public EventTriggerType eventID = EventTriggerType.PointerClick; public TriggerEvent callback = new TriggerEvent(); }
        public List<Entry> triggers = new List<Entry>();

        void Execute(EventTriggerType id, BaseEventData data) { foreach (var e in triggers.ToArray()) if (e.eventID == id) e.callback.Invoke(data); }
        public virtual void OnPointerEnter(PointerEventData eventData) => Execute(EventTriggerType.PointerEnter, eventData);
        public virtual void OnPointerExit(PointerEventData eventData) => Execute(EventTriggerType.PointerExit, eventData);
        public virtual void OnPointerDown(PointerEventData eventData) => Execute(EventTriggerType.PointerDown, eventData);
        public virtual void OnPointerUp(PointerEventData eventData) => Execute(EventTriggerType.PointerUp, eventData);
        public virtual void OnPointerClick(PointerEventData eventData) => Execute(EventTriggerType.PointerClick, eventData);
        public virtual void OnSelect(BaseEventData eventData) => Execute(EventTriggerType.Select, eventData);
        public virtual void OnDeselect(BaseEventData eventData) => Execute(EventTriggerType.Deselect, eventData);
    }

    /// <summary>Finds handlers on a GameObject (or up its parents) and calls them, as Unity's ExecuteEvents.</summary>
    internal static class ExecuteEvents
    {
        public delegate void EventFunction<T>(T handler, BaseEventData eventData);

        static List<T> Handlers<T>(GameObject go)
        {
            var list = new List<T>();
            if (go == null) return list;
            foreach (var c in go.GetComponents<Component>())
                if (c is T h && (!(c is Behaviour b) || b.isActiveAndEnabled)) list.Add(h);
            return list;
        }

        public static bool Execute<T>(GameObject target, BaseEventData data, EventFunction<T> f) where T : IEventSystemHandler
        {
            var list = Handlers<T>(target);
            foreach (var h in list) f(h, data);
            return list.Count > 0;
        }

        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (var t = root != null ? root.transform : null; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Count > 0) return t.gameObject;
            return null;
        }

        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData data, EventFunction<T> f) where T : IEventSystemHandler
        {
            var go = GetEventHandler<T>(root);
            Execute(go, data, f);
            return go;
        }
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem _current;
        /// <summary>The object the host pointer is over (set by PointerEnter/PointerExit from the host).</summary>
        static GameObject _pointerOver;
        GameObject _selected;
        bool _selecting;

        public static EventSystem current
        {
            // Found by a search on first read and then kept; in Unity an EventSystem becomes
            // current when it is enabled.
            get { if (_current == null) _current = FindObjectOfType<EventSystem>(); return _current; }
            set => _current = value;
        }
        public bool sendNavigationEvents = true;
        public GameObject currentSelectedGameObject => _selected;
        public BaseInputModule currentInputModule => GetComponent<BaseInputModule>();

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));

        public void SetSelectedGameObject(GameObject selected, BaseEventData data)
        {
            if (_selecting) { Debug.LogError("Attempting to select " + selected + " while already selecting an object."); return; }
            _selecting = true;
            if (selected != _selected)
            {
                ExecuteEvents.Execute<IDeselectHandler>(_selected, data, (h, d) => h.OnDeselect(d));
                _selected = selected;
                ExecuteEvents.Execute<ISelectHandler>(selected, data, (h, d) => h.OnSelect(d));
            }
            _selecting = false;
        }

        /// <summary>
        /// True while the host pointer is on an object; Unity asks the input module whether the
        /// pointer is over something its raycasters hit.
        /// </summary>
        public bool IsPointerOverGameObject() => _pointerOver != null;

        /// <summary>
        /// Ignores the event data's position: the result is only the object the host pointer is on,
        /// or nothing, whereas Unity asks every raycaster in the scene.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            if (_pointerOver != null) raycastResults.Add(PointerRaycast());
        }

        internal static RaycastResult PointerRaycast() => new RaycastResult { gameObject = _pointerOver != null ? _pointerOver : null };

        static PointerEventData NewPointerData(GameObject go) => new PointerEventData(current)
        {
            position = Input.mousePosition,
            button = PointerEventData.InputButton.Left,
            pointerCurrentRaycast = new RaycastResult { gameObject = go }
        };

        // ----- host side (EngineHost.Click / PointerEnter / PointerExit forward here) -----

        /// <summary>Left press and release on go, as the input module does: deselect if the selection changes,
        /// pointer down up the hierarchy, pointer up, then click when the click handler is the pressed object.</summary>
        internal static void HostClick(GameObject go)
        {
            var data = NewPointerData(go);
            var es = current;
            if (es != null && ExecuteEvents.GetEventHandler<ISelectHandler>(go) != es.currentSelectedGameObject) es.SetSelectedGameObject(null, data);
            var pressed = ExecuteEvents.ExecuteHierarchy<IPointerDownHandler>(go, data, (h, d) => h.OnPointerDown((PointerEventData)d));
            if (pressed == null) pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            data.pointerPress = pressed;
            ExecuteEvents.Execute<IPointerUpHandler>(pressed, data, (h, d) => h.OnPointerUp((PointerEventData)d));
            if (pressed != null && pressed == ExecuteEvents.GetEventHandler<IPointerClickHandler>(go))
                ExecuteEvents.Execute<IPointerClickHandler>(pressed, data, (h, d) => h.OnPointerClick((PointerEventData)d));
        }

        /// <summary>The pointer moves onto go: exit from the previous object, enter on go and each of its parents.</summary>
        internal static void HostPointerEnter(GameObject go)
        {
            // Exit and enter go to every ancestor of both objects, shared ones included, so moving
            // between siblings gives their parent an exit and then an enter; Unity stops at the
            // common ancestor.
            if (_pointerOver != null && _pointerOver != go) HostPointerExit(_pointerOver);
            _pointerOver = go;
            var data = NewPointerData(go);
            for (var t = go.transform; t != null; t = t.parent)
                ExecuteEvents.Execute<IPointerEnterHandler>(t.gameObject, data, (h, d) => h.OnPointerEnter((PointerEventData)d));
        }

        /// <summary>The pointer leaves go: exit on go and each of its parents.</summary>
        internal static void HostPointerExit(GameObject go)
        {
            var data = NewPointerData(go);
            if (_pointerOver == go) _pointerOver = null;
            for (var t = go.transform; t != null; t = t.parent)
                ExecuteEvents.Execute<IPointerExitHandler>(t.gameObject, data, (h, d) => h.OnPointerExit((PointerEventData)d));
        }

        internal static void HostReset() { _current = null; _pointerOver = null; }
    }
}
