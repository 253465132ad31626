// Stand-in for Unity's engine: Time, Input, Screen, Application, PlayerPrefs (a file in the data folder),
// Resources (assets the scene builders register; blank placeholders for missing sprites and clips), Physics, Debug, Gizmos.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        static double gameTime, realtime, levelTime;
        static float scale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time => (float)gameTime;
        public static float timeSinceLevelLoad => (float)Math.Max(0, gameTime - levelTime);
        public static float realtimeSinceStartup => (float)realtime;
        public static int frameCount { get; private set; }
        public static float timeScale { get => scale; set => scale = Math.Max(0f, value); }
        /// <summary>A new frame: the clock moves on by the last frame's time, so the first frame runs at time 0, as in Unity.</summary>
        internal static void Advance()
        {
            if (frameCount > 0) { gameTime += deltaTime; realtime += unscaledDeltaTime; }
            frameCount++;
            // Every frame here lasts exactly Engine.FrameTime, and realtimeSinceStartup grows by
            // that step instead of reading a clock; in Unity both follow the wall clock.
            unscaledDeltaTime = Engine.FrameTime;
            deltaTime = Engine.FrameTime * scale;
        }
        /// <summary>A level has loaded: the frame after it starts at time 0 since the load.</summary>
        internal static void LevelLoaded() => levelTime = frameCount > 0 ? gameTime + deltaTime : 0;
        internal static void Reset() { gameTime = 0; realtime = 0; levelTime = 0; scale = 1f; frameCount = 0; deltaTime = 0; }
    }

    public static class Input
    {
        /// <summary>
        /// Settable here and fixed at (0, -1, 0) until set, whereas Unity's acceleration is
        /// read-only and comes from the device's sensor.
        /// </summary>
        public static Vector3 acceleration { get; set; } = new Vector3(0f, -1f, 0f);
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Screen
    {
        /// <summary>
        /// Fixed sizes, whereas Unity reports the real screen.
        /// </summary>
        public static int width => 640;
        public static int height => 960;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class QualitySettings { public static int vSyncCount { get; set; } }

    public static class Application
    {
        static string dataPath;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static int loadedLevel { get; internal set; }
        public static int targetFrameRate { get; set; } = 60;
        /// <summary>The device's data folder: GAME_DATA, else save/ under the working directory.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    string env = Environment.GetEnvironmentVariable("GAME_DATA");
                    dataPath = Path.GetFullPath(string.IsNullOrEmpty(env) ? "save" : env);
                }
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            internal set { dataPath = value; PlayerPrefs.Reload(); }
        }
        public static void LoadLevel(int index) => Engine.RequestLoad(index);
        /// <summary>The phone would open the address in its browser; the stand-in prints it.</summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");
        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1).Replace("\\n", "\n");
                    }
                return values;
            }
        }
        internal static void Reload() => values = null;
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value.ToString(CultureInfo.InvariantCulture);
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out string v) ? v : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void Save() => File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + p.Value.Replace("\n", "\\n")));
    }

    /// <summary>
    /// Has no isDone or progress here, unlike Unity's AsyncOperation.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        /// <summary>Host side: puts an asset where Resources.Load finds it (the scene builders register what the Resources folder held).</summary>
        internal static void Register(string path, Object asset) => assets[path] = asset;
        internal static void Clear() => assets.Clear();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type)
        {
            if (assets.TryGetValue(path, out Object o) && o != null && type.IsInstanceOfType(o)) return o;
            string name = path.Substring(path.LastIndexOf('/') + 1);
            // Unity returns null for a path it cannot load, but this stub hands back a new blank
            // asset of the asked type.
            if (type == typeof(Sprite)) return new Sprite { name = name };
            if (type == typeof(AudioClip)) return new AudioClip { name = name };
            if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(1, 1) { name = name };
            return null;
        }
        /// <summary>
        /// Finished at once: the asset is loaded before the request is returned, whereas Unity
        /// completes it over later frames.
        /// </summary>
        public static ResourceRequest LoadAsync(string path) => new ResourceRequest { asset = Load(path) };
        /// <summary>
        /// Unloads nothing here.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }

    public static class Physics
    {
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Clear() => touching.Clear();
        static bool Related(Transform a, Transform b) => a.IsChildOf(b) || b.IsChildOf(a);

        /// <summary>One physics step: OnTriggerEnter for pairs that start to overlap, OnTriggerExit for pairs that part.</summary>
        internal static void Step()
        {
            // Unlike Unity, no Rigidbody is needed for trigger events here, and OnTriggerStay is
            // never sent.
            var live = Engine.colliders.Where(c => !c.destroyed && c.enabled && c.gameObject.Live).ToList();
            var bounds = live.Select(c => c.WorldBounds()).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    if (!(a.isTrigger || b.isTrigger) || !Overlap2D(bounds[i], bounds[j]) || Related(a.transform, b.transform)) continue;
                    var key = a.instanceId < b.instanceId ? (a, b) : (b, a);
                    now.Add(key);
                }
            foreach (var pair in now.OrderBy(p => p.Item1.instanceId).ThenBy(p => p.Item2.instanceId))
                if (!touching.Contains(pair)) Notify(pair, "OnTriggerEnter");
            foreach (var pair in touching.ToList())
                if (!now.Contains(pair) && Alive(pair.Item1) && Alive(pair.Item2)) Notify(pair, "OnTriggerExit");
            touching.Clear();
            foreach (var p in now) touching.Add(p);
        }
        static bool Alive(Collider c) => !c.destroyed && c.enabled && c.gameObject.Live;
        static void Notify((Collider a, Collider b) pair, string message)
        {
            if (Alive(pair.a) && Alive(pair.b)) Messages.Send(pair.a.gameObject, message, pair.b, true);
            if (Alive(pair.a) && Alive(pair.b)) Messages.Send(pair.b.gameObject, message, pair.a, true);
        }
        // The game is flat: depth is left out of the overlap test.
        static bool Overlap2D(Bounds a, Bounds b) =>
            a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y;

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            // Tests the sphere's bounding square against each collider's box in x and y only, so
            // colliders near its corners count, unlike Unity's true sphere test.
            var sphere = new Bounds(position, new Vector3(radius * 2, radius * 2, radius * 2));
            return Engine.colliders.Where(c => !c.destroyed && c.enabled && c.gameObject.Live && Overlap2D(c.WorldBounds(), sphere)).ToArray();
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.log("Log: " + message);
        public static void LogWarning(object message) => Engine.Warn(message?.ToString());
        public static void LogError(object message) => Engine.log("Error: " + message);
    }

    /// <summary>Editor drawing helpers: nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawWireCube(Vector3 c, Vector3 s) { }
        public static void DrawWireSphere(Vector3 c, float r) { }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class MultilineAttribute : Attribute { public MultilineAttribute() { } }
    public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal Type m_Type0, m_Type1, m_Type2;
        /// <summary>
        /// Only the one-type constructor exists here, so m_Type1 and m_Type2 stay null; Unity also
        /// offers forms taking two or three types.
        /// </summary>
        public RequireComponent(Type t) { m_Type0 = t; }
    }
}
