using UnityEngine;
using System;

/// <summary>
/// Carries the key of a changed preference to event handlers.
/// </summary>
public class PrefsEventArgs : EventArgs {

    public string keyPrefs;

    public PrefsEventArgs(string key)
    {
        keyPrefs = key;
    }
}
