// Helper: starts the example's host on a scene with a fresh PlayerPrefs file and reads what it prints.
using System;
using System.IO;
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
        UnityEngine.Random.seed = 7;
    }

    protected string Start(string scene)
    {
        Restart();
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
