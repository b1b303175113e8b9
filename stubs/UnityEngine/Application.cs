// Stand-in for the Unity engine (UnityEngine): Application, Screen, Input, TouchScreenKeyboard, Handheld, QualitySettings, RenderSettings, WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.Json;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    /// Product details come from PlayerSettings.json beside the program.
    public static class Application
    {
        static readonly Dictionary<string, string> Settings = Load();
        public static readonly List<string> OpenedURLs = new List<string>();
        public static bool HasQuit { get; private set; }
        public static bool runInBackground;
        public static string productName { get { return Settings["productName"]; } }
        public static string bundleIdentifier { get { return Settings["bundleIdentifier"]; } }
        public static string version { get { return Settings["version"]; } }
        /// Where the game keeps its files; the host and tests may point it elsewhere.
        public static string persistentDataPath;
        public static NetworkReachability internetReachability { get { return NetworkReachability.NotReachable; } }

        static Dictionary<string, string> Load()
        {
            var Values = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "PlayerSettings.json")));
            persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), Values["persistentDataPath"]);
            return Values;
        }

        internal static void Reset()
        {
            OpenedURLs.Clear();
            HasQuit = false;
            runInBackground = false;
            Load();
        }

        public static void OpenURL(string Url)
        {
            Console.WriteLine("[open url] " + Url);
            OpenedURLs.Add(Url);
        }

        /// Records the quit and, as the player does, sends OnApplicationQuit to every script.
        public static void Quit()
        {
            Console.WriteLine("[quit]");
            HasQuit = true;
            UnityPlayer.SendToAll("OnApplicationQuit");
        }
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
        public static int sleepTimeout;

        internal static void Reset()
        {
            width = 1280;
            height = 720;
            sleepTimeout = 0;
        }
    }

    public enum KeyCode { None = 0, Escape = 27 }

    /// The host sets what the device reports; at rest it lies face up (acceleration (0, 0, -1)).
    public static class Input
    {
        static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
        static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        public static Vector3 acceleration { get; private set; } = new Vector3(0f, 0f, -1f);
        public static float GetAxis(string Name) { return Axes.TryGetValue(Name, out float V) ? V : 0f; }
        public static bool GetKeyDown(KeyCode Key) { return KeysDown.Contains(Key); }
        public static void SetAcceleration(Vector3 Value) { acceleration = Value; }
        public static void SetAxis(string Name, float Value) { Axes[Name] = Value; }
        /// GetKeyDown answers true for this key during the next frame (Escape is the Android back key).
        public static void PressKey(KeyCode Key) { KeysDown.Add(Key); }
        internal static void EndFrame() { KeysDown.Clear(); }

        internal static void Reset()
        {
            Axes.Clear();
            KeysDown.Clear();
            acceleration = new Vector3(0f, 0f, -1f);
        }
    }

    public enum TouchScreenKeyboardType { Default, ASCIICapable }

    /// The on-screen keyboard; the host types into the open one with Type.
    public class TouchScreenKeyboard
    {
        internal static TouchScreenKeyboard Current;
        public string text;
        public bool active;
        public bool done;

        public static TouchScreenKeyboard Open(string Text, TouchScreenKeyboardType Type = TouchScreenKeyboardType.Default, bool AutoCorrection = true, bool Multiline = false, bool Secure = false, bool Alert = false, string Placeholder = "")
        {
            return Current = new TouchScreenKeyboard { text = Text, active = true };
        }

        /// Host entry: types Text into the open keyboard and confirms it, which closes it; false when
        /// none is open.
        public static bool Type(string Text)
        {
            if(Current == null || !Current.active)
                return false;
            Current.text = Text;
            Current.done = true;
            Current.active = false;
            return true;
        }
    }

    public static class Handheld
    {
        public static int VibrateCount;

        public static void Vibrate()
        {
            Console.WriteLine("[vibrate]");
            VibrateCount++;
        }
    }

    public static class QualitySettings
    {
        public static void SetQualityLevel(int Index, bool ApplyExpensiveChanges = true) { }
    }

    public static class RenderSettings
    {
        public static Color ambientSkyColor = new Color(0.5f, 0.5f, 0.5f);
        public static Color ambientEquatorColor = new Color(0.5f, 0.5f, 0.5f);
        public static Color ambientGroundColor = new Color(0.5f, 0.5f, 0.5f);
    }

    public static class WWW
    {
        public static string EscapeURL(string Text) { return WebUtility.UrlEncode(Text); }
    }
}
