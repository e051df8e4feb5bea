/*
 * Alternates between two push-button images from the PUSH_BUTTON layout, switching each half
 * second, at GUI depth 4. Init builds both labels and waits for their textures. Update picks the
 * index, and OnGUI draws that one label.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIPushButton : GUIBase
{
	private float m_fNextInterval;
	private float m_fNextTime;

	private int m_iIndex;
	private TextureLoader m_loader;
	private GUIUtilLabel[] m_arlNote;
	

    public override IEnumerator Init( CInitData data )
	{
		Dictionary<string, GUIData> dData = GUIManager.GetData( eGUIName.PUSH_BUTTON );
		m_loader = gameObject.AddComponent<TextureLoader>();

		m_arlNote = new GUIUtilLabel[2];
		m_arlNote[0] = new GUIUtilLabel(dData[ "pushBtn1" ], m_loader, false);
		m_arlNote[1] = new GUIUtilLabel(dData[ "pushBtn2" ], m_loader, false);
		
		while(m_loader.m_bIsLoading)
		{
			yield return false;
		}
	}
	
	/***************************** Event ******************************/

	public override void StartUI(CStartData data)
	{
	}
	
	/*************************** Unity Flow ***************************/
	void Update()
	{
		// Mathf.Repeat keeps the fractional part of the time in [0, 1), so rounding yields only 0
		// or 1: at 3.4 s the index is 0, at 3.7 s it is 1.
		m_iIndex = Mathf.RoundToInt(Mathf.Repeat(Time.time, 1.0f));
	}

	public override void OnGUI()
	{
		GUI.depth = 4;
		m_arlNote[m_iIndex].Draw();
		SetGUIFocus();
	}
	/*************************** CLASS END ****************************/
	
	public override void EndUI()
	{
		enabled = false;
	}
	
	public override void DestroyUI()
	{
		Destroy(m_loader);
		m_loader = null;
		// Each label releases its own resources after the loader is gone.
		if(null != m_arlNote)
			foreach(GUIUtilLabel l in m_arlNote)
				l.DestroyUtil();
	}
}
