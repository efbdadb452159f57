// Stand-in for Unity's runtime services: Time, Input, Screen, Application, QualitySettings, Debug,
// PlayerPrefs (kept in a file), Resources, SceneManager and Camera. Not Unity; only the members
// that are called.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public static class Time
    {
        internal const float frameTime = 1f / 60f;
        public static float timeScale = 1f;
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// Not smoothed: this is the raw deltaTime of the current frame.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float time { get; internal set; }
    }

    public static class Input
    {
        internal static bool held, wasHeld, down, up;
        public static Vector3 mousePosition { get; internal set; }
        internal static void NewFrame()
        {
            down = held && !wasHeld;
            up = !held && wasHeld;
            wasHeld = held;
        }
        /// <summary>
        /// Only button 0 is ever reported pressed; Unity also reports the other mouse buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
    }

    public struct Resolution { public int width, height; }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        /// <summary>
        /// This returns the current window size; Unity gives the display's resolution.
        /// </summary>
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        /// <summary>
        /// The URL is only printed, never opened.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("[OpenURL] " + url); }
    }

    public static class QualitySettings { public static int vSyncCount = 1; }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine("[Log] " + message); }
        public static void LogError(object message) { Console.WriteLine("[Error] " + message); }
        public static void LogWarningFormat(string format, params object[] args) { Console.WriteLine("[Warning] " + string.Format(format, args)); }
    }

    /// <summary>Kept in the JSON file that the PLAYER_PREFS setting names (playerprefs.json by default),
    /// read on first use and written by Save.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string FilePath { get { return Environment.GetEnvironmentVariable("PLAYER_PREFS") ?? "playerprefs.json"; } }
        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                return values;
            }
        }
        static string Get(string key) { return Values.TryGetValue(key, out var v) ? v : null; }
        public static int GetInt(string key, int defaultValue = 0) { var v = Get("i:" + key); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
        public static float GetFloat(string key, float defaultValue = 0) { var v = Get("f:" + key); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
        public static string GetString(string key, string defaultValue = "") { return Get("s:" + key) ?? defaultValue; }
        public static void SetInt(string key, int value) { Values["i:" + key] = value.ToString(CultureInfo.InvariantCulture); }
        public static void SetFloat(string key, float value) { Values["f:" + key] = value.ToString("R", CultureInfo.InvariantCulture); }
        public static void SetString(string key, string value) { Values["s:" + key] = value; }
        public static void DeleteAll() { values = new Dictionary<string, string>(); }
        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    /// <summary>Text assets from the output folder's Resources/ (.json or .txt), and the prefabs the
    /// host registered.</summary>
    public static class Resources
    {
        public static Object Load(string path)
        {
            if (EngineHost.prefabs.TryGetValue(path, out var prefab)) return prefab;
            foreach (var ext in new[] { ".json", ".txt" })
            {
                var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(file)) return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
            }
            return null;
        }
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        /// <summary>Where the camera renders; null is the screen.</summary>
        public RenderTexture targetTexture;
        [NonSerialized] readonly Dictionary<CameraEvent, List<CommandBuffer>> buffers = new Dictionary<CameraEvent, List<CommandBuffer>>();

        public static Camera main
        {
            get
            {
                return EngineHost.components.OfType<Camera>()
                    .FirstOrDefault(c => c && c.isActiveAndEnabled && c.gameObject.tag == "MainCamera");
            }
        }

        float HalfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

        /// <summary>
        /// The projection is always orthographic and ignores the camera's rotation and
        /// targetTexture. For example, orthographicSize 5 on a 1080x1920 screen gives HalfWidth
        /// 2.8125, so a point 2.8125 right of the camera maps to x 1080.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / (2 * HalfWidth) * Screen.width + Screen.width / 2f,
                (p.y - c.y) / (2 * orthographicSize) * Screen.height + Screen.height / 2f, p.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (s.x - Screen.width / 2f) / Screen.width * 2 * HalfWidth,
                c.y + (s.y - Screen.height / 2f) / Screen.height * 2 * orthographicSize, c.z + s.z);
        }

        public void AddCommandBuffer(CameraEvent evt, CommandBuffer buffer)
        {
            if (!buffers.ContainsKey(evt)) buffers[evt] = new List<CommandBuffer>();
            buffers[evt].Add(buffer);
        }
        public void RemoveCommandBuffer(CameraEvent evt, CommandBuffer buffer) { if (buffers.ContainsKey(evt)) buffers[evt].Remove(buffer); }
        public CommandBuffer[] GetCommandBuffers(CameraEvent evt) { return buffers.ContainsKey(evt) ? buffers[evt].ToArray() : new CommandBuffer[0]; }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Scenes are builders that the host registers by name. Nothing streams, so progress reads
    /// 0.9 at once; the switch happens at the end of the frame in which activation is allowed.</summary>
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new EngineHost.SceneOperation { scene = sceneName };
            EngineHost.sceneLoads.Add(op);
            return op;
        }
    }
}
