/*
 * Draws a box reading "connecting..." in the middle of the screen, 30% of the screen wide and
 * high, at GUI depth 0.
 */
using UnityEngine;

public class GUIConnecting : MonoBehaviour
{
	Rect rect;
	string szText;

	// Use this for initialization
	void Start ()
	{
		rect = new Rect(Screen.width*0.35f, Screen.height*0.35f, Screen.width*0.3f, Screen.height*0.3f);
		szText = "connecting...";
	}

	public void OnGUI()
	{
		GUI.depth = 0;
		GUI.Box(rect, szText);
	}
}
