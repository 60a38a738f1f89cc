// The host example: does Unity's part for the game. It reads the settings, builds each scene when it
// is loaded, steps the player loop and feeds the player's input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Drives the game without the editor. Launch resets the engine loop and every static field of the
/// game's assembly, picks the save folder and asset server, then loads Title through Scenes.Build.
/// Run reads a flat list of command words, and each command becomes engine frames through
/// EngineLoop.Step or Steps. Input is faked two ways at once: Input's mouse, key and axis state for
/// scripts that poll it, and pointer callbacks sent straight to the nearest handler of a UI object
/// that passes Hit. Objects are named by scene name or root path, members by
/// object.Component.member paths.
/// </summary>
public static class Host
{
    /// <summary>
    /// Run splits its arguments on these words: an argument equal to one of them always starts a
    /// new command, so none of them can be passed as a value.
    /// </summary>
    static readonly string[] verbs = { "load", "wait", "call", "tap", "drag", "hold", "wheel", "key", "type", "print", "prefs" };

    // A fresh launch: a new engine, the game's static fields as at start, the Title scene
    public static void Launch(string dataDir = null, string server = null)
    {
        // The engine and the static fields are reset before anything reads them, so a second
        // Launch in the same process starts like the first.
        EngineLoop.Reset();
        ResetStatics();
        // The argument wins, then GAME_DATA_DIR, then a .pet-game folder in the user's home.
        Application.persistentDataPath = dataDir ?? Environment.GetEnvironmentVariable("GAME_DATA_DIR")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".pet-game");
        // The fallback is a file URI for the stubs/server folder; the added slash makes it end in
        // '/', so relative bundle paths resolve inside that folder rather than beside it.
        server = server ?? Environment.GetEnvironmentVariable("GAME_SERVER") ?? new Uri(FindUp("stubs/server") + "/").AbsoluteUri;
        AssetBundleManager.MivanixServerPath = server;
        AssetBundleManager.AmazonServerPath = server;
        // Only the exact value 1 forces the no-network state; any other value leaves reachability
        // as it is.
        if (Environment.GetEnvironmentVariable("GAME_OFFLINE") == "1") Application.internetReachability = NetworkReachability.NotReachable;
        // The builder is set before the first load, so Title is built through Scenes.Build.
        EngineLoop.SceneBuilder = Scenes.Build;
        EngineLoop.LoadNow("Title");
    }

    // A folder of the project, looked for above the program, the current folder and the project's root
    public static string FindUp(string relative)
    {
        // First throws if the assembly carries no ProjectRoot metadata.
        string root = typeof(Host).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "ProjectRoot").Value;
        // Each start folder is climbed up to its root before the next start is tried; for
        // stubs/server from /p/bin/Debug it checks /p/bin/Debug/stubs/server, then
        // /p/bin/stubs/server, then /p/stubs/server.
        foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory(), root })
            for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                if (Directory.Exists(Path.Combine(dir.FullName, relative))) return Path.Combine(dir.FullName, relative);
        // With no match, the path is resolved against the current folder and returned whether or
        // not it exists.
        return Path.GetFullPath(relative);
    }

    // Every static field of the game's scripts and plugins goes back to its value at start: cleared,
    // then the type's initializer runs again (called directly, as the runtime runs it only once)
    static unsafe void ResetStatics()
    {
        foreach (Type t in typeof(DataManager).Assembly.GetTypes())
        {
            // Open generic types have no concrete static fields to set.
            if (t.ContainsGenericParameters) continue;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            // The initializer runs after the clearing, so its own assignments put the start values
            // back.
            if (t.TypeInitializer != null) ((delegate*<void>)t.TypeInitializer.MethodHandle.GetFunctionPointer())();
        }
    }

    public static void Wait(float seconds) { EngineLoop.Steps(seconds); }

    public static void Load(string scene)
    {
        Application.LoadLevel(scene);
        // A frame runs before Load returns, so the next command never shares a frame with the load
        // request.
        EngineLoop.Step();
    }

    // Runs the commands; ends as the player quitting
    public static void Run(IList<string> args)
    {
        // With no arguments the game just runs for one second.
        if (args.Count == 0) args = new[] { "wait", "1" };
        for (int i = 0; i < args.Count; i++)
        {
            string verb = args[i];
            var rest = new List<string>();
            while (i + 1 < args.Count && !verbs.Contains(args[i + 1])) rest.Add(args[++i]);
            Do(verb, rest);
            if (Application.quitRequested) break;   // the game quit itself
        }
        // Reached after the last command and after a quit alike.
        EngineLoop.Quit();
    }

    static void Do(string verb, List<string> a)
    {
        switch (verb)
        {
            case "load": Load(a[0]); break;
            // Numbers use the invariant culture, so 0.5 is written with a dot; a missing argument
            // fails on its index.
            case "wait": Wait(float.Parse(a[0], CultureInfo.InvariantCulture)); break;
            case "call": Call(a[0], a.Skip(1).ToArray()); break;
            case "tap": Tap(Find(a[0])); break;
            case "drag": Drag(a[0], a[1], a.Count > 2 ? int.Parse(a[2]) : 0); break;
            // hold obj seconds [to]: stays pressed on obj for the seconds, then drags to the third
            // word, or to obj itself when absent.
            case "hold": Drag(a[0], a.Count > 2 ? a[2] : a[0], 0, float.Parse(a[1], CultureInfo.InvariantCulture)); break;
            case "wheel": Wheel(float.Parse(a[0], CultureInfo.InvariantCulture)); break;
            case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), a[0], true)); break;
            // Arguments are joined with single spaces, so the text keeps its words but not
            // repeated spaces.
            case "type": Type(string.Join(" ", a)); break;
            case "print": Console.WriteLine(a[0] + " = " + Show(Get(a[0]))); break;
            case "prefs": foreach (var kv in PlayerPrefs.Snapshot()) Console.WriteLine(kv.Key + " = " + kv.Value); break;
            default: throw new ArgumentException("Unknown command " + verb);
        }
    }

    // An object of the scene by name or path, active or not
    public static GameObject Find(string name)
    {
        // Inactive objects are included; with duplicate names the first one yielded wins.
        foreach (GameObject go in Resources.FindObjectsOfTypeAll<GameObject>())
        {
            if (go.name == name) return go;
            // A path such as Canvas/mainPanel/BtnX is tried only on root objects named like its
            // first segment, and the rest goes to Transform.Find; the exact-name test comes first.
            if (name.Contains("/") && go.transform.parent == null && name.StartsWith(go.name + "/"))
            {
                Transform t = go.transform.Find(name.Substring(go.name.Length + 1));
                if (t != null) return t.gameObject;
            }
        }
        throw new ArgumentException("No object " + name);
    }

    static Component Component(string obj, string type)
    {
        GameObject go = Find(obj);
        // Matches the short type name, without namespace, on this object only, not its children.
        return go.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == type)
            ?? throw new ArgumentException("No " + type + " on " + obj);
    }

    static void Split(string path, out string obj, out string comp, out string member)
    {
        // Uses the last two dots: Canvas/Panel.UIManager.mainPanel gives object Canvas/Panel,
        // component UIManager, member mainPanel. The object part may hold dots, the other two may
        // not, and at least two dots are needed.
        int m = path.LastIndexOf('.'), c = path.LastIndexOf('.', m - 1);
        obj = path.Substring(0, c);
        comp = path.Substring(c + 1, m - c - 1);
        member = path.Substring(m + 1);
    }

    // What a button's onClick does: the method, with its arguments, then one frame
    public static object Call(string path, params string[] args)
    {
        string obj, comp, member;
        Split(path, out obj, out comp, out member);
        Component c = Component(obj, comp);
        // Picked by name and argument count only; among overloads with the same count the first
        // listed is taken.
        MethodInfo mi = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .First(x => x.Name == member && x.GetParameters().Length == args.Length);
        object[] values = mi.GetParameters().Select((p, i) => Parse(args[i], p.ParameterType)).ToArray();
        object r = mi.Invoke(c, values);
        // A coroutine method's iterator is started on the component rather than just returned; the
        // cast needs a MonoBehaviour.
        if (r is IEnumerator) ((MonoBehaviour)c).StartCoroutine((IEnumerator)r);
        EngineLoop.Step();
        return r;
    }

    static object Parse(string s, Type t)
    {
        if (t == typeof(string)) return s;
        if (t == typeof(GameObject)) return Find(s);
        if (t.IsEnum) return Enum.Parse(t, s, true);
        // Strings pass through, GameObject names go through Find, enums match regardless of case,
        // and the rest use Convert.ChangeType, so "1.5" becomes float 1.5.
        return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
    }

    public static object Get(string path)
    {
        // scene is the one path without dots: it gives the loaded level's name.
        if (path == "scene") return Application.loadedLevelName;
        string obj, comp, member;
        Split(path, out obj, out comp, out member);
        Component c = Component(obj, comp);
        const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        // The walk up the base types reaches private members a derived type does not expose; at
        // each level a field wins over a property of the same name.
        for (Type t = c.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(member, all);
            if (f != null) return f.GetValue(c);
            PropertyInfo p = t.GetProperty(member, all);
            if (p != null) return p.GetValue(c);
        }
        throw new ArgumentException("No member " + path);
    }

    static string Show(object v)
    {
        if (v is string || v == null) return v == null ? "null" : (string)v;
        if (v is IDictionary) return "{" + string.Join(", ", ((IDictionary)v).Keys.Cast<object>().Select(k => k + ": " + Show(((IDictionary)v)[k]))) + "}";
        // A Transform is excluded because it enumerates its children; a List<int> of 1 and 2
        // prints [1, 2].
        if (v is IEnumerable && !(v is Transform)) return "[" + string.Join(", ", ((IEnumerable)v).Cast<object>().Select(Show)) + "]";
        return Convert.ToString(v, CultureInfo.InvariantCulture);
    }

    // Where an object is on the screen: a UI element at its own position, a 3D one through the camera
    static Vector3 ScreenPoint(GameObject go)
    {
        // A RectTransform's position is taken as the screen point as it stands; without a main
        // camera every object's is.
        if (go.transform is RectTransform || Camera.main == null) return go.transform.position;
        Collider col = go.GetComponentInChildren<Collider>();
        return Camera.main.WorldToScreenPoint(col != null ? col.bounds.center : go.transform.position);
    }

    static List<GameObject> Handlers<T>(GameObject go) where T : class
    {
        // Only the nearest object, going up from go, that carries a T handler is returned; none
        // gives an empty list.
        for (Transform t = go.transform; t != null; t = t.parent)
            if (t.GetComponents<Component>().Any(c => c is T)) return new List<GameObject> { t.gameObject };
        return new List<GameObject>();
    }

    static void Send<T>(GameObject target, PointerEventData data, Action<T, PointerEventData> call) where T : class
    {
        if (target == null) return;
        foreach (GameObject h in Handlers<T>(target))
            foreach (T c in h.GetComponents<Component>().OfType<T>().ToList()) call(c, data);
    }

    static PointerEventData Pointer(Vector3 at)
    {
        return new PointerEventData(EventSystem.current) { position = at };
    }

    static void MarkUnder(GameObject ui)
    {
        EventSystem es = EventSystem.current;
        if (es == null) return;
        // Leaves only the given object, or nothing, under the pointer for code that asks.
        es.underPointer.Clear();
        if (ui != null) es.underPointer.Add(ui);
    }

    // Whether a UI object takes the pointer: a raycast filter on it or above it may let it through
    static bool Hit(GameObject go, Vector3 at)
    {
        for (Transform t = go.transform; t != null; t = t.parent)
            foreach (Component c in t.GetComponents<Component>())
                if (c is ICanvasRaycastFilter && (!(c is Behaviour) || ((Behaviour)c).enabled) && !((ICanvasRaycastFilter)c).IsRaycastLocationValid(at, null)) return false;
        return true;
    }

    // Presses and releases the mouse over a scene object
    public static void Tap(GameObject go)
    {
        Vector3 at = ScreenPoint(go);
        // A 3D object, or a UI object that fails Hit, gets no pointer events, only Input's mouse
        // state.
        bool ui = go.transform is RectTransform && Hit(go, at);
        Input.mousePosition = at;
        MarkUnder(ui ? go : null);
        PointerEventData data = Pointer(at);
        Input.SetMouseButton(0, true);
        if (ui) Send<IPointerDownHandler>(go, data, (h, d) => h.OnPointerDown(d));
        // A frame runs with the button held, so scripts polling Input see the press.
        EngineLoop.Step();
        Input.SetMouseButton(0, false);
        if (ui)
        {
            Send<IPointerUpHandler>(go, data, (h, d) => h.OnPointerUp(d));
            // Up comes before Click, both after the release; one more frame runs before the mark
            // is cleared.
            Send<IPointerClickHandler>(go, data, (h, d) => h.OnPointerClick(d));
        }
        EngineLoop.Step();
        MarkUnder(null);
    }

    static Vector3 Point(string s)
    {
        // Only a comma with every part numeric makes a screen point: 100,200 gives (100, 200, 0),
        // a third part is ignored, and anything else is an object name.
        if (s.Contains(",") && s.Split(',').All(p => float.TryParse(p, NumberStyles.Float, CultureInfo.InvariantCulture, out _)))
        {
            float[] v = s.Split(',').Select(p => float.Parse(p, CultureInfo.InvariantCulture)).ToArray();
            return new Vector3(v[0], v[1], 0);
        }
        return ScreenPoint(Find(s));
    }

    // A pointer drag from an object (or a screen point) to a screen point, over half a second, with
    // the left mouse button (or button 1, the right); `hold` seconds still at the start first
    public static void Drag(string from, string to, int button = 0, float hold = 0)
    {
        // A start with a comma has no object, so no UI events are sent.
        GameObject go = from.Contains(",") ? null : Find(from);
        Vector3 a = Point(from), b = Point(to);
        bool ui = go != null && go.transform is RectTransform && Hit(go, a);
        MarkUnder(ui ? go : null);
        PointerEventData data = Pointer(a);
        Input.mousePosition = a;
        Input.SetMouseButton(button, true);
        if (ui) Send<IPointerDownHandler>(go, data, (h, d) => h.OnPointerDown(d));
        EngineLoop.Step();
        // The hold falls between the down frame and BeginDrag, so the press stays in place first.
        if (hold > 0) Wait(hold);
        if (ui) Send<IBeginDragHandler>(go, data, (h, d) => h.OnBeginDrag(d));
        const int steps = 15;
        // Each of 15 frames moves a fifteenth of the way; the last lands exactly on b. With the
        // down and release frames, 17 frames in all plus the hold, and no Click is sent.
        for (int i = 1; i <= steps; i++)
        {
            Vector3 p = Vector3.Lerp(a, b, (float)i / steps);
            data.position = p;
            Input.mousePosition = p;
            if (ui) Send<IDragHandler>(go, data, (h, d) => h.OnDrag(d));
            EngineLoop.Step();
        }
        Input.SetMouseButton(button, false);
        if (ui)
        {
            Send<IEndDragHandler>(go, data, (h, d) => h.OnEndDrag(d));
            Send<IPointerUpHandler>(go, data, (h, d) => h.OnPointerUp(d));
        }
        EngineLoop.Step();
        MarkUnder(null);
    }

    // A turn of the mouse wheel: the scroll axis for one frame
    public static void Wheel(float delta)
    {
        Input.SetAxis("Mouse ScrollWheel", delta);
        EngineLoop.Step();
        // The axis is back to 0 for a second frame, so no script keeps reading the turn.
        Input.SetAxis("Mouse ScrollWheel", 0);
        EngineLoop.Step();
    }

    public static void Key(KeyCode key)
    {
        Input.SetKey(key, true);
        EngineLoop.Step();
        // Down and up fall in separate frames.
        Input.SetKey(key, false);
        EngineLoop.Step();
    }

    // Types into the open on-screen keyboard and closes it
    public static void Type(string text)
    {
        TouchScreenKeyboard k = TouchScreenKeyboard.current;
        if (k == null) throw new InvalidOperationException("No keyboard is open");
        k.text = text;
        k.done = true;
        k.active = false;
        // Text, done and inactive are all set before the frame runs, so the game sees the finished
        // text and a closed keyboard together.
        EngineLoop.Step();
    }
}
