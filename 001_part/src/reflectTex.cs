/*
 * Draws tex twice on each GUI pass: inside a box at rect1, and stretched over rect2.
 */
using UnityEngine;

public class reflectTex : MonoBehaviour {

    public Rect rect1;
    public Rect rect2;
    public Texture tex;

	// Use this for initialization
	void Start () {
        
	}
	
	void OnGUI () {
        GUI.Box(rect1, tex);
        GUI.DrawTexture(rect2, tex);
	}
}
