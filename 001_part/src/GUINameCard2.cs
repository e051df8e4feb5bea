/*
 * Fades a name card in over 2 s and out over 0.5 s, the same way GUINameCard does. It chooses one
 * of three labels by a 1-based index and draws it rotated by m_fAngle degrees around a fixed
 * pivot. Init leaves the component disabled until SetTexture enables it. When the fade-out ends,
 * Update disables it again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GUINameCard2 : GUIBase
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
	
	private float m_fFadeInTime;
	
	private Color m_color = Color.white;
	private TextureLoader m_loader;
	private GUIUtilLabel m_lNameCard;
	
	private float m_fAngle = -5f;
	
	private Vector2 m_vRotateCenter;
	
	private GUIUtilLabel[] m_arlNameCard;
	
	public override System.Collections.IEnumerator Init(CInitData data)
	{
		Dictionary<string, GUIData> dData = GUIManager.GetData(eGUIName.NAME_CARD_2);
		m_loader = this.gameObject.AddComponent<TextureLoader>();
		
		m_arlNameCard = new GUIUtilLabel[3];
		
		m_arlNameCard[0] = new GUIUtilLabel(dData["nameCard"],m_loader, true);
		m_arlNameCard[1] = new GUIUtilLabel(dData["nameCard1"],m_loader, true);
		m_arlNameCard[2] = new GUIUtilLabel(dData["nameCard2"],m_loader, true);
		
		m_lNameCard = m_arlNameCard[0];
		
		
		
		// The pivot is the centre of the first label and is used for whichever label is selected.
		m_vRotateCenter = new Vector2(
			m_lNameCard.Rect.x + m_lNameCard.Rect.width * 0.5f,
			m_lNameCard.Rect.y + m_lNameCard.Rect.height * 0.5f);
		enabled = false;
		while(m_loader.m_bIsLoading)
		{
			yield return false;
		}
	}

	public override void StartUI(CStartData data)
	{
		
	}
	
	public void SetTexture(int iIndex)
	{
		// iIndex 1 to 3 maps to slots 0 to 2. Any other value is outside the array and throws.
		m_lNameCard = m_arlNameCard[iIndex - 1];
		
		m_fFadeInTime = Time.time + m_fFadeInInterval;
		m_eState = eState.FADE_IN;
		m_color.a = 0f;
		
		enabled = true;
	}
	
	public void Hide()
	{
		m_eState = eState.FADE_OUT;
		
		m_fFadeInTime = Time.time + m_fFadeOutInterval;
		
	}
	
	/// <summary>
	/// Pauses the editor and logs an error on every enable. OnDisable does the same on every
	/// disable.
	/// </summary>
	private void OnEnable()
	{
		Debug.Break();
		
		Debug.LogError("!!!");
	}
	
	private void OnDisable()
	{
		Debug.Break();
		
		Debug.LogError("!!!");
	}
	
	private void Update()
	{
		switch(m_eState)
		{
		case eState.FADE_IN:
			
			if(Time.time < m_fFadeInTime)
			{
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

		// Saves the matrix and restores it afterwards, so the rotation applies only to this label.
		Matrix4x4 oldMatrix = GUI.matrix;
		GUIUtility.RotateAroundPivot(m_fAngle, m_vRotateCenter);
		
		m_lNameCard.Draw();

		GUI.matrix = oldMatrix;
		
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
		
		// Releases all three labels, not just the one selected.
		foreach(GUIUtilLabel l in m_arlNameCard)
			l.DestroyUtil();
	}
}
