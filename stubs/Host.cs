// The host side of the engine stand-in, used only by the start and the tests: it registers and loads the
// scenes (the start builds, in code, what Unity's scene files held), steps frames, plays the device (tilt,
// taps, typing, going to the background) and lists what the screen shows.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace StandIn
{
    public static class Host
    {
        public static void RegisterScene(int index, Action builder) => Engine.RegisterScene(index, builder);
        /// <summary>Opens a scene as the device opens the first one (no OnLevelWasLoaded).</summary>
        public static void Load(int index) => Engine.LoadNow(index, false);

        /// <summary>The data folder (PlayerPrefs, saves, gallery).</summary>
        public static string DataPath { get => Application.persistentDataPath; set => Application.persistentDataPath = value; }
        public static int Seed { set => UnityEngine.Random.seed = value; }
        public static Action<string> Log { get => Engine.log; set => Engine.log = value; }
        /// <summary>Exceptions the scripts threw (Unity logs them and goes on).</summary>
        public static IReadOnlyList<string> Errors => Engine.errors;

        public static void Step(int frames = 1) { for (int i = 0; i < frames; i++) Engine.Step(); }
        /// <summary>Runs the game for so many seconds of game time (real frames while the game is paused).</summary>
        public static void Run(float seconds)
        {
            float start = Time.time, realStart = Time.realtimeSinceStartup;
            while (Time.time - start < seconds - 1e-4f)
            {
                float real = Time.realtimeSinceStartup - realStart;
                if (real >= seconds * 10f || (Time.timeScale == 0f && real >= seconds - 1e-4f)) break;
                Engine.Step();
            }
        }

        /// <summary>The accelerometer's x, in g.</summary>
        public static void Tilt(float x) => Input.acceleration = new Vector3(x, Input.acceleration.y, Input.acceleration.z);

        /// <summary>An active object of the running scene by name.</summary>
        public static GameObject Find(string name) => GameObject.Find(name);

        /// <summary>Any object of the running scene by name, inactive ones too (active ones first).</summary>
        public static GameObject FindAny(string name) =>
            GameObject.Find(name) ?? Engine.SceneObjects().FirstOrDefault(g => g.name == name);

        /// <summary>The root objects of the scene being built or run.</summary>
        public static GameObject[] SceneRoots() => Engine.SceneObjects().Where(g => g.transform.parent == null).ToArray();

        /// <summary>What the screen shows: each active, enabled, visible UILabel with text, not scaled to nothing, in hierarchy order.</summary>
        public static IEnumerable<UILabel> VisibleLabels() =>
            Engine.SceneObjects().Where(g => g.transform.parent == null)
                .SelectMany(root => root.GetComponentsInChildren<UILabel>())
                .Where(l => l.enabled && !string.IsNullOrEmpty(NGUIText.StripSymbols(l.text)) && l.finalAlpha > 0.001f && l.transform.lossyScale.x != 0f);

        /// <summary>Makes the object a prefab (an asset): out of the scene, no callbacks, found by nothing but its references.</summary>
        public static GameObject Prefab(GameObject g) { Engine.MakeAsset(g); return g; }
        /// <summary>Puts an asset where Resources.Load finds it.</summary>
        public static void Resource(string path, UnityEngine.Object asset) => Resources.Register(path, asset);

        /// <summary>The app goes to the background (true) or comes back (false).</summary>
        public static void Pause(bool paused)
        {
            if (paused) { Engine.Broadcast("OnApplicationFocus", false); Engine.Broadcast("OnApplicationPause", true); }
            else { Engine.Broadcast("OnApplicationPause", false); Engine.Broadcast("OnApplicationFocus", true); }
        }
        public static void Quit()
        {
            Engine.Broadcast("OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        // ---- a fresh process for each test ----
        static List<(FieldInfo field, object value)> statics;
        /// <summary>Clears the scene and puts every static field of the given assemblies (and the stand-ins) back to its first value.</summary>
        public static void Reset(params Assembly[] gameAssemblies)
        {
            var assemblies = gameAssemblies.Append(typeof(Host).Assembly).Distinct().ToList();
            if (statics == null)
            {
                statics = new List<(FieldInfo, object)>();
                foreach (Type t in assemblies.SelectMany(a => a.GetTypes()))
                {
                    if (t.IsGenericTypeDefinition || t == typeof(Engine) || t.Namespace == "StandIn") continue;
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsInitOnly && !f.IsLiteral) statics.Add((f, Copy(f.GetValue(null))));
                }
            }
            Engine.Clear();
            foreach (var (f, v) in statics) f.SetValue(null, Copy(v));
            Time.Reset();
            Input.acceleration = new Vector3(0f, -1f, 0f);
        }
        static object Copy(object v) => v is Array a ? a.Clone() : v;
    }
}
