// Runs the game as the player program does, at a scene, on a fresh GAME_DATA folder, and collects
// what it prints.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameRun
{
    /// <summary>
    /// Engine output is pointed here in the constructor, and Log reads it back.
    /// </summary>
    public readonly StringWriter Out = new StringWriter();
    public readonly string Data;
    public Runner Runner;

    /// <summary>
    /// Static state left by an earlier run is reset first, so each run starts from the same
    /// globals.
    /// </summary>
    public GameRun(string scene = "publishersplash", string save = null, string data = null)
    {
        Engine.Reset();
        Utils.ModalDialogs.Clear();
        CardBoard.TestingFromEditor = false;
        Loading.LasttLevelLoaded = "mainmenu";
        LevelButton.ActiveLevelButton = null;
        // A new temporary folder is used unless one is passed in, which lets a second run reopen
        // the first run's data.
        Data = data ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Data);
        Environment.SetEnvironmentVariable("GAME_DATA", Data);
        // The save is written before the Runner starts, so the scene can read it when it loads.
        if (save != null) File.WriteAllText(Path.Combine(Data, "save.sav"), save);
        Engine.Output = Out;
        Runner = new Runner(scene);
    }

    public GameRun Do(params string[] commands)
    {
        foreach (var c in commands) Runner.Execute(c);
        return this;
    }

    public string Screen() { return string.Join("\n", Engine.ScreenLines()); }

    public string Log { get { return Out.ToString(); } }

    public static T Find<T>(string name) { return Engine.FindObject(name).GetComponent<T>(); }

    public static string Text(string name) { return Find<TMPro.TextMeshPro>(name).text; }

    /// <summary>
    /// Matches a whole screen line indented by two spaces; padding with newlines lets the first and
    /// last lines match too, so "New: button" matches "  New: button" but not "  New: button
    /// [click]".
    /// </summary>
    public bool Shows(string line) { return ("\n" + Screen() + "\n").Contains("\n  " + line + "\n"); }

    /// <summary>A save with one player, as Main.Save writes it.</summary>
    public static string SaveWith(Action<SaveData> change = null)
    {
        var data = new SaveData();
        data.playerList.Add(new Player("Ann"));
        data.ActivePlayerIndex = 0;
        data.GameLanguage = "English (United States)";
        change?.Invoke(data);
        return Newtonsoft.Json.JsonConvert.SerializeObject(data);
    }
}
