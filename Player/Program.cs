// The start: builds the scene, then takes one command a line on standard input and prints the
// screen after each. Settings live in player.prefs in the working folder.
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        var host = new Host("player.prefs", args.Contains("--tv"));
        Host.PrintScreen();
        string line;
        while ((line = Console.ReadLine()) != null && host.Run(line)) { }
        PlayerPrefs.Save();
        return 0;
    }
}
