using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[CollectionDefinition("Engine", DisableParallelization = true)]
public class EngineCollection { }

/// <summary>
/// One run of the program for a test: fresh data folders, the server stand-in on a free loopback
/// port, address.prop pointing at it, and (licensed) a stored key as a licensed install has.
/// </summary>
public sealed class World : IDisposable
{
    public const string Key = "TESTKEY";
    public readonly string Dir = Path.Combine(Path.GetTempPath(), "editor-test-" + Guid.NewGuid().ToString("N"));
    public readonly string ServerDir;
    public readonly ContentServer Server;
    public readonly int Port;
    public string Address => "http://127.0.0.1:" + Port;

    public World(bool licensed = true)
    {
        Environment.SetEnvironmentVariable("UNITY_DATA_PATH", Path.Combine(Dir, "data"));
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Dir, "prefs"));
        EngineLoop.Reset();
        File.WriteAllText(Path.Combine(Application.dataPath, "key.lic"), "");
        Port = FreePort();
        ServerDir = Path.Combine(Dir, "server");
        Server = ContentServer.Start(Port, ServerDir);
        PlayerPrefs.SetString("address.prop", Address);
        if (licensed) PlayerPrefs.SetString(MainMenu.KEY_STRING, Key);
    }

    public static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    /// <summary>Builds the main scene through the start's code.</summary>
    public GameObject Start() => MainScene.Build();

    /// <summary>The program started again on the same server data: a fresh engine with the address and key an install keeps.</summary>
    public void Restart()
    {
        EngineLoop.Reset();
        PlayerPrefs.SetString("address.prop", Address);
        PlayerPrefs.SetString(MainMenu.KEY_STRING, Key);
    }

    /// <summary>Builds the scene and opens the editor as a licensed install has it (its root activated), once the layout has its first page.</summary>
    public EditContent OpenEditor(float seconds = 10)
    {
        Start().transform.Find("Constructor").gameObject.SetActive(true);
        Assert.True(Until(() => EditContent.instance && EditContent.instance.pages.Count > 0 && EditContent.instance.pages[0], seconds));
        Frames(3);
        return EditContent.instance;
    }

    /// <summary>Runs input/screen commands, as the program reads them from standard input.</summary>
    public void Input(params string[] commands)
    {
        foreach (var c in commands) Assert.True(ScreenInput.Execute(c), c);
    }

    public bool Until(Func<bool> condition, float seconds = 10) => EngineLoop.StepUntil(condition, seconds);

    public void Frames(int n) { for (int i = 0; i < n; i++) EngineLoop.Step(); }

    public string Dump(string path = null)
    {
        var w = new StringWriter();
        ScreenInput.Dump(w, path);
        return w.ToString();
    }

    public static GameObject Find(string path) => GameObject.Find(path);

    public void Dispose()
    {
        EngineLoop.Reset();
        Server.Stop();
        try { Directory.Delete(Dir, true); } catch (IOException) { }
    }
}
