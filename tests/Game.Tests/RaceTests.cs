/*
 * Runs rope and sea races. The first test goes from lobby to result against the server's simulated
 * rival. The others start a race with RopeRace or SeaMatch, which feed the lobby's server messages
 * straight in, build and enable the map, then wait for the main player to move. Props, barriers
 * and coins are handed over through RopeController.HitItem as bare objects on its layers, steering
 * and leaving go through bike buttons, and outcomes are read from the player states found under
 * the object names MainPlayer and Player0. The barrier test runs MoveBarrierTrigger on its own,
 * frame by frame against Time.time.
 */
using System.Linq;
using dorlatro.login.unity;
using UnityEngine;
using Xunit;

public class RaceTests
{
    [Fact]
    public void RopeClimbAgainstTheRivalRunsFromStartToTheResultScreen()
    {
        using (Session s = new Session())
        {
            Scene.BuildMatchAndRopeMap();
            s.ToLobby("Alice");
            s.Until(() => Session.Screen<GUIGameHud>() != null, what: "the race HUD");
            // A bike speed of 600 keeps the rider climbing until the server's end time.
            dorlatro.bike.unity.BikeAPI.SpeedValue = 600;
            s.Until(() => Session.Screen<GUIResult>() != null, 300, "the result, at the server's end time");
            s.WaitScreen<GUIResult>();
            Main.GetResult(out int[] scores, out MsgBase.Long6[] ids);
            // The main player comes first and the rival second, with the two empty slots as 0.
            Assert.Equal(new MsgBase.Long6[] { Main.GetMainPlayerID(), GameServer.FakeID, 0, 0 }, ids);
            Assert.True(scores[0] > 0);
            Assert.True(Session.Shows("Alice"));
            Assert.True(Session.Shows("Rival"));
            // Scores are in tenths of a metre, so a score of 1234 reads 123.4 m.
            Assert.True(Session.Shows(string.Format("{0:F1} m", scores[0] * 0.1f)));
            Assert.True(Session.Shows("New record"));

            s.Press(eBikeButton.R_RIGHT);
            s.WaitScreen<GUIMenu>();
            // Leaving the result screen returns to the Login level.
            Assert.Equal("Login", Application.loadedLevelName);
        }
    }

    /// <summary>A rope race against the simulated rival, on a map the test builds, started as the
    /// lobby's messages start it.</summary>
    static RopeController RopeRace(Session s, eGameType type, bool rivalLeaves = false)
    {
        s.ToSignIn();
        s.Feed(new NetProtocol.G2C_Login { uiID = 1001, szName = "Alice" });
        Main.SetGameType(type);
        s.Feed(new NetProtocol.G2C_PlyEnterFake { uiPlayerID = GameServer.FakeID, szName = "Rival" });
        // The leave is fed before the match, so the race starts with the rival's slot empty.
        if (rivalLeaves) s.Feed(new NetProtocol.G2C_PlyLeave { uiPlayerID = GameServer.FakeID });
        // The start comes one after the match's current time, and the end comes thirty after the
        // start.
        s.Feed(new NetProtocol.G2C_MatchSucc { iCurrentTime = 1000, iSpd = 30 });
        s.Feed(new NetProtocol.G2C_StartGame { iStartTime = 1001, iEndTime = 1031 });
        RopeController rope = Scene.RopeMap();
        // The map is enabled only after the start message has been fed.
        rope.enabled = true;
        s.Until(() => Rider().enabled && Rider().bIsGo, what: "the start");
        return rope;
    }


    static RopePlayer Rider() { return GameObject.Find("MainPlayer").GetComponent<RopePlayer>(); }
    static RopePlayer Rival() { return GameObject.Find("Player0").GetComponent<RopePlayer>(); }
    /// <summary>
    /// True when the prop of any active state has the given skill type.
    /// </summary>
    static bool Has(RopePlayer p, eSkillType type) { return p.m_listState.Any(st => st.prop.eType == type); }
    /// <summary>
    /// A named object on a layer is all that HitItem is given here.
    /// </summary>
    static GameObject Item(string name, int layer) { return new GameObject(name) { layer = layer }; }

