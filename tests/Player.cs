using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game as a player does, through host/'s own start and typed commands, one engine at a time. Each start
/// clears what the game keeps in statics, as a new process would.
/// </summary>
static class Player
{
    static StringWriter _out;

    public static string NewData()
    {
        string dir = Path.Combine(Path.GetTempPath(), "motorbike-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>
    /// Starts the game on data (a new folder by default) and returns that folder.
    /// </summary>
    public static string Start(string data = null)
    {
        foreach (Type t in typeof(LevelManager).Assembly.GetTypes()) {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)) {
                if (f.FieldType == t && !f.IsInitOnly && !f.IsLiteral) f.SetValue(null, null);
            }
        }
        GameStateManager.state = GameState.Finished;
        GameStateManager.controllerType = ControllerType.GSensor;
        UISelectGarage.showStartInterstitial = false;
        Input.acceleration = Vector3.zero;
        // The same traffic and prizes on every run, so a test can't pass or fail by chance.
        UnityEngine.Random.InitState(1);
        _out = new StringWriter();
        Console.SetOut(_out);
        data = data ?? NewData();
        Program.Start(data);
        return data;
    }

    /// <summary>
    /// Runs commands separated by "; " and returns what the game printed meanwhile.
    /// </summary>
    public static string Do(string commands)
    {
        int from = _out.GetStringBuilder().Length;
        foreach (string line in commands.Split("; ")) Program.Run(line);
        return _out.ToString().Substring(from);
    }

    /// <summary>
    /// From the start screen into a level's countdown end, tutorial closed.
    /// </summary>
    public static string Ride(string levelPath)
    {
        return Do("tap Canvas/StartLabel; wait 0.1; tap " + levelPath + "; wait 0.5; tap Global/Window/NewBie_UI/Close; wait 4.5");
    }
}
