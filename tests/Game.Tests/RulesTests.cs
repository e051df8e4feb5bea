using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

public class RulesTests
{
    class Panel : GUIBase
    {
        public override IEnumerator Init(CInitData data) { yield break; }
        public override void StartUI(CStartData data) { }
        public override void OnGUI() { SetGUIFocus(); }
        public override void EndUI() { }
        public override void DestroyUI() { }
        public System.Collections.Generic.List<string> Order { get { return m_szlistGUIKeys; } }
        public string Focused { get { return m_szCurrentGUIKey; } }
        public void Add(string name, float x, float y)
        {
            RegisterUtil(new GUIUtilButton(new GUIData(name + "\t" + x + "\t" + y + "\t10\t10"), null), eEventType.CLICK, null);
        }
        public void Sort() { InitUtil(); }
        public void Up() { OnUpPushed(); }
        public void Down() { OnDownPushed(); }
    }

    [Fact]
    public void FocusGoesInReadingOrderAndWrapsAround()
    {
        using (Session s = new Session())
        {
        s.ToSignIn();
        Panel panel = new GameObject("panel").AddComponent<Panel>();
        panel.Add("c", 10, 50);
        panel.Add("b", 30, 20);
        panel.Add("a", 5, 20);
        panel.Add("a", 50, 50);
        panel.Sort();
        Assert.Equal(new[] { "a", "b", "c", "a0" }, panel.Order);

        Host.Frame();
        Assert.Equal("a", panel.Focused);
        panel.Up();
        Host.Frame();
        Assert.Equal("a0", panel.Focused);
        panel.Down();
        Host.Frame();
        Assert.Equal("a", panel.Focused);
        panel.Down();
        panel.Down();
        Host.Frame();
        Assert.Equal("b", panel.Focused);
        }
    }

    static NetProtocol.G2C_PlyEnter Rider(int id) { return new NetProtocol.G2C_PlyEnter { uiPlayerID = id, szName = "r" + id }; }

    [Fact]
    public void RoomHoldsThreeOthersAndFreesALeaversSlot()
    {
        GameData data = new GameData();
        data.SetType(eGameType.ROPE_GOLD);
        data.SetPlyEnter(new NetProtocol.G2C_PlyEnter { uiPlayerID = Main.GetMainPlayerID() });   // takes no slot
        data.SetPlyEnter(Rider(11));
        data.SetPlyEnterFake(new NetProtocol.G2C_PlyEnterFake { uiPlayerID = 12, szName = "Rival" });
        data.SetPlyEnter(Rider(13));
        data.SetPlyEnter(Rider(14));             // room full: dropped
        Assert.Equal(3, data.GetRoomPlayerCount());
        Assert.True(data.IsFakeClient());
        Assert.Equal(1, data.GetRoomPlayerIndex(12));
        Assert.Equal(-1, data.GetRoomPlayerIndex(14));
        Assert.Equal("Rival", data.GetUserName(12));

        data.SetPlyLeave(new NetProtocol.G2C_PlyLeave { uiPlayerID = 11 });
        data.SetPlyEnter(Rider(15));
        Assert.Equal(0, data.GetRoomPlayerIndex(15));
        Assert.Equal(new MsgBase.Long6[] { 15, 12, 13 }, data.GetIDArray());

        data.SetType(eGameType.ROPE_GOLD);
        Assert.Equal(0, data.GetRoomPlayerCount());
        Assert.False(data.IsGetMatch());
    }

    [Fact]
    public void ResultListsSkipATrailingCommaAndMarkWhatDoesNotParse()
    {
        GameData data = new GameData();
        data.SetResult(new NetProtocol.G2C_Result { szScoreList = "120,x,7,", szIDList = "1001,bad,999," });
        data.GetResult(out int[] scores, out MsgBase.Long6[] ids);
        Assert.Equal(new[] { 120, -1, 7 }, scores);
        Assert.Equal(new MsgBase.Long6[] { 1001, 0, 999 }, ids);

        data.SetResult(new NetProtocol.G2C_Result { szScoreList = "", szIDList = "" });
        data.GetResult(out scores, out ids);
        Assert.Null(scores);
        Assert.Null(ids);
    }

    [Fact]
    public void LoadingIndicatorCountsRequestsAndNeverGoesBelowZero()
    {
        Host.Reset();
        GUIManager manager = new GameObject("gui").AddComponent<GUIManager>();
        manager.StartCoroutine(manager.Init());
        GUILoading loading = manager.GetComponent<GUILoading>();
        // The count is the game's static: whatever earlier screens left is taken back first.
        for (int i = 0; i < 100; i++) GUIManager.EnableLoading(false);
        Assert.False(loading.enabled);
        GUIManager.EnableLoading(true);
        GUIManager.EnableLoading(true);
        GUIManager.EnableLoading(false);
        Assert.True(loading.enabled);
        GUIManager.EnableLoading(false);
        Assert.False(loading.enabled);
        Host.Reset();
    }

    [Fact]
    public void SwitchToTheShownScreenIsIgnoredUnlessANewInstanceIsAsked()
    {
        using (Session s = new Session())
        {
            s.ToSignIn();
            GUIdorlaTroLogin first = Session.Screen<GUIdorlaTroLogin>();
            GUIManager.EnableGUI(eGUIName.DORLATRO_LOGIN);
            s.Frames(10);
            Assert.Single(Main.m_instance.GetComponentsInChildren<GUIdorlaTroLogin>(true));
            GUIManager.EnableGUI(eGUIName.DORLATRO_LOGIN, null, null, true);
            s.Until(() => first == null, what: "the old screen destroyed");
            Assert.NotNull(Session.Screen<GUIdorlaTroLogin>());
        }
    }
}
