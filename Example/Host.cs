// The Unity player's part: registers the two scenes, loads the first, and turns typed commands
// into frames, input, button calls and the phone side's callbacks. Tests drive it the same way.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Host turns text commands into Player calls, reflection calls and pointer events, and keeps no
/// state of its own between commands.
/// </summary>
public static class Host
{
    public const string Help =
@"commands (one a line; each but frames/wait/show/quit runs one frame after it):
  frames N | wait SECONDS                 run frames (1/60 s each)
  call Type.Method [args] [on OBJECT]     what a button wired to Type.Method does; args are numbers,
                                          text or names of objects; OBJECT picks the component's object
  click OBJECT                            press the Button on OBJECT
  move X Y | down X Y | drag X Y [STEPS] | up [X Y]   the pointer (screen pixels, 0,0 bottom left)
  ui down|up|begindrag|enddrag OBJECT     a pointer event on a UI object's handlers
  scroll OBJECT X Y                       set a ScrollRect's normalized position
  key KEY                                 press and release a key (e.g. Escape)
  pause | resume                          the app goes to the background and comes back
  send OBJECT METHOD [ARG]                the phone side calls UnitySendMessage
  show OBJECT                             what the screen would show of OBJECT
  quit
OBJECT is a name, a path A/B/C, or name[i] for the i-th object of that name.";

    /// <summary>
    /// The scenes are registered under indices 0 and 1 with their builders before the first scene
    /// loads. One frame then runs before any command is read.
    /// </summary>
    public static void Start(string dataPath, string persistentDataPath)
    {
        Player.SetPaths(dataPath, persistentDataPath);
        Player.RegisterScene(0, "Meni scena", MenuScene.Build);
        Player.RegisterScene(1, "Main scene", DesignScene.Build);
        Player.LoadFirstScene();
        Player.Frame();
    }