    [Fact]
    public void BarrierStampsTheRiderWithResistanceUntilItExpires()
    {
        using (Session s = new Session())
        {
            RopeController rope = RopeRace(s, eGameType.ROPE_DISTANCE);
            // A barrier stamps STUCK and sets the bike's magnet resistance to 60, and both are
            // gone within 3.
            rope.HitItem(Item("wall", RopeController.m_iBarrierLayer));
            s.Frames(2);
            Assert.True(Has(Rider(), eSkillType.STUCK));
            Assert.Equal(60, dorlatro.bike.unity.BikeAPI.MagnetResist);
            s.Until(() => !Has(Rider(), eSkillType.STUCK), 3, "the stamp to expire");
            s.Until(() => dorlatro.bike.unity.BikeAPI.MagnetResist == 0, 3, "the resistance to drop");
        }
    }

    [Fact]
    public void PropsByNameSpeedTheRiderOrHitTheRivalsAbove()
    {
        using (Session s = new Session())
        {
            RopeController rope = RopeRace(s, eGameType.ROPE_DISTANCE);
            rope.HitItem(Item("prop_fast", RopeController.m_iEatableLayer));
            s.Until(() => Has(Rider(), eSkillType.FAST), 2, "the speed-up");

            // With the rider 50 above the rival, a slow prop leaves the rival unslowed; with the
            // rival 20 above the rider, the rival is slowed.
            Rider().Y = Rival().Y + 50;
            rope.HitItem(Item("prop_slow", RopeController.m_iEatableLayer));
            s.Frames(12);
            Assert.False(Has(Rival(), eSkillType.SLOW));

            Rival().Y = Rider().Y + 20;
            rope.HitItem(Item("prop_slow", RopeController.m_iEatableLayer));
            s.Until(() => Has(Rival(), eSkillType.SLOW), 2, "the rival slowed");
            // attack1 freezes the rival and leaves the rider unfrozen.
            rope.HitItem(Item("prop_attack1", RopeController.m_iEatableLayer));
            s.Until(() => Has(Rival(), eSkillType.FREEZE), 2, "the rival frozen");
            Assert.False(Has(Rider(), eSkillType.FREEZE));
            s.Until(() => !Has(Rider(), eSkillType.FAST), 4, "the speed-up to expire");
        }
    }

    [Fact]
    public void CoinsCountInTheGoldRace()
    {
        using (Session s = new Session())
        {
            RopeController rope = RopeRace(s, eGameType.ROPE_GOLD);
            GameObject coin = Item("coin", RopeController.m_iEatableLayer);
            // The coin's child must be gone after the hit.
            new GameObject("sparkle").transform.parent = coin.transform;
            rope.HitItem(coin);
            rope.HitItem(Item("coin", RopeController.m_iEatableLayer));
            s.Frames(2);
            Assert.True(Session.Shows("Gold 2"));
            // Two coins show Gold 2, and the item request that was sent carries type 1.
            Assert.Equal(1, NetProtocol.kC2G_ReqGetItem.btType);
            Assert.Equal(0, coin.transform.childCount);
        }
    }

    [Fact]
    public void SteeringChangesRopesWithinTheThree()
    {
        using (Session s = new Session())
        {
            RopeRace(s, eGameType.ROPE_DISTANCE);
            // The rider starts on rope 1 of ropes 0 to 2. A right press at rope 2 stays there, and
            // two left presses from 2 reach 0; the twenty frames between presses let each move
            // settle before the next.
            Assert.Equal(1, Rider().RopeIndex);
            s.Press(eBikeButton.R_RIGHT);
            Assert.Equal(2, Rider().RopeIndex);
            s.Frames(20);
            s.Press(eBikeButton.R_RIGHT);
            Assert.Equal(2, Rider().RopeIndex);
            s.Frames(20);
            s.Press(eBikeButton.L_LEFT);
            s.Frames(20);
            s.Press(eBikeButton.L_LEFT);
            Assert.Equal(0, Rider().RopeIndex);
        }
    }

