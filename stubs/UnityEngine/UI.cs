// Stand-in for Unity's UI, event system and UnityEvent: the components the game's scripts touch.
// Nothing is laid out or drawn; rects come from the sizes the scene sets, and a Graphic builds its
// quad only when asked (BuildMesh), passing it through its mesh effects.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        // What the inspector wires: target, method name and a fixed argument; kept by Instantiate.
        internal List<(Object target, string method, object arg)> persistent = new List<(Object, string, object)>();

        public void AddPersistentListener(Object target, string method, object argument = null) => persistent.Add((target, method, argument));

        protected void InvokePersistent(object dynamicArg)
        {
            foreach (var (target, method, arg) in persistent.ToList())
            {
                if (!target) continue;
                object value = arg ?? dynamicArg;
                if (target is MonoBehaviour mb)
                {
                    MethodInfo m = Engine.FindMethod(mb.GetType(), method, value == null ? 0 : 1);
                    if (m == null) Debug.LogError("Missing method " + method + " on " + mb.GetType().Name);
                    else Engine.Invoke(mb, m, value);
                }
                else
                {
                    MethodInfo m = target.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (value == null ? 0 : 1));
                    try { m?.Invoke(target, value == null ? new object[0] : new[] { Engine.Convert(value, m.GetParameters()[0].ParameterType) }); }
                    catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                }
            }
        }

        internal UnityEventBase CloneFor(Dictionary<object, object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            copy.persistent = persistent.Select(p => (map.TryGetValue(p.target, out object t) ? (Object)t : p.target, p.method, p.arg)).ToList();
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke()
        {
            InvokePersistent(null);
            foreach (UnityAction call in listeners.ToList())
                try { call(); } catch (Exception e) { Debug.LogException(e); }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
            foreach (UnityAction<T0> call in listeners.ToList())
                try { call(arg0); } catch (Exception e) { Debug.LogException(e); }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    // The last enabled one is current; disabling it removes it, as in Unity.
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        internal static void Clear() => systems.Clear();
        public static EventSystem current
        {
            get => systems.Count > 0 ? systems[0] : null;
            set { if (value == null) return; systems.Remove(value); systems.Insert(0, value); }
        }
        void OnEnable() { if (!systems.Contains(this)) systems.Add(this); }
        void OnDisable() => systems.Remove(this);
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is dropped in this stub; Unity's BaseEventData keeps it and
        /// reaches the current input module and selected object through it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position;
        public bool dragging;
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
        public Vector2 uv0;
    }

    public class VertexHelper
    {
        readonly List<UIVertex> vertices = new List<UIVertex>();
        readonly List<int> indices = new List<int>();
        public int currentVertCount => vertices.Count;
        public void Clear() { vertices.Clear(); indices.Clear(); }
        public void PopulateUIVertex(ref UIVertex vertex, int i) => vertex = vertices[i];
        public void SetUIVertex(UIVertex vertex, int i) => vertices[i] = vertex;
        public void AddVert(Vector3 position, Color32 color, Vector2 uv0) => vertices.Add(new UIVertex { position = position, color = color, uv0 = uv0 });
        public void AddTriangle(int a, int b, int c) { indices.Add(a); indices.Add(b); indices.Add(c); }
        internal List<UIVertex> Vertices => vertices.ToList();
    }

    public interface IMeshModifier { void ModifyMesh(VertexHelper verts); }

    public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
        protected Graphic graphic => GetComponent<Graphic>();
        public abstract void ModifyMesh(VertexHelper vh);
    }

    public abstract class Graphic : UIBehaviour
    {
        static Material defaultGraphicMaterial;
        public Color color = Color.white;
        [SerializeField] Material m_Material;

        /// <summary>
        /// The default material here has a null shader; in Unity it comes from the canvas default
        /// material, which carries the built-in UI shader.
        /// </summary>
        public static Material defaultMaterial => defaultGraphicMaterial ??= new Material((Shader)null) { name = "Default UI Material" };
        public virtual Material material { get => m_Material ?? defaultMaterial; set => m_Material = value; }
        public RectTransform rectTransform => transform as RectTransform;

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            // Without a RectTransform this stub falls back to a 100 by 100 quad centred on the
            // object; in Unity every Graphic requires a RectTransform.
            Rect r = rectTransform != null ? rectTransform.rect : new Rect(-50, -50, 100, 100);
            vh.Clear();
            vh.AddVert(new Vector3(r.x, r.y), color, new Vector2(0, 0));
            vh.AddVert(new Vector3(r.x, r.y + r.height), color, new Vector2(0, 1));
            vh.AddVert(new Vector3(r.x + r.width, r.y + r.height), color, new Vector2(1, 1));
            vh.AddVert(new Vector3(r.x + r.width, r.y), color, new Vector2(1, 0));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        // The mesh the canvas would draw: the quad of the rect, through each enabled mesh effect.
        public List<UIVertex> BuildMesh()
        {
            var vh = new VertexHelper();
            OnPopulateMesh(vh);
            foreach (Component c in gameObject.GetComponents<Component>())
                if (c is IMeshModifier m && !(c is Behaviour b && !b.enabled)) m.ModifyMesh(vh);
            return vh.Vertices;
        }
    }

    public class MaskableGraphic : Graphic { }

    /// <summary>
    /// This stub's Image builds the same plain rect quad as any Graphic, so sprite and
    /// preserveAspect leave its mesh unchanged. Unity's Image shapes its mesh from the sprite.
    /// </summary>
    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public bool preserveAspect;
    }

    /// <summary>
    /// This stub's Text yields one quad for its whole rect, whatever its string or font; Unity's
    /// Text builds a quad for each visible glyph.
    /// </summary>
    public class Text : MaskableGraphic
    {
        public string text = "";
        public Font font;
        public bool supportRichText = true;
    }

    /// <summary>
    /// Nothing in this stub clicks the button, so onClick runs only when invoked directly; Unity's
    /// Button invokes it on a pointer click or submit while it is interactable.
    /// </summary>
    public class Button : UIBehaviour
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public abstract class LayoutGroup : UIBehaviour { }
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup { public float spacing; }
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing;
        public int constraintCount = 2;
    }

    // onValueChanged fires when a position is set, and in the frame after the content's active
    // children change (Unity re-lays the content out then).
    public class ScrollRect : UIBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }
        public RectTransform content;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        [SerializeField] Vector2 m_NormalizedPosition = new Vector2(0, 1);
        [NonSerialized] int lastChildCount;

        public Vector2 normalizedPosition { get => m_NormalizedPosition; set { m_NormalizedPosition = value; onValueChanged.Invoke(value); } }
        public float horizontalNormalizedPosition { get => m_NormalizedPosition.x; set => normalizedPosition = new Vector2(value, m_NormalizedPosition.y); }
        public float verticalNormalizedPosition { get => m_NormalizedPosition.y; set => normalizedPosition = new Vector2(m_NormalizedPosition.x, value); }

        internal static void LateWork()
        {
            foreach (ScrollRect s in Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<ScrollRect>()).ToList())
            {
                if (!s.enabled || s.content == null) continue;
                int count = s.content.children.Count(c => c.gameObject.activeSelf);
                if (count == s.lastChildCount) continue;
                s.lastChildCount = count;
                s.onValueChanged.Invoke(s.m_NormalizedPosition);
            }
        }
    }
}

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool blocksRaycasts = true;
        public bool interactable = true;
    }

    public class Canvas : Behaviour { }
}

namespace UnityEngine.Networking
{
    // The game imports this namespace but calls nothing in it.
    public class UnityWebRequest { }
}
