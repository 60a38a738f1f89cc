// Stand-in engine: the player loop the host steps frame by frame (Start, Update, coroutines,
// Invoke timers, LateUpdate, UI rebuilds, OnWillRenderObject, OnRenderObject, trigger/collision
// messages, destroys, level loads).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        // the host builds a scene's objects here when a level is loaded
        public static Action<string> SceneBuilder;
        // every exception a script threw, in the order they were thrown
        public static readonly List<Exception> Errors = new List<Exception>();

        internal static bool buildingAsset;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Timer> invokes = new List<Timer>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static string pendingLevel;
        static bool pendingAdditive;
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        class Timer { public MonoBehaviour owner; public string method; public float at; public int frame; }

        static List<GameObject> sceneBatch;

        internal static void Register(GameObject go) { objects.Add(go); if (sceneBatch != null) sceneBatch.Add(go); }

        // Builds a scene's objects as a scene file would: fields are set first, then Awake and
        // OnEnable run for every active object
        public static void BuildScene(Action build)
        {
            sceneBatch = new List<GameObject>();
            try { build(); }
            finally
            {
                List<GameObject> batch = sceneBatch;
                sceneBatch = null;
                foreach (GameObject go in batch)
                    if (!go.destroyed && go.transform.parent == null && go.activeInHierarchy) ActivationChanged(go, true);
            }
        }
        internal static List<GameObject> SceneObjects() { return objects.Where(g => !g.destroyed).ToList(); }

        public static GameObject CreateAsset(string name) { return BuildAsset(() => new GameObject(name)); }

        // Builds an asset (a prefab template, with its children) outside the scene
        public static GameObject BuildAsset(Func<GameObject> build)
        {
            buildingAsset = true;
            try { return build(); }
            finally { buildingAsset = false; }
        }

        static IEnumerable<MonoBehaviour> Behaviours(GameObject go) { return go.components.OfType<MonoBehaviour>().ToArray(); }

        static IEnumerable<GameObject> Subtree(GameObject go, bool throughInactive)
        {
            yield return go;
            foreach (Transform c in go.transform.children.ToArray())
                if (throughInactive || c.gameObject.activeSelf)
                    foreach (GameObject d in Subtree(c.gameObject, throughInactive)) yield return d;
        }

        internal static void ActivationChanged(GameObject root, bool nowActive)
        {
            if (sceneBatch != null) return;
            foreach (GameObject go in Subtree(root, false).ToList())
                foreach (MonoBehaviour m in Behaviours(go))
                {
                    if (m.destroyed) continue;
                    if (nowActive) Awaken(m);
                    else
                    {
                        if (m.onEnableCalled) { m.onEnableCalled = false; Call(m, "OnDisable"); }
                        StopCoroutines(m, c => true);
                    }
                }
        }

        // Awake once, then OnEnable, for a component on an active object
        internal static void Awaken(Component c)
        {
            var m = c as MonoBehaviour;
            if (m == null || sceneBatch != null) return;
            if (!m.awoken) { m.awoken = true; Call(m, "Awake"); }
            if (m.enabled && !m.destroyed && m.gameObject.activeInHierarchy && !m.onEnableCalled)
            {
                m.onEnableCalled = true;
                Call(m, "OnEnable");
            }
        }

        internal static void EnabledChanged(MonoBehaviour m, bool on)
        {
            if (sceneBatch != null) return;
            if (on) Awaken(m);
            else if (m.onEnableCalled) { m.onEnableCalled = false; Call(m, "OnDisable"); }
        }

        static MethodInfo Find(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition);
            methods[key] = found;
            return found;
        }

        // Calls a script's method by name, as the engine's messages do; true when it was found
        internal static bool Call(Component c, string name, object arg = null)
        {
            MethodInfo mi = Find(c.GetType(), name);
            if (mi == null) return false;
            Run(c, mi, arg);
            return true;
        }
        internal static object Invoke(Component c, string name, object arg = null)
        {
            MethodInfo mi = Find(c.GetType(), name);
            if (mi == null) { Debug.LogError("Method " + name + " not found on " + c.GetType().Name); return null; }
            return Run(c, mi, arg);
        }
        static object Run(Component c, MethodInfo mi, object arg)
        {
            try
            {
                object r = mi.Invoke(c, mi.GetParameters().Length == 1 ? new[] { arg } : null);
                if (mi.Name == "Start" && r is IEnumerator) StartCoroutine((MonoBehaviour)c, (IEnumerator)r);
                return r;
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            catch (ArgumentException e) { Report(e); }
            return null;
        }
        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Debug.LogException(e);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }
        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == (object)owner && which(c)).ToList()) { c.done = true; coroutines.Remove(c); }
        }

        static void Advance(Coroutine c)
        {
            while (c.stack.Count > 0 && !c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); break; }
                if (!more) { c.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator && !(y is CustomYieldInstruction)) { c.stack.Push((IEnumerator)y); continue; }
                c.waitFor = y;
                c.yieldFrame = Time.frameCount;
                if (y is WaitForSeconds) c.waitUntil = Time.time + ((WaitForSeconds)y).seconds;
                return;
            }
            c.done = true;
            coroutines.Remove(c);
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            object w = c.waitFor;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w is WaitForSeconds) return Time.time >= c.waitUntil - 1e-5f;
            if (w is Coroutine) return ((Coroutine)w).done;
            if (w is CustomYieldInstruction) return !((CustomYieldInstruction)w).keepWaiting;
            return Time.frameCount > c.yieldFrame;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToList())
                if (!c.done && !c.owner.destroyed && Ready(c, endOfFrame)) Advance(c);
        }

        internal static void AddInvoke(MonoBehaviour m, string method, float time)
        {
            invokes.Add(new Timer { owner = m, method = method, at = Time.time + time, frame = Time.frameCount });
        }
        internal static void CancelInvoke(MonoBehaviour m)
        {
            invokes.RemoveAll(t => t.owner == (object)m);
        }
        static void RunInvokes()
        {
            foreach (Timer t in invokes.ToList())
            {
                if (t.owner.destroyed) { invokes.Remove(t); continue; }
                // an invoke runs on a later frame than the one that asked for it
                if (Time.time < t.at - 1e-5f || Time.frameCount <= t.frame || !invokes.Contains(t)) continue;
                invokes.Remove(t);
                Invoke(t.owner, t.method);
            }
        }

        internal static void ScheduleDestroy(Object o, float when) { destroys.Add(new KeyValuePair<Object, float>(o, when)); }

        // whether a Destroy due by now has marked the component or an object it is under
        static bool Marked(Component c)
        {
            return destroys.Any(d => d.Value <= Time.time + 1e-5f && (d.Key == (object)c || d.Key is GameObject && c.transform.IsChildOf(((GameObject)d.Key).transform)));
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            var go = o as GameObject;
            var comp = o as Component;
            if (go != null)
            {
                List<GameObject> tree = Subtree(go, true).ToList();
                foreach (GameObject g in tree)
                    foreach (MonoBehaviour m in Behaviours(g))
                        if (m.onEnableCalled) { m.onEnableCalled = false; Call(m, "OnDisable"); }
                foreach (GameObject g in tree)
                    foreach (MonoBehaviour m in Behaviours(g))
                        if (m.awoken) Call(m, "OnDestroy");
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components) Forget(c);
                    g.destroyed = true;
                }
                go.transform.SetParentRaw(null);
                objects.RemoveAll(g => g.destroyed);
            }
            else if (comp != null)
            {
                // Destroying a Transform is ignored here without a message; Unity refuses it and
                // logs an error.
                if (comp is Transform) return;
                var m = comp as MonoBehaviour;
                if (m != null && m.onEnableCalled) { m.onEnableCalled = false; Call(m, "OnDisable"); }
                if (m != null && m.awoken) Call(m, "OnDestroy");
                Forget(comp);
                comp.go.components.Remove(comp);
            }
            else o.destroyed = true;
        }
        static void Forget(Component c)
        {
            c.destroyed = true;
            var m = c as MonoBehaviour;
            if (m == null) return;
            StopCoroutines(m, x => true);
            CancelInvoke(m);
        }

        internal static void LoadLevel(string name, bool additive)
        {
            pendingLevel = name;
            pendingAdditive = additive;
        }

        // Loads a level at once, as the first scene of a launch is loaded
        public static void LoadNow(string name, bool additive = false)
        {
            if (!additive)
            {
                foreach (GameObject go in SceneObjects())
                    if (go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
                Application.loadedLevelName = name;
            }
            if (SceneBuilder != null) SceneBuilder(name);
        }

        // One frame of the player loop
        public static void Step()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;
            List<GameObject> scene = SceneObjects();
            foreach (MonoBehaviour m in scene.SelectMany(Behaviours).ToList())
                if (!m.started && m.awoken && !m.destroyed && m.isActiveAndEnabled && !Marked(m)) { m.started = true; Call(m, "Start"); }
            EachStarted(scene, "Update");
            RunCoroutines(false);
            RunInvokes();
            foreach (GameObject go in scene)
                foreach (Animator a in go.components.OfType<Animator>().ToList()) if (!go.destroyed) { a.RootMotion(); a.ClipEvents(); }
            EachStarted(scene, "LateUpdate");
            // the canvases rebuild the graphics they draw
            foreach (GameObject go in scene)
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (UI.Graphic g in go.components.OfType<UI.Graphic>().ToList())
                        if (g.enabled && !g.destroyed) try { g.Rebuild(); } catch (Exception e) { Report(e); }
            // OnWillRenderObject goes to every active object with an enabled renderer, seen or
            // not, with Camera.current set to Camera.main; Unity calls it only for a camera that
            // sees the renderer.
            Camera.current = Camera.main;
            foreach (GameObject go in scene)
                if (!go.destroyed && go.activeInHierarchy && go.components.Any(c => c is Renderer && ((Renderer)c).enabled))
                    foreach (MonoBehaviour m in Behaviours(go)) if (m.isActiveAndEnabled) Call(m, "OnWillRenderObject");
            EachStarted(scene, "OnRenderObject");
            Camera.current = null;
            // Physics steps once a frame here, after rendering; Unity runs its fixed steps before
            // Update, as many as elapsed time needs.
            Physics.Step(scene);
            RunCoroutines(true);
            foreach (var d in destroys.Where(d => d.Value <= Time.time + 1e-5f).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.Key);
            }
            Input.EndFrame();
            if (pendingLevel != null)
            {
                string name = pendingLevel;
                pendingLevel = null;
                LoadNow(name, pendingAdditive);
            }
        }

        static void EachStarted(List<GameObject> scene, string method)
        {
            foreach (GameObject go in scene)
                foreach (MonoBehaviour m in Behaviours(go))
                    if (m.started && !m.destroyed && m.isActiveAndEnabled) Call(m, method);
        }

        public static void Steps(float seconds)
        {
            int n = Math.Max(1, (int)Math.Round(seconds / Time.unscaledDeltaTime));
            for (int i = 0; i < n; i++) Step();
        }

        // The player quits: OnApplicationQuit reaches every script, and the save is written
        public static void Quit()
        {
            foreach (GameObject go in SceneObjects())
                foreach (MonoBehaviour m in Behaviours(go)) if (!m.destroyed) Call(m, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        // Ends a launch: every object goes, and the clock, input and save cache start again
        public static void Reset()
        {
            foreach (GameObject go in SceneObjects()) if (go.transform.parent == null) DestroyNow(go);
            objects.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear(); Errors.Clear();
            pendingLevel = null;
            AudioSource.playedAtPoint.Clear();
            Camera.current = null;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Unload();
            Application.Reset();
        }
    }
}
