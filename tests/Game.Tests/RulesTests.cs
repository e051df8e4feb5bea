/*
 * Checks smaller rules one at a time: focus order in GUIBase, room slots and result lists in
 * GameData, the loading counter, screen switching in GUIManager, text widgets, texture loader
 * jobs, monster growth and the result cards. Panel reaches GUIBase's protected members, and Widget
 * draws a GUIUtil in each OnGUI, so these rules can be seen without a full screen. Tests that draw
 * or need the managers first run a Session to sign-in, and several others build their objects
 * right after Host.Reset.
 */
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
            // Each button comes from a layout line with its name, x, y and a 10 by 10 size.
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
        // Sorting goes by y, then by x. The two at y 20 come first, a at x 5 and then b; then come
        // c and the second a at y 50, which is renamed a0 as a duplicate.
        panel.Sort();
        Assert.Equal(new[] { "a", "b", "c", "a0" }, panel.Order);

        // Focus is applied in OnGUI, so a frame must run before Focused is read.
        Host.Frame();
        Assert.Equal("a", panel.Focused);
        // Up from the first control wraps to the last, and Down from the last wraps to the first.
        panel.Up();
        Host.Frame();
        Assert.Equal("a0", panel.Focused);
        panel.Down();
        Host.Frame();
        Assert.Equal("a", panel.Focused);
        // Two presses before one frame move the focus only one step, to b.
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
        // The main player's own entry takes no slot.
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
        // The leaver's slot 0 goes to the next entrant, ahead of 12 and 13.
        Assert.Equal(new MsgBase.Long6[] { 15, 12, 13 }, data.GetIDArray());

        // Setting the type again, even to the same type, empties the room and clears the match
        // flag.
        data.SetType(eGameType.ROPE_GOLD);
        Assert.Equal(0, data.GetRoomPlayerCount());
        Assert.False(data.IsGetMatch());
    }

    [Fact]
    public void ResultListsSkipATrailingCommaAndMarkWhatDoesNotParse()
    {
        GameData data = new GameData();
        // x scores -1 and bad gives id 0, and the trailing comma adds no entry.
        data.SetResult(new NetProtocol.G2C_Result { szScoreList = "120,x,7,", szIDList = "1001,bad,999," });
        data.GetResult(out int[] scores, out MsgBase.Long6[] ids);
        Assert.Equal(new[] { 120, -1, 7 }, scores);
        Assert.Equal(new MsgBase.Long6[] { 1001, 0, 999 }, ids);

        // Empty lists give null arrays, not empty ones.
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
        // Two requests and one release leave the count at 1, so the indicator is still shown; the
        // second release brings the count to 0.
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
            // Asking for the screen that is already shown builds no second one.
            GUIManager.EnableGUI(eGUIName.DORLATRO_LOGIN);
            s.Frames(10);
            Assert.Single(Main.m_instance.GetComponentsInChildren<GUIdorlaTroLogin>(true));
            // A fourth argument of true destroys the shown screen and builds a new one.
            GUIManager.EnableGUI(eGUIName.DORLATRO_LOGIN, null, null, true);
            // The old reference compares equal to null once its screen is destroyed.
            s.Until(() => first == null, what: "the old screen destroyed");
            Assert.NotNull(Session.Screen<GUIdorlaTroLogin>());

            // Once the shown screen is taken away, asking for it again builds it anew.
            GUIdorlaTroLogin second = Session.Screen<GUIdorlaTroLogin>();
            GUIManager.DisableGUI();
            s.Until(() => second == null, what: "the screen taken away");
            GUIManager.EnableGUI(eGUIName.DORLATRO_LOGIN);
            s.Until(() => Session.Screen<GUIdorlaTroLogin>() != null, 5, "the screen shown again");
        }
    }

    class Widget : MonoBehaviour
    {
        public GUIUtil util;
        /// <summary>
        /// The widget is drawn in every OnGUI so that Session.Shows can see its text.
        /// </summary>
        void OnGUI() { util.Draw(); }
    }

    [Fact]
    public void ClearedTextLeavesNoCaptionAndThePasswordKeyboardHidesWhatIsTyped()
    {
        using (Session s = new Session())
        {
            s.ToSignIn();
            GUIData data = new GUIData("field\t10\t10\t30\t10\t-1\t3\t\t\t10");
            GUIUtilLabel label = new GUIUtilLabel(data, null);
            label.Text = "Alice";
            Assert.True(label.TextWidth > 0);
            label.Text = "";
            // Cleared text measures zero wide.
            Assert.Equal(0, label.TextWidth);

            Widget widget = new GameObject("widget").AddComponent<Widget>();
            void TypedThenCleared(GUIUtil util, System.Action<string> setText, string caption)
            {
                widget.util = util;
                setText("abc");
                Host.Frame();
                Assert.True(Session.Shows(caption));
                setText("");
                Host.Frame();
                Assert.False(Session.Shows(caption));
            }
            GUIUtilTextField field = new GUIUtilTextField(data, null);
            TypedThenCleared(field, text => field.Text = text, "abc");
            GUIUtilPasswordField password = new GUIUtilPasswordField(data, null);
            // The password field draws one asterisk for each typed character, and a click on it
            // opens the keyboard in secure mode.
            TypedThenCleared(password, text => password.Text = text, "***");
            GUI.Click(password.Rect.center.x, password.Rect.center.y);
            Host.Frame();
            Assert.True(TouchScreenKeyboard.Current.secure);
        }
    }

    [Fact]
    public void TextureLoaderTakesRequestsAfterABatchAndReleasesAJobInFlightOnce()
    {
        Host.Reset();
        TextureLoader loader = new GameObject("loader").AddComponent<TextureLoader>();
        int delivered = 0;
        // An empty path is delivered once within three frames and the loader ends idle; a second
        // request after that batch is also taken and delivered.
        loader.CoroutineGetTexture(eResourceType.GUI_TEXTURE, "", (tex, i) => delivered++);
        for (int i = 0; i < 3; i++) Host.Frame();
        Assert.Equal(1, delivered);
        Assert.False(loader.m_bIsLoading);
        loader.CoroutineGetTexture(eResourceType.GUI_TEXTURE, "", (tex, i) => delivered++);
        for (int i = 0; i < 3; i++) Host.Frame();
        Assert.Equal(2, delivered);
        Assert.False(loader.m_bIsLoading);

        // A job in flight is shared with another holder; clearing the loader leaves it to that holder.
        loader.CoroutineGetTexture(eResourceType.GUI_TEXTURE, "shared-tex", (tex, i) => { });
        Host.Frame();
        WWWLoadingJob held = WWWManager.getWWWLoadingJob(eResourceType.GUI_TEXTURE, eAssetType.TEXTURE, "shared-tex");
        loader.clear();
        Assert.Same(held, WWWManager.getWWWLoadingJob(eResourceType.GUI_TEXTURE, eAssetType.TEXTURE, "shared-tex"));
        // Each get is matched by a delete: the first for held, the second for the later get.
        WWWManager.delWWWLoadingJob(ref held);
        held = WWWManager.getWWWLoadingJob(eResourceType.GUI_TEXTURE, eAssetType.TEXTURE, "shared-tex");
        WWWManager.delWWWLoadingJob(ref held);
        Host.Reset();
    }

    [Fact]
    public void MonsterResumesAtTheStageOfItsSavedCount()
    {
        // A saved count of 50 out of 100 resumes in the CHILD stage.
        Monster monster = new Monster(1, new MonsterData { iTotalCount = 100 }, 50);
        Assert.Equal(eMonsterGrowth.CHILD, monster.GrowthState);
        Assert.Equal(0.4286f, monster.Size, 3);          // between the stage's sizes, as a click gives
        int levelUps = 0;
        monster.m_arOnLevelUp[0] = () => levelUps++;
        // One click at this count calls no level-up and keeps the stage.
        monster.Click();
        Assert.Equal(0, levelUps);
        Assert.Equal(eMonsterGrowth.CHILD, monster.GrowthState);
    }

    [Fact]
    public void ResultCardsEnterAndGoOffCallingBackAtTheEnd()
    {
        using (Session s = new Session())
        {
            s.ToSignIn();
            GameObject go = new GameObject("result");
            // The object is inactive while its fields are set, so the controller starts with its
            // card and background already in place.
            go.SetActive(false);
            ResultController result = go.AddComponent<ResultController>();
            result.m_arTrans = new[] { new GameObject("card").transform };
            result.rotate = new GameObject("bg").AddComponent<BgRotate>();
            go.SetActive(true);
            s.Frames(60);
            Assert.Empty(Debug.Exceptions);
            bool ended = false;
            // Go sends the card off and calls back when it is done; the card ends at x -53.37.
            result.Go(() => ended = true);
            s.Until(() => ended, 5, "the cards gone");
            Assert.Equal(-53.37f, result.m_arTrans[0].position.x, 2);
        }
    }
}
