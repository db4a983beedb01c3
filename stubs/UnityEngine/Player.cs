// Stand-in for the Unity player: the host interface (Player) that the example and the tests call to
// register scenes, run frames and feed input, plus the engine's static services: scenes, Time,
// Input, Screen, Application, Debug, PlayerPrefs, Resources and WWW.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Player
    {
        static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        static int pendingScene = -1;
        internal static Scene active;
        internal static readonly List<(string obj, string method, string arg)> nativeMessages = new List<(string, string, string)>();

        // Debug lines go here; the example prints them, tests may collect them.
        public static Action<string> Output = Console.WriteLine;
        public static readonly List<string> Errors = new List<string>();
        public static bool QuitRequested { get; internal set; }

        public static IEnumerable<GameObject> AllObjects() => Engine.Objects.ToList();
        public static void RegisterScene(int buildIndex, string name, Action build) => scenes[buildIndex] = (name, build);
        public static void SetPaths(string dataPath, string persistentDataPath)
        {
            Application.dataPath = Path.GetFullPath(dataPath);
            Application.persistentDataPath = Path.GetFullPath(persistentDataPath);
            Directory.CreateDirectory(Application.persistentDataPath);
        }
        public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }

        public static void LoadFirstScene() => LoadSceneNow(0);
        internal static void RequestScene(int index)
        {
            if (!scenes.ContainsKey(index)) { Debug.LogError("Scene " + index + " couldn't be loaded because it has not been added to the build settings"); return; }
            pendingScene = index;
        }
        internal static int IndexOf(string name) => scenes.Where(s => s.Value.name == name).Select(s => s.Key).DefaultIfEmpty(-1).First();

        static void LoadSceneNow(int index)
        {
            pendingScene = -1;
            Engine.UnloadScene();
            Engine.CurrentScene = index;
            active = new Scene(index, scenes[index].name);
            Engine.Building = true;
            try { scenes[index].build(); }
            finally { Engine.FlushAwake(); }
            SceneManager.RaiseLoaded(active);
        }

        // One frame of 1/60 s: native callbacks, Start, Update, coroutines, delayed calls,
        // end-of-frame waits, the UI's late work, destroys, then a pending scene load.
        public static void Frame()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;
            foreach (var m in nativeMessages.ToList())
            {
                nativeMessages.Remove(m);
                GameObject target = GameObject.Find(m.obj);
                if (target == null) Debug.LogError("UnitySendMessage: no object named " + m.obj);
                else target.SendMessage(m.method, m.arg);
            }
            Engine.RunStarts();
            Engine.RunUpdates("Update");
            Engine.RunCoroutines(false);
            Engine.RunLater();
            Engine.RunUpdates("LateUpdate");
            Engine.RunCoroutines(true);
            UI.ScrollRect.LateWork();
            Engine.ProcessDestroys();
            Input.EndFrame();
            if (pendingScene >= 0) LoadSceneNow(pendingScene);
        }
        public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }
        public static void Wait(float seconds) => Frames(Math.Max(1, (int)Math.Ceiling(seconds / Time.deltaTime - 1e-4)));

        public static void MoveMouse(float x, float y) => Input.mouse = new Vector3(x, y, 0);
        public static void MouseDown(int button = 0) { Input.held.Add(KeyCode.Mouse0 + button); Input.down.Add(KeyCode.Mouse0 + button); }
        public static void MouseUp(int button = 0) { Input.held.Remove(KeyCode.Mouse0 + button); Input.up.Add(KeyCode.Mouse0 + button); }
        public static void KeyDown(KeyCode key) { Input.held.Add(key); Input.down.Add(key); }
        public static void KeyUp(KeyCode key) { Input.held.Remove(key); Input.up.Add(key); }
        public static void SetTouches(params Touch[] touches) => Input.touchList = touches;

        // The phone side calling UnitySendMessage(object, method, argument); delivered next frame.
        public static void SendNative(string gameObject, string method, string arg) => nativeMessages.Add((gameObject, method, arg));

        public static void Pause(bool paused) => Engine.Broadcast("OnApplicationPause", paused);
        public static void Quit()
        {
            Engine.Broadcast("OnApplicationQuit", null);
            PlayerPrefs.Save();
            QuitRequested = true;
        }

        // Everything back to a fresh start (for tests): objects, time, input, scenes' state.
        public static void Reset()
        {
            Engine.Reset();
            SceneManager.Clear();
            nativeMessages.Clear();
            pendingScene = -1;
            Errors.Clear();
            QuitRequested = false;
            Time.time = 0; Time.frameCount = 0;
            Input.Clear();
            PlayerPrefs.Unload();
            Resources.Clear();
            EventSystems.EventSystem.Clear();
            RenderTexture.active = null;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// This is fixed at one sixtieth of a second in this stub, whereas Unity measures the real
        /// duration of the previous frame.
        /// </summary>
        public static float deltaTime => 1f / 60f;
        public static int frameCount { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// These start at 1920 by 1080 and change only through Player.SetScreen, where Unity
        /// reports the real screen size.
        /// </summary>
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
        public static int sleepTimeout { get; set; }
    }

    public static class Input
    {
        internal static Vector3 mouse;
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        internal static Touch[] touchList = new Touch[0];
        internal static void EndFrame() { down.Clear(); up.Clear(); }
        internal static void Clear() { EndFrame(); held.Clear(); mouse = Vector3.zero; touchList = new Touch[0]; }

        public static Vector3 mousePosition => mouse;
        public static bool GetMouseButton(int button) => held.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => up.Contains(KeyCode.Mouse0 + button);
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static int touchCount => touchList.Length;
        public static Touch[] touches => touchList.ToArray();
        public static Touch GetTouch(int index) => touchList[index];
        public static bool multiTouchEnabled { get; set; } = true;
        /// <summary>
        /// These are always straight down and landscape-left here, whereas Unity reads the device's
        /// sensors.
        /// </summary>
        public static Vector3 acceleration => new Vector3(0, 0, -1);
        public static DeviceOrientation deviceOrientation => DeviceOrientation.LandscapeLeft;
    }

    public static class Application
    {
        public static string dataPath { get; internal set; } = Path.GetFullPath("Assets");
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        public static string persistentDataPath { get; internal set; } = Path.GetFullPath("Save");
        /// <summary>
        /// This is always Android in this stub, whatever system it runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        /// <summary>
        /// Player.Frame does not read this value; each frame advances time by the fixed deltaTime.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;
        // The phone's browser is not here: the address is printed.
        public static void OpenURL(string url) => Player.Output("OpenURL " + url);
        public static void Quit() => Player.Quit();
    }

    public static class Debug
    {
        public static void Log(object message) => Player.Output(message?.ToString() ?? "Null");
        public static void LogError(object message) { Player.Errors.Add(message?.ToString()); Log("Error: " + message); }
        public static void LogException(Exception e) { Player.Errors.Add(e.ToString()); Log("Exception: " + e); }
    }

    // Kept in a file under persistentDataPath; Save writes it, Player.Quit saves as Unity does.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        string[] p = line.Split('\t');
                        if (p.Length != 3) continue;
                        string key = Uri.UnescapeDataString(p[1]), value = Uri.UnescapeDataString(p[2]);
                        prefs[key] = p[0] == "i" ? int.Parse(value, CultureInfo.InvariantCulture) : (object)value;
                    }
                return prefs;
            }
        }
        internal static void Unload() => prefs = null;

        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static void DeleteKey(string key) => Prefs.Remove(key);
        public static void SetInt(string key, int value) => Prefs[key] = value;
        public static void SetString(string key, string value) => Prefs[key] = value ?? "";
        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Prefs.Select(kv => (kv.Value is int ? "i" : "s") + "\t" +
                Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
        }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public byte[] bytes { get; }
        internal TextAsset(byte[] data) { bytes = data; text = System.Text.Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); }
        public override string ToString() => text;
    }

    public class Font : Object
    {
        public Font(string name) { this.name = name; }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// This is always true, because loads here finish before the request is returned. Unity's
        /// operations can stay pending for some frames.
        /// </summary>
        public bool isDone => true;
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    // Files under dataPath/Resources, any extension: .xml/.txt text, .png textures, .mat materials, .ttf fonts.
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
        internal static void Clear() => cache.Clear();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            if (cache.TryGetValue((path, type), out Object hit) && hit) return hit;
            string full = Path.Combine(Application.dataPath, "Resources", path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            foreach (string file in Directory.GetFiles(dir, Path.GetFileName(full) + ".*").OrderBy(f => f))
            {
                Object asset = FromFile(file);
                if (asset != null && type.IsInstanceOfType(asset)) return cache[(path, type)] = asset;
            }
            return null;
        }

        static Object FromFile(string file)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".xml": case ".txt": case ".json": case ".bytes": return new TextAsset(File.ReadAllBytes(file)) { name = name };
                case ".png": case ".jpg": { var t = new Texture2D(2, 2) { name = name }; t.LoadImage(File.ReadAllBytes(file)); return t; }
                // Only the file name is used here. The material's saved settings and shader are
                // not read, unlike Unity, which loads the stored material; fonts likewise get only
                // their name.
                case ".mat": return new Material((Shader)null) { name = name };
                case ".ttf": case ".otf": return new Font(name);
                default: return null;
            }
        }

        public static ResourceRequest LoadAsync(string path) => new ResourceRequest { asset = Load(path) };
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => new ResourceRequest { asset = Load<T>(path) };
    }

    // file:// paths, and Android's packaged streaming assets (jar:file://<dataPath>!/assets/<rest>);
    // http(s) stands for the network and answers empty without error.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        public string url { get; }
        public string error { get; }
        public byte[] bytes { get; } = new byte[0];
        public bool isDone => true;
        public string text => System.Text.Encoding.UTF8.GetString(bytes);

        public WWW(string url)
        {
            this.url = url;
            if (url.StartsWith("http://") || url.StartsWith("https://")) return;
            string path = null;
            const string jar = "jar:file://";
            int bang = url.IndexOf("!/assets/", StringComparison.Ordinal);
            if (url.StartsWith(jar) && bang >= 0) path = Path.Combine(Application.streamingAssetsPath, url.Substring(bang + "!/assets/".Length));
            else if (url.StartsWith("file://")) path = "/" + url.Substring("file://".Length).TrimStart('/');
            if (path == null) error = "Unsupported URL";
            else if (!File.Exists(path)) error = "Couldn't open file " + path;
            else bytes = File.ReadAllBytes(path);
        }

        public Texture2D texture
        {
            get { var t = new Texture2D(2, 2); LoadImageIntoTexture(t); return t; }
        }
        public void LoadImageIntoTexture(Texture2D tex) { if (error == null) tex.LoadImage(bytes); }
        public void Dispose() { }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; }
        public int buildIndex { get; }
        public bool isLoaded => true;
        internal Scene(int index, string name) { buildIndex = index; this.name = name; }
    }

    public static class SceneManager
    {
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        internal static void RaiseLoaded(Scene s)
        {
            if (sceneLoaded == null) return;
            foreach (Events.UnityAction<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
                try { handler(s, LoadSceneMode.Single); } catch (System.Exception e) { Debug.LogException(e); }
        }
        internal static void Clear() => sceneLoaded = null;

        public static Scene GetActiveScene() => Player.active;
        // Done at the end of the frame, as in Unity.
        public static void LoadScene(int sceneBuildIndex) => Player.RequestScene(sceneBuildIndex);
        /// <summary>
        /// An unknown name becomes index -1, so the logged error names scene -1 instead of the name
        /// given.
        /// </summary>
        public static void LoadScene(string sceneName) => Player.RequestScene(Player.IndexOf(sceneName));
    }
}
