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
            dorlatro.bike.unity.BikeAPI.SpeedValue = 600;
            s.Until(() => Session.Screen<GUIResult>() != null, 300, "the result, at the server's end time");
            s.WaitScreen<GUIResult>();
            Main.GetResult(out int[] scores, out MsgBase.Long6[] ids);
            Assert.Equal(new MsgBase.Long6[] { Main.GetMainPlayerID(), GameServer.FakeID, 0, 0 }, ids);
            Assert.True(scores[0] > 0);
            Assert.True(Session.Shows("Alice"));
            Assert.True(Session.Shows("Rival"));
            Assert.True(Session.Shows(string.Format("{0:F1} m", scores[0] * 0.1f)));
            Assert.True(Session.Shows("New record"));

            s.Press(eBikeButton.R_RIGHT);
            s.WaitScreen<GUIMenu>();
            Assert.Equal("Login", Application.loadedLevelName);
        }
    }

    /// <summary>A rope race against the simulated rival, on a map the test builds, started as the
    /// lobby's messages start it.</summary>
    static RopeController RopeRace(Session s, eGameType type)
    {
        s.ToSignIn();
        s.Feed(new NetProtocol.G2C_Login { uiID = 1001, szName = "Alice" });
        Main.SetGameType(type);
        s.Feed(new NetProtocol.G2C_PlyEnterFake { uiPlayerID = GameServer.FakeID, szName = "Rival" });
        s.Feed(new NetProtocol.G2C_MatchSucc { iCurrentTime = 1000, iSpd = 30 });
        s.Feed(new NetProtocol.G2C_StartGame { iStartTime = 1001, iEndTime = 1031 });
        RopeController rope = Scene.RopeMap();
        rope.enabled = true;
        s.Until(() => Rider().enabled && Rider().bIsGo, what: "the start");
        return rope;
    }


    static RopePlayer Rider() { return GameObject.Find("MainPlayer").GetComponent<RopePlayer>(); }
    static RopePlayer Rival() { return GameObject.Find("Player0").GetComponent<RopePlayer>(); }
    static bool Has(RopePlayer p, eSkillType type) { return p.m_listState.Any(st => st.prop.eType == type); }
    static GameObject Item(string name, int layer) { return new GameObject(name) { layer = layer }; }

    [Fact]
    public void BarrierStampsTheRiderWithResistanceUntilItExpires()
    {
        using (Session s = new Session())
        {
            RopeController rope = RopeRace(s, eGameType.ROPE_DISTANCE);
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

            Rider().Y = Rival().Y + 50;
            rope.HitItem(Item("prop_slow", RopeController.m_iEatableLayer));
            s.Frames(12);
            Assert.False(Has(Rival(), eSkillType.SLOW));

            Rival().Y = Rider().Y + 20;
            rope.HitItem(Item("prop_slow", RopeController.m_iEatableLayer));
            s.Until(() => Has(Rival(), eSkillType.SLOW), 2, "the rival slowed");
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
            new GameObject("sparkle").transform.parent = coin.transform;
            rope.HitItem(coin);
            rope.HitItem(Item("coin", RopeController.m_iEatableLayer));
            s.Frames(2);
            Assert.True(Session.Shows("Gold 2"));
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
            NetProtocol.kC2G_EnterRoom.btRoomType = 0;
            s.Press(eBikeButton.R_DOWN);
            s.Press(eBikeButton.R_RIGHT);
            Assert.Equal(1, NetProtocol.kC2G_EnterRoom.btRoomType);
            Assert.Equal(1, NetProtocol.kC2G_CaloriesResult.usCalories);
            s.Until(() => Session.Screen<GUIMenu>() != null && Session.Screen<GUIMenu>().enabled, what: "the menu");
            Assert.Null(GameObject.Find("GameController"));
        }
    }
}

public class SeaRaceTests
{
    [Fact]
    public void SeaRaceStartsAtTheStartTimeAndEndsOnTheResult()
    {
        using (Session s = new Session())
        {
            s.ToSignIn();
            s.Feed(new NetProtocol.G2C_Login { uiID = 1001, szName = "Alice" });
            Main.SetGameType(eGameType.SEA_SPEED);
            s.Feed(new NetProtocol.G2C_PlyEnter { uiPlayerID = 1002, szName = "Bob" });
            s.Feed(new NetProtocol.G2C_MatchSucc { iCurrentTime = 1000, iSpd = 30 });
            s.Feed(new NetProtocol.G2C_StartGame { iStartTime = 1001, iEndTime = 1004 });
            SeaController sea = Scene.SeaMap();
            sea.enabled = true;
            SeaPlayer swimmer = GameObject.Find("MainPlayer").GetComponent<SeaPlayer>();
            Assert.False(swimmer.enabled);
            s.Until(() => swimmer.enabled, 3, "the start");
            Assert.Equal(1002, (int)GameObject.Find("Player0").GetComponent<SeaPlayer>().ID);
            Assert.False(sea.m_arPlayerGO[1].activeSelf);

            s.Frames(100);
            Main.SetFakeMsg(new NetProtocol.G2C_Result { szScoreList = "0,0,0,0,", szIDList = "1001,1002,0,0," });
            s.Until(() => GameObject.Find("Main Camera").transform.position == new Vector3(0, 0, 100), 10, "the end");
            Assert.False(GameObject.Find("Main Camera").GetComponent<CameraFollow>().enabled);
        }
    }

}
