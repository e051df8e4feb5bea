/*
 * Adds a PlayerTexture at start, set up with "Character", a screen-relative rect and 1, and draws
 * it on every OnGUI pass.
 */
using UnityEngine;

public class cookerTest : MonoBehaviour {

    private PlayerTexture tex;

	// Use this for initialization
	void Start () {
        tex = gameObject.AddComponent<PlayerTexture>();
        tex.SetPlayer("Character", new Rect(0.5f * Screen.width + 0.2f * Screen.height, 0.4f * Screen.height, 0.28f * Screen.height, 0.5f * Screen.height), 1);
	}
	
	void OnGUI () {

        tex.Draw();
	}
}
