// Stand-in for the Unity engine's runtime services: Time, Debug, Application, Screen, Input, PlayerPrefs,
// Resources, WWW, the yield instructions, AsyncOperation, and the inspector attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Time
    {
        internal const float frameTime = 0.02f;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float realtimeSinceStartup { get; private set; }
        public static float unscaledTime => realtimeSinceStartup;
        /// <summary>
        /// Every frame lasts exactly 0.02 s of unscaled time, whatever the wall clock does, whereas
        /// Unity measures real elapsed time.
        /// </summary>
        public static float unscaledDeltaTime => frameTime;
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            realtimeSinceStartup += frameTime;
            deltaTime = frameTime * timeScale;
            time += deltaTime;
        }
        internal static void Reset() { time = deltaTime = fixedTime = realtimeSinceStartup = 0; timeScale = 1; frameCount = 0; }
    }

    public class Debug
    {
        /// <summary>Every line the engine and the game log; host and tests listen here.</summary>
        public static event Action<string> Logged;
        public static bool Quiet;
        static void Write(string kind, object message)
        {
            string line = kind + (message == null ? "Null" : message.ToString());
            Logged?.Invoke(line);
            if (!Quiet) Console.WriteLine(line);
        }
        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogException(Exception e) => Write("Exception: ", e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
    }

    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }
    public enum SystemLanguage { Chinese, English, Japanese, Korean }

    public sealed class Application
    {
        static string root => AppContext.BaseDirectory;
        /// <summary>The save folder: the GAME_SAVE_DIR environment variable, else "saves" beside the program.</summary>
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_SAVE_DIR") ?? Path.Combine(root, "saves");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        public static string streamingAssetsPath => Path.Combine(root, "StreamingAssets");
        public static string temporaryCachePath => Path.GetTempPath();
        public static string dataPath => root;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        /// <summary>The device language: the GAME_LANGUAGE environment variable, else English.</summary>
        public static SystemLanguage systemLanguage =>
            Enum.TryParse(Environment.GetEnvironmentVariable("GAME_LANGUAGE"), out SystemLanguage l) ? l : SystemLanguage.English;
        public static int targetFrameRate { get; set; }
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
        public static void Quit() { Debug.Log("Application.Quit"); Engine.QuitRequested = true; }
    }

    public sealed class Screen
    {
        /// <summary>
        /// The size is settable and starts at 720 by 1280; in Unity these values are read-only and
        /// come from the display.
        /// </summary>
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
    }

    public enum KeyCode { Escape }

    public class Input
    {
        static HashSet<KeyCode> down = new HashSet<KeyCode>();
        static int downFrame = -1;
        /// <summary>Host presses a key: GetKeyDown answers true during the next frame.</summary>
        public static void PressKey(KeyCode k) { down.Add(k); downFrame = Time.frameCount + 1; }
        public static bool GetKeyDown(KeyCode k)
        {
            if (Time.frameCount > downFrame) down.Clear();
            return Time.frameCount == downFrame && down.Contains(k);
        }
    }

    /// <summary>A key file in the save folder, one key, a tab and the escaped value a line: PlayerPrefs' and ES2's store.</summary>
    internal static class KeyFile
    {
        internal static Dictionary<string, string> Read(string name)
        {
            string file = Path.Combine(Application.persistentDataPath, name);
            return File.Exists(file)
                ? File.ReadAllLines(file).Select(l => l.Split('\t', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => Uri.UnescapeDataString(p[1]))
                : new Dictionary<string, string>();
        }

        internal static void Write(string name, string key, string value)
        {
            var d = Read(name);
            d[key] = value;
            File.WriteAllLines(Path.Combine(Application.persistentDataPath, name), d.Select(p => p.Key + "\t" + Uri.EscapeDataString(p.Value ?? "")));
        }
    }

    public sealed class PlayerPrefs
    {
        const string file = "playerprefs.txt";
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int def) => KeyFile.Read(file).TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : def;
        /// <summary>
        /// Each SetInt rewrites the file at once, so nothing is lost without a Save call; Unity
        /// keeps changes in memory until PlayerPrefs.Save or quit.
        /// </summary>
        public static void SetInt(string key, int value) => KeyFile.Write(file, key, value.ToString());
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public byte[] bytes { get; }
        public TextAsset(byte[] data) { bytes = data; text = System.Text.Encoding.UTF8.GetString(data); }
    }

    public sealed class AudioClip : Object { }
    public sealed class Font : Object { }

    public sealed class Resources
    {
        static Dictionary<string, Func<GameObject>> factories = new Dictionary<string, Func<GameObject>>();
        static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static string folder => Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>Host registers a prefab: built once, on first load, as an asset outside the scene.</summary>
        public static void Register(string path, Func<GameObject> factory) { factories[path] = factory; prefabs.Remove(path); }

        /// <summary>
        /// The type is ignored, so the first asset at the path is returned whatever its type,
        /// unlike Unity, which filters by type.
        /// </summary>
        public static Object Load(string path, Type type) => Load(path);
        public static Object Load(string path)
        {
            if (prefabs.TryGetValue(path, out GameObject p) && p) return p;
            if (factories.TryGetValue(path, out var make))
            {
                bool was = Engine.BuildingAsset;
                Engine.BuildingAsset = true;
                try { p = make(); } finally { Engine.BuildingAsset = was; }
                p.name = Path.GetFileName(path);
                return prefabs[path] = p;
            }
            string file = Directory.Exists(folder) ? Directory.GetFiles(folder, "*", SearchOption.AllDirectories)
                .FirstOrDefault(f => Path.ChangeExtension(Path.GetRelativePath(folder, f), null).Replace('\\', '/') == path) : null;
            if (file == null) return null;
            string ext = Path.GetExtension(file);
            if (ext == ".wav" || ext == ".ogg" || ext == ".mp3") return new AudioClip { name = Path.GetFileName(path) };
            return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float s) { seconds = s; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string method;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float until;
        internal bool done, stopped;
        internal int startedFrame = Time.frameCount;
    }
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float s) { until = Time.realtimeSinceStartup + s; }
        public override bool keepWaiting => Time.realtimeSinceStartup < until - 1e-5f;
    }

    /// <summary>Reads a local file at once (the game waits on isDone in a busy loop).</summary>
    public class WWW : IDisposable
    {
        public byte[] bytes { get; }
        public string error { get; }
        public bool isDone => true;
        public WWW(string url)
        {
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            try { bytes = File.ReadAllBytes(path); }
            catch (Exception e) { error = e.Message; }
        }
        public void LoadImageIntoTexture(Texture2D tex) { }
        public void Dispose() { }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    public class PropertyAttribute : Attribute { }
    public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string h) { } }
    public class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string t) { } }
    public class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } }
    public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string m) { } }
}
