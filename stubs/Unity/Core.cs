// Stand-in for UnityEngine's value types and services that the game's scripts call: time, maths,
// colours, logging, Application, PlayerPrefs (kept in a file), keyboard input, textures, audio and
// animation clips (a clip is what the scene says it does), screenshots and vibration.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public class AsyncOperation : YieldInstruction { public bool isDone { get; internal set; } }

    public static class Time
    {
        public static float time { get; internal set; }
        internal static float levelStart;
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeSinceLevelLoad => time - levelStart;
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        public static float Floor(float f) => (float)Math.Floor(f);
        public static int FloorToInt(float f) => (int)Math.Floor(f);
        internal static float Clamp01(float f) => f < 0 ? 0 : f > 1 ? 1 : f;
        public static float SmoothStep(float from, float to, float t)
        {
            t = Clamp01(t);
            t = -2f * t * t * t + 3f * t * t;
            return to * t + from * (1f - t);
        }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 operator -(Vector2 v) => new Vector2(-v.x, -v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 operator -(Vector3 v) => new Vector3(-v.x, -v.y, -v.z);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color green => new Color(0, 1, 0);
        public static Color yellow => new Color(1, 0.92f, 0.016f);
        public static Color red => new Color(1, 0, 0);
        public static Color white => new Color(1, 1, 1);
        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    }

    public static class Random
    {
        internal static System.Random source = new System.Random();
        public static void InitState(int seed) => source = new System.Random(seed);
        /// <summary>An int from min up to, not including, max, as Unity's int overload.</summary>
        public static int Range(int min, int max) => max <= min ? min : source.Next(min, max);
    }

    public static class Debug
    {
        static readonly List<string> lines = new List<string>();
        public static void Log(object message) { lock (lines) lines.Add(message?.ToString() ?? "Null"); }
        public static void Log(object message, Object context) => Log(message);
        public static void LogError(object message) => Log("Error: " + message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception e) => Log("Exception: " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
        /// <summary>The lines logged since the last call, for the host to print.</summary>
        public static List<string> Take() { lock (lines) { var all = lines.ToList(); lines.Clear(); return all; } }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static NetworkReachability internetReachability =>
            StandIn.Settings.Offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string persistentDataPath => Directory.CreateDirectory(Path.Combine(StandIn.Settings.DataFolder, "persistent")).FullName;
        public static void Quit() { Engine.Broadcast("OnApplicationQuit"); Engine.quit = true; }
        /// <summary>
        /// Opens nothing and only logs the address. Unity would hand the address to the system, for
        /// example a browser.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("[open url] " + url);
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string File => Path.Combine(Directory.CreateDirectory(StandIn.Settings.DataFolder).FullName, "playerprefs.json");
        static Dictionary<string, string> Values => values ??= System.IO.File.Exists(File)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File)) : new Dictionary<string, string>();
        internal static void Reload() => values = null;
        /// <summary>
        /// Every Set writes the whole file at once. Unity keeps changes in memory until
        /// PlayerPrefs.Save or quitting.
        /// </summary>
        static void Set(string key, string value) { Values[key] = value; System.IO.File.WriteAllText(File, JsonSerializer.Serialize(values)); }
        /// <summary>
        /// Ints and strings share one store of strings here. So GetInt also reads a key set by
        /// SetString when the text parses as a number, whereas Unity keeps the types apart and
        /// returns the default.
        /// </summary>
        public static int GetInt(string key) => Values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : 0;
        public static void SetInt(string key, int value) => Set(key, value.ToString());
        public static string GetString(string key) => Values.TryGetValue(key, out var v) ? v : string.Empty;
        public static void SetString(string key, string value) => Set(key, value);
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        /// <summary>Held for the next frame only, as a tap of the key.</summary>
        public static void Press(KeyCode key) => pressed.Add(key);
        public static bool GetKey(KeyCode key) => pressed.Contains(key);
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; name = "texture"; }

        /// <summary>Reads the size of a PNG or JPEG; false for any other data.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data.Length > 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                return true;
            }
            for (int i = 2; data.Length > 3 && data[0] == 0xFF && data[1] == 0xD8 && i + 9 < data.Length;)
            {
                if (data[i] != 0xFF) return false;
                int marker = data[i + 1], length = (data[i + 2] << 8) | data[i + 3];
                if (marker >= 0xC0 && marker <= 0xC3)
                {
                    height = (data[i + 5] << 8) | data[i + 6];
                    width = (data[i + 7] << 8) | data[i + 8];
                    return true;
                }
                i += 2 + length;
            }
            return false;
        }

        /// <summary>A 1×1 white PNG, for the blank pictures the stand-ins write.</summary>
        public static readonly byte[] BlankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4//8/AAX+Av4N70a4AAAAAElFTkSuQmCC");
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        /// <summary>
        /// Plays no sound here, and the volume has no effect.
        /// </summary>
        public void Play() { }
    }

    /// <summary>An animation whose clips are named actions that the scene gives it; playing a clip applies its end state.</summary>
    public class Animation : Behaviour
    {
        readonly Dictionary<string, Action> clips = new Dictionary<string, Action>();
        public void AddClip(string clipName, Action endState) => clips[clipName] = endState;
        /// <summary>
        /// Plays nothing and always returns true. Unity plays the default clip and returns false
        /// when there is none.
        /// </summary>
        public bool Play() => true;
        public bool Play(string clipName)
        {
            if (clips.TryGetValue(clipName, out var apply)) apply();
            // Returns true even for a clip name that was never added. Unity's Play returns false
            // when the clip can't be played.
            return true;
        }
        public void Stop() { }
    }

    public static class ScreenCapture
    {
        /// <summary>
        /// Writes the blank 1×1 picture on a later frame instead of a capture of the screen, which
        /// Unity takes at the end of the frame.
        /// </summary>
        public static void CaptureScreenshot(string filename) =>
            Engine.Post(() => File.WriteAllBytes(Path.Combine(Application.persistentDataPath, filename), Texture2D.BlankPng));
    }

    public static class Handheld
    {
        /// <summary>
        /// Only logs; nothing vibrates.
        /// </summary>
        public static void Vibrate() => Debug.Log("[vibrate]");
    }

    /// <summary>The platform's social sign-in (Game Center or Play Games): a sign-in service, never signed in here.</summary>
    public static class Social
    {
        public static ILocalUser localUser { get; } = new LocalUser();
        sealed class LocalUser : ILocalUser
        {
            public bool authenticated => false;
            public string userName => string.Empty;
            public string id => string.Empty;
            public Texture2D image => null;
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        string userName { get; }
        string id { get; }
        Texture2D image { get; }
    }
}

namespace StandIn
{
    /// <summary>The stand-ins' settings, read from the environment at start.</summary>
    public static class Settings
    {
        static string Env(string name) => Environment.GetEnvironmentVariable(name);
        /// <summary>CARDGAME_DATA: the folder of PlayerPrefs and persistentDataPath.</summary>
        public static string DataFolder = Env("CARDGAME_DATA") ?? "gamedata";
        /// <summary>CARDGAME_OFFLINE=1: Application.internetReachability reads NotReachable.</summary>
        public static bool Offline = Env("CARDGAME_OFFLINE") == "1";
        /// <summary>CARDGAME_SERVER: the address that the game's web hosts are sent to.</summary>
        public static string Server = Env("CARDGAME_SERVER") ?? "http://127.0.0.1:8089";
        /// <summary>CARDGAME_GALLERY_PICK: the image file that a gallery pick returns; none when unset.</summary>
        public static string GalleryPick = Env("CARDGAME_GALLERY_PICK");
        /// <summary>CARDGAME_GOOGLE_ACCOUNT: "name|id|picture address" that Google sign-in signs in; cancelled when unset.</summary>
        public static string GoogleAccount = Env("CARDGAME_GOOGLE_ACCOUNT");
    }
}
