/*
 * Keeps named on/off switches in two static maps: SwitchSaved is saved to PlayerPrefs, and
 * SwitchEachGame stays in memory only. Awake fills both maps once per process, decides whether
 * this is a first run, and on later runs loads each saved switch from PlayerPrefs. Get, Set and
 * Toggle look in SwitchEachGame first, then in SwitchSaved, and Set and Toggle save every saved
 * switch right away. Values are stored inverted: true is written as 0 and false as 1, so a key
 * that was never written reads as true.
 */
using System.Collections.Generic;
using UnityEngine;
using Config;
using CodeStage.AntiCheat.ObscuredTypes;

public class Switcher: MonoBehaviour
{
    static Config.Parameters parameter;
    private void Awake()
    {
        string device = DeviceUniqueIdentifier.Id;
        // Runs on every Awake, before the inited guard.
        ObscuredPrefs.ForceLockToDeviceInit();
        if (inited)
            return;
        // Get("first_run") uses parameter, so Awake must run before any first_run query.
        parameter = new Parameters();
        Debug.Log("PlayerXU: " + ZPlayerPrefs.GetLong("playerXu"));
        // It is a first run only when both first_run prefs read 0 and the saved money is below the
        // starting salary.
        if (ZPlayerPrefs.GetInt("first_run") == 0
            && ZPlayerPrefs.GetLong("playerXu") < parameter.FirstSalary && PlayerPrefs.GetInt("first_run") == 0)
            SwitchSaved["first_run"] = true;
        else
            SwitchSaved["first_run"] = false;
        // Add throws on duplicate keys, which the inited guard prevents by keeping this block from
        // running twice.
        SwitchSaved.Add("sound", true);
        SwitchSaved.Add("first_video", false);
        SwitchSaved.Add("first_div_card", false);
        SwitchSaved.Add("login_fb", false);
        SwitchSaved.Add("giong_noi", true);
        SwitchEachGame.Add("replay", false);
        if (!Get("first_run"))
        {
            //Sync with saved file
            string[] keys = new string[SwitchSaved.Count];
            // Keys are copied to an array first because writing to the dictionary while
            // enumerating its Keys would throw.
            SwitchSaved.Keys.CopyTo(keys, 0);
            foreach (string key in keys)
            {
                if (key != "first_run")
                {
                    // A stored 0, including a key never written, gives true; for example "sound"
                    // stored as 1 loads as false.
                    if (PlayerPrefs.GetInt(key) == 0)
                        SwitchSaved[key] = true;
                    else
                        SwitchSaved[key] = false;
                }
            }
        }
        inited = true;
        Save();
        Debug.Log("First Run: " + SwitchSaved["first_run"].ToString());
    }

    public static bool Get(string key)
    {
        if (key == "first_run")
        {
            // first_run is computed again from prefs each time rather than read from the map; Save
            // writes the map value back, and this PlayerPrefs term then reads it.
            return (ZPlayerPrefs.GetInt("first_run") == 0
                && ZPlayerPrefs.GetLong("playerXu") < parameter.FirstSalary && PlayerPrefs.GetInt("first_run") == 0);
        }
        if (SwitchEachGame.ContainsKey(key))
            return SwitchEachGame[key];
        else if (SwitchSaved.ContainsKey(key))
            return SwitchSaved[key];
        else
        {
            Debug.LogError(string.Format("Get key {0} doesn't exist!", key));
            return false;
        }
    }
    public static void Set(string key, bool value)
    {
        if (SwitchEachGame.ContainsKey(key))
            SwitchEachGame[key] = value;
        else if (SwitchSaved.ContainsKey(key))
            SwitchSaved[key] = value;
        else
            SwitchSaved.Add(key, value);
        Save();
    }

    public static void Toggle(string key)
    {
        if (SwitchEachGame.ContainsKey(key))
            SwitchEachGame[key] = !SwitchEachGame[key];
        else if (SwitchSaved.ContainsKey(key))
            SwitchSaved[key] = !SwitchSaved[key];
        else
        {
            Debug.LogError(string.Format("Toggle key {0} doesn't exist!", key));
        }
        // Saves even when the key was missing and nothing changed.
        Save();
    }

    public static void Save()
    {
        foreach (KeyValuePair<string, bool> pair in SwitchSaved)
        {
            if (pair.Value)
                PlayerPrefs.SetInt(pair.Key, 0);
            else
                PlayerPrefs.SetInt(pair.Key, 1);
        }
        PlayerPrefs.Save();
    }

    static Dictionary<string, bool> SwitchEachGame = new Dictionary<string, bool>();
    static Dictionary<string, bool> SwitchSaved = new Dictionary<string, bool>();
    static bool inited = false;
};
