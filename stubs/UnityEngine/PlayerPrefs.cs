// Stand-in for UnityEngine.PlayerPrefs (Unity is not on this machine): kept in
// <PHOM_PREFS_DIR or $HOME/.phom>/playerprefs.json, read on first use, written by Save (and by the
// host when it exits, as Unity does on quit). Safe to call from any thread.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly object gate = new object();
        static Dictionary<string, string[]> data;   // key -> [kind ("int"/"string"), value]
        static string folder;
        static string deviceId;
        const string FileName = "playerprefs.json";

        /// <summary>Stand-in only: forget what was read, so the next call reads PHOM_PREFS_DIR and the file again.</summary>
        public static void Reload() { lock (gate) { data = null; folder = null; deviceId = null; } }

        static void Load()
        {
            if (data != null) return;
            folder = Environment.GetEnvironmentVariable("PHOM_PREFS_DIR");
            if (string.IsNullOrEmpty(folder))
                folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".phom");
            data = new Dictionary<string, string[]>();
            string file = Path.Combine(folder, FileName);
            if (!File.Exists(file)) return;
            // A file that cannot be parsed leaves an empty store after a warning, and the next
            // Save overwrites it with whatever has been set since.
            try { data = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(file)) ?? data; }
            catch (Exception e) { Debug.LogWarning("PlayerPrefs: cannot read " + file + ": " + e.Message); }
        }

        static void Set(string key, string kind, string value) { lock (gate) { Load(); data[key] = new[] { kind, value }; } }
        static string Get(string key, string kind)
        {
            lock (gate)
            {
                Load();
                return data.TryGetValue(key, out string[] e) && e.Length == 2 && e[0] == kind ? e[1] : null;
            }
        }

        public static void SetInt(string key, int value) => Set(key, "int", value.ToString(CultureInfo.InvariantCulture));
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue)
        {
            string v = Get(key, "int");
            return v != null && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int r) ? r : defaultValue;
        }

        public static void SetString(string key, string value) => Set(key, "string", value ?? "");
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Get(key, "string") ?? defaultValue;

        public static void DeleteKey(string key) { lock (gate) { Load(); data.Remove(key); } }
        public static void DeleteAll() { lock (gate) { Load(); data.Clear(); } }

        public static void Save()
        {
            lock (gate)
            {
                Load();
                Directory.CreateDirectory(folder);
                string file = Path.Combine(folder, FileName), tmp = file + ".tmp";
                File.WriteAllText(tmp, JsonSerializer.Serialize(data, new JsonSerializerOptions
                {
                    WriteIndented = true,
                    Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping
                }));
                File.Move(tmp, file, true);
            }
        }

        internal static string DeviceId()
        {
            lock (gate)
            {
                if (deviceId != null) return deviceId;
                Load();
                string file = Path.Combine(folder, "device-id");
                if (File.Exists(file)) deviceId = File.ReadAllText(file).Trim();
                if (string.IsNullOrEmpty(deviceId))
                {
                    // A random identifier of 32 hex digits, kept in the device-id file, so
                    // deleting that file or pointing PHOM_PREFS_DIR elsewhere gives a new one;
                    // Unity derives this value from the device instead.
                    deviceId = Guid.NewGuid().ToString("N");
                    Directory.CreateDirectory(folder);
                    File.WriteAllText(file, deviceId);
                }
                return deviceId;
            }
        }
    }
}
