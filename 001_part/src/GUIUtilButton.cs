/*
 * Clickable GUIUtil widget, drawn with its style, then its image and caption texture on top. A
 * click raises m_onClick with eEvent set to CLICK but without the sound that Click plays.
 */
using UnityEngine;

public class GUIUtilButton : GUIUtil
{	
	public GUIUtilButton(GUIData data, TextureLoader loader, bool bIsStratchWidth = false)
	{
		Init(data, loader, bIsStratchWidth);
	}
	
	public override void UpdateUtil()
	{
	}
	
	public override void Draw()
	{
		bool bClick = false;
		if(m_style != null)
		{
			GUI.SetNextControlName(m_szName);
			bClick = GUI.Button(m_rect, string.Empty, m_style);			
		}
		else
		{
			GUI.SetNextControlName(m_szName);
			// The transparent style keeps the area clickable when no style is configured.
			bClick = GUI.Button(m_rect, string.Empty, GUIManager.m_transparentStyle);	
		}
		
		if(m_tex)
			GUI.DrawTexture(m_rect, m_tex);
		
		if(m_fontTexture != null && null != m_fontTexture.Texture)
			GUI.DrawTexture(m_fontTextureRect, m_fontTexture.Texture);
		
		if(bClick && m_onClick != null)
		{
			EventArgs arg = new EventArgs();
			arg.szUtilName = m_szName;
			arg.eEvent = eEventType.CLICK;
			
			m_onClick(arg);
		}
	}
	
	protected override void OnResize()
	{
		SetText();
	}
	
	public override void DestroyUtil()
	{	
		if(m_fontTexture != null)
		{
			m_fontTexture.Destroy();
		}
		
		m_tex = null;
	}
}
