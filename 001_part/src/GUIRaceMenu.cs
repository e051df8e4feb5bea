/*
 * Race menu with three level buttons and a back button, built from the RACE_MENU layout data. Each
 * level button turns the GUI off and loads a scene: level1_fix for the first, level1 for the other
 * two. The back button switches to the MENU GUI. Init registers the click handlers and waits for
 * textures, Update checks bike input every frame, and OnGUI draws the buttons in the window group
 * at depth 11.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GUIRaceMenu : GUIBase
{
	private TextureLoader m_loader;
	private GUIUtilButton m_btnLv1;
	private GUIUtilButton m_btnLv2;
	private GUIUtilButton m_btnLv3;
	private GUIUtilButton m_btnTitle;

	public override IEnumerator Init(CInitData data)
	{
		Dictionary<string, GUIData> dData = GUIManager.GetData( eGUIName.RACE_MENU );

		m_loader = gameObject.AddComponent<TextureLoader>();
		
		m_btnLv1 = new GUIUtilButton(dData["lvl1"], m_loader, false);
		m_btnLv2 = new GUIUtilButton(dData["lvl2"], m_loader, false);
		m_btnLv3 = new GUIUtilButton(dData["lvl3"], m_loader, false);
		m_btnTitle = new GUIUtilButton(dData[ "back" ], m_loader, false);
		
		// Ties each button's CLICK event to its handler, passing the CLICK audio name.
		RegisterUtil(m_btnLv1, eEventType.CLICK, OnLvl1, eAudioName.CLICK);
		RegisterUtil(m_btnLv2, eEventType.CLICK, OnLvl2, eAudioName.CLICK);
		RegisterUtil(m_btnLv3, eEventType.CLICK, OnLvl3, eAudioName.CLICK);
		RegisterUtil(m_btnTitle, eEventType.CLICK, OnBack, eAudioName.CLICK);
		
		// Init finishes only once every button texture has loaded.
		while(m_loader.m_bIsLoading)
		{
			yield return false;
		}
	}
	
	/***************************** Event ******************************/
	void OnLvl1(EventArgs e)
	{
		// The GUI is disabled before the scene change is requested.
		GUIManager.DisableGUI();
		Application.LoadLevel("level1_fix");
	}
	
	void OnLvl2(EventArgs e)
	{
		GUIManager.DisableGUI();
		Application.LoadLevel("level1");
	}
	
	void OnLvl3(EventArgs e)
	{
		GUIManager.DisableGUI();
		Application.LoadLevel("level1");
	}

	void OnBack(EventArgs e)
	{
		// Goes back to the MENU GUI without loading a scene.
		GUIManager.EnableGUI(eGUIName.MENU, null, null, false, false);
	}
	
	/*************************** Unity Flow ***************************/
	public override void StartUI(CStartData data)
	{
	}
	void Update()
	{
		CheckBikeInput();
	}
	
	public override void OnGUI()
	{
		GUI.depth = 11;
		GUI.BeginGroup( m_rWindow );
		m_btnLv1.Draw();
		m_btnLv2.Draw();
		m_btnLv3.Draw();
		m_btnTitle.Draw();
		// Focus is set after all buttons have been drawn.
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
		// The loader component is removed first, then each button's own resources.
		Destroy(m_loader);
		
		if(m_btnLv1!=null)
			m_btnLv1.DestroyUtil();
		
		if(m_btnLv2!=null)
			m_btnLv2.DestroyUtil();
		
		if(m_btnLv3!=null)
			m_btnLv3.DestroyUtil();
		
		if(m_btnTitle!=null)
			m_btnTitle.DestroyUtil();
		
		m_loader = null;
	}
}
