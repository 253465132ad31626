// Stand-in for Unity's engine: the player loop. Keeps the scene's objects, runs Awake/OnEnable/Start,
// Update, coroutines, LateUpdate, end of frame, deferred Destroy and scene loads, one fixed 1/60 s frame a step.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal static class Engine
    {
        internal const float FrameTime = 1f / 60f;
        static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Renderer> renderers = new List<Renderer>();
        static readonly List<(Object obj, float time)> pendingDestroy = new List<(Object, float)>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static bool loading, buildingAsset;
        static int pendingLoad = -1;
        internal static readonly List<string> errors = new List<string>();
        internal static readonly List<string> warnings = new List<string>();
        internal static Action<string> log = s => Console.Error.WriteLine(s);

        // ---- registry ----
        internal static void Register(GameObject g) => objects.Add(g);
        internal static void RegisterComponent(Component c)
        {
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            if (c is Collider col) colliders.Add(col);
            if (c is Renderer r) renderers.Add(r);
        }
        internal static IEnumerable<GameObject> SceneObjects() => objects.ToList().Where(g => !g.destroyed && !g.isAsset);
        internal static IEnumerable<GameObject> LiveObjects() => objects.ToList().Where(g => g.Live);
        internal static IEnumerable<Object> FindComponents(Type type)
        {
            if (type == typeof(GameObject)) return LiveObjects();
            return LiveObjects().SelectMany(g => g.components.Where(type.IsInstanceOfType)).Cast<Object>();
        }
        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
        internal static Type FindType(string name)
        {
            if (typeCache.TryGetValue(name, out Type t)) return t;
            t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } })
                .FirstOrDefault(x => (x.Name == name || x.FullName == name) && typeof(Component).IsAssignableFrom(x));
            return typeCache[name] = t;
        }

        internal static void Warn(string s) { warnings.Add(s); }
        internal static void Error(Exception e, string where)
        {
            if (e is System.Reflection.TargetInvocationException && e.InnerException != null) e = e.InnerException;
            string s = where + ": " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace;
            // Like Unity's console, a repeated message is shown once.
            if (!errors.Contains(s)) log(s);
            errors.Add(s);
        }

        // ---- activation ----
        internal static void ComponentAdded(Component c)
        {
            RegisterComponent(c);
            if (c is MonoBehaviour mb && !loading && c.gameObject.Live) Wake(mb);
        }
        static void Wake(MonoBehaviour mb)
        {
            if (!mb.gameObject.Live || mb.destroyed) return;
            if (!mb.awoken) { mb.awoken = true; Messages.Call(mb, "Awake"); }
            if (mb.enabled && !mb.enabledCalled && mb.gameObject.Live && !mb.destroyed) { mb.enabledCalled = true; Messages.Call(mb, "OnEnable"); }
        }
        static void WakeObject(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
                if (c is MonoBehaviour mb) Wake(mb);
        }
        internal static void Activated(GameObject g)
        {
            if (loading) return;
            foreach (GameObject o in g.SelfAndDescendants(false).ToList()) WakeObject(o);
        }
        /// <summary>Called before the object goes inactive: OnDisable, and its coroutines stop.</summary>
        internal static void Deactivating(GameObject g)
        {
            foreach (GameObject o in g.SelfAndDescendants(false).ToList()) Disable(o);
        }
        static void Disable(GameObject o)
        {
            foreach (Component c in o.components.ToArray())
            {
                if (!(c is MonoBehaviour mb)) continue;
                Coroutines.Stop(mb, x => true);
                if (mb.enabledCalled) { mb.enabledCalled = false; Messages.Call(mb, "OnDisable"); }
            }
        }
        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || loading || !mb.awoken || !mb.gameObject.Live) return;
            if (mb.enabled && !mb.enabledCalled) { mb.enabledCalled = true; Messages.Call(mb, "OnEnable"); }
            else if (!mb.enabled && mb.enabledCalled) { mb.enabledCalled = false; Messages.Call(mb, "OnDisable"); }
        }
        internal static void ParentChanged(Transform t, bool wasActive)
        {
            GameObject g = t.gameObject;
            if (g.isAsset || loading) return;
            bool now = g.activeInHierarchy;
            if (now && !wasActive) Activated(g);
            else if (!now && wasActive)
                foreach (GameObject o in AllInTree(g)) if (o.activeSelf) Disable(o);
        }
        static IEnumerable<GameObject> AllInTree(GameObject g) => g.SelfAndDescendants(true).ToList();

        // ---- destruction ----
        internal static void ScheduleDestroy(Object o, float delay = 0f) => pendingDestroy.Add((o, Time.time + delay));
        internal static void DestroyNow(Object o)
        {
            if (Object.IsNull(o)) return;
            if (o is GameObject g)
            {
                if (g.Live) Deactivating(g);
                foreach (GameObject x in AllInTree(g))
                {
                    foreach (Component c in x.components.ToArray())
                    {
                        if (c is MonoBehaviour mb) { Coroutines.Stop(mb, y => true); if (mb.awoken) Messages.Call(mb, "OnDestroy"); }
                        c.destroyed = true;
                    }
                    x.destroyed = true;
                }
                g.transform.parentInternal?.children.Remove(g.transform);
                g.transform.parentInternal = null;
            }
            else if (o is Transform t) DestroyNow(t.gameObject);
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    Coroutines.Stop(mb, y => true);
                    if (mb.enabledCalled) { mb.enabledCalled = false; Messages.Call(mb, "OnDisable"); }
                    if (mb.awoken) Messages.Call(mb, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else o.destroyed = true;
        }
        static void ProcessDestroys()
        {
            var due = pendingDestroy.Where(p => p.time <= Time.time).ToList();
            pendingDestroy.RemoveAll(p => p.time <= Time.time);
            foreach (var p in due) DestroyNow(p.obj);
            if (due.Count > 0) Compact();
        }
        static void Compact()
        {
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            colliders.RemoveAll(c => c.destroyed);
            renderers.RemoveAll(r => r.destroyed);
        }

        /// <summary>Drops every object without callbacks (a fresh start for a test).</summary>
        internal static void Clear()
        {
            foreach (GameObject g in objects) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
            objects.Clear(); behaviours.Clear(); colliders.Clear(); renderers.Clear(); pendingDestroy.Clear();
            errors.Clear(); warnings.Clear();
            pendingLoad = -1; loading = buildingAsset = false;
            Coroutines.Clear(); Physics.Clear(); Resources.Clear();
        }

        // ---- scenes ----
        internal static void RegisterScene(int index, Action builder) => scenes[index] = builder;
        internal static void RequestLoad(int index) => pendingLoad = index;
        internal static void LoadNow(int index, bool levelWasLoaded)
        {
            if (!scenes.TryGetValue(index, out Action build)) { Error(new ArgumentException("no scene registered under build index " + index), "LoadLevel"); return; }
            pendingLoad = -1;
            foreach (GameObject g in objects.ToList()) if (!g.destroyed && g.transform.parentInternal == null) DestroyNow(g);
            foreach (GameObject g in objects.ToList()) if (!g.destroyed) DestroyNow(g);
            pendingDestroy.Clear();
            Compact();
            Coroutines.Clear();
            Resources.Clear();
            Application.loadedLevel = index;
            Time.LevelLoaded();
            loading = true;
            try { build(); }
            catch (Exception e) { Error(e, "scene " + index); }
            finally { loading = false; buildingAsset = false; }
            foreach (GameObject g in objects.ToList())
                foreach (Component c in g.components) Serialization.ApplyDefaults(c);
            foreach (GameObject g in objects.ToList()) if (g.Live) WakeObject(g);
            if (levelWasLoaded)
                foreach (MonoBehaviour mb in behaviours.ToList())
                    if (!mb.destroyed && mb.gameObject.Live) Messages.Call(mb, "OnLevelWasLoaded", index);
        }

        /// <summary>Marks a hierarchy as a prefab: kept out of the scene, no callbacks, found by nothing but its references.</summary>
        internal static void MakeAsset(GameObject g)
        {
            foreach (GameObject x in AllInTree(g)) x.isAsset = true;
        }

        // ---- the frame ----
        static bool Ready(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.gameObject.Live;
        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                var todo = behaviours.Where(mb => !mb.started && mb.awoken && Ready(mb)).ToList();
                if (todo.Count == 0) return;
                foreach (MonoBehaviour mb in todo)
                    if (!mb.started && Ready(mb)) { mb.started = true; Messages.Call(mb, "Start"); }
            }
        }
        static void RunAll(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && Ready(mb) && Messages.Has(mb.GetType(), message)) Messages.Call(mb, message);
        }

        internal static void Step()
        {
            Time.Advance();
            RunStarts();
            if (Time.timeScale > 0f) Physics.Step();
            RunAll("Update");
            Coroutines.RunFrame();
            RunAll("LateUpdate");
            Render();
            Coroutines.RunEndOfFrame();
            // Delayed destroys take effect only here, after LateUpdate, rendering and end-of-frame
            // coroutines. Unity carries out a Destroy after the Update loop but before rendering,
            // so in this stub an object destroyed during Update or LateUpdate is still checked for
            // visibility, and its camera scripts still get OnPostRender, in that same frame.
            ProcessDestroys();
            if (pendingLoad >= 0) LoadNow(pendingLoad, true);
        }

        static void Render()
        {
            Camera main = Camera.main;
            foreach (Renderer r in renderers.ToArray())
            {
                if (r.destroyed) continue;
                // Visibility is judged against Camera.main alone. Unity sends OnBecameVisible and
                // OnBecameInvisible according to whether any camera sees the renderer, so here a
                // renderer seen only by another camera counts as invisible.
                bool visible = main != null && r.enabled && r.gameObject.Live && main.Sees(r.bounds);
                if (visible == r.visibleNow) continue;
                r.visibleNow = visible;
                Messages.Send(r.gameObject, visible ? "OnBecameVisible" : "OnBecameInvisible", null, true);
            }
            foreach (Camera cam in FindComponents(typeof(Camera)).Cast<Camera>().ToList())
                if (cam.enabled)
                    foreach (MonoBehaviour mb in cam.gameObject.components.OfType<MonoBehaviour>().ToArray())
                        if (Ready(mb) && Messages.Has(mb.GetType(), "OnPostRender")) Messages.Call(mb, "OnPostRender");
        }

        /// <summary>Sends an application message (OnApplicationPause, OnApplicationFocus, OnApplicationQuit) to every live behaviour.</summary>
        internal static void Broadcast(string message, object arg)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.gameObject.Live && mb.awoken) Messages.Call(mb, message, arg);
        }
    }
}
