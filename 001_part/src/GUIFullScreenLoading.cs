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
		// fEndTime starts at 0 and rises one second per step, so after a pause the text steps once
		// per frame until caught up.
		if(Time.time > fEndTime)
		{
			fEndTime += 1;
			iIndex++;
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
