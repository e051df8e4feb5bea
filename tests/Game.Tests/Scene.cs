using UnityEngine;

/// <summary>
/// What the editor's scenes hold, built by a test when the game loads them: the match lobby's camera
/// with its MatchController, and the map's GameController.
/// </summary>
public static class Scene
{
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
            if (name == "match") Match();
            else if (name != "Login") new GameObject("GameController").AddComponent<MapController>().enabled = false;
        };
    }

    static void Match()
    {
        GameObject cam = new GameObject("Camera");
        cam.SetActive(false);
        cam.AddComponent<Camera>();
        MatchController match = cam.AddComponent<MatchController>();
        match.m_arTrans = new Transform[4];
        for (int i = 0; i < 4; i++) match.m_arTrans[i] = new GameObject("card" + i).transform;
        GameObject bg = new GameObject("bg");
        match.rotate = bg.AddComponent<BgRotate>();
        match.rotate.prefab = new GameObject("tile");
        cam.SetActive(true);
    }
}
