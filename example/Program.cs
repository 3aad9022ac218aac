// The host program: does the part of the Unity player and editor. It builds the scenes, runs the
// player loop, and takes text commands in place of the screen, the speaker and the touch screen.
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Host.Setup();
        if (!Engine.LoadScene(args.Length > 0 ? args[0] : "0"))
            return;
        string line;
        while (!Engine.Quitted && (line = Console.ReadLine()) != null)
            Host.Command(line);
    }
}
