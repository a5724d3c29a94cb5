// The start: registers the scenes, which are built in code (the scene files are not in the
// repository), and runs the frame loop with the input/screen stand-in on standard input.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main(string[] args)
    {
        SceneManager.Register(0, "Main", () => MainScene.Build());
        SceneManager.LoadScene(0);
        EngineLoop.Run(Console.In, ScreenInput.Execute);
    }
}
