// Stand-in for Unity's Time, Screen, Debug, Application, PlayerPrefs, attributes, Color and audio.
// The renderer's and the sound device's parts are plain stand-ins: a screenshot is a blank PNG and
// a played clip is only recorded.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// These sizes are fixed here, whereas Unity reports the real screen or window size.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        /// <summary>
        /// DrawRay and Break do nothing here; in Unity, DrawRay draws the ray in the Scene view and
        /// Break pauses the Editor.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void Break() { }
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Icelandic, Indonesian, Italian, Japanese,
        Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak,
        Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional,
        Unknown, Hungarian
    }

    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, LinuxPlayer }

    public static class Application
    {
        /// <summary>The language of the machine's culture; Unknown when none fits.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo c = CultureInfo.CurrentUICulture;
                while (!c.IsNeutralCulture && c != CultureInfo.InvariantCulture) c = c.Parent;
                SystemLanguage language;
                return Enum.TryParse(c.EnglishName.Split(' ')[0], out language) ? language : SystemLanguage.Unknown;
            }
        }

        public static RuntimePlatform platform
        {
            // This always gives one of the three player values; run inside the Unity Editor, the
            // real property gives an editor value such as WindowsEditor.
            get { return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer; }
        }

        public static string productName = "Shooter";
        public static string bundleIdentifier = "com.oblerex.shooter";

        /// <summary>The renderer's stand-in: writes a blank PNG of the screen's size; a \ in the
        /// path is taken as a folder separator.</summary>
        public static void CaptureScreenshot(string filename)
        {
            string path = filename.Replace('\\', '/');
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            var pixels = new MemoryStream();
            using (var z = new ZLibStream(pixels, CompressionLevel.Optimal, true))
            {
                var row = new byte[1 + Screen.width * 3];
                for (int i = 0; i < Screen.height; i++) z.Write(row, 0, row.Length);
            }
            var header = new MemoryStream();
            using (var w = new BinaryWriter(header))
            {
                w.Write(BigEndian(Screen.width));
                w.Write(BigEndian(Screen.height));
                w.Write(new byte[] { 8, 2, 0, 0, 0 });
            }
            using (var file = File.Create(path))
            {
                file.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
                Chunk(file, "IHDR", header.ToArray());
                Chunk(file, "IDAT", pixels.ToArray());
                Chunk(file, "IEND", new byte[0]);
            }
        }

        private static byte[] BigEndian(int value)
        {
            return new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }

        private static void Chunk(Stream s, string type, byte[] data)
        {
            s.Write(BigEndian(data.Length), 0, 4);
            var body = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
            data.CopyTo(body, 4);
            s.Write(body, 0, body.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            s.Write(BigEndian((int)~crc), 0, 4);
        }
    }

    /// <summary>Kept in a JSON file, so that values survive from one run to the next.</summary>
    public static class PlayerPrefs
    {
        private static string m_path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "shooter-playerprefs.json");
        private static Dictionary<string, JsonElement> values;

        /// <summary>The file's path (a stand-in setting; tests use their own).</summary>
        public static string path { get { return m_path; } set { m_path = value; values = null; } }

        private static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(m_path) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(m_path)) : new Dictionary<string, JsonElement>();
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            JsonElement v;
            return Values.TryGetValue(key, out v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue;
        }
        /// <summary>
        /// SetInt and SetString change only the copy held in memory, so the file changes only when
        /// Save is called; Unity also writes preferences to disk when the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { Values[key] = JsonSerializer.SerializeToElement(value); }
        public static string GetString(string key, string defaultValue = "")
        {
            JsonElement v;
            return Values.TryGetValue(key, out v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        }
        public static void SetString(string key, string value) { Values[key] = JsonSerializer.SerializeToElement(value); }
        public static void DeleteAll() { Values.Clear(); }
        public static void Save()
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(m_path));
            Directory.CreateDirectory(dir);
            File.WriteAllText(m_path, JsonSerializer.Serialize(Values));
        }
    }

    /// <summary>
    /// This attribute does nothing here; in Unity, adding the class also adds the named component
    /// and stops that component from being removed.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public struct LayerMask
    {
        public int value;
    }

    public class AudioClip : Object { }

    /// <summary>The sound device's stand-in: Play records the clip's name in played.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public readonly List<string> played = new List<string>();
        public void Play() { played.Add(clip ? clip.name : "(none)"); }
    }
}
