// Stand-in for UnityEngine (the engine): Application, Time, Input, Screen, Debug, Cursor, Social and
// Resources. Platform services only print or record what they are asked.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Application
    {
        public static int targetFrameRate;
        public static bool runInBackground;
        public static string loadedLevelName = "";
        /// <summary>
        /// Platform, editor flag and language are fixed here; Unity reports the running platform
        /// and the system's language.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isEditor { get { return false; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

        public static string persistentDataPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("GAME_DATA");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "solitaire");
                Directory.CreateDirectory(p);
                return p;
            }
        }

        /// <summary>A folder that holds nothing.</summary>
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

        public static void LoadLevel(string name) { Engine.QueueLoad(name, false); }
        public static void LoadLevelAdditive(string name) { Engine.QueueLoad(name, true); }
        public static AsyncOperation LoadLevelAsync(string name) { return Engine.QueueLoad(name, false); }
        /// <summary>
        /// OpenURL only prints, and Quit only prints and sets a flag; Unity opens the link and
        /// closes the player.
        /// </summary>
        public static void OpenURL(string url) { Engine.Print("url: " + url); }
        public static void Quit() { Engine.Print("quit"); Engine.QuitRequested = true; }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : delta; } }
        static float delta;
        internal static bool inFixedStep;
        internal static float NextDelta { get { return timeScale / 60f; } }
        /// <summary>
        /// Each frame here lasts timeScale/60 seconds, so at scale 1 time grows by 1/60 a frame;
        /// Unity measures real frame time.
        /// </summary>
        internal static void Advance() { delta = NextDelta; time += delta; }
        internal static void Reset() { time = 0; delta = 0; timeScale = 1; inFixedStep = false; }
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, Delete,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow, LeftShift, RightShift, LeftControl, RightControl,
        Mouse0, Mouse1, Mouse2
    }

    /// <summary>Follows the player's typed commands: presses and releases take effect at the next frame.</summary>
    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static HashSet<KeyCode> toPress = new HashSet<KeyCode>(), toRelease = new HashSet<KeyCode>();
        public static Vector3 mousePosition;

        public static void Press(KeyCode k) { toPress.Add(k); }
        public static void Release(KeyCode k) { toRelease.Add(k); }

        internal static void BeginFrame()
        {
            down.Clear(); up.Clear();
            foreach (var k in toPress) if (held.Add(k)) down.Add(k);
            foreach (var k in toRelease) if (held.Remove(k)) up.Add(k);
            toPress.Clear(); toRelease.Clear();
        }

        internal static void Reset() { held.Clear(); down.Clear(); up.Clear(); toPress.Clear(); toRelease.Clear(); mousePosition = Vector3.zero; }

        public static bool GetKey(KeyCode k) { return held.Contains(k); }
        public static bool GetKeyDown(KeyCode k) { return down.Contains(k); }
        public static bool GetKeyUp(KeyCode k) { return up.Contains(k); }
        public static bool anyKeyDown { get { return down.Count > 0; } }
        public static bool GetMouseButton(int b) { return held.Contains(KeyCode.Mouse0 + b); }
        public static bool GetMouseButtonDown(int b) { return down.Contains(KeyCode.Mouse0 + b); }
        public static bool GetMouseButtonUp(int b) { return up.Contains(KeyCode.Mouse0 + b); }
    }

    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }
        static bool full;
        public static Resolution[] resolutions { get { return new[] { new Resolution { width = 1920, height = 1080 } }; } }
        public static bool fullScreen { get { return full; } set { full = value; } }

        public static void SetResolution(int w, int h, bool fullscreen)
        {
            // The new size applies at once here; in Unity a resolution change takes effect only
            // after the current frame.
            width = w; height = h; full = fullscreen;
            Engine.Print("resolution: " + w + "x" + h + (fullscreen ? " fullscreen" : " windowed"));
        }

        internal static void Reset() { width = 1920; height = 1080; full = true; }
        static Screen() { Reset(); }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return true; } }
        public static void Log(object message) { Engine.Print(message == null ? "Null" : message.ToString()); }
        public static void LogWarning(object message) { Log(message); }
        public static void LogError(object message) { Log(message); }
    }

    public static class Cursor
    {
        static bool shown = true;
        public static bool visible
        {
            get { return shown; }
            set { if (shown != value) Engine.Print("cursor: " + (value ? "visible" : "hidden")); shown = value; }
        }
    }

    public static class Social
    {
        public static void ShowAchievementsUI() { Engine.Print("social: show achievements"); }
    }

    public static class Resources
    {
        public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>The prefab of that path from scenes/, else a TextAsset from Resources/, else null.</summary>
        public static Object Load(string path, Type type = null)
        {
            if (type == null || type == typeof(GameObject))
            {
                var p = Engine.Prefab(path);
                if (p != null) return p;
            }
            var dir = Path.Combine(Folder, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            // Any file found becomes a TextAsset whatever type was asked; Unity returns only an
            // asset of the requested type.
            var file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").Concat(Directory.GetFiles(dir, Path.GetFileName(path))).FirstOrDefault();
            if (file == null) return null;
            return new TextAsset { name = Path.GetFileName(path), bytes = File.ReadAllBytes(file) };
        }
    }
}
