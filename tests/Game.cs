using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh start of the game through the Player's scene, with its own settings file and
/// what it prints caught.</summary>
public sealed class Game : IDisposable
{
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;
    public readonly string Prefs = Path.GetTempFileName();
    public Host Host;

    public Game(bool tv = false)
    {
        File.Delete(Prefs);
        Console.SetOut(output);
        Host = new Host(Prefs, tv);
    }

    /// <summary>Starts the app again on the same settings, as after quitting.</summary>
    public void Restart(bool tv = false)
    {
        PlayerPrefs.Save();
        Host = new Host(Prefs, tv);
    }

    /// <summary>Runs commands; returns what they printed.</summary>
    public string Run(params string[] commands)
    {
        output.GetStringBuilder().Clear();
        foreach (string c in commands) Host.Run(c);
        return output.ToString();
    }

    public T Find<T>() where T : UnityEngine.Object
    {
        foreach (T t in Resources.FindObjectsOfTypeAll<T>())
            if ((t as Component)?.gameObject.activeInHierarchy ?? true) return t;
        return null;
    }

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(Prefs);
    }
}
