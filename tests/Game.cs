using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh start of the game through the Player's scene, with its own settings file and
/// what it prints caught.</summary>
public sealed class Game : IDisposable
{
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;
    readonly string prefs = Path.GetTempFileName();
    public Host Host;

    /// <summary>settings: "KEY=value" pairs, as saved before this start.</summary>
    public Game(string settings = "", bool tv = false, int memoryMB = 2048)
    {
        File.WriteAllLines(prefs, settings.Split(' ', StringSplitOptions.RemoveEmptyEntries)
            .Select(s => s.Split('=')).Select(kv => kv[0] + (int.TryParse(kv[1], out _) ? "\ti\t" : "\ts\t") + kv[1]));
        Console.SetOut(output);
        SystemInfo.systemMemorySize = memoryMB;
        Host = new Host(prefs, tv);
    }

    /// <summary>Quits and starts the app again on the same settings.</summary>
    public void Restart()
    {
        PlayerPrefs.Save();
        Host = new Host(prefs, false);
    }

    /// <summary>Runs Player commands; returns all printed since the last call.</summary>
    public string Run(params string[] commands)
    {
        foreach (string c in commands) Host.Run(c);
        string printed = output.ToString();
        output.GetStringBuilder().Clear();
        return printed;
    }

    /// <summary>From the main menu through the mission selection to the mission's loadout.</summary>
    public string OpenLoadout(int level)
    {
        return Run("tap btn_start", "tap btn_mission_" + level, "tap btn_play", "wait 1");
    }

    /// <summary>On from the loadout into play.</summary>
    public string PlayMission(int level)
    {
        return OpenLoadout(level) + Run("tap btn_play", "wait 1");
    }

    /// <summary>The live object of that type that is active in the scene.</summary>
    public static T Find<T>() where T : Component
    {
        return Resources.FindObjectsOfTypeAll<T>().FirstOrDefault(t => t.gameObject.activeInHierarchy);
    }

    public static UIButton Button(string name)
    {
        return Resources.FindObjectsOfTypeAll<UIButton>().FirstOrDefault(b => b.name == name && b.gameObject.activeInHierarchy);
    }

    public static GameManager Gm { get { return CGame.gameManager; } }
    public static Helicopter Heli { get { return CGame.gameManager.helicopter; } }

    /// <summary>Puts the helicopter somewhere, tilted, flying or standing.</summary>
    public static void Place(float x, float y, float tilt = 0f)
    {
        Heli.transform.position = new Vector3(x, y, 0f);
        Heli.transform.localEulerAngles = new Vector3(0f, 0f, tilt);
        Heli.isLanded = y <= 0f;
    }

    public void Dispose()
    {
        SystemInfo.systemMemorySize = 2048;
        Console.SetOut(console);
        File.Delete(prefs);
    }
}
