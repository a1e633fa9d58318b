// Replacement for CodeStage Anti-Cheat Toolkit's ObscuredPrefs (the toolkit is not on this machine):
// values are kept encrypted in UnityEngine.PlayerPrefs under encoded key names, so an ObscuredPrefs key
// never clashes with a plain PlayerPrefs key of the same name.
using System;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        const string Secret = "PhomObscuredPrefs";

        // The toolkit binds saved values to the device here; this stand-in keeps no device lock.
        public static void ForceLockToDeviceInit() { }

        public static string GetString(string key)
        {
            string stored = PlayerPrefs.GetString(EncodeKey(key));
            if (stored == "") return "";
            try { return Encoding.UTF8.GetString(Xor(Convert.FromBase64String(stored), Secret + key)); }
            catch (FormatException) { return ""; }
        }

        public static void SetString(string key, string value)
        {
            PlayerPrefs.SetString(EncodeKey(key), Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(value ?? ""), Secret + key)));
        }

        public static void Save() { PlayerPrefs.Save(); }

        static string EncodeKey(string key)
        {
            return "~" + Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(key), Secret));
        }

        static byte[] Xor(byte[] data, string secret)
        {
            byte[] s = Encoding.UTF8.GetBytes(secret);
            for (int i = 0; i < data.Length; i++) data[i] ^= s[i % s.Length];
            return data;
        }
    }
}
