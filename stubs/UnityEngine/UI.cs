// Stand-in engine: uGUI (UnityEngine.UI), the event system (UnityEngine.EventSystems) and
// UnityEvent (UnityEngine.Events). Values are kept; buttons invoke their listeners; the event
// system's raycast answers with what the host marks as under the pointer.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public interface ICanvasRaycastFilter { bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera); }
    /// <summary>
    /// WorldSpace is 1 here. Unity's RenderMode has ScreenSpaceCamera at 1 and WorldSpace at 2, so
    /// the numeric values do not match.
    /// </summary>
    public enum RenderMode { ScreenSpaceOverlay, WorldSpace }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1;
    }
    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
    }
    public class CanvasRenderer : Component
    {
        // what is drawn for the graphic: its vertices after its object's vertex effects
        public List<UIVertex> vertices { get; private set; } = new List<UIVertex>();
        public void SetVertices(List<UIVertex> v) { vertices = v; }
    }
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
        public static UIVertex simpleVert { get { return new UIVertex { color = new Color32(255, 255, 255, 255) }; } }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }
    public class UnityEvent : UnityEventBase
    {
        List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void Invoke() { foreach (UnityAction c in calls.ToArray()) c(); }
        // Instantiate's copy: each call made by `copy` (one on an object of the copied tree goes to its copy)
        internal UnityEvent Copy(Converter<Delegate, Delegate> copy) { var e = (UnityEvent)MemberwiseClone(); e.calls = calls.ConvertAll(c => (UnityAction)copy(c)); return e; }
    }
    public class UnityEvent<T0> : UnityEventBase, ICloneable
    {
        List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void Invoke(T0 arg) { foreach (UnityAction<T0> c in calls.ToArray()) c(arg); }
        public object Clone() { var e = (UnityEvent<T0>)MemberwiseClone(); e.calls = new List<UnityAction<T0>>(calls); return e; }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public struct RaycastResult
    {
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem currentSystem;
        public static EventSystem current { get { return currentSystem ? currentSystem : (currentSystem = FindObjectOfType<EventSystem>()); } set { currentSystem = value; } }
        // what the host marks as under the pointer, topmost first
        public readonly List<GameObject> underPointer = new List<GameObject>();
        void OnEnable() { currentSystem = this; }
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> results)
        {
            // Each result is an empty RaycastResult that names no object, so callers learn only
            // how many objects are under the pointer. Unity's results carry the hit gameObject.
            foreach (GameObject go in underPointer)
                if (go && go.activeInHierarchy && Hits(go, eventData.position)) results.Add(new RaycastResult());
        }
        // an object is hit unless an enabled raycast filter on it or above it turns the point down
        static bool Hits(GameObject go, Vector2 at)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
                foreach (Component c in t.GetComponents<Component>())
                    if (c is ICanvasRaycastFilter && (!(c is Behaviour) || ((Behaviour)c).enabled) && !((ICanvasRaycastFilter)c).IsRaycastLocationValid(at, null)) return false;
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public CanvasRenderer canvasRenderer { get { return GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>(); } }
        /// <summary>
        /// An empty body in this stub, unlike Unity, where this marks the graphic for a vertex
        /// rebuild before the next draw.
        /// </summary>
        public virtual void SetVerticesDirty() { }
        // Before drawing, the canvas rebuilds the graphic: its own vertices, then each vertex
        // effect on its object in order
        internal void Rebuild()
        {
            var verts = new List<UIVertex>();
            OnFillVBO(verts);
            foreach (Component c in GetComponents<Component>())
                if (c is IVertexModifier) ((IVertexModifier)c).ModifyVertices(verts);
            canvasRenderer.SetVertices(verts);
        }
        protected virtual void OnFillVBO(List<UIVertex> vbo) { }
    }
    public class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; }
        public float lineSpacing { get; set; } = 1;
        // a fontSize square of four vertices for each character (a newline too), along its line
        protected override void OnFillVBO(List<UIVertex> vbo)
        {
            // Font glyphs, metrics and alignment are ignored in this stub, and every character
            // gets the same square, unlike Unity's Text, which lays out the font's glyphs. For
            // "ab" at size 14 the squares start at x 0 and x 14.
            int column = 0, line = 0;
            foreach (char ch in text ?? "")
            {
                float x = column * fontSize, y = -line * fontSize * lineSpacing;
                foreach (Vector2 corner in new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, -1), new Vector2(0, -1) })
                {
                    UIVertex v = UIVertex.simpleVert;
                    v.position = new Vector3(x + corner.x * fontSize, y + corner.y * fontSize, 0);
                    v.color = color;
                    vbo.Add(v);
                }
                if (ch == '\n') { line++; column = 0; } else column++;
            }
        }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        float fill = 1;
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public virtual bool IsInteractable() { return interactable; }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        /// <summary>
        /// Unity's Button also ignores clicks other than the left mouse button. PointerEventData
        /// here has no button to check.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { if (IsActive() && IsInteractable()) onClick.Invoke(); }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1;
        float v;
        public float value { get { return v; } set { float n = Mathf.Clamp(value, minValue, maxValue); if (n == v) return; v = n; onValueChanged.Invoke(v); } }
    }

    public class ScrollRect : UIBehaviour
    {
        public enum MovementType { Unrestricted, Elastic }
        public MovementType movementType { get; set; } = MovementType.Elastic;
    }

    public class LayoutGroup : UIBehaviour
    {
    }
    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 spacing { get; set; }
        public int constraintCount { get; set; } = 2;
    }

    public interface IVertexModifier { void ModifyVertices(List<UIVertex> verts); }

    // A vertex effect on a Graphic; ModifyVertices changes the graphic's vertices
    public abstract class BaseVertexEffect : UIBehaviour, IVertexModifier
    {
        public Graphic graphic { get { return GetComponent<Graphic>(); } }
        public abstract void ModifyVertices(List<UIVertex> verts);
    }

    public class Shadow : BaseVertexEffect
    {
        public Color effectColor { get; set; } = new Color(0, 0, 0, 0.5f);
        public Vector2 effectDistance { get; set; } = new Vector2(1, -1);
        public bool useGraphicAlpha { get; set; } = true;
        // a shadow copy of each vertex, offset by effectDistance, ahead of the originals
        public override void ModifyVertices(List<UIVertex> verts)
        {
            if (!IsActive()) return;
            int n = verts.Count;
            for (int i = 0; i < n; i++)
            {
                UIVertex v = verts[i];
                verts.Add(v);
                v.position += (Vector3)effectDistance;
                Color32 c = effectColor;
                if (useGraphicAlpha) c.a = (byte)(c.a * verts[i].color.a / 255);
                v.color = c;
                verts[i] = v;
            }
        }
    }
}