    [Fact]
    public void LeavingMidRaceSendsTheCaloriesAndLeavesTheRoom()
    {
        using (Session s = new Session())
        {
            RopeRace(s, eGameType.ROPE_DISTANCE);
            dorlatro.bike.unity.BikeAPI.SpeedValue = 900;
            s.Frames(350);
            // The field is reset first, so a 1 afterwards proves that leaving wrote it.
            NetProtocol.kC2G_EnterRoom.btRoomType = 0;
            // R_DOWN then R_RIGHT leave the race, and after 350 frames at speed 900 the calories
            // result carries 1.
            s.Press(eBikeButton.R_DOWN);
            s.Press(eBikeButton.R_RIGHT);
            Assert.Equal(1, NetProtocol.kC2G_EnterRoom.btRoomType);
            Assert.Equal(1, NetProtocol.kC2G_CaloriesResult.usCalories);
            s.Until(() => Session.Screen<GUIMenu>() != null && Session.Screen<GUIMenu>().enabled, what: "the menu");
            // Back on the menu, the GameController object no longer exists.
            Assert.Null(GameObject.Find("GameController"));
        }
    }

    [Fact]
    public void RaceWhoseRivalLeftStartsAloneAndIsLeftThroughTheGameController()
    {
        using (Session s = new Session())
        {
            RopeRace(s, eGameType.ROPE_DISTANCE, rivalLeaves: true);
            s.Frames(30);
            // An empty rival slot raises no exceptions during the race.
            Assert.Empty(Debug.Exceptions);
            NetProtocol.kC2G_EnterRoom.btRoomType = 0;
            // Leaving through GameController sends the same room type 1 as leaving with the
            // buttons.
            GameController.LeaveGame();
            Assert.Equal(1, NetProtocol.kC2G_EnterRoom.btRoomType);
            s.Until(() => Session.Screen<GUIMenu>() != null && Session.Screen<GUIMenu>().enabled, what: "the menu");
        }
    }

    /// <summary>
    /// A skill built in code, with one SUPER material of duration 3 and no effects.
    /// </summary>
    public static Skill Super() { return new Skill(9, new SkillMaterial(9, eSkillType.SUPER, 0, 3), null, eEffectName.NONE, eEffectName.NONE, eEffectName.NONE); }

    [Fact]
    public void SuperShieldsTheRiderFromFreeze()
    {
        using (Session s = new Session())
        {
            RopeRace(s, eGameType.ROPE_DISTANCE);
            Rider().AddState(Super());
            // Skill 4 would freeze the rider, but while SUPER holds no FREEZE state is added.
            Rider().AddState(PropManager.GetSkill(4));
            Assert.False(Has(Rider(), eSkillType.FREEZE));
        }
    }

    [Fact]
    public void MovingBarrierAttacksAtItsTimeAtTheEndOfItsDashThenComesBack()
    {
        Host.Reset();
        GameObject go = new GameObject("barrier");
        // The object stays inactive while the model child is attached, so its components wake with
        // the model already in place.
        go.SetActive(false);
        Collider box = go.AddComponent<BoxCollider>();
        MoveBarrierTrigger barrier = go.AddComponent<MoveBarrierTrigger>();
        Animation anime = new GameObject("model").AddComponent<Animation>();
        anime.transform.parent = go.transform;
        go.SetActive(true);
        float start = Time.time;
        barrier.Active(start + 3);                      // the clips last 1 s: the wait ends at +2
        while (Time.time < start + 1.5f) Host.Frame();
        Assert.False(anime["Attack"].enabled);
        while (Time.time < start + 2.2f) Host.Frame();
        Assert.True(anime["Attack"].enabled);
        while (Time.time < start + 3.5f) Host.Frame();  // the dash ends near +2.4, then 2 s of attack
        Assert.True(anime["Eating"].enabled);
        // The collider is off during the attack and is back on once the barrier has returned.
        Assert.False(box.enabled);
        while (Time.time < start + 6) Host.Frame();     // and 1 s back
        Assert.True(box.enabled);
        Host.Reset();
    }
}

