// Stand-in for Unity's Time, Screen, Application, Debug, Input, PlayerPrefs, Resources, TextAsset and JsonUtility.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Engine-wide statics that scripts read each frame (clock, screen size, input, saved prefs and
    /// loaded assets), fed by EngineHost and Player. Unlike Unity, Resources.Load keeps one object
    /// per path and type and makes placeholders for assets that have no file.
    /// </summary>
    public static class Time
    {
        /// <summary>Game time at the start of this frame: EngineHost.FrameStep per frame stepped.</summary>
        public static float time => (float)Player.sTime;
        public static float deltaTime => EngineHost.FrameStep;
        /// <summary>The real clock.</summary>
        public static float realtimeSinceStartup => (float)Player.Realtime;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 960;
        public static int height { get; private set; } = 640;
        /// <summary>
        /// The fullscreen argument is ignored in this stub; only width and height are stored.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
    }

    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }

    public static class Application
    {
        /// <summary>
        /// Always Android in this stub, unlike Unity, which reports the platform the player
        /// actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string dataPath => Path.GetDirectoryName(Path.GetFullPath(EngineHost.ResourcesFolder ?? "Assets/Resources"));
        /// <summary>Asks the frame stepper to stop after the current frame.</summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            EngineHost.QuitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
    }

    public enum KeyCode
    {
        Escape = 27, Space = 32, A = 97, D = 100, RightArrow = 275, LeftArrow = 276, LeftShift = 304,
        Mouse0 = 323
    }

    public enum TouchPhase { Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>Keys and buttons held are what the host set; GetKeyDown/GetKeyUp are true in the first frame after a change.
    /// The virtual "Jump" button is Space and the "Horizontal" axis the arrows or A/D, as in Unity's default input.</summary>
    public static class Input
    {
        static HashSet<KeyCode> sHeld = new HashSet<KeyCode>(), sLast = new HashSet<KeyCode>(), sDown = new HashSet<KeyCode>(), sUp = new HashSet<KeyCode>();
        internal static Vector3 sMousePosition;
        internal static Touch[] sTouches = new Touch[0];

        internal static void Set(KeyCode key, bool down) { if (down) sHeld.Add(key); else sHeld.Remove(key); }
        internal static void NextFrame()
        {
            sDown = new HashSet<KeyCode>(sHeld); sDown.ExceptWith(sLast);
            sUp = new HashSet<KeyCode>(sLast); sUp.ExceptWith(sHeld);
            sLast = new HashSet<KeyCode>(sHeld);
        }
        internal static void Clear()
        {
            sHeld.Clear(); sLast.Clear(); sDown.Clear(); sUp.Clear();
            sMousePosition = Vector3.zero;
            sTouches = new Touch[0];
        }

        public static bool GetKey(KeyCode key) => sHeld.Contains(key);
        public static bool GetKeyDown(KeyCode key) => sDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => sUp.Contains(key);
        public static bool GetMouseButtonDown(int button) => sDown.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => sUp.Contains(KeyCode.Mouse0 + button);
        public static Vector3 mousePosition => sMousePosition;
        public static Touch[] touches => (Touch[])sTouches.Clone();

        static KeyCode Button(string name) => name == "Jump" ? KeyCode.Space : throw new ArgumentException("Input Button " + name + " is not setup.");
        public static bool GetButton(string buttonName) => GetKey(Button(buttonName));
        public static bool GetButtonDown(string buttonName) => GetKeyDown(Button(buttonName));
        public static float GetAxisRaw(string axisName)
        {
            if (axisName != "Horizontal") throw new ArgumentException("Input Axis " + axisName + " is not setup.");
            return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1f : 0f);
        }
    }

    /// <summary>Ints and strings in memory; Save() writes them to PlayerPrefs.json in EngineHost.SaveFolder, from
    /// which they are read back at first use.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> sValues;

        static string FilePath => EngineHost.SaveFolder == null ? null : Path.Combine(EngineHost.SaveFolder, "PlayerPrefs.json");

        static Dictionary<string, object> Values
        {
            get
            {
                if (sValues != null) return sValues;
                sValues = new Dictionary<string, object>();
                if (FilePath != null && File.Exists(FilePath))
                    foreach (JsonProperty p in JsonDocument.Parse(File.ReadAllText(FilePath)).RootElement.EnumerateObject())
                        sValues[p.Name] = p.Value.GetProperty("t").GetString() == "int"
                            ? p.Value.GetProperty("v").GetInt32() : (object)p.Value.GetProperty("v").GetString();
                return sValues;
            }
        }

        internal static void Clear() => sValues = null;

        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetString(string key, string value) => Values[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => Values.Remove(key);

        public static void Save()
        {
            if (FilePath == null) return;
            Dictionary<string, object> file = new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> e in Values)
                file[e.Key] = new { t = e.Value is int ? "int" : "string", v = e.Value };
            Directory.CreateDirectory(EngineHost.SaveFolder);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(file));
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] mBytes;
        public TextAsset(string text) { mBytes = Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { mBytes = bytes; }
        public string text => Encoding.UTF8.GetString(mBytes).TrimStart('\uFEFF');
    }

    /// <summary>A file &lt;folder&gt;/&lt;path&gt;.json|.txt|.bytes is a TextAsset; an object put with EngineHost.PutResource is
    /// returned as is; missing art asked for by type is a blank placeholder of that type; a missing GameObject, or an
    /// untyped load with no file, is a blank GameObject placeholder (an asset, out of the scene). A path loads the same
    /// object each time.</summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> sRegistered = new Dictionary<string, Object>();
        static readonly Dictionary<string, List<Object>> sLoaded = new Dictionary<string, List<Object>>();
        static readonly string[] TEXT_EXT = { ".json", ".txt", ".bytes" };
        static readonly string[] AUDIO_EXT = { ".wav", ".ogg", ".mp3" };

        internal static void Clear()
        {
            foreach (List<Object> list in sLoaded.Values) list.ForEach(o => o.mDestroyed = true);
            sLoaded.Clear();
            sRegistered.Clear();
        }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        /// <summary>
        /// Unity returns null when nothing exists at the path; this stub returns null there only
        /// for Component types or a TextAsset with no file, and otherwise builds and caches a blank
        /// placeholder of the asked type, or a GameObject for an untyped load.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance;
            if (sRegistered.TryGetValue(path, out Object put) && put && type.IsInstanceOfType(put)) return put;
            if (!sLoaded.TryGetValue(path, out List<Object> loaded)) sLoaded[path] = loaded = new List<Object>();
            Object obj = loaded.Find(o => o && type.IsInstanceOfType(o));
            if (obj != null) return obj;
            string name = path.Substring(path.LastIndexOf('/') + 1);
            string file = EngineHost.ResourcesFolder == null ? null
                : Array.Find(TEXT_EXT, e => File.Exists(Path.Combine(EngineHost.ResourcesFolder, path + e)));
            if (file != null && type.IsAssignableFrom(typeof(TextAsset)))
                obj = new TextAsset(File.ReadAllBytes(Path.Combine(EngineHost.ResourcesFolder, path + file)));
            else if (type.IsAssignableFrom(typeof(AudioClip)) && EngineHost.ResourcesFolder != null
                && Array.Exists(AUDIO_EXT, e => File.Exists(Path.Combine(EngineHost.ResourcesFolder, path + e))))
                obj = new AudioClip();
            else if (type == typeof(Object) || type == typeof(GameObject))
            {
                GameObject go = new GameObject(name);
                go.mAsset = true;
                obj = go;
            }
            else if (typeof(Component).IsAssignableFrom(type) || type == typeof(TextAsset)) return null;
            else obj = (Object)Activator.CreateInstance(type, true);
            obj.name = name;
            loaded.Add(obj);
            return obj;
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions sOptions = new JsonSerializerOptions { IncludeFields = true };
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, sOptions);
    }
}
