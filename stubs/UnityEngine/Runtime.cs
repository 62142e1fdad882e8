// Stand-in for the game engine (Unity): time, input, screen, camera, application, settings
// (PlayerPrefs), logging and resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1;
        /// <summary>
        /// This is a fixed 1/60 second times timeScale, unlike Unity, which measures each frame's
        /// real length.
        /// </summary>
        public static float deltaTime { get { return StandIn.FrameTime * timeScale; } }
    }

    public enum TouchPhase
    {
        Began,
        Ended,
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    /// <summary>The mouse that the host sets (StandIn.SetMouse); there are no touches.</summary>
    public static class Input
    {
        internal static Vector2 pending;
        internal static bool pendingPressed;
        static bool pressed;
        static bool down;
        static bool up;

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount { get { return 0; } }

        public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
        public static bool GetMouseButton(int button) { return button == 0 && pressed; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }

        internal static void NextFrame()
        {
            down = pendingPressed && !pressed;
            up = !pendingPressed && pressed;
            pressed = pendingPressed;
            mousePosition = pending;
        }

        internal static void Reset()
        {
            pending = Vector2.zero;
            pendingPressed = pressed = down = up = false;
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 720 by 1280, while Unity reports the device's actual screen.
        /// </summary>
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
    }

    /// <summary>A plain perspective camera (60 degrees vertical field of view); it draws nothing.</summary>
    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60;

        public static Camera main
        {
            // This takes the first enabled camera on an active object, while Unity's Camera.main
            // looks for an enabled camera tagged MainCamera.
            get { return Engine.SceneObjects().Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
        }

        float Extent { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }
        float Aspect { get { return (float)Screen.width / Screen.height; } }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        }

        // z is the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var viewport = ScreenToViewportPoint(position);
            var local = new Vector3((viewport.x - 0.5f) * 2 * position.z * Extent * Aspect, (viewport.y - 0.5f) * 2 * position.z * Extent, position.z);
            return transform.rotation * local + transform.position;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(0.5f + local.x / (2 * local.z * Extent * Aspect), 0.5f + local.y / (2 * local.z * Extent), local.z);
        }
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        IPhonePlayer = 8,
        Android = 11,
    }

    public enum SystemLanguage
    {
        Japanese = 22,
    }

    /// <summary>
    /// The data folder is named by the setting GAME_DATA_DIR (default: ./GameData); the persistent
    /// and cache folders and the PlayerPrefs file lie in it.
    /// </summary>
    public static class Application
    {
        internal static string DataRoot
        {
            get { return Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? "GameData"); }
        }

        static string Folder(string name)
        {
            var path = Path.Combine(DataRoot, name);
            Directory.CreateDirectory(path);
            return path;
        }

        public static string persistentDataPath { get { return Folder("persistent"); } }
        public static string temporaryCachePath { get { return Folder("cache"); } }
        /// <summary>
        /// These values are fixed whatever the host, while Unity reports the running device and
        /// build.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.Japanese; } }
        public static string version { get { return "1.0.0"; } }
        public static string loadedLevelName { get { return Engine.activeScene; } }

        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
        /// <summary>
        /// This only sets a flag that StandIn's run loops check, while Unity closes the player.
        /// </summary>
        public static void Quit() { StandIn.QuitRequested = true; }

        public static void OpenURL(string url)
        {
            StandIn.OpenedUrls.Add(url);
            Console.WriteLine("[open] " + url);
        }

        // Writes a blank picture as a phone does: a relative name lands in persistentDataPath.
        public static void CaptureScreenshot(string filename)
        {
            File.WriteAllBytes(Path.Combine(persistentDataPath, filename), new Texture2D(Screen.width, Screen.height).EncodeToPNG());
        }
    }

    /// <summary>Kept in the file PlayerPrefs.txt of the data folder, one "key\tvalue" line each.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath { get { return Path.Combine(Application.DataRoot, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath)
                        ? File.ReadAllLines(FilePath).Select(l => l.Split(new[] { '\t' }, 2)).ToDictionary(p => p[0], p => p[1])
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        internal static void Reload() { values = null; }

        /// <summary>
        /// The whole file is rewritten on every set, while Unity keeps changes in memory until
        /// PlayerPrefs.Save or quitting.
        /// </summary>
        static void Set(string key, string value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Application.DataRoot);
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + p.Value));
        }

        static string Get(string key) { string value; return Values.TryGetValue(key, out value) ? value : null; }

        /// <summary>
        /// A stored value that is not an integer makes int.Parse throw, while Unity's GetInt
        /// returns defaultValue for a key stored as another type.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) { var v = Get(key); return v == null ? defaultValue : int.Parse(v); }
        public static float GetFloat(string key, float defaultValue = 0) { var v = Get(key); return v == null ? defaultValue : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture); }
        public static string GetString(string key, string defaultValue = "") { return Get(key) ?? defaultValue; }
        public static void SetInt(string key, int value) { Set(key, value.ToString()); }
        public static void SetFloat(string key, float value) { Set(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, value); }
    }

    /// <summary>Logs stay silent, as in a release build; errors are kept in StandIn.Errors and printed.</summary>
    public static class Debug
    {
        public static bool isDebugBuild { get { return false; } }

        public static void Log(object message) { }

        public static void LogError(object message)
        {
            StandIn.Errors.Add(message.ToString());
            Console.Error.WriteLine("[error] " + message);
        }

        public static void LogException(Exception exception) { LogError(exception); }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "StandIn Phone"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
    }

    public static class Caching
    {
        // The stand-in downloads no asset bundles, so there is nothing to clean.
        public static bool CleanCache() { return true; }
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
    }

    /// <summary>
    /// A prefab is a text file Resources/PATH.txt beside the program: one component type name a
    /// line, for an object named after the file, whose unset references get fresh objects
    /// (StandIn.Fill). Missing art is a blank placeholder named after its path.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        /// <summary>
        /// Only a GameObject loads through this overload, while Unity's untyped Load returns an
        /// asset of any type.
        /// </summary>
        public static Object Load(string path) { return Load(path, typeof(GameObject)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        static Object Load(string path, Type type)
        {
            // Any path gives a new blank asset and never null, while Unity returns null when
            // nothing lies at the path.
            if (type != typeof(GameObject))
            {
                var asset = (Object)Activator.CreateInstance(type);
                asset.name = path;
                return asset;
            }
            GameObject prefab;
            if (prefabs.TryGetValue(path, out prefab) && prefab != null)
            {
                return prefab;
            }
            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", path + ".txt");
            if (!File.Exists(file))
            {
                return null;
            }
            StandIn.BuildingAssets = true;
            try
            {
                prefab = new GameObject(Path.GetFileName(path));
                foreach (var line in File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l.Length > 0))
                {
                    var componentType = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(line)).First(t => t != null);
                    StandIn.Fill(prefab.AddComponent(componentType));
                }
            }
            finally
            {
                StandIn.BuildingAssets = false;
            }
            prefabs[path] = prefab;
            return prefab;
        }

        /// <summary>
        /// This does nothing and returns nothing, while Unity's returns an AsyncOperation and frees
        /// assets nothing refers to.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }
}
