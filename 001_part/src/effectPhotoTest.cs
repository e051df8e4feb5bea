using UnityEngine;

/// <summary>
/// Draws a RenderTexture in a GUI rect; rect and tex are not set in this class.
/// </summary>
public class effectPhotoTest : MonoBehaviour {
    Rect rect;
    RenderTexture tex;

	// Use this for initialization
	void Start () {
	
	}
	
	void OnGUI () {
        GUI.DrawTexture(rect, tex);
	}
}
