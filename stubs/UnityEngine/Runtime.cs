// Stand-in for UnityEngine's runtime services that the game calls: Time, Debug, Application,
// Screen, Handheld, PlayerPrefs (a dictionary saved as JSON under the persistent data folder),
// Resources, SceneManager with AsyncOperation, JsonUtility (handing on to System.Text.Json) and the
// inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        private static float scale = 1f;

        public static float deltaTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        public static float time { get; private set; }

        public static float realtimeSinceStartup { get; private set; }

        public static float timeScale { get { return scale; } set { scale = value; } }

        internal static void Advance(float dt)
        {
            deltaTime = dt * scale;
            unscaledDeltaTime = dt;
            time += deltaTime;
            realtimeSinceStartup += dt;
        }

        internal static void Reset()
        {
            scale = 1f;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            time = 0f;
            realtimeSinceStartup = 0f;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }

        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }

        public static void LogError(object message) { Console.WriteLine("Error: " + message); }

        public static void LogFormat(string format, params object[] args) { Console.WriteLine(format, args); }

        public static void print(object message) { Console.WriteLine(message); }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>The folder named by UNITY_PERSISTENT_DATA, by default ./PersistentData.</summary>
        internal static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA");
                return string.IsNullOrEmpty(dir) ? Path.Combine(Directory.GetCurrentDirectory(), "PersistentData") : dir;
            }
        }

        /// <summary>The player has no window to close: quitting tells the behaviours, as Unity does.</summary>
        public static void Quit() { UnityHost.ApplicationQuit(); }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        /// <summary>
        /// Always 1920 in this stub, whereas Unity reports the current width of the screen or
        /// window in pixels.
        /// </summary>
        public static int width { get { return 1920; } }
    }

    /// <summary>A device: the stand-in only counts the vibrations asked for.</summary>
    public static class Handheld
    {
        internal static int vibrations;

        public static void Vibrate() { vibrations++; }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, int> values;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        private static Dictionary<string, int> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, int>();
                }
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue)
        {
            int v;
            return Values.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value) { Values[key] = value; }

        public static void DeleteKey(string key) { Values.Remove(key); }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }

        /// <summary>Forgets the prefs and their file.</summary>
        internal static void Reset()
        {
            values = new Dictionary<string, int>();
            if (File.Exists(FilePath))
            {
                File.Delete(FilePath);
            }
        }
    }

    public static class Resources
    {
        /// <summary>The registered asset, or null (an unknown prefab is null, as in Unity).</summary>
        public static Object Load(string path)
        {
            Object asset;
            return UnityHost.resources.TryGetValue(path, out asset) ? asset : null;
        }

        /// <summary>The registered asset; unknown art (sprites, clips, ...) is a blank placeholder named by the path.</summary>
        public static T Load<T>(string path) where T : Object
        {
            Object asset = Load(path);
            if (asset is T)
            {
                return (T)asset;
            }
            if (asset is GameObject && typeof(Component).IsAssignableFrom(typeof(T)))
            {
                return ((GameObject)asset).GetComponent<T>();
            }
            if (asset != null || typeof(T) == typeof(GameObject) || typeof(Component).IsAssignableFrom(typeof(T)) || typeof(T).IsAbstract)
            {
                return null;
            }
            // Unity returns null for an asset it cannot find; this stub instead builds a blank
            // instance through its non-public constructor, names it by the path and registers it,
            // so later loads of the same path give the same object.
            T blank = (T)Activator.CreateInstance(typeof(T), true);
            blank.name = path;
            UnityHost.resources[path] = blank;
            return blank;
        }
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }

        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            isDone = true;
            if (completed != null)
            {
                completed(this);
            }
        }
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>
        /// System.Text.Json with IncludeFields writes public fields and public properties and skips
        /// private fields even when they are marked SerializeField, whereas Unity's JsonUtility
        /// writes public and SerializeField fields and no properties.
        /// </summary>
        public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }

        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
    }

    public sealed class SerializeField : Attribute { }

    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public abstract class PropertyAttribute : Attribute { }

    public sealed class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    public sealed class TextAreaAttribute : PropertyAttribute { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Unloads the roots not kept by DontDestroyOnLoad and builds the named scene.</summary>
        public static void LoadScene(string sceneName) { UnityHost.LoadScene(sceneName); }

        /// <summary>Loads on the next frame, then fires completed.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            UnityHost.nextFrame.Add(() =>
            {
                UnityHost.LoadScene(sceneName);
                op.Complete();
            });
            return op;
        }
    }
}
