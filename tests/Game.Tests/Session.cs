using System;
using System.IO;
using System.Linq;
using System.Threading;
using dorlatro.bike.unity;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh player for one test: the engine stand-in reset, a new persistent folder, and the server
/// stand-ins in this process on loopback ports of their own. Frames are run as the player runs them,
/// polling the game server between frames.
/// </summary>
public sealed class Session : IDisposable
{
    public readonly GameServer Server;
    public readonly WebServer Web;
    public readonly string Folder;
    public bool KeepFolder;

    public Session(int version = 14, int webPort = 0, string folder = null)
    {
        Host.Reset();
        Folder = folder ?? Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Application.persistentDataPath = Folder;
        BikeAPI.ServiceInstalled = true;
        BikeAPI.SpeedValue = 0;
        BikeAPI.TurnValue = 146;
        Server = new GameServer(0) { MatchWait = 1, Countdown = 1, RaceLength = 3 };
        Environment.SetEnvironmentVariable("GAME_SERVER", "127.0.0.1:" + Server.Port);
        Web = new WebServer(webPort, version, Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "musicBundles"));
        _ = Web.Serve();
        VersionChecker.VERSION_CHECK_URL = "http://127.0.0.1:" + Web.Port + "/letsgobikingv2/check_version.aspx?gameid=";
        Main.m_qNetMsg.Clear();
        Main.GetNetMsg();
    }

    /// <summary>Adds VersionChecker to a new object, as the first scene does.</summary>
    public Session Start()
    {
        new GameObject("First scene").AddComponent<VersionChecker>();
        return this;
    }

    public void Frames(int count)
    {
        for (int i = 0; i < count; i++) Frame();
    }

    void Frame()
    {
        Server.Poll();
        Host.Frame();
        Thread.Sleep(2);
    }

    /// <summary>Runs frames until the condition holds; fails after the given game seconds.</summary>
    public void Until(Func<bool> condition, float seconds = 30, string what = "condition")
    {
        float end = Time.time + seconds;
        while (!condition())
        {
            Assert.True(Time.time < end, "timed out waiting for " + what);
            Frame();
        }
    }

    public static bool Shows(string text) { return GUI.Drawn.Any(d => d.Text == text); }

    public static T Screen<T>() where T : GUIBase { return UnityEngine.Object.FindObjectOfType<T>(); }

    /// <summary>Presses and releases a bike button, as the player's button command does.</summary>
    public void Press(eBikeButton button)
    {
        BikeAPI.PressButton(Main.g_bikeInput.getEBikeButtonValue(button));
        Frames(2);
    }

    public void Dispose()
    {
        Host.Shutdown();
        Host.Reset();
        Server.Stop();
        Web.Stop();
        Environment.SetEnvironmentVariable("GAME_SERVER", null);
        if (!KeepFolder) try { Directory.Delete(Folder, true); } catch (IOException) { }
    }
}
