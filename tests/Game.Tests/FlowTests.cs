/*
 * Drives the game end to end. Each Session starts the host and a local game server, and the tests
 * move through the screens by pressing bike buttons. Until then polls a condition across frames
 * and names what was awaited. The helpers ToSignIn, SignIn, ToMenu and ToLobby run the earlier
 * steps, so each test begins where it needs to. The lobby tests first build the match and map
 * scenes so the race can load, and one test joins a second bare client, RawRider, on the same
 * server port to enter and leave the room.
 */
using System;
using System.IO;
using System.Linq;
using dorlatro.login.unity;
using UnityEngine;
using Xunit;

public class FlowTests
{
    [Fact]
    public void StartUpPlaysTheMainMusicAndOpensTheSignIn()
    {
        using (Session s = new Session(webPort: 15890))
        {
            s.ToSignIn();
            // Inactive children are searched too, and the condition holds once some source under
            // the main instance is playing the clip music_main.
            s.Until(() => UnityEngine.Object.FindObjectOfType<AudioSource>() != null
                && Main.m_instance.GetComponentsInChildren<AudioSource>(true).Any(a => a.isPlaying && a.clip.name == "music_main"), what: "MUSIC_MAIN");
            Assert.True(Main.g_pkMusicPlayer.IsInitSucceed());
        }
    }

    [Fact]
    public void AnotherVersionShowsTheUpdatePromptWhoseButtonStartsTheLobbyAndQuits()
    {
        using (Session s = new Session(version: 15))
        {
            s.Start().Until(() => Session.Shows("確認"), what: "the update prompt");
            s.Frames(10);
            Assert.Null(UnityEngine.Object.FindObjectOfType<BikeServiceChecker>());
            // The console is captured so the sign-in log can be read, and it is put back in
            // finally so later output is not lost.
            TextWriter console = Console.Out;
            StringWriter printed = new StringWriter();
            Console.SetOut(printed);
            try
            {
                GUIDrawn ok = GUI.Drawn.First(d => d.Text == "確認");
                // Clicks one pixel inside the top-left corner of the drawn button.
                GUI.Click(ok.Rect.x + 1, ok.Rect.y + 1);
                s.Frames(1);
            }
            finally { Console.SetOut(console); }
            Assert.Contains("[sign-in] start lobby", printed.ToString());
            Assert.True(Host.QuitRequested);
        }
    }

    [Fact]
    public void LoginTakesANewRiderToCharacterCreationAndAKnownOneToTheMenu()
    {
        using (Session s = new Session())
        {
            s.SignIn("rider1");
            // A rider without a character goes to character creation; after it, signing in again
            // leads straight to the menu.
            s.Press(eBikeButton.R_RIGHT);
            s.WaitScreen<GUICreateChar>();
            s.CreateChar("Alice");
            s.WaitScreen<GUIMenu>();

            s.Press(eBikeButton.R_DOWN);
            s.WaitScreen<GUILogin>();
            s.Press(eBikeButton.R_RIGHT);
            s.WaitScreen<GUIMenu>();
            Assert.Null(Session.Screen<GUICreateChar>());
        }
    }

    [Fact]
    public void SavedAccountStringsAreThereOnTheNextRun()
    {
        string folder;
        // KeepFolder leaves the session's data folder in place after disposal, so the second
        // session reads the same saved strings.
        using (Session s = new Session { KeepFolder = true })
        {
            s.SignIn("rider1");
            Main.SavePersistString("account", "rider1");
            folder = s.Folder;
        }
        using (Session s = new Session(folder: folder))
        {
            s.SignIn("rider1");
            Assert.Equal("rider1", Main.LoadPersistString("account"));
        }
    }

    [Fact]
    public void CreatedCharacterReachesTheMenuWithItsName()
    {
        using (Session s = new Session())
        {
            s.ToMenu("Alice");
            Assert.Equal("Alice", Main.GetMainPlayerName());
        }
    }

    [Fact]
    public void EmptyCharacterNameIsRefusedWithAnAlertAndBackToLogin()
    {
        using (Session s = new Session())
        {
            s.SignIn("rider1");
            s.Press(eBikeButton.R_RIGHT);
            s.CreateChar("");
            s.Until(() => Session.Shows("Character not created"), what: "the alert");
            s.WaitScreen<GUILogin>();
        }
    }

