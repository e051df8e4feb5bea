/*
 * Covers the whole screen with a texture set from outside and, in the bottom-right corner, cycles
 * a label through five "loading" texts with zero to four dots, one step per second.
 */
using UnityEngine;

public class GUIFullScreenLoading : MonoBehaviour
{
	private float fEndTime;
	private Rect bgRect, rect;
	private int iIndex;
	
	private string[] arszText = { "loading", "loading.", "loading..", "loading...", "loading...."};
	public Texture2D tex;
	
	void Start ()
	{
		bgRect = new Rect(0, 0, Screen.width, Screen.height);
		rect = new Rect(Screen.width*0.9f, Screen.height*0.92f, Screen.width*0.1f, Screen.height*0.08f);
	}
	
	public void Update()
	{
		// The text steps once a second from the time of the last step.
		if(Time.time > fEndTime)
		{
			fEndTime = Time.time + 1;
			iIndex++;
			// After the last text the index wraps back to the first.
			if(iIndex >= arszText.Length)
				iIndex = 0;
		}
	}

	public void OnGUI()
	{
		GUI.depth = 0;
		GUI.DrawTexture(bgRect, tex);
		
		GUI.Label(rect, arszText[iIndex]);
	}
}
