// Stand-in for UnityEngine (Unity cannot be had here): Screen, Application, PlayerPrefs (kept in a
// file), Resources (read from a folder), Debug, QualitySettings, and the clipboard (TextEditor, GUIUtility).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static bool fullScreen { get; set; }

        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public enum RuntimePlatform
    {
        OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, LinuxPlayer, LinuxEditor,
        IPhonePlayer, Android, WP8Player
    }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer || platform == RuntimePlatform.WP8Player;
        public static bool isEditor => platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.LinuxEditor;
        public static int targetFrameRate = -1;
        public static readonly List<string> openedURLs = new List<string>();

        public static void OpenURL(string url) => openedURLs.Add(url);
        // Engine.onLoadLevel(index) at the end of the current Engine.Step.
        public static void LoadLevel(int index) => Engine.LoadLevel(index);
        // OnApplicationQuit on every MonoBehaviour, PlayerPrefs saved, then Engine.quit.
        public static void Quit() => Engine.Quit();
    }

    // Kept as JSON in the file `path` (read on first use; written by Save and at Quit).
    public static class PlayerPrefs
    {
        static string _path = Environment.GetEnvironmentVariable("BRAZEN_PREFS") ?? "brazenclicker.prefs";
        static Dictionary<string, string> data;

        public static string path { get => _path; set { _path = value; data = null; } }

        static Dictionary<string, string> Data
        {
            get
            {
                if (data == null)
                    data = File.Exists(_path) && new FileInfo(_path).Length > 0 ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(_path)) ?? new Dictionary<string, string>()
                                              : new Dictionary<string, string>();
                return data;
            }
        }

        // Values are stored with a type letter in front: "s" string, "i" int.
        public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out string v) && v.StartsWith('s') ? v.Substring(1) : defaultValue;
        public static void SetString(string key, string value) => Data[key] = "s" + value;

        public static void Save()
        {
            if (data == null) return;
            string tmp = _path + ".tmp";
            File.WriteAllText(tmp, JsonSerializer.Serialize(data, new JsonSerializerOptions { WriteIndented = true }));
            File.Move(tmp, _path, true);
        }
    }

    // Files under `root`: <path>.txt for a TextAsset, <path>.sprites (one sprite name a line) for LoadAll<Sprite>.
    public static class Resources
    {
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        // The text gets Environment.NewLine line ends, whatever the file has.
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(root, path + ".txt");
            if (typeof(T) != typeof(TextAsset) || !File.Exists(file)) return null;
            string text = File.ReadAllText(file).Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
            return new TextAsset(Path.GetFileName(path), text) as T;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string file = Path.Combine(root, path + ".sprites");
            if (typeof(T) != typeof(Sprite) || !File.Exists(file)) return new T[0];
            List<T> found = new List<T>();
            foreach (string line in File.ReadAllLines(file))
                if (line.Trim().Length > 0) found.Add(new Sprite(line.Trim()) as T);
            return found.ToArray();
        }
    }

    // Silent unless the environment variable BRAZEN_DEBUG is set; then to standard error.
    public static class Debug
    {
        static readonly bool on = Environment.GetEnvironmentVariable("BRAZEN_DEBUG") != null;

        public static void Log(object message) { if (on) Console.Error.WriteLine(message ?? "Null"); }
        public static void LogError(object message) { if (on) Console.Error.WriteLine("Error: " + (message ?? "Null")); }
    }

    public static class QualitySettings
    {
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { }
    }

    public class GUIContent
    {
        public string text;
        public GUIContent() { text = ""; }
        public GUIContent(string text) { this.text = text; }
    }

    public static class GUIUtility
    {
        // The clipboard: the host reads what the game copied.
        public static string systemCopyBuffer { get; set; } = "";
    }

    public class TextEditor
    {
        public GUIContent content = new GUIContent();
        bool selected;

        public void SelectAll() => selected = true;
        public void Copy() { if (selected) GUIUtility.systemCopyBuffer = content.text; }
    }
}
