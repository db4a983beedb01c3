// Stand-in for the Unity engine's inner loop: the object registry, lifecycle calls by reflection,
// coroutines, delayed calls, destroys and the cloning behind Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<Coroutine> running = new List<Coroutine>();
        static readonly List<(float at, Action action, MonoBehaviour owner)> later = new List<(float, Action, MonoBehaviour)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static bool Building;
        internal static bool InEndOfFrame;
        internal static int CurrentScene;

        internal static void Reset()
        {
            Objects.Clear(); behaviours.Clear(); pendingAwake.Clear(); pendingDestroy.Clear();
            running.Clear(); later.Clear(); Building = false; InEndOfFrame = false;
        }

        internal static void Register(GameObject g) => Objects.Add(g);

        internal static IEnumerable<GameObject> Hierarchy(GameObject g)
        {
            yield return g;
            foreach (Transform c in g.transform.children.ToArray())
                foreach (GameObject d in Hierarchy(c.gameObject)) yield return d;
        }
        internal static List<GameObject> ActiveBefore(GameObject g) => Hierarchy(g).Where(x => x.activeInHierarchy).ToList();

        // Looks a method up by name through the class hierarchy, at any access; params -1 = any count up to 1.
        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            var key = (type, name, parameters);
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && (parameters < 0 ? m.GetParameters().Length <= 1 : m.GetParameters().Length == parameters))
                    .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
            return methods[key] = found;
        }

        internal static object Invoke(MonoBehaviour mb, MethodInfo m, object arg)
        {
            try
            {
                ParameterInfo[] ps = m.GetParameters();
                object[] args = ps.Length == 0 ? new object[0] : new[] { Convert(arg, ps[0].ParameterType) };
                return m.Invoke(mb, args);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        internal static object Convert(object arg, Type to)
        {
            if (arg == null || to.IsInstanceOfType(arg)) return arg;
            if (to.IsEnum) return Enum.Parse(to, arg.ToString());
            return System.Convert.ChangeType(arg, to, System.Globalization.CultureInfo.InvariantCulture);
        }

        internal static void Call(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, arg == null ? 0 : 1);
            if (m != null) Invoke(mb, m, arg);
        }

        internal static void Added(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            behaviours.Add(mb);
            if (Building) pendingAwake.Add(mb);
            else if (mb.gameObject.activeInHierarchy) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (mb.destroyed || mb.awoken) return;
            mb.awoken = true;
            Call(mb, "Awake");
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        // After a scene builder returns: every object exists, then Awake/OnEnable in creation order.
        internal static void FlushAwake()
        {
            Building = false;
            List<MonoBehaviour> list = pendingAwake.ToList();
            pendingAwake.Clear();
            foreach (MonoBehaviour mb in list) if (mb.gameObject.activeInHierarchy) Wake(mb);
        }

        internal static void Activate(GameObject root)
        {
            if (Building) { pendingAwake.AddRange(Hierarchy(root).SelectMany(g => g.components).OfType<MonoBehaviour>()); return; }
            foreach (GameObject g in Hierarchy(root).ToList())
                if (g.activeInHierarchy)
                    foreach (Component c in g.components.ToList()) if (c is MonoBehaviour mb) Wake(mb);
        }

        internal static void ActiveChanged(GameObject g, List<GameObject> before)
        {
            if (Building) return;
            foreach (GameObject x in Hierarchy(g).ToList())
            {
                bool was = before.Contains(x), now = x.activeInHierarchy;
                if (was == now) continue;
                foreach (Component c in x.components.ToList())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                    if (now)
                    {
                        if (!mb.awoken) Wake(mb);
                        else if (mb.enabled) Call(mb, "OnEnable");
                    }
                    else
                    {
                        if (mb.awoken && mb.enabled) Call(mb, "OnDisable");
                        foreach (Coroutine co in mb.coroutines.ToArray()) Stop(co);
                    }
                }
            }
        }

        internal static RectTransform SwapToRect(GameObject g)
        {
            Transform old = g.tr;
            var rt = new RectTransform { localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale };
            g.components[g.components.IndexOf(old)] = rt;
            rt.go = g;
            g.tr = rt;
            rt.parentTransform = old.parentTransform;
            if (old.parentTransform != null) old.parentTransform.children[old.parentTransform.children.IndexOf(old)] = rt;
            foreach (Transform c in old.children) { c.parentTransform = rt; rt.children.Add(c); }
            return rt;
        }

        // ---- frames ----
        internal static void RunStarts()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                List<MonoBehaviour> due = behaviours.Where(b => !b.started && b.awoken && !b.destroyed && b.isActiveAndEnabled).ToList();
                if (due.Count == 0) return;
                foreach (MonoBehaviour mb in due)
                {
                    if (mb.started || mb.destroyed || !mb.isActiveAndEnabled) continue;
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
        }

        internal static void RunUpdates(string method)
        {
            foreach (MonoBehaviour mb in behaviours.ToList())
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Call(mb, method);
        }

        internal static void Broadcast(string method, object arg)
        {
            foreach (MonoBehaviour mb in behaviours.ToList())
                if (mb.awoken && !mb.destroyed && mb.isActiveAndEnabled) Call(mb, method, arg);
        }

        internal static void RunLater()
        {
            foreach (var item in later.Where(l => l.at <= Time.time).ToList())
            {
                later.Remove(item);
                try { item.action(); } catch (Exception e) { Debug.LogException(e); }
            }
        }

        internal static void Later(float seconds, Action action, MonoBehaviour owner) => later.Add((Time.time + seconds, action, owner));

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            if (!mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = mb, routine = routine, methodName = name };
            mb.coroutines.Add(co);
            running.Add(co);
            Step(co);
            return co;
        }

        internal static void Stop(Coroutine co)
        {
            co.done = true;
            running.Remove(co);
            co.owner?.coroutines.Remove(co);
        }

        static void Step(Coroutine co)
        {
            bool moved;
            try { moved = co.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); moved = false; }
            if (!moved || co.done) { Stop(co); return; }
            object y = co.routine.Current;
            if (y is IEnumerator nested) y = StartCoroutine(co.owner, nested, null);
            co.waitingOn = y;
            co.yieldFrame = Time.frameCount;
            co.yieldedInEndOfFrame = InEndOfFrame;
            if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object w = co.waitingOn;
            if (w is WaitForEndOfFrame) return endOfFrame && !(co.yieldedInEndOfFrame && co.yieldFrame == Time.frameCount);
            if (endOfFrame) return false;
            if (w is WaitForSeconds) return Time.time >= co.resumeAt - 1e-6f;
            if (w is Coroutine other) return other.done;
            if (w is CustomYieldInstruction cy) return !cy.keepWaiting;
            if (w is AsyncOperation op) return op.isDone;
            return Time.frameCount > co.yieldFrame;
        }

        internal static void RunCoroutines(bool endOfFrame)
        {
            InEndOfFrame = endOfFrame;
            foreach (Coroutine co in running.ToList())
                if (!co.done && co.owner && Ready(co, endOfFrame)) Step(co);
            InEndOfFrame = false;
        }

        // ---- destroy ----
        internal static void ScheduleDestroy(Object o) { if (o != null && !pendingDestroy.Contains(o)) pendingDestroy.Add(o); }

        internal static void ProcessDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                Object o = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o == null) return;
            // A Transform falls to the last branch and is only marked destroyed, where Unity
            // refuses to destroy a Transform, logs an error and leaves it in place.
            if (o is GameObject g)
            {
                foreach (GameObject x in Hierarchy(g).Reverse().ToList())
                {
                    foreach (Component c in x.components.ToList()) RemoveComponent(c, x.activeInHierarchy);
                    x.destroyed = true;
                    Objects.Remove(x);
                }
                g.transform.parentTransform?.children.Remove(g.transform);
            }
            else if (o is Component c && !(c is Transform))
            {
                RemoveComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void RemoveComponent(Component c, bool active)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (active && mb.awoken && mb.enabled) Call(mb, "OnDisable");
                if (mb.awoken) Call(mb, "OnDestroy");
                foreach (Coroutine co in mb.coroutines.ToArray()) Stop(co);
                later.RemoveAll(l => ReferenceEquals(l.owner, mb));
                behaviours.Remove(mb);
            }
            c.destroyed = true;
        }

        // ---- scenes ----
        internal static void UnloadScene()
        {
            foreach (GameObject g in Objects.Where(x => x.transform.parent == null && x.scene >= 0).ToList()) DestroyNow(g);
            // Clearing the queue drops any Destroy still pending for an object kept across scenes,
            // which Unity would still carry out at the end of the frame.
            pendingDestroy.Clear();
        }

        // ---- Instantiate: a copy of the hierarchy; references inside it point at the copy ----
        internal static GameObject CloneHierarchy(GameObject original)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component from, Component to)>();
            GameObject root = CopyObjects(original, null, map, pairs);
            foreach (var (from, to) in pairs) CopyFields(from, to, map);
            return root;
        }

        static GameObject CopyObjects(GameObject src, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var g = new GameObject(src.name, true) { layer = src.layer, tag = src.tag };
            if (!src.activeSelf) g.SetActiveSilently(false);
            map[src] = g;
            foreach (Component c in src.components)
            {
                if (c.destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType());
                g.Attach(copy);
                if (c is Transform t) { g.tr = (Transform)copy; g.tr.parentTransform = parent; parent?.children.Add(g.tr); }
                map[c] = copy;
                pairs.Add((c, copy));
            }
            Objects.Add(g);
            foreach (Transform child in src.transform.children) CopyObjects(child.gameObject, g.transform, map, pairs);
            foreach (Component c in g.components) if (c is MonoBehaviour mb) behaviours.Add(mb);
            return g;
        }

        // Copies what Unity would serialize: public or [SerializeField] fields of serializable
        // types; the engine's own components copy all fields except [NonSerialized] ones.
        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            bool engineType = from.GetType().Assembly == typeof(Engine).Assembly;
            for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!engineType && !Serializable(f.FieldType)) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.Assembly == typeof(Engine).Assembly) return true;
            // A generic type other than List passes when .NET marks it serializable, so a
            // Dictionary field reaches the clone as the same instance, while Unity does not
            // serialize dictionaries and the clone keeps its field initializer.
            return t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t);
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (map.TryGetValue(value, out object mapped)) return mapped;
            if (value is Array a)
            {
                Array copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            if (value is Events.UnityEventBase ev) return ev.CloneFor(map);
            // An instance of a serializable class comes back unchanged, so the clone shares it
            // with the source (inside arrays and lists too), where Unity serializes such values
            // and gives the clone its own copies.
            return value;
        }
    }
}
