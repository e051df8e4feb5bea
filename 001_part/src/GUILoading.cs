/*
 * Loads a loading image from Resources and draws it centred on screen at 8% of the screen height,
 * keeping its aspect ratio; if the load fails, nothing is drawn.
 */
using UnityEngine;

public class GUILoading : MonoBehaviour
{
	private Rect rect;

	private Texture2D tex;
	
	void Start ()
	{
		tex = Resources.Load("Image/loading_ro_a_2") as Texture2D;

		if(null != tex)
		{
			float height = Screen.height * 0.08f;
			float ratio = height / tex.height;
			rect.width = ratio * tex.width;
			rect.height = height;
			rect.x = (Screen.width - rect.width) * 0.5f;
			rect.y = (Screen.height - rect.height) * 0.5f;
		}
	}

	public void OnGUI()
	{
		if(null != tex)
		{
			GUI.depth = 0;
			GUI.DrawTexture(rect, tex);
		}
	}
}
