// Stand-in for the Unity engine: time, input, logging, application, saved preferences and scene loading.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
    public static class Time {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float timeSinceLevelLoad { get; internal set; }
        /// <summary>
        /// fixedDeltaTime here follows the frame length and the time scale, so it is zero while
        /// paused; in Unity it is a set step that timeScale does not change.
        /// </summary>
        public static float fixedDeltaTime => EngineHost.FrameTime * timeScale;
        public static float timeScale = 1;
        internal static void Reset() { time = unscaledTime = timeSinceLevelLoad = 0; timeScale = 1; }
        internal static void Advance(float frame) {
            unscaledDeltaTime = frame;
            deltaTime = frame * timeScale;
            unscaledTime += frame;
            time += deltaTime;
            timeSinceLevelLoad += deltaTime;
        }
    }

    public enum KeyCode { None, Space, Escape, Q }

    public static class Input {
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static bool held, wasHeld;
        public static Vector3 mousePosition { get; private set; }
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        /// <summary>
        /// Only button 0 ever reads as pressed here; Unity also reports the right and middle
        /// buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && held && !wasHeld;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonUp(int button) => button == 0 && !held && wasHeld;
        // The host's part: a key is down for the next frame; the mouse stays as set.
        public static void PressKey(KeyCode key) => keysDown.Add(key);
        public static void SetMouse(bool down, Vector3 position) { held = down; mousePosition = position; }
        internal static void EndFrame() { keysDown.Clear(); wasHeld = held; }
        internal static void Reset() { keysDown.Clear(); held = wasHeld = false; }
    }

    public static class Debug {
        public static void Log(object message) => EngineHost.Out.WriteLine(message);
        public static void LogError(object message) => EngineHost.Out.WriteLine("Error: " + message);
    }

    public static class Application {
        public static int loadedLevel => EngineHost.activeScene;
        public static void LoadLevel(int index) => EngineHost.RequestLoad(index);
        public static void OpenURL(string url) => EngineHost.Out.WriteLine("open url: " + url);
        public static void Quit() => EngineHost.QuitRequested = true;
    }

    // Kept in the file that the PLAYER_PREFS environment variable names (playerprefs.txt by default).
    public static class PlayerPrefs {
        static string FilePath => Environment.GetEnvironmentVariable("PLAYER_PREFS") ?? "playerprefs.txt";
        static Dictionary<string, string> Read() => File.Exists(FilePath)
            ? File.ReadAllLines(FilePath).Select(l => l.Split('\t', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();
        static string Get(string key) => Read().TryGetValue(key, out var v) ? v : null;
        static void Set(string key, string value) {
            var all = Read();
            // Line breaks in a saved value become spaces here, unlike Unity, which keeps them.
            all[key] = value.Replace('\n', ' ');
            File.WriteAllLines(FilePath, all.Select(p => p.Key + "\t" + p.Value));
        }
        public static int GetInt(string key, int defaultValue = 0) => int.TryParse(Get(key), out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Get(key) ?? defaultValue;
        public static void SetInt(string key, int value) => Set(key, value.ToString());
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static void Save() { }
    }
}

namespace UnityEngine.SceneManagement {
    public struct Scene {
        public int buildIndex;
    }

    public static class SceneManager {
        public static Scene GetActiveScene() => new Scene { buildIndex = EngineHost.activeScene };
        public static void LoadScene(int sceneBuildIndex) => EngineHost.RequestLoad(sceneBuildIndex);
    }
}
