using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

// The engine stand-in and the game's singletons are process-wide: one game runs at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One start of the game through the host, as a player runs it: its own saved-data folder, the
/// commands a player types, and what the game printed.
/// </summary>
public sealed class Game : IDisposable
{
    public readonly string SaveDir = Path.Combine(Path.GetTempPath(), "runner-tests", Guid.NewGuid().ToString("N"));
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;
    readonly Host host = new Host();

    /// <summary>
    /// Starts the game on data saved beforehand (key, value pairs as ObscuredPrefs keeps them), waits
    /// through the title and, unless told otherwise, past the level's fade-in to the title screen.
    /// </summary>
    public Game(params object[] saved) : this(true, saved) { }

    public Game(bool waitForTitle, params object[] saved)
    {
        Console.SetOut(output);
        Save(saved);
        host.Start(SaveDir);
        UnityEngine.Random.InitState(7);
        if (waitForTitle)
        {
            Do("wait 5");
        }
    }

    /// <summary>Writes values to this game's saved data as an earlier start would have left them.</summary>
    void Save(object[] saved)
    {
        Engine.Reset();
        Application.persistentDataPath = SaveDir;
        for (int i = 0; i < saved.Length; i += 2)
        {
            string key = (string)saved[i];
            switch (saved[i + 1])
            {
                case int n: ObscuredPrefs.SetInt(key, n); break;
                case bool b: ObscuredPrefs.SetBool(key, b); break;
                case float f: ObscuredPrefs.SetFloat(key, f); break;
                default: ObscuredPrefs.SetString(key, (string)saved[i + 1]); break;
            }
        }
        ObscuredPrefs.Save();
    }

    /// <summary>Runs the commands; returns what they printed.</summary>
    public string Do(params string[] commands)
    {
        int start = output.GetStringBuilder().Length;
        foreach (string command in commands)
        {
            host.Run(command);
        }
        return output.ToString().Substring(start);
    }

    public List<string> Screen() => host.Screen();

    /// <summary>The value a shown text holds, or null when no such text is shown.</summary>
    public string Text(string name) =>
        Screen().Where(l => l.StartsWith("text " + name + ": ")).Select(l => l.Substring(name.Length + 7)).FirstOrDefault();

    public bool Shows(string panel) => Screen().Contains("panel " + panel);

    public static GameStates State => GameManager.GameState;

    /// <summary>A number as it stands in the saved-data file (committed), where the next start reads it.</summary>
    public int SavedInt(string key) =>
        int.Parse(File.ReadAllLines(Path.Combine(SaveDir, "prefs.txt")).Select(l => l.Split('\t')).Single(f => f[0] == key)[1]);

    public void Dispose()
    {
        Console.SetOut(console);
        Engine.Reset();
        try { Directory.Delete(SaveDir, true); } catch (IOException) { }
    }
}
