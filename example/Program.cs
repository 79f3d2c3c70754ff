// Reads commands from standard input and runs the game; the game's log goes to standard error.
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        string prefs = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_PREFS");
        PlayerPrefs.SetFile(string.IsNullOrEmpty(prefs) ? "PlayerPrefs.prefs" : prefs);
        Scene.Build();
        Host host = new Host();
        string line;
        while (!host.Quit && !Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            string text = host.Execute(line);
            if (text.Length > 0)
                Console.WriteLine(text);
        }
    }
}
