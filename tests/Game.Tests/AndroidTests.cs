/*
 * Drives the game through a Session on the Android path and checks its bike and sign-in behaviour:
 * the bike's start-up status, how pause, resume and shutdown switch software control, how raw
 * speed and turn values become wheel rate and lean, how a button press is read, calibration from
 * the login screen, signing in with a name or with nothing, and the prompt shown when the bike
 * service is missing. Each test sets raw values on BikeAPI or LoginAPI, advances frames, and then
 * asserts on Main's static objects. Debug.LogException adds to Debug.Exceptions, so asserting that
 * list empty checks that nothing was logged as an exception.
 */
using dorlatro.bike.unity;
using dorlatro.login.unity;
using UnityEngine;
using Xunit;

public class AndroidTests
{
    [Fact]
    public void BikeStartUpReachesStatusOkWithNoResistanceAndFollowsPauseAndExit()
    {
        using (Session s = new Session())
        {
            s.ToSignIn();
            Assert.Equal((int)BikeSensorSystem2.eBikeStatus.STATUS_OK, Main.g_pkMyBikeSystem.GetStatus());
            Assert.Equal(0, BikeAPI.MagnetResist);
            Assert.True(BikeAPI.SoftwareControl);

            // Software control has to follow the host's state: off while paused, back on when
            // resumed, and off again after Shutdown.
            Host.Pause(true);
            Assert.False(BikeAPI.SoftwareControl);
            Host.Pause(false);
            Assert.True(BikeAPI.SoftwareControl);
            Host.Shutdown();
            Assert.False(BikeAPI.SoftwareControl);
            Assert.Empty(Debug.Exceptions);     // no JNI call on a null object, no method id deleted as a reference
        }
    }

    [Fact]
    public void WheelRateAndLeanComeFromTheRawValues()
    {
        using (Session s = new Session())
        {
            s.ToSignIn();
            // Two frames pass after each change so that the new raw values reach the input before
            // it is read.
            BikeAPI.SpeedValue = 450;
            BikeAPI.TurnValue = 196;
            s.Frames(2);
            // The third argument is xUnit's precision, so each value is compared rounded to 3
            // decimal places.
            Assert.Equal(0.5f, Main.g_bikeInput.GetWheelRate(), 3);
            Assert.Equal(1f, Main.g_bikeInput.GetStemLean(), 3);

            // A speed of 2000 is expected to give a wheel rate of exactly 1, so the rate does not
            // go past 1 here, and a turn of 121 gives a lean of -0.5 in the opposite direction to
            // 196.
            BikeAPI.SpeedValue = 2000;
            BikeAPI.TurnValue = 121;
            s.Frames(2);
            Assert.Equal(1f, Main.g_bikeInput.GetWheelRate(), 3);
            Assert.Equal(-0.5f, Main.g_bikeInput.GetStemLean(), 3);
        }
    }

    [Fact]
    public void ButtonEventIsReadOnceAsItsEnumButton()
    {
        using (Session s = new Session())
        {
            s.ToSignIn();
            s.Frames(10);
            // The press is sent as the raw value that getEBikeButtonValue gives for R_DOWN, so the
            // test covers the mapping from the enum to the raw value and back.
            BikeAPI.PressButton(Main.g_bikeInput.getEBikeButtonValue(eBikeButton.R_DOWN));
            s.Frames(3);
            Assert.False(Main.g_bikeInput.GetButton(eBikeButton.R_RIGHT));
            // The first R_DOWN read returns true and the next returns false, so a press is used up
            // by the read that matches it. The earlier R_RIGHT read did not use it up.
            Assert.True(Main.g_bikeInput.GetButton(eBikeButton.R_DOWN));
            Assert.False(Main.g_bikeInput.GetButton(eBikeButton.R_DOWN));
        }
    }