public class SeaRaceTests
{
    /// <summary>Signed in, with Bob in the room and the match made, the start not yet given.</summary>
    static void SeaMatch(Session s)
    {
        // Bob is a real player here rather than the simulated rival, and he takes the Player0
        // object.
        s.ToSignIn();
        s.Feed(new NetProtocol.G2C_Login { uiID = 1001, szName = "Alice" });
        Main.SetGameType(eGameType.SEA_SPEED);
        s.Feed(new NetProtocol.G2C_PlyEnter { uiPlayerID = 1002, szName = "Bob" });
        s.Feed(new NetProtocol.G2C_MatchSucc { iCurrentTime = 1000, iSpd = 30 });
    }

    [Fact]
    public void SeaRaceStartsAtTheStartTimeAndEndsOnTheResult()
    {
        using (Session s = new Session())
        {
            SeaMatch(s);
            // The end comes three after the start, so this race is short.
            s.Feed(new NetProtocol.G2C_StartGame { iStartTime = 1001, iEndTime = 1004 });
            SeaController sea = Scene.SeaMap();
            sea.enabled = true;
            SeaPlayer swimmer = GameObject.Find("MainPlayer").GetComponent<SeaPlayer>();
            // The swimmer stays disabled until the start time.
            Assert.False(swimmer.enabled);
            s.Until(() => swimmer.enabled, 3, "the start");
            Assert.Equal(1002, (int)GameObject.Find("Player0").GetComponent<SeaPlayer>().ID);
            // Only one other rider is in the room, so the second player object is inactive.
            Assert.False(sea.m_arPlayerGO[1].activeSelf);

            s.Frames(100);
            Assert.Empty(Debug.Exceptions);
            // SetFakeMsg hands the result over as if it had come from the server.
            Main.SetFakeMsg(new NetProtocol.G2C_Result { szScoreList = "0,0,0,0,", szIDList = "1001,1002,0,0," });
            // At the end the camera moves to (0, 0, 100) and stops following.
            s.Until(() => GameObject.Find("Main Camera").transform.position == new Vector3(0, 0, 100), 10, "the end");
            Assert.False(GameObject.Find("Main Camera").GetComponent<CameraFollow>().enabled);
        }
    }

    [Fact]
    public void SeaMapEnabledBeforeTheStartWaitsIgnoresUnknownRacersAndSuperShields()
    {
        using (Session s = new Session())
        {
            SeaMatch(s);
            // Enabled before any start message, the map waits without errors.
            Scene.SeaMap().enabled = true;
            s.Frames(10);
            Assert.Empty(Debug.Exceptions);
            Main.SetFakeMsg(new NetProtocol.G2C_StartGame { iStartTime = 1001, iEndTime = 1031 });
            SeaPlayer swimmer = GameObject.Find("MainPlayer").GetComponent<SeaPlayer>();
            s.Until(() => swimmer.enabled, 3, "the start");

            // Messages for an id that is not in the room, 4242, are ignored without errors.
            Main.SetFakeMsg(new NetProtocol.G2C_CharSpeed { uiID = 4242, btSpeed = 50 });
            Main.SetFakeMsg(new NetProtocol.G2C_CharCommend { uiID = 4242, btCmd = 8 });
            Main.SetFakeMsg(new NetProtocol.G2C_CharPosi { uiID = 4242 });
            s.Frames(5);
            Assert.Empty(Debug.Exceptions);

            swimmer.AddState(RaceTests.Super());
            swimmer.AddState(PropManager.GetSkill(4));
            // Neither FREEZE nor SHOCK is added while SUPER holds.
            swimmer.AddState(PropManager.GetSkill(6));
            Assert.DoesNotContain(swimmer.m_listState, st => st.prop.eType == eSkillType.FREEZE || st.prop.eType == eSkillType.SHOCK);
        }
    }
}
