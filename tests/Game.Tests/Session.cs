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
    public void Until(Func<bool> condition, float seconds = 120, string what = "condition")
    {
        float end = Time.time + seconds;
        while (!condition())
        {
            Assert.True(Time.time < end, "timed out waiting for " + what);
            Frame();
        }
    }

    public static bool Shows(string text) { return GUI.Drawn.Any(d => d.Text == text); }

    static bool Current<T>() where T : GUIBase
    {
        T screen = Screen<T>();
        return screen != null && screen.enabled;
    }

    /// <summary>Waits until the screen has slid in: only then does it take bike input.</summary>
    public T WaitScreen<T>() where T : GUIBase
    {
        Until(() => Current<T>() && Screen<T>().m_rWindow.x == 0, what: typeof(T).Name);
        Frames(2);
        return Screen<T>();
    }

    /// <summary>Starts and runs until the platform sign-in waits for a name.</summary>
    public Session ToSignIn()
    {
        Start().Until(() => dorlatro.login.unity.LoginAPI.Waiting != null, what: "the platform sign-in");
        Frames(10);
        return this;
    }

    /// <summary>Starts and signs in on the platform with the key.</summary>
    public void SignIn(string key)
    {
        ToSignIn();
        dorlatro.login.unity.LoginAPI.TypeText(key);
        WaitScreen<GUILogin>();
    }

    /// <summary>Types the name on the character screen and confirms it with the bike buttons.</summary>
    public void CreateChar(string name)
    {
        WaitScreen<GUICreateChar>();
        Press(eBikeButton.R_RIGHT);
        Assert.True(TouchScreenKeyboard.TypeText(name));
        Frames(2);
        Press(eBikeButton.L_DOWN);
        Press(eBikeButton.R_RIGHT);
    }

    /// <summary>A new rider named name, on the menu.</summary>
    public void ToMenu(string name)
    {
        SignIn("key-" + name);
        Press(eBikeButton.R_RIGHT);
        CreateChar(name);
        WaitScreen<GUIMenu>();
    }

    /// <summary>A new rider named name, from the menu's first tile and its notes into the match lobby.</summary>
    public void ToLobby(string name)
    {
        ToMenu(name);
        Press(eBikeButton.R_RIGHT);
        WaitScreen<GUIGameReadMe>();
        Press(eBikeButton.R_RIGHT);
        WaitScreen<GUIMatch>();
    }

    /// <summary>A message handed to Main as if it had arrived, and taken.</summary>
    public void Feed(MsgBase msg)
    {
        Main.SetFakeMsg(msg);
        Frames(1);
        Main.GetNetMsg();
    }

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
