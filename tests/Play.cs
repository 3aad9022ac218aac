// Helper: starts the example's host on a scene with a fresh PlayerPrefs file and reads what it prints.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
    protected readonly string prefs = Path.GetTempFileName();
    readonly StringWriter output = new StringWriter();

    protected Play()
    {
        File.Delete(prefs);
        Restart();
    }

    /// <summary>A new start of the program: the saved PlayerPrefs file is all that stays.</summary>
    protected void Restart()
    {
        Host.Setup();
        Engine.PrefsPath = prefs;
        Engine.Out = output;
        StaticData.data = null;
        SpotSDK.mjo = null;
        UnityEngine.Random.seed = 7;
    }

    protected string Start(string scene, int seed = 7)
    {
        Restart();
        UnityEngine.Random.seed = seed;
        Engine.LoadScene(scene);
        return Take();
    }

    /// <summary>Runs host commands and returns what they printed.</summary>
    protected string Run(params string[] commands)
    {
        foreach (string c in commands)
            Host.Command(c);
        return Take();
    }

    /// <summary>From the title through the chooser into game gameindex, as a player gets there.</summary>
    protected string FromChooser(int gameindex)
    {
        Start("start");
        Run("wait 1.1", "key Space", "wait 0.2");
        for (int i = 0; i < gameindex; i++)
            Run("down 500 568", "move 100 568", "up 100 568", "wait 0.5");
        return Run("click pic" + gameindex, "tap 320 568", "wait 0.5", "click start");
    }

    protected class Shown
    {
        public string name, sprite;
        public int x, y;
        public Dictionary<string, int> values;
        public string Kind { get { return sprite.Split('/')[2]; } }
        public string At { get { return x + " " + y; } }
    }

    /// <summary>The sprites that `show` printed for objects whose name starts with name.</summary>
    protected static List<Shown> Sprites(string output, string name)
    {
        return Regex.Matches(output, @"^(\S+) (\S+) world \S+ \S+ screen \((-?\d+), (-?\d+)\)(.*)$", RegexOptions.Multiline)
            .Where(m => m.Groups[1].Value.StartsWith(name))
            .Select(m => new Shown { name = m.Groups[1].Value, sprite = m.Groups[2].Value, x = int.Parse(m.Groups[3].Value), y = int.Parse(m.Groups[4].Value),
                values = m.Groups[5].Value.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(v => v.Split('=')).ToDictionary(v => v[0], v => int.Parse(v[1])) })
            .ToList();
    }

    /// <summary>The score that the six digit images showed last.</summary>
    protected static int Score(string output)
    {
        int score = 0;
        for (int i = 5; i >= 0; i--)
            score = score * 10 + int.Parse(Regex.Matches(output, "^score" + i + " digit/(\\d)", RegexOptions.Multiline).Last().Groups[1].Value);
        return score;
    }

    string Take()
    {
        string s = output.ToString();
        output.GetStringBuilder().Clear();
        return s;
    }

    public void Dispose()
    {
        File.Delete(prefs);
    }
}
