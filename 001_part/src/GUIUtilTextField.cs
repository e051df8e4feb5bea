/*
 * Text input widget that opens a touch keyboard of the configured type when its area is tapped or
 * Click is called, and polls that keyboard during Draw. When the keyboard closes, the widget
 * stores the new text, either as OnFixTextChanged's return value or directly with an OnTextChanged
 * notice. The caption is rendered through the base SetText.
 */
using UnityEngine;

public class GUIUtilTextField : GUIUtil
{
	public delegate void OnTextChanged(GUIUtilTextField text);
	public delegate string OnFixTextChanged(string tmp);
	
	protected OnTextChanged m_onTextChanged;
	protected OnFixTextChanged m_onFixTextChanged;
	protected TouchScreenKeyboard m_keyboard;
	
	//字數最多限制
	protected int m_iMaxCount = 25;
	
	protected TouchScreenKeyboardType m_eTouchKeyboardType;
	
	public GUIUtilTextField(GUIData data, TextureLoader loader, bool bIsStratchWidth = false, OnTextChanged onChange = null, OnFixTextChanged onFixChange = null, int maxCount = 30, TouchScreenKeyboardType type = TouchScreenKeyboardType.ASCIICapable)
	{
		m_iMaxCount = maxCount;
		m_onTextChanged = onChange;
		m_onFixTextChanged = onFixChange;
		m_eTouchKeyboardType = type;
		Init(data, loader, bIsStratchWidth);
	}
	
	public override void UpdateUtil()
	{
	}
	
	public override void Draw()
	{
		bool bClick = false;
		string szNewText = m_szText;
		
		if(m_tex)
			GUI.DrawTexture(m_rect, m_tex);
		
		if(m_style == null)
		{
			if(GUI.Button(m_rect, string.Empty, GUIManager.m_transparentStyle))
			{
				if(m_keyboard != null && m_keyboard.active)
					m_keyboard.active = false;
				// Opens with the keyboard type only, so the other keyboard options keep Unity's
				// defaults.
				m_keyboard = TouchScreenKeyboard.Open(m_szText, m_eTouchKeyboardType);
			}	
		}
		else
		{
			if(GUI.Button(m_rect, string.Empty, m_style))
			{
				if(m_keyboard != null && m_keyboard.active)
					m_keyboard.active = false;
				
				m_keyboard = TouchScreenKeyboard.Open(m_szText, m_eTouchKeyboardType);
			}
		}
		
		if(m_keyboard != null)
		{
			// The keyboard text is taken once, when the keyboard becomes inactive or done, and the
			// reference is then cleared.
			if(!m_keyboard.active || m_keyboard.done)
			{
				szNewText = m_keyboard.text;
				m_keyboard = null;
			}
		}
		
		// Only a changed string triggers the callbacks and a caption rebuild.
		if(m_szText != szNewText)
			getKeyboardInput(szNewText);
		
		if(m_fontTexture != null && null != m_fontTexture.Texture)
			GUI.DrawTexture(m_fontTextureRect, m_fontTexture.Texture);
		
		if(bClick)
		{
			Click();
		}
	}
	
	/// <summary>
	/// Replaces the base Click, so neither the m_onClick callback nor the click sound fires; it
	/// closes any active keyboard and opens a new one.
	/// </summary>
	public override void Click()
	{
		if(m_keyboard != null && m_keyboard.active)
			m_keyboard.active = false;
		
		m_keyboard = TouchScreenKeyboard.Open(m_szText, m_eTouchKeyboardType);
		Debug.Log("open keyboard");
	}
	
	protected void getKeyboardInput(string szNewText)
	{
		// A fix callback's return value replaces the input and suppresses OnTextChanged.
		if(m_onFixTextChanged != null)
			m_szText = m_onFixTextChanged(szNewText);
		else
		{
			m_szText = szNewText;
			
			Debug.Log("!!!!!!!!!!!!!! " + m_szText);
			if(m_onTextChanged != null)
				m_onTextChanged(this);
		}
		SetText();
	}
	
	/// <summary>
	/// Hides the base Text: setting null stores it without re-rendering the caption; empty clears it.
	/// </summary>
	public string Text
	{
		get
		{
			return m_szText;
		}
		
		set
		{
			m_szText = value;
			if(m_szText != null)
				SetText();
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