    [Fact]
    public void CalibrationFromLoginSavesTheLimitsInTheGameFolderAndGoesBack()
    {
        using (Session s = new Session())
        {
            s.SignIn("rider1");
            GUIManager.EnableGUI(eGUIName.BikeCalibrate);      // as LOGIN's fix button asks
            s.WaitScreen<BikeCalibrate>();
            BikeAPI.TurnValue = 120;
            s.Frames(3);
            s.Press(eBikeButton.R_RIGHT);
            BikeAPI.TurnValue = 146;                            // no travel to the right of the centre
            s.Frames(3);
            s.Press(eBikeButton.R_RIGHT);
            // After these presses the calibration must have written cali<BikeID>.dat into the
            // session's own folder.
            s.Press(eBikeButton.R_RIGHT);
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(s.Folder, "cali" + BikeAPI.BikeID + ".dat")));
            // 130 lies below 146, the side that has travel. With zero travel on the other side,
            // the lean must still be finite and must be negative.
            BikeAPI.TurnValue = 130;
            s.Frames(2);
            Assert.True(float.IsFinite(Main.g_bikeInput.GetStemLean()));
            Assert.True(Main.g_bikeInput.GetStemLean() < 0);
            // One more R_RIGHT leaves calibration, and the flow has to return to the LOGIN screen.
            s.Press(eBikeButton.R_RIGHT);
            s.WaitScreen<GUILogin>();
        }
    }

    [Fact]
    public void SignInWithANameOpensLoginWithTheRidersKey()
    {
        using (Session s = new Session())
        {
            s.ToSignIn();
            // The name typed into the sign-in becomes the auth key held by Main.m_kNetBase.
            LoginAPI.TypeText("rider1");
            s.Until(() => Session.Screen<GUILogin>() != null && Session.Screen<GUILogin>().enabled, what: "LOGIN");
            Assert.Equal("rider1", Main.m_kNetBase.GetAuthKey());
            Assert.Empty(Debug.Exceptions);     // the sign-in API disposed without deleting its method ids
        }
    }

    [Fact]
    public void EmptySignInFailsAndShowsTheSignInAgain()
    {
        using (Session s = new Session())
        {
            s.ToSignIn();
            // An empty name must open no LOGIN screen and leave the auth key empty. The test waits
            // until LoginAPI.Waiting is set again, which means the sign-in is asked for anew.
            LoginAPI.TypeText("");
            s.Until(() => LoginAPI.Waiting != null, what: "the sign-in again");
            Assert.Null(Session.Screen<GUILogin>());
            Assert.Equal(string.Empty, Main.m_kNetBase.GetAuthKey());
        }
    }

    [Fact]
    public void WithoutTheBikeServiceThePromptOffersInstallOrGoingOn()
    {
        using (Session s = new Session())
        {
            // With the bike service marked missing, start-up shows a prompt with an ignore button
            // (忽略) and an install button (安裝). Main does not exist yet at that point.
            BikeAPI.ServiceInstalled = false;
            s.Start().Until(() => Session.Shows("忽略"), what: "the install prompt");
            Assert.Null(Object.FindObjectOfType<Main>());
            GUIDrawn ignore = System.Linq.Enumerable.First(GUI.Drawn, d => d.Text == "忽略");
            // The click lands one unit inside the top-left corner of the rect that was recorded
            // when the ignore button was drawn.
            GUI.Click(ignore.Rect.x + 1, ignore.Rect.y + 1);
            s.Until(() => Session.Screen<GUIdorlaTroLogin>() != null, what: "Main without the bike");
            // After the player chooses to go on without the bike, Main runs with bike status 2
            // rather than STATUS_OK.
            Assert.Equal(2, Main.g_pkMyBikeSystem.GetStatus());
        }
        // A second, fresh Session presses the install button instead, and within one frame the
        // host must have been asked to quit.
        using (Session s = new Session())
        {
            BikeAPI.ServiceInstalled = false;
            s.Start().Until(() => Session.Shows("安裝"), what: "the install prompt");
            GUIDrawn install = System.Linq.Enumerable.First(GUI.Drawn, d => d.Text == "安裝");
            GUI.Click(install.Rect.x + 1, install.Rect.y + 1);
            s.Frames(1);
            Assert.True(Host.QuitRequested);
        }
    }
}
