/*
 * Builds in code what a test's scenes hold, hooked to level loading. BuildMatchAndMaps and
 * BuildMatchAndRopeMap each set Host.LevelLoaded to a callback that receives the loaded level's
 * name: "match" builds the lobby camera, "Login" builds nothing, and any other name builds a map
 * controller. Riders, swimmers and controllers are built on inactive objects, their fields filled,
 * and only then activated. The map builders return their controller so a test can inspect it.
 */
using UnityEngine;

/// <summary>
/// What the editor's scenes hold, built by a test when the game loads them: the match lobby's camera
/// with its MatchController, and the map's GameController.
/// </summary>
public static class Scene
{
    /// <summary>
    /// A GameController whose three item hooks are overridden to do nothing, without calling the
    /// base.
    /// </summary>
    public class MapController : GameController
    {
        public override void HitItem(GameObject go) { }
        public override void LeaveItem(GameObject go) { }
        public override void FakeClientHitItem(GameObject go) { }
    }

    public static void BuildMatchAndMaps()
    {
        Host.LevelLoaded = name =>
        {
            // For example, a level named "match" gets the lobby, "Login" gets nothing, and any
            // other name gets an object named GameController holding a disabled MapController.
            if (name == "match") Match();
            else if (name != "Login") new GameObject("GameController").AddComponent<MapController>().enabled = false;
        };
    }

    /// <summary>The match lobby, then a rope map: its camera, the rider and three others, the controller.</summary>
    public static void BuildMatchAndRopeMap()
    {
        Host.LevelLoaded = name =>
        {
            // The split is the same, but every level other than "match" and "Login" gets a full
            // rope map.
            if (name == "match") Match();
            else if (name != "Login") RopeMap();
        };
    }

    /// <summary>A rider as the map holds one: a model per state (the running one animated), the state
    /// effects and the turn notes.</summary>
    public static RopePlayer Rider(string name)
    {
        GameObject go = new GameObject(name);
        // In Unity a component added to an inactive object gets no Awake or OnEnable until
        // activation at the end, so the models, states and notes are set before those run.
        go.SetActive(false);
        RopePlayer player = go.AddComponent<RopePlayer>();
        // arGO keeps the length RopePlayer gives it, and each entry becomes a child model with a
        // MeshRenderer.
        for (int i = 0; i < player.arGO.Length; i++)
        {
            player.arGO[i] = new GameObject(name + "-model" + i);
            player.arGO[i].transform.parent = go.transform;
            player.arGO[i].AddComponent<MeshRenderer>();
        }
        // Only model 1 carries an animation, a clip named run.
        player.arGO[1].AddComponent<Animation>().clip = new AnimationClip { name = "run" };
        // There is one state object per skill type, eSkillType.NUM of them.
        player.states = new GameObject[(int)eSkillType.NUM];
        for (int i = 0; i < player.states.Length; i++) player.states[i] = new GameObject(name + "-state" + i);
        player.m_rightNote = new GameObject(name + "-right");
        player.m_leftNote = new GameObject(name + "-left");
        player.m_fMaxSpeed = 30;
        go.SetActive(true);
        return player;
    }

    /// <summary>A sea map: its camera, the swimmer and three others, the goal hooks, the controller.</summary>
    public static SeaController SeaMap()
    {
        GameObject cam = new GameObject("Main Camera");
        cam.AddComponent<Camera>();
        SeaPlayer main = Swimmer("MainPlayer");
        cam.AddComponent<CameraFollow>();
        GameObject go = new GameObject("GameController");
        go.SetActive(false);
        SeaController sea = go.AddComponent<SeaController>();
        sea.playerGO = main.gameObject;
        sea.m_arPlayerGO = new GameObject[3];
        for (int i = 0; i < 3; i++) sea.m_arPlayerGO[i] = Swimmer("Player" + i).gameObject;
        sea.m_goalTrans = new Transform[4];
        sea.m_goalRootTrans = new Transform[4];
        // There are four goal hooks, each goal paired with the root of the same index.
        for (int i = 0; i < 4; i++)
        {
            sea.m_goalTrans[i] = new GameObject("goal" + i).transform;
            sea.m_goalRootTrans[i] = new GameObject("goalRoot" + i).transform;
        }
        sea.slideBarrierPerfab = new GameObject("slideBarrier");
        go.SetActive(true);
        return sea;
    }

    static SeaPlayer Swimmer(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        SeaPlayer player = go.AddComponent<SeaPlayer>();
        for (int i = 0; i < player.arGO.Length; i++)
        {
            player.arGO[i] = new GameObject(name + "-model" + i);
            player.arGO[i].transform.parent = go.transform;
        }
        // Only the RUN_RIGHT model gets an animation, a clip named swim; states is sized per skill
        // type, but its entries stay null.
        player.arGO[(int)SeaPlayer.eType.RUN_RIGHT].AddComponent<Animation>().clip = new AnimationClip { name = "swim" };
        player.m_fakeLightGo = new GameObject(name + "-light");
        player.m_fakeLightGo.AddComponent<MeshRenderer>();
        player.states = new GameObject[(int)eSkillType.NUM];
        go.SetActive(true);
        return player;
    }

    public static RopeController RopeMap()
    {
        GameObject cam = new GameObject("Main Camera");
        cam.AddComponent<Camera>();
        RopePlayer main = Rider("MainPlayer");
        cam.AddComponent<CameraFollow>();
        GameObject go = new GameObject("GameController");
        go.SetActive(false);
        RopeController rope = go.AddComponent<RopeController>();
        rope.playerGO = main.gameObject;
        rope.m_arPlayerGO = new GameObject[3];
        // The three other riders are built like the main one; the controller holds MainPlayer in
        // playerGO and the rest in m_arPlayerGO.
        for (int i = 0; i < 3; i++) rope.m_arPlayerGO[i] = Rider("Player" + i).gameObject;
        rope.m_fStartX = 0;
        rope.slideBarrierPerfab = new GameObject("slideBarrier");
        go.SetActive(true);
        return rope;
    }

    static void Match()
    {
        GameObject cam = new GameObject("Camera");
        cam.SetActive(false);
        cam.AddComponent<Camera>();
        MatchController match = cam.AddComponent<MatchController>();
        // There are four card transforms, card0 to card3, and a bg object whose BgRotate takes a
        // tile object as its prefab.
        match.m_arTrans = new Transform[4];
        for (int i = 0; i < 4; i++) match.m_arTrans[i] = new GameObject("card" + i).transform;
        GameObject bg = new GameObject("bg");
        match.rotate = bg.AddComponent<BgRotate>();
        match.rotate.prefab = new GameObject("tile");
        cam.SetActive(true);
    }
}
