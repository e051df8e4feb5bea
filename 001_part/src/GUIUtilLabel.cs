/*
 * Non-interactive GUIUtil widget that draws an optional styled box, then its image, then the
 * rendered caption texture; geometry changes re-render the caption.
 */
using UnityEngine;

public class GUIUtilLabel : GUIUtil
{	
	public GUIUtilLabel(GUIData data, TextureLoader loader, bool bIsStratchWidth = false)
	{
		Init(data, loader, bIsStratchWidth);
	}
	
	public GUIUtilLabel(GUIData data, TextureLoader loader, bool bIsStratchWidth, ScaleMode mode)
	{
		Init(data, loader, bIsStratchWidth, mode);
	}
	
	public override void UpdateUtil()
	{
	}
	
	public override void Draw()
	{
		if(m_style != null)
		{
			GUI.Box(m_rect, string.Empty, m_style);
		}
		
		// Unlike the button, the image honours m_eTexScaleMode.
		if(m_tex)
			GUI.DrawTexture(m_rect, m_tex, m_eTexScaleMode);
		
		if(m_fontTexture != null && null != m_fontTexture.Texture)
			GUI.DrawTexture(m_fontTextureRect, m_fontTexture.Texture);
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
