using System.Linq;
using dorlatro.login.unity;
using UnityEngine;
using Xunit;

public class RaceTests
{
    static void ToLobby(Session s, string name, eBikeButton mode = eBikeButton.NONE)
    {
        s.Start().Until(() => LoginAPI.Waiting != null, what: "the platform sign-in");
        s.Frames(10);
        LoginAPI.TypeText("key-" + name);
        Wait<GUILogin>(s);
        s.Press(eBikeButton.R_RIGHT);
        Wait<GUICreateChar>(s);
        s.Press(eBikeButton.R_RIGHT);
        TouchScreenKeyboard.TypeText(name);
        s.Frames(2);
        s.Press(eBikeButton.L_DOWN);
        s.Press(eBikeButton.R_RIGHT);
        Wait<GUIMenu>(s);
        if (mode != eBikeButton.NONE) { s.Press(mode); s.Frames(10); }
        s.Press(eBikeButton.R_RIGHT);
        Wait<GUIGameReadMe>(s);
        s.Press(eBikeButton.R_RIGHT);
        Wait<GUIMatch>(s);
    }

    static T Wait<T>(Session s) where T : GUIBase
    {
        s.Until(() => Session.Screen<T>() != null && Session.Screen<T>().enabled && Session.Screen<T>().m_rWindow.x == 0, what: typeof(T).Name);
        s.Frames(2);
        return Session.Screen<T>();
    }

    [Fact]
    public void RopeClimbAgainstTheRivalRunsFromStartToTheResultScreen()
    {
        using (Session s = new Session())
        {
            Scene.BuildMatchAndRopeMap();
            ToLobby(s, "Alice");
            s.Until(() => Session.Screen<GUIGameHud>() != null, what: "the race HUD");
            dorlatro.bike.unity.BikeAPI.SpeedValue = 600;
            s.Until(() => Session.Screen<GUIResult>() != null, 300, "the result, at the server's end time");
            GUIResult result = Wait<GUIResult>(s);
            Assert.True(Session.Shows("Alice"));
            Assert.True(Session.Shows("Rival"));
        }
    }
}
