// Stand-in for the Unity engine: UnityEvents, the EventSystem and the uGUI components that src/ uses
// (UnityEngine.Events, UnityEngine.EventSystems, UnityEngine.UI, Canvas and RectTransformUtility).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    /// <summary>
    /// Mimics Unity's UnityEvents, pointer routing and a few uGUI controls. EventSystem.Process
    /// turns the host's left mouse button into down, drag, up, click and drop calls on the topmost
    /// raycast-target Graphic, and the controls react by changing their values and invoking their
    /// events. Unlike Unity's StandaloneInputModule, it reads only button 0 and sends no enter,
    /// exit or scroll events.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        /// <summary>Calls set up in a scene: a target object, a method name and an optional fixed argument.</summary>
        internal List<(Object target, string method, object arg, bool hasArg)> persistent = new List<(Object, string, object, bool)>();

        /// <summary>Host hook: what a scene file holds as a persistent listener.</summary>
        public void AddPersistentCall(Object target, string methodName) => persistent.Add((target, methodName, null, false));
        public void AddPersistentCall(Object target, string methodName, object argument) => persistent.Add((target, methodName, argument, true));

        internal UnityEventBase CloneFor(Func<object, object> remap)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var p in persistent) copy.persistent.Add(((Object)remap(p.target), p.method, remap(p.arg), p.hasArg));
            return copy;
        }

        protected void InvokePersistent(object dynamicArg, bool hasDynamic)
        {
            foreach (var p in persistent.ToList())
            {
                if (p.target == null) continue;
                object arg = p.hasArg ? p.arg : dynamicArg;
                bool withArg = p.hasArg || hasDynamic;
                MethodInfo m = p.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(x => x.Name == p.method && x.GetParameters().Length == (withArg ? 1 : 0)).FirstOrDefault()
                    ?? p.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == p.method && x.GetParameters().Length == 0);
                if (m == null) { Host.ReportError(new MissingMethodException(p.target.GetType().Name + "." + p.method)); continue; }
                try { m.Invoke(p.target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
                catch (Exception e) { Host.ReportError(e); }
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke()
        {
            // Each persistent and runtime call is wrapped, so an exception is reported and the
            // remaining calls still run. Unity's UnityEvent.Invoke lets the exception propagate
            // and skips the calls after it.
            InvokePersistent(null, false);
            foreach (var l in listeners.ToList())
            {
                try { l(); } catch (Exception e) { Host.ReportError(e); }
            }
        }
    }

    public abstract class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0, true);
            foreach (var l in listeners.ToList())
            {
                try { l(arg0); } catch (Exception e) { Host.ReportError(e); }
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public Vector2 delta { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public bool dragging { get; set; }
        public bool eligibleForClick { get; set; }
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    /// <summary>Routes the host's pointer to the topmost UI graphic under it, while enabled.</summary>
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current => Host.AllComponents().OfType<EventSystem>().FirstOrDefault(e => e.enabled);
        public int pixelDragThreshold = 10;
        static PointerEventData data;
        static Vector2 last;

        public bool IsPointerOverGameObject() => RaycastTop(Input.mousePosition) != null;

        internal static void Process()
        {
            EventSystem es = current;
            if (es == null) { data = null; return; }
            Vector2 pos = Input.mousePosition;
            if (Input.GetMouseButtonDown(0))
            {
                GameObject hit = RaycastTop(pos);
                data = new PointerEventData { position = pos, pressPosition = pos, eligibleForClick = true };
                GameObject press = ExecuteHierarchy<IPointerDownHandler>(hit, data, h => h.OnPointerDown(data));
                data.pointerPress = press ?? GetEventHandler<IPointerClickHandler>(hit);
                data.pointerDrag = GetEventHandler<IDragHandler>(hit);
                last = pos;
            }
            if (data == null) return;
            if (Input.GetMouseButton(0))
            {
                data.position = pos;
                if (data.pointerDrag != null && !data.dragging && (pos - data.pressPosition).magnitude >= es.pixelDragThreshold)
                {
                    Execute<IBeginDragHandler>(data.pointerDrag, h => h.OnBeginDrag(data));
                    data.dragging = true;
                    if (data.pointerPress != data.pointerDrag)
                    {
                        Execute<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
                        data.eligibleForClick = false;
                        data.pointerPress = null;
                    }
                }
                if (data.dragging && pos != last)
                {
                    data.delta = pos - last;
                    Execute<IDragHandler>(data.pointerDrag, h => h.OnDrag(data));
                }
                last = pos;
            }
            if (Input.GetMouseButtonUp(0))
            {
                GameObject hit = RaycastTop(pos);
                data.position = pos;
                Execute<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
                if (data.pointerPress != null && data.eligibleForClick && data.pointerPress == GetEventHandler<IPointerClickHandler>(hit))
                    Execute<IPointerClickHandler>(data.pointerPress, h => h.OnPointerClick(data));
                if (data.dragging)
                {
                    ExecuteHierarchy<IDropHandler>(hit, data, h => h.OnDrop(data));
                    Execute<IEndDragHandler>(data.pointerDrag, h => h.OnEndDrag(data));
                }
                data = null;
            }
        }

        static bool Receives(Component c) => !(c is Behaviour b) || b.isActiveAndEnabled;

        internal static bool Execute<T>(GameObject go, Action<T> call)
        {
            if (go == null) return false;
            // Those that receive are gathered first, so a handler that hides the object does not
            // keep the others beside it from their call.
            var receivers = go.GetComponents<T>().Where(h => Receives((Component)(object)h)).ToList();
            foreach (var h in receivers)
                try { call(h); } catch (Exception e) { Host.ReportError(e); }
            return receivers.Count > 0;
        }

        static GameObject ExecuteHierarchy<T>(GameObject go, PointerEventData d, Action<T> call)
        {
            GameObject handler = GetEventHandler<T>(go);
            if (handler != null) Execute(handler, call);
            return handler;
        }

        public static GameObject GetEventHandler<T>(GameObject go)
        {
            for (Transform t = go?.transform; t != null; t = t.parent)
                if (t.gameObject.GetComponents<T>().Any(h => Receives((Component)(object)h))) return t.gameObject;
            return null;
        }

        /// <summary>The topmost raycast target graphic under a screen point.</summary>
        public static GameObject RaycastTop(Vector2 screen)
        {
            Camera cam = Camera.main;
            int order = 0;
            var ranks = new Dictionary<GameObject, int>();
            void Walk(Transform t) { ranks[t.gameObject] = order++; foreach (Transform c in t) Walk(c); }
            foreach (var root in Host.sceneObjects.Where(g => g.transform.parent == null).ToList()) Walk(root.transform);
            // Any enabled Canvas ancestor is enough here, while in Unity the canvas also needs a
            // GraphicRaycaster component before its graphics can be hit.
            return Host.AllComponents().OfType<UI.Graphic>()
                .Where(g => g.raycastTarget && g.isActiveAndEnabled && g.transform is RectTransform)
                .Select(g => (g, canvas: g.GetComponentInParent<Canvas>()))
                .Where(x => x.canvas != null && x.canvas.enabled)
                .Where(x => ((RectTransform)x.g.transform).ContainsWorld(x.canvas.renderMode == RenderMode.ScreenSpaceOverlay || cam == null
                    ? (Vector3)screen : cam.ScreenToWorldPoint(new Vector3(screen.x, screen.y, x.g.transform.position.z - cam.transform.position.z))))
                .OrderByDescending(x => x.canvas.sortingOrder)
                .ThenByDescending(x => ranks.TryGetValue(x.g.gameObject, out int r) ? r : 0)
                .Select(x => x.g.gameObject).FirstOrDefault();
        }
    }
}

namespace UnityEngine
{
    /// <summary>
    /// Unity's RenderMode also has WorldSpace, but here a canvas is only overlay or camera.
    /// </summary>
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1 }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode = RenderMode.ScreenSpaceCamera;
        public int sortingOrder;
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            // This always returns true, whereas Unity returns false when the screen ray does not
            // meet the rectangle's plane.
            if (cam == null) { worldPoint = screenPoint; return true; }
            worldPoint = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z - cam.transform.position.z));
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple = 0, Filled = 3 }
        public Sprite sprite { get; set; }
        public Sprite overrideSprite { get => overrideValue ?? sprite; set => overrideValue = value; }
        Sprite overrideValue;
        public Type type = Type.Simple;
        float fill = 1;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
        public void SetNativeSize()
        {
            Sprite s = overrideSprite;
            // The sprite's pixel size becomes sizeDelta directly, whereas Unity divides it by the
            // sprite's pixels per unit over the canvas reference pixels per unit. The two agree
            // only when both are 100.
            if (s != null && rectTransform != null) rectTransform.sizeDelta = new Vector2(s.rect.width, s.rect.height);
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public virtual bool IsInteractable() => interactable;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        ButtonClickedEvent click = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => click; set => click = value; }
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            click.Invoke();
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        internal void NotifyOn(Toggle on)
        {
            foreach (var t in Host.AllComponents().OfType<Toggle>().Where(t => t.group == this && t != on && t.isOn)) t.isOn = false;
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;
        bool on;
        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (on && group != null) group.NotifyOn(this);
                onValueChanged.Invoke(on);
            }
        }
        public void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            if (isOn && group != null && !group.allowSwitchOff) return;
            isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        /// <summary>
        /// Setting minValue or maxValue leaves value untouched here, whereas Unity clamps the
        /// current value again and may invoke onValueChanged.
        /// </summary>
        public float minValue = 0, maxValue = 1;
        public bool wholeNumbers;
        float currentValue;
        public float value
        {
            get => currentValue;
            set
            {
                float clamped = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) clamped = Mathf.RoundToInt(clamped);
                if (clamped == currentValue) return;
                currentValue = clamped;
                onValueChanged.Invoke(currentValue);
            }
        }
    }

    /// <summary>Moves its content with a drag, along the allowed axes.</summary>
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform content { get; set; }
        public bool horizontal = true, vertical = true;
        public void OnBeginDrag(PointerEventData eventData) { }
        public void OnEndDrag(PointerEventData eventData) { }
        /// <summary>
        /// Content follows the full pointer movement mapped through Camera.main, with no bounds,
        /// elasticity or inertia. Unity's default Elastic movement pulls content back inside the
        /// viewport.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
            if (content == null) return;
            Camera cam = Camera.main;
            Vector3 a = cam.ScreenToWorldPoint(eventData.position - eventData.delta), b = cam.ScreenToWorldPoint(eventData.position);
            Vector3 d = b - a;
            content.position += new Vector3(horizontal ? d.x : 0, vertical ? d.y : 0, 0);
        }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
        protected abstract void Layout(List<RectTransform> children);

        internal static void LayoutAll()
        {
            foreach (var g in Host.AllComponents().OfType<LayoutGroup>().Where(g => g.enabled).ToList())
                g.Layout(g.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).OfType<RectTransform>().ToList());
        }
    }

    /// <summary>Places children in cells from the upper left, filling rows first.</summary>
    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Vector2 spacing { get; set; }
        public Constraint constraint = Constraint.Flexible;
        /// <summary>
        /// Unity's constraintCount setter keeps the count at 1 or more, while this field accepts 0
        /// or less.
        /// </summary>
        public int constraintCount = 2;

        protected override void Layout(List<RectTransform> children)
        {
            if (children.Count == 0) return;
            Rect r = ((RectTransform)transform).rect;
            int columns;
            if (constraint == Constraint.FixedColumnCount) columns = constraintCount;
            else if (constraint == Constraint.FixedRowCount) columns = Mathf.CeilToInt(children.Count / (float)constraintCount);
            else columns = Math.Max(1, (int)((r.width - padding.left - padding.right + spacing.x + 0.001f) / (cellSize.x + spacing.x)));
            for (int i = 0; i < children.Count; i++)
            {
                RectTransform c = children[i];
                int ix = i % columns, iy = i / columns;
                c.anchorMin = c.anchorMax = new Vector2(0, 1);
                c.sizeDelta = cellSize;
                c.anchoredPosition = new Vector2(padding.left + ix * (cellSize.x + spacing.x) + c.pivot.x * cellSize.x,
                                                 -(padding.top + iy * (cellSize.y + spacing.y) + (1 - c.pivot.y) * cellSize.y));
            }
        }
    }
}
