/*
 * Shows one name label. It fades in over 2 s when SetName is called, fades out over 0.5 s after
 * Hide, and then disables itself. Init leaves the component disabled, so nothing updates or draws
 * until SetName. Update drives the fade through the alpha of m_color, and OnGUI applies that
 * colour while drawing.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GUINameCard : GUIBase
{
	private enum eState
	{
		FADE_IN ,
		SHOW,
		FADE_OUT,
	}
	
	private eState m_eState;
	
	private float m_fFadeOutInterval = 0.5f;
	private float m_fFadeInInterval = 2f;
	
	/// <summary>
	/// End time of whichever fade is running. Hide reuses it for the fade-out.
	/// </summary>
	private float m_fFadeInTime;
	
	private Color m_color = Color.white;
	private TextureLoader m_loader;
	private GUIUtilLabel m_lNameCard;
	
	private float m_fAngle = -5f;
	
	private Vector2 m_vRotateCenter;
	
	public override System.Collections.IEnumerator Init(CInitData data)
	{
		Dictionary<string, GUIData> dData = GUIManager.GetData(eGUIName.NAME_CARD);
		m_loader = this.gameObject.AddComponent<TextureLoader>();
		m_lNameCard = new GUIUtilLabel(dData["nameCard"],m_loader, false);
		
		m_vRotateCenter = new Vector2(
			m_lNameCard.Rect.x + m_lNameCard.Rect.width * 0.5f,
			m_lNameCard.Rect.y + m_lNameCard.Rect.height * 0.5f);
		// Disabled until SetName, so Update and OnGUI do not run yet.
		enabled = false;
		while(m_loader.m_bIsLoading)
		{
			yield return false;
		}
	}

	public override void StartUI(CStartData data)
	{
		
	}
	
	public void SetName(string szName)
	{
		m_eState = eState.FADE_IN;
		
		m_color.a = 0f;
		
		
		m_fFadeInTime = Time.time + m_fFadeInInterval;
		
		m_lNameCard.Text = szName;
		
		enabled = true;
	}
	
	public void Hide()
	{
		m_eState = eState.FADE_OUT;
		
		m_fFadeInTime = Time.time + m_fFadeOutInterval;
		
	}
	
	private void Update()
	{
		switch(m_eState)
		{
		case eState.FADE_IN:
			
			if(Time.time < m_fFadeInTime)
			{
				// Alpha rises from 0 to 1. For example, with 1.5 s left of 2, the ratio is 0.75
				// and alpha is 0.25.
				m_color.a = Mathf.Lerp(1f, 0f, 
					(m_fFadeInTime - Time.time)/m_fFadeInInterval);
			}
			else
			{
				m_eState = eState.SHOW;
			}
			
			break;
		case eState.FADE_OUT:
			
			if(Time.time < m_fFadeInTime)
			{
				// Alpha falls from 1 to 0 as the remaining time runs out.
				m_color.a = Mathf.Lerp(0f, 1f, 
					(m_fFadeInTime - Time.time)/m_fFadeOutInterval);
			}
			else
			{
				enabled = false;
			}
			
			break;
		}
	}
	
	public override void OnGUI()
	{
		GUI.depth = 3;
		
		GUI.color = m_color;
		
		m_lNameCard.Draw();
		
		// Resets the colour so later GUI drawing is not tinted.
		GUI.color = Color.white;
	}
	
	public override void EndUI()
	{
		enabled = false;
	}
	
	public override void DestroyUI()
	{
		UnityEngine.Object.Destroy(m_loader);
		m_loader = null;
		
		m_lNameCard.DestroyUtil();
	}
}
