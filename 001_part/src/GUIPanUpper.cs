/*
 * Draws one image label from the PAN_UPPER layout inside a full-screen window group at GUI depth
 * 8.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIPanUpper : GUIBase
{
	private TextureLoader m_loader;
	private GUIUtilLabel m_lPanUpper;
	
    public override IEnumerator Init( CInitData data )
	{
		// The window starts one screen width to the left of the screen, so the label stays off
		// screen unless m_rWindow.x is changed.
		m_rWindow.x = -Screen.width;
		m_rWindow.width = Screen.width;
		m_rWindow.height = Screen.height;
		
		Dictionary<string, GUIData> dData = GUIManager.GetData( eGUIName.PAN_UPPER );

		m_loader = gameObject.AddComponent<TextureLoader>();
		
		m_lPanUpper = new GUIUtilLabel(dData["pan"], m_loader, false);
		
		// Init stays suspended, one frame per yield, until the loader reports that its textures
		// are loaded.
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
	public override void OnGUI() {
		GUI.BeginGroup(m_rWindow);
		GUI.depth = 8;
		
		if(m_lPanUpper!=null)
			m_lPanUpper.Draw();
		
		SetGUIFocus();

		GUI.EndGroup();
	}
	
	/*************************** CLASS END ****************************/
	public override void EndUI()
	{
		enabled = false;
	}
	public override void DestroyUI()
	{
		// The loader component is removed first, then the label's own resources.
		Destroy(m_loader);
		m_loader = null;
		if(m_lPanUpper!=null)
			m_lPanUpper.DestroyUtil();
	}
}