    [Fact]
    public void MenuMovesBetweenTheTilesAndOpensTheNotesOfTheChosenMode()
    {
        using (Session s = new Session())
        {
            s.ToMenu("Alice");
            // L_DOWN moves to the second tile, and the ten frames let the move finish before
            // R_RIGHT confirms.
            s.Press(eBikeButton.L_DOWN);
            s.Frames(10);
            s.Press(eBikeButton.R_RIGHT);
            s.WaitScreen<GUIGameReadMe>();
            Assert.Equal(eGameType.ROPE_GOLD, Main.GetGameType());
            Assert.True(Session.Shows("Grab the gold on the way"));

            s.Press(eBikeButton.R_DOWN);
            s.WaitScreen<GUIMenu>();
            s.Press(eBikeButton.L_UP);
            s.Frames(10);
            s.Press(eBikeButton.L_DOWN);
            s.Frames(10);
            s.Press(eBikeButton.R_RIGHT);
            s.WaitScreen<GUIGameReadMe>();
            Assert.Equal(eGameType.ROPE_DISTANCE, Main.GetGameType());
        }
    }

    [Fact]
    public void NotesCycleAndConfirmEntersTheMatchLobby()
    {
        using (Session s = new Session())
        {
            s.ToMenu("Alice");
            s.Press(eBikeButton.R_RIGHT);
            s.WaitScreen<GUIGameReadMe>();
            // The note's height is taken now; a smaller height later shows the notes have cycled
            // within the 10 given to Until.
            float first = GUI.Drawn.First(d => d.Text == "Pedal to climb the rope").Rect.height;
            s.Until(() => GUI.Drawn.First(d => d.Text == "Pedal to climb the rope").Rect.height < first, 10, "the next note");

            s.Press(eBikeButton.R_RIGHT);
            s.WaitScreen<GUIMatch>();
            // The map id equals the game type once the server's enter-game reply has been handled.
            s.Until(() => Main.GetMapID() == (ushort)eGameType.ROPE_DISTANCE, what: "G2C_ResEnterGame");
            Assert.True(Session.Shows("Alice"));
            Assert.True(Session.Shows("Won 0 of 0"));
        }
    }

    [Fact]
    public void AloneInTheLobbyARivalEntersTheMapLoadsAndTheRaceIsStarted()
    {
        using (Session s = new Session())
        {
            Scene.BuildMatchAndMaps();
            s.ToLobby("Alice");
            // With no one else in the room, the server sends a simulated rival, after which the
            // race starts and the map switches.
            s.Until(() => Main.IsFakeClient(), what: "the simulated rival");
            s.Until(() => Session.Shows("Rival"), what: "the rival's card");
            s.Until(() => Main.IsGetStart(), what: "G2C_StartGame");
            s.Until(() => GameObject.Find("GameController").GetComponent<GameController>().enabled, what: "SwitchMap");
        }
    }

    [Fact]
    public void SecondRiderEntersAndLeavesAndCancelGoesBackToTheMenu()
    {
        using (Session s = new Session())
        {
            Scene.BuildMatchAndMaps();
            // A long match wait keeps the server from pairing Alice with its rival while Bob
            // enters and leaves.
            s.Server.MatchWait = 60;
            s.ToLobby("Alice");

            using (RawRider bob = new RawRider(s.Server.Port, "key-bob", "Bob"))
            {
                bob.Send(new NetProtocol.C2G_ReqEnterGame { btLevelType = (byte)eGameType.ROPE_DISTANCE });
                s.Until(() => Session.Shows("Bob"), what: "Bob's card");
                // Room type 1 is what the game sends when it leaves a race, so Bob leaves and
                // every room slot empties.
                bob.Send(new NetProtocol.C2G_EnterRoom { btRoomType = 1 });
                s.Until(() => Main.GetRoomPlayer().All(p => p == null), what: "Bob leaving");
            }

            s.Press(eBikeButton.R_DOWN);
            s.WaitScreen<GUIMenu>();
        }
    }

    [Fact]
    public void ButtonPressesPlayTheClickSound()
    {
        using (Session s = new Session())
        {
            s.SignIn("rider1");
            s.Press(eBikeButton.L_DOWN);
            // The sound is already playing right after the press, with no frame run in between.
            Assert.Contains(Main.m_instance.GetComponentsInChildren<AudioSource>(true), a => a.clip != null && a.clip.name == "sound07" && a.isPlaying);
        }
    }
}
