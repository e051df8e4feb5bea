/*
 * Draws a bar whose visible length follows a ratio: a background image, a value image clipped to a
 * group whose width Ratio sets, and a fire or heart icon over them. Init reads the VALUE_BAR
 * layout, makes both icons one square at the right end of the fire icon's rect, and moves the
 * value image to the group's origin. Changing the group width then shows more or less of that
 * image. Everything sits in a window placed one screen width to the left.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIValueBar : GUIBase
{
	private TextureLoader m_loader;
	private float m_fOriWidth;
	private Rect m_rGroup;
	private GUIUtilLabel
		m_lCurrentIcon,
		m_lFire,
		m_lHeart,
		m_lValue,
		m_lValueBG;
	
	
    public override IEnumerator Init( CInitData data )
	{
		Dictionary<string, GUIData> dData = GUIManager.GetData( eGUIName.VALUE_BAR );
		m_loader = gameObject.AddComponent<TextureLoader>();
		
		m_rWindow.x = -Screen.width;
		m_rWindow.width = Screen.width;
		m_rWindow.height = Screen.height;
		
		m_lValue = new GUIUtilLabel(dData["value"], m_loader, true);
		m_lValueBG = new GUIUtilLabel(dData["valueBG"], m_loader, true);
		m_lFire = new GUIUtilLabel(dData["fire_icon"], m_loader, true);
		m_lHeart = new GUIUtilLabel(dData["heart_icon"], m_loader, true);
		
		m_loader = gameObject.AddComponent<TextureLoader>();
		
		Rect rTmp = m_lFire.Rect;
		// Makes the icon a square whose side equals its height, kept at the right edge: x 100,
		// width 80, height 30 becomes x 150, width 30.
		rTmp.x += rTmp.width-rTmp.height;
		rTmp.width = rTmp.height;
		
		m_lFire.Rect = rTmp;
		m_lHeart.Rect = rTmp;
		
		// The group starts as the value label's rect, and the label is then drawn at 0,0 inside it
		// at full width.
		m_rGroup = m_lValue.Rect;

		m_lValue.Rect = new Rect( 0, 0, m_rGroup.width, m_rGroup.height );
		
		// The full width is kept so that Ratio can scale from it.
		m_fOriWidth = m_rGroup.width;
		
		// The fire icon is shown until SetHeartIcon is called.
		m_lCurrentIcon = m_lFire;
		
		yield break;
	}
	
	/***************************** Event ******************************/

	public override void StartUI(CStartData data)
	{
	}
	
	public override void OnGUI()
	{
		GUI.BeginGroup( m_rWindow );
		GUI.depth = 4;
		
		// 배경
		if(m_lValueBG!=null)
			m_lValueBG.Draw();
		
		// The group clips the value image to the current width.
		GUI.BeginGroup(m_rGroup);
		
		// 값
		if(m_lValue!=null)
			m_lValue.Draw();
		
		GUI.EndGroup();
		
		// 아이콘
		if(m_lCurrentIcon!=null)
			m_lCurrentIcon.Draw();
		

		GUI.EndGroup();
	}
	
	public void SetFireIcon()
	{
		m_lCurrentIcon = m_lFire;
	}
	
	public void SetHeartIcon()
	{
		m_lCurrentIcon = m_lHeart;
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
		
		if(m_lFire!=null)
			m_lFire.DestroyUtil();
		
		if(m_lHeart!=null)
			m_lHeart.DestroyUtil();
		
		if(m_lValue!=null)
			m_lValue.DestroyUtil();
		
		if(m_lValueBG!=null)
			m_lValueBG.DestroyUtil();
		
		m_lCurrentIcon = null;
	}
	
	public float Ratio
	{
		set
		{
			// There is no clamping. A ratio of 0.25 with an original width of 200 shows 50 pixels
			// of the value image, and values above 1 widen the group past the image.
			m_rGroup.width = m_fOriWidth*value;
		}
	}
}