    // Runs one command line; returns false on quit.
    public static bool Execute(string line)
    {
        // Blank lines and lines starting with # do nothing and run no frame.
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#")) return true;
        // w[0] is the command word. rest keeps everything after it, inner spaces included, so
        // object names with spaces reach Find whole.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string rest = line.Substring(w[0].Length).Trim();
        // Cases that return inside the switch skip the frame at the end. Cases that break get
        // exactly one Player.Frame.
        switch (w[0])
        {
            case "quit": Player.Quit(); return false;
            case "help": Console.WriteLine(Help); return true;
            case "frames": Player.Frames(int.Parse(w[1])); return true;
            case "wait": Player.Wait(F(w[1])); return true;
            case "show": Show(Find(rest)); return true;
            case "call": Call(rest); break;
            case "click": Find(rest).GetComponent<Button>().onClick.Invoke(); break;
            case "move": Player.MoveMouse(F(w[1]), F(w[2])); break;
            // The pointer moves, one frame runs at the new spot, and only then is the button
            // pressed.
            case "down": Player.MoveMouse(F(w[1]), F(w[2])); Player.Frame(); Player.MouseDown(); break;
            case "up":
                // The pointer moves first only when both X and Y are given. A bare "up" releases
                // wherever the pointer already is.
                if (w.Length > 2) { Player.MoveMouse(F(w[1]), F(w[2])); Player.Frame(); }
                Player.MouseUp();
                break;
            case "drag":
                {
                    // The drag starts from the current mouse position. For 0,0 to 100,0 in 4
                    // steps, frames run at x 25, 50 and 75, and the final move to 100 gets the
                    // trailing frame. With steps at 1 or less, it just jumps.
                    Vector3 from = UnityEngine.Input.mousePosition, to = new Vector3(F(w[1]), F(w[2]), 0);
                    int steps = w.Length > 3 ? int.Parse(w[3]) : 10;
                    for (int i = 1; i < steps; i++) { Player.MoveMouse(from.x + (to.x - from.x) * i / steps, from.y + (to.y - from.y) * i / steps); Player.Frame(); }
                    Player.MoveMouse(to.x, to.y);
                    break;
                }
            // The search for the kind word starts at index 2, after "ui". Everything after that
            // word is the object spec, so "ui down My Button" finds "My Button".
            case "ui": Pointer(w[1], Find(line.Substring(line.IndexOf(w[1], 2) + w[1].Length).Trim())); break;
            // The last two words are X and Y, and the words between the command and them form the
            // name. "scroll My List 0 1" sets My List to (0, 1).
            case "scroll": Find(string.Join(" ", w.Skip(1).Take(w.Length - 3))).GetComponent<ScrollRect>().normalizedPosition = new Vector2(F(w[w.Length - 2]), F(w[w.Length - 1])); break;
            case "key":
                {
                    // The key name is parsed case-insensitively. Down, one frame and up are
                    // followed by the usual trailing frame.
                    KeyCode key = Enum.Parse<KeyCode>(w[1], true);
                    Player.KeyDown(key); Player.Frame(); Player.KeyUp(key);
                    break;
                }
            case "pause": Player.Pause(true); break;
            case "resume": Player.Pause(false); break;
            case "send":
                // Billing answers unpaid: the phone side never reports a purchase.
                if (w[2] == "InAppPurchased") { Console.WriteLine("refused: no purchase is reported here"); return true; }
                // The argument is everything after the method word, spaces included, or an empty
                // string when none is given.
                Player.SendNative(w[1], w[2], w.Length > 3 ? line.Substring(line.IndexOf(w[2], StringComparison.Ordinal) + w[2].Length).Trim() : "");
                break;
            default: Console.WriteLine("unknown command: " + w[0] + " (help lists them)"); return true;
        }
        Player.Frame();
        return true;
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same on every system locale.
    /// </summary>
    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    // A name, a path, or name[i]; active objects first.
    public static GameObject Find(string spec)
    {
        int index = 0;
        if (spec.EndsWith("]") && spec.Contains("["))
        {
            // "Image[2]" gives index 2 and spec "Image". A spec without a trailing [i] keeps index
            // 0.
            index = int.Parse(spec.Substring(spec.LastIndexOf('[') + 1).TrimEnd(']'));
            spec = spec.Substring(0, spec.LastIndexOf('['));
        }
        string[] parts = spec.Split('/');
        // Active objects sort first. OrderBy is stable, so within each group the order of
        // Player.AllObjects is kept.
        List<GameObject> found = Player.AllObjects().Where(g => Matches(g.transform, parts)).OrderBy(g => g.activeInHierarchy ? 0 : 1).ToList();
        if (index >= found.Count) throw new ArgumentException("no object " + spec + (index > 0 ? "[" + index + "]" : ""));
        return found[index];
    }

    static bool Matches(Transform t, string[] parts)
    {
        // The walk compares from the last part upward, so "A/B" matches any B whose parent is A,
        // at any depth. A null parent before the parts run out means no match.
        for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
            if (t == null || t.name != parts[i]) return false;
        return true;
    }

    static void Call(string text)
    {
        string on = null;
        // The last " on " is taken, so only text after it names the target object.
        int onAt = text.LastIndexOf(" on ", StringComparison.Ordinal);
        if (onAt >= 0) { on = text.Substring(onAt + 4).Trim(); text = text.Substring(0, onAt); }
        string[] w = text.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        // Everything before the last dot is the type name, so names containing dots still resolve.
        string typeName = w[0].Substring(0, w[0].LastIndexOf('.')), methodName = w[0].Substring(w[0].LastIndexOf('.') + 1);
        // The type is looked up only in the assembly that holds MenuManager.
        Type type = typeof(MenuManager).Assembly.GetType(typeName) ?? throw new ArgumentException("no type " + typeName);
        string[] args = w.Length > 1 ? w[1].Split(' ', StringSplitOptions.RemoveEmptyEntries) : new string[0];
        // Overloads are tried from the most parameters down, and the first whose arguments all
        // convert is invoked.
        foreach (MethodInfo m in type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).Where(m => m.Name == methodName).OrderByDescending(m => m.GetParameters().Length))
        {
            ParameterInfo[] ps = m.GetParameters();
            // A method may take fewer parameters than there are words, but a parameterless method
            // matches only when no arguments are given, and the reverse.
            if (ps.Length > args.Length || (ps.Length == 0) != (args.Length == 0)) continue;
            object[] values = new object[ps.Length];
            try
            {
                for (int i = 0; i < ps.Length; i++)
                    values[i] = Convert(i == ps.Length - 1 ? string.Join(" ", args.Skip(i)) : args[i], ps[i].ParameterType);
            }
            catch (Exception) { continue; }
            object target = null;
            if (!m.IsStatic)
                target = on != null ? Find(on).GetComponent(type) : Player.AllObjects().OrderBy(g => g.activeInHierarchy ? 0 : 1).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
            if (!m.IsStatic && target == null) throw new ArgumentException("no " + typeName + " in the scene");
            object result;
            try { result = m.Invoke(target, values); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return; }
            // An IEnumerator result is started as a coroutine on the target. Any other non-void
            // result is printed.
            if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
            else if (m.ReturnType != typeof(void)) Console.WriteLine("-> " + result);
            return;
        }
        throw new ArgumentException("no " + typeName + "." + methodName + " that takes " + string.Join(" ", args));
    }

