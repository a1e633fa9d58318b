using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// The older encrypted preference store. Keys and values are kept in PlayerPrefs encrypted with
/// the password and salt given to Initialize, so nothing can be read before Initialize runs.
/// ZPlayerPrefs only reads it, to carry old values over.
/// </summary>
public static class ZPlayerPrefsOld
{
    private static byte[] _key;
    private static byte[] _iv;

    public static void Initialize(string newPassword, string newSalt)
    {
        byte[] bytes = Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(newPassword), Encoding.UTF8.GetBytes(newSalt), 1000, HashAlgorithmName.SHA1, 48);
        _key = new byte[32];
        _iv = new byte[16];
        Array.Copy(bytes, 0, _key, 0, 32);
        Array.Copy(bytes, 32, _iv, 0, 16);
    }

    /// <summary>
    /// A missing key, or a value that does not decrypt, reads as "".
    /// </summary>
    public static string GetString(string key)
    {
        if (_key == null)
            return "";
        string value = PlayerPrefs.GetString(MaHoa(key));
        if (value == "")
            return "";
        try
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = _key;
                return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(value), _iv));
            }
        }
        catch (Exception)
        {
            return "";
        }
    }

    /// <summary>
    /// Text that is not a whole number reads as 0.
    /// </summary>
    public static long GetLong(string key)
    {
        long rs;
        return long.TryParse(GetString(key), out rs) ? rs : 0;
    }

    internal static string MaHoa(string text)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = _key;
            return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(text), _iv));
        }
    }
}
