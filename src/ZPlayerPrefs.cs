/*
 * Stores game settings and profile values as text in ObscuredPrefs, converting numbers to and from
 * strings. Values found only in the older ZPlayerPrefsOld store, or in plain PlayerPrefs, are
 * carried over when they are read. Every typed getter and setter goes through GetString and
 * SetString. A write that changes playerXu, playerName or idAvatar raises ChangeProfile.
 * Initialize must run before any read for the older store to be found, because until then that
 * store reads every key as empty.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public static class ZPlayerPrefs
{
    public static System.Action ChangeProfile;
	public static void DeleteAll()
	{
		PlayerPrefs.DeleteAll();
	}

	public static void DeleteKey(string key)
	{
		PlayerPrefs.DeleteKey(key);
	}

	[Obsolete("Use GetFloat(args) instead, e.g: int num = ZPlayerPrefs.GetFloat(key)")]
	public static float GetFloat(string key)
	{
		return GetFloat(key, 0, true);
	}

	public static float GetFloat(string key, float defaultValue, bool isDecrypt = true)
	{
		float rs = defaultValue;
		if (float.TryParse(GetString(key), out rs))
		{
			return rs;
		}
		return defaultValue;
	}

	[Obsolete("Use GetInt(args) instead, e.g: int num = ZPlayerPrefs.GetInt(key)")]
	public static int GetInt(string key)
	{
		return GetInt(key, 0, true);
	}
	[Obsolete("Use GetInt(args) instead, e.g: int num = ZPlayerPrefs.GetInt(key)")]
	public static long GetLong(string key)
	{
		return GetLong(key, 0, true);
	}

	public static long GetLong(string key, long defaultValue, bool isDecrypt = true)
	{
		long rs = defaultValue;
		// A value such as "12.7" fails the whole-number parse, is read again as a float and gives
		// 12; text that is no number at all gives 0 here rather than defaultValue.
		if (long.TryParse(GetString(key), out rs))
		{
			return rs;
		}
		return (long)GetFloat(key);
	}

	public static int GetInt(string key, int defaultValue, bool isDecrypt = true)
	{
		int rs = defaultValue;
		if (Int32.TryParse(GetString(key), out rs))
		{
			return rs;
		}
		return defaultValue;
	}

	public static string GetString(string key)
	{
		string value = ObscuredPrefs.GetString(key);
		// An empty string counts as no value, so the older store and then plain PlayerPrefs are
		// tried. Only a value found in the older store is copied across and saved.
		if (value == "")
		{
            string valueOld = ZPlayerPrefsOld.GetString(key);
            if (valueOld != "")
            {
                ObscuredPrefs.SetString(key, valueOld);
                ZPlayerPrefs.Save();
            }
            else
            {
                valueOld = PlayerPrefs.GetString(key);
            }
            
			return valueOld;
		}
		else
		{
			return value;
		}
	}

    public static void Save()
    {
        ObscuredPrefs.Save();
    }
	
	public static void SetFloat(string key, float value)
	{
		string eValue = Convert.ToString(value);
		SetString(key, eValue);
	}

	public static void SetInt(string key, int value)
	{
	    string eValue = Convert.ToString(value);
		SetString(key, eValue);
	}

	public static void SetLong(string key, long value)
	{
		// Coins never go below zero: -50 is stored as "0".
		if ((key == "playerXu") && value < 0)
		{
			value = 0;
		}
		string eValue = Convert.ToString(value);
		Debug.Log("set long: " + eValue);   
		SetString(key, eValue);
	}

	public static void SetString(string key, string value)
	{
		// Writing the value already stored changes nothing and raises no event.
		if(ObscuredPrefs.GetString(key) != value)
        {
            ObscuredPrefs.SetString(key, value);
            OnPrefsChange(new PrefsEventArgs(key));
        }
	}

	public static void Initialize(string newPassword, string newSalt)
    {
        ZPlayerPrefsOld.Initialize(newPassword, newSalt);        
    }

    private static void OnPrefsChange(PrefsEventArgs e)
    {
        if(ChangeProfile != null)
        {
            if (e.keyPrefs == "playerXu" || e.keyPrefs == "playerName" || e.keyPrefs == "idAvatar")
            {
                ChangeProfile();
            }
        }        
    }
}
