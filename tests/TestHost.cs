// Shared set-up for the tests: a fresh engine world, a temporary PlayerPrefs folder, the host's
// scenes, and the host's commands with what they print.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class TestHost
{
    static bool registered;

    /// <summary>Empty world and empty preferences; scenes registered once.</summary>
    public static void Fresh()
    {
        Engine.Reset();
        StandIn.AdNetworks.Reset();
        string dir = Path.Combine(Path.GetTempPath(), "phom-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("PHOM_PREFS_DIR", dir);
        PlayerPrefs.Reload();
        if (!registered)
        {
            Scenes.RegisterAll();
            registered = true;
        }
    }

    public static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Engine.Frame();
    }

    /// <summary>In the Play scene: no promo video, auto-play on, then frames until the round is over.</summary>
    public static void RoundOnAuto()
    {
        VideoPromoteManager promo = UnityEngine.Object.FindObjectOfType<VideoPromoteManager>();
        promo.probalityDouble = promo.probalityLose = 0;
        Run("click Canvas/ToggleAuto");
        for (int i = 0; i < 600 && Commands.Find("Canvas/ButtonChoiLai") == null; i++) Engine.Wait(1);
    }

    /// <summary>Runs host commands, a frame after each, and returns what they printed.</summary>
    public static string Run(params string[] lines)
    {
        TextWriter old = Console.Out;
        StringWriter sw = new StringWriter();
        Console.SetOut(sw);
        try
        {
            foreach (string line in lines)
                if (Commands.Run(line)) Engine.Frame();
        }
        finally
        {
            Console.SetOut(old);
        }
        return sw.ToString();
    }

    /// <summary>What Debug logged (standard error) while the action ran.</summary>
    public static string Logged(Action action)
    {
        TextWriter old = Console.Error;
        StringWriter sw = new StringWriter();
        Console.SetError(sw);
        try { action(); }
        finally { Console.SetError(old); }
        return sw.ToString();
    }

    public static T Field<T>(object target, string name)
    {
        Type t = target as Type ?? target.GetType();
        FieldInfo f = null;
        for (; f == null && t != null; t = t.BaseType)
            f = t.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
        return (T)f.GetValue(target is Type ? null : target);
    }
}