    static object Convert(string arg, Type to)
    {
        if (to == typeof(string)) return arg;
        if (to == typeof(int)) return int.Parse(arg, CultureInfo.InvariantCulture);
        if (to == typeof(float)) return F(arg);
        if (to == typeof(bool)) return bool.Parse(arg);
        // Enum names are matched case-sensitively here, unlike the key command.
        if (to.IsEnum) return Enum.Parse(to, arg);
        if (to == typeof(GameObject)) return Find(arg);
        // Objects and components are resolved through Find, so they accept the same name, path or
        // name[i] forms.
        if (typeof(Component).IsAssignableFrom(to)) return Find(arg).GetComponent(to) ?? throw new ArgumentException(arg + " has no " + to.Name);
        throw new ArgumentException("cannot pass " + arg + " as " + to.Name);
    }

    // The event system hands pointer events to the UI object's handlers, while it is enabled.
    static void Pointer(string kind, GameObject target)
    {
        // Without an enabled event system, nothing is dispatched and only a notice is printed.
        if (EventSystem.current == null || !EventSystem.current.enabled) { Console.WriteLine("(no event system: the pointer is ignored)"); return; }
        // The event's position is the current mouse position. dragging is true only for begindrag.
        var data = new PointerEventData(EventSystem.current) { position = UnityEngine.Input.mousePosition, dragging = kind == "begindrag" };
        // Only components on the target object itself are called. Handlers on its parents or
        // children are not reached.
        foreach (Component c in target.GetComponents<Component>())
        {
            if (kind == "down" && c is IPointerDownHandler d) d.OnPointerDown(data);
            if (kind == "up" && c is IPointerUpHandler u) u.OnPointerUp(data);
            if (kind == "begindrag" && c is IBeginDragHandler b) b.OnBeginDrag(data);
            if (kind == "enddrag" && c is IEndDragHandler e) e.OnEndDrag(data);
        }
    }

    // The screen's stand-in: the object's state and its components' simple fields.
    public static void Show(GameObject g)
    {
        Transform t = g.transform;
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0}: active={1} inHierarchy={2} layer={3} position={4} euler={5} scale={6} children={7}{8}",
            Path(t), g.activeSelf, g.activeInHierarchy, g.layer, t.position, t.eulerAngles, t.localScale, t.childCount,
            Camera.main != null && !(t is RectTransform) ? " screen=" + (Vector2)Camera.main.WorldToScreenPoint(t.position) : ""));
        foreach (Component c in g.GetComponents<Component>())
        {
            if (c is Transform) continue;
            var parts = new List<string>();
            // The walk climbs base types up to Component, with DeclaredOnly at each level, so each
            // member is read once, from the type that declares it.
            for (Type type = c.GetType(); type != typeof(Component) && type != null; type = type.BaseType)
                foreach (MemberInfo m in type.GetMembers(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    object v;
                    // In Unity, reading material or materials on a renderer creates per-renderer
                    // copies, so those are skipped and sharedMaterials are listed below instead.
                    if (c is Renderer && (m.Name == "material" || m.Name == "materials")) continue;
                    // Indexed or write-only properties give null and are left out. A getter that
                    // throws skips just that member.
                    try { v = m is FieldInfo f ? f.GetValue(c) : m is PropertyInfo p && p.GetIndexParameters().Length == 0 && p.CanRead ? p.GetValue(c) : null; }
                    catch (Exception) { continue; }
                    string s = Simple(v);
                    if (s != null) parts.Add(m.Name + "=" + s);
                }
            if (c is Animator an && an.ToString() != "") parts.Add(an.ToString());
            if (c is Renderer r)
                foreach (Material x in r.sharedMaterials.Where(x => x != null))
                    parts.Add("material " + x.name + " _Color " + x.color + " _BaseColor " + x.GetColor("_BaseColor") + string.Concat(x.GetTexturePropertyNames().Select(n => " " + n + "=" + Describe(x.GetTexture(n)))));
            Console.WriteLine("  " + c.GetType().Name + (parts.Count > 0 ? ": " + string.Join(", ", parts) : ""));
        }
    }

    // a texture's name, size and how many of its pixels are painted (alpha above 0)
    static string Describe(Texture t) => t is Texture2D t2 ? t2.name + " " + t2.width + "x" + t2.height + " painted " + t2.GetPixels32().Count(p => p.a > 0) : t?.name;

    /// <summary>
    /// Only strings (cut to 80 characters), simple values, vectors, colors and live Unity objects
    /// (by name) are shown. Everything else returns null and is left out.
    /// </summary>
    static string Simple(object v)
    {
        switch (v)
        {
            case null: return null;
            case string s: return "\"" + (s.Length > 80 ? s.Substring(0, 80) + "..." : s) + "\"";
            case bool or int or float or Enum or Vector2 or Vector3 or Color or Color32: return System.Convert.ToString(v, CultureInfo.InvariantCulture);
            case UnityEngine.Object o: return o ? o.name : null;
            default: return null;
        }
    }

    /// <summary>
    /// Names are joined from the root down, as in "MainCanvas/ColoringMenu/Brushes", which Find
    /// accepts back as a path.
    /// </summary>
    static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
}
