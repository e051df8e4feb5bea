// Stand-in for Unity's engine: time, screen, input, application, preferences, logging, resources and
// WWW. Files come from disk beside the program, http through HttpClient; nothing is faked.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 800;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276 }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
        public static Vector3 mousePosition;
        /// <summary>The key counts as pressed down during the next frame.</summary>
        public static void PressKey(KeyCode key) { s_down.Add(key); }
        public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
        internal static void EndFrame() { s_down.Clear(); }
    }

    public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

    /// <summary>The on-screen keyboard: open until text is typed into it (TypeText), then done.</summary>
    public class TouchScreenKeyboard
    {
        public static TouchScreenKeyboard Current { get; private set; }
        public string text;
        public bool done;
        /// <summary>Opened for a password: the typed text is hidden.</summary>
        public bool secure { get; private set; }
        bool m_bActive = true;
        public bool active { get { return m_bActive; } set { m_bActive = value; if (!value && Current == this) Current = null; } }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type = TouchScreenKeyboardType.Default, bool autocorrection = true, bool multiline = false, bool secure = false)
        {
            Current = new TouchScreenKeyboard { text = text, secure = secure };
            return Current;
        }
        /// <summary>Types text into the open keyboard and closes it; false when none is open.</summary>
        public static bool TypeText(string value)
        {
            TouchScreenKeyboard k = Current;
            if (k == null) return false;
            k.text = value; k.done = true; k.active = false;
            return true;
        }
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; } = string.Empty;
        public static bool isLoadingLevel { get { return false; } }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        static string s_persistent;
        /// <summary>A folder the player can write; GAME_PERSISTENT_PATH chooses it.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (s_persistent == null)
                    persistentDataPath = Environment.GetEnvironmentVariable("GAME_PERSISTENT_PATH")
                        ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "EggBike");
                return s_persistent;
            }
            set { s_persistent = value; Directory.CreateDirectory(value); PlayerPrefs.Forget(); }
        }
        public static void LoadLevel(string name) { Host.LoadLevel(name); }
        public static AsyncOperation LoadLevelAsync(string name) { Host.LoadLevel(name); return new AsyncOperation { isDone = true }; }
        public static AsyncOperation LoadLevelAdditiveAsync(string name) { Host.LoadLevel(name, true); return new AsyncOperation { isDone = true }; }
        public static void OpenURL(string url) { Console.WriteLine("[open url] " + url); }
        public static void Quit() { Console.WriteLine("[quit]"); Host.QuitRequested = true; }
    }

    public static class Handheld { public static void ClearShaderCache() { } }

    /// <summary>Preferences kept in PlayerPrefs.txt under persistentDataPath, written on Save.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_values;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
        static Dictionary<string, string> Values
        {
            get
            {
                if (s_values != null) return s_values;
                s_values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) s_values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
                    }
                return s_values;
            }
        }
        internal static void Forget() { s_values = null; }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static string GetString(string key) { return GetString(key, string.Empty); }
        public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out string v) ? v : defaultValue; }
        public static void Save()
        {
            File.WriteAllLines(FilePath, Values.Select(kv => Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value)));
        }
    }

    /// <summary>Logs go to standard error, so that the screen printout on standard output stays readable.</summary>
    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        /// <summary>The exceptions logged, as Unity's console lists them.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static void LogException(Exception e) { lock (Exceptions) Exceptions.Add(e); Console.Error.WriteLine("Exception: " + e); }
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
        public static void DrawRay(Vector3 a, Vector3 d) { }
        public static void DrawRay(Vector3 a, Vector3 d, Color c) { }
        public static void Break() { }
    }

    /// <summary>Loads from the Resources folder beside the program. The kind comes from the file's
    /// extension: an image gives a Texture2D, a sound an AudioClip, a .guiskin (one style name a line)
    /// a GUISkin, a .prefab an empty GameObject to instantiate; null where there is no file, as Unity does.</summary>
    public static class Resources
    {
        public static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }
        public static Object Load(string path)
        {
            string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? string.Empty);
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault();
            return file == null ? null : AssetOf(file, File.ReadAllBytes(file));
        }
        public static Object Load(string path, Type type) { Object o = Load(path); return type.IsInstanceOfType(o) ? o : null; }

        internal static Object AssetOf(string file, byte[] bytes)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".png": case ".jpg": case ".tga": return new Texture2D(2, 2) { name = name };
                case ".wav": case ".ogg": case ".mp3": return new AudioClip { name = name };
                case ".prefab": return GameObject.Prefab(name);
                case ".guiskin":
                    return new GUISkin(System.Text.Encoding.UTF8.GetString(bytes).Split('\n').Select(s => s.Trim()).Where(s => s.Length > 0)) { name = name };
                default: return null;
            }
        }
    }

    /// <summary>A bundle file names its main asset: first line the kind (AudioClip, Texture2D), second its name.</summary>
    public class AssetBundle : Object
    {
        public Object mainAsset;
        internal static AssetBundle From(byte[] bytes)
        {
            string[] lines = System.Text.Encoding.UTF8.GetString(bytes).Split('\n').Select(s => s.Trim()).ToArray();
            string kind = lines[0], name = lines.Length > 1 ? lines[1] : string.Empty;
            Object asset = kind == "AudioClip" ? new AudioClip { name = name } : kind == "Texture2D" ? new Texture2D(2, 2) { name = name } : null;
            return asset == null ? null : new AssetBundle { mainAsset = asset, name = name };
        }
        public void Unload(bool unloadAllLoadedObjects) { if (unloadAllLoadedObjects) mainAsset = null; }
    }

    /// <summary>Reads a plain path or file:// URL from disk at once, and an http:// URL through HttpClient in
    /// the background; an http answer is taken at the start of a frame, so it never changes between
    /// two reads in one frame.</summary>
    public class WWW : IDisposable
    {
        static readonly HttpClient s_http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        static readonly List<WWW> s_pending = new List<WWW>();
        Task<byte[]> m_task;
        byte[] m_bytes;
        AssetBundle m_bundle;
        public string url { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }

        public WWW(string url)
        {
            this.url = url;
            if (url.StartsWith("http://") || url.StartsWith("https://"))
            {
                m_task = Task.Run(async () =>
                {
                    HttpResponseMessage r = await s_http.GetAsync(url);
                    if (!r.IsSuccessStatusCode) throw new HttpRequestException((int)r.StatusCode + " " + r.ReasonPhrase);
                    return await r.Content.ReadAsByteArrayAsync();
                });
                lock (s_pending) s_pending.Add(this);
                return;
            }
            try { m_bytes = File.ReadAllBytes(url.StartsWith("file://") ? url.Substring(7) : url); }
            catch (Exception e) { error = e.Message; }
            isDone = true;
        }

        internal static void TakeAnswers()
        {
            lock (s_pending)
                foreach (WWW w in s_pending.Where(w => w.m_task.IsCompleted).ToList())
                {
                    s_pending.Remove(w);
                    if (w.m_task.IsCompletedSuccessfully) w.m_bytes = w.m_task.Result;
                    else w.error = w.m_task.Exception == null ? "cancelled" : w.m_task.Exception.GetBaseException().Message;
                    w.isDone = true;
                }
        }

        public float progress { get { return isDone ? 1 : 0; } }
        public byte[] bytes { get { return m_bytes ?? new byte[0]; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
        public AssetBundle assetBundle
        {
            get
            {
                if (m_bundle == null && error == null && bytes.Length > 0) m_bundle = AssetBundle.From(bytes);
                return m_bundle;
            }
        }
        public void Dispose() { }
    }
}
