/*
 * Password input widget: tapping its area opens a secure, single-line touch keyboard without
 * autocorrection, and each Draw polls the keyboard until it closes or reports done. The entered
 * string then goes through OnFixTextChanged, whose result is stored, or is stored directly with
 * OnTextChanged notified. SetText renders a row of asterisks of the same length instead of the
 * text itself.
 */
using UnityEngine;

public class GUIUtilPasswordField : GUIUtil
{
	public delegate void OnTextChanged(GUIUtilPasswordField text);
	public delegate string OnFixTextChanged(string tmp);
	
	protected OnTextChanged m_onTextChanged;
	protected OnFixTextChanged m_onFixTextChanged;
	protected TouchScreenKeyboard m_keyboard;
	
	//字數最多限制
	protected int m_iMaxCount = 25;
	
	protected TouchScreenKeyboardType m_eTouchKeyboardType;
	
	public GUIUtilPasswordField(GUIData data, TextureLoader loader, bool bIsStratchWidth = false, OnTextChanged onChange = null, OnFixTextChanged onFixChange = null, int maxCount = 30, TouchScreenKeyboardType type = TouchScreenKeyboardType.ASCIICapable)
	{
		m_iMaxCount = maxCount;
		m_onTextChanged = onChange;
		m_onFixTextChanged = onFixChange;
		m_eTouchKeyboardType = type;
		Init(data, loader, bIsStratchWidth);
	}
	
	/// <summary>
	/// Null or empty text destroys the caption texture and leaves m_fontTexture null; otherwise a
	/// new texture is built from the mask.
	/// </summary>
	public override void SetText()
	{
		if(m_szText == null || m_szText.Length == 0)
		{
			if(m_fontTexture != null)
				m_fontTexture.Destroy();
			m_fontTexture = null;
			return;
		}
		
		// Masks each character, so "abc" renders as "***".
		string tmp = new string('*', m_szText.Length);
		if(m_szText.Length > 0)
		{
			m_fontTexture = new SysFontTexture_GUI(m_iFontSize, 
													tmp, 
													GUIManager.g_szNormalFontName, Color.black, 
													(int)Mathf.Max(0, m_rect.width - 10),
													(int)Mathf.Max(0, m_rect.height - 10),
													true);
			SetTextRect();
		}
		else if(m_fontTexture != null)
			m_fontTexture.Destroy();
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
				// A keyboard that is still open is deactivated first, so only one keyboard is
				// tracked.
				if(m_keyboard != null && m_keyboard.active)
					m_keyboard.active = false;
				m_keyboard = TouchScreenKeyboard.Open(m_szText, m_eTouchKeyboardType, false, false, true);
			}	
		}
		else
		{
			if(GUI.Button(m_rect, string.Empty, m_style))
			{
				if(m_keyboard != null && m_keyboard.active)
					m_keyboard.active = false;
				
				m_keyboard = TouchScreenKeyboard.Open(m_szText, m_eTouchKeyboardType, false, false, true);
			}
		}
		
		if(m_keyboard != null)
		{
			// The result is read once, when the keyboard is no longer active or reports done, and
			// the reference is then dropped so it is not read again.
			if(!m_keyboard.active || m_keyboard.done)
			{
				szNewText = m_keyboard.text;
				m_keyboard = null;
			}
		}
		
		// Callbacks and re-rendering run only when the returned text differs from the stored text.
		if(m_szText != szNewText)
			getKeyboardInput(szNewText);
		
		if(m_fontTexture != null && null != m_fontTexture.Texture)
			GUI.DrawTexture(m_fontTextureRect, m_fontTexture.Texture);
		
		if(bClick)
		{
			if(m_keyboard != null && m_keyboard.active)
				m_keyboard.active = false;
			
			m_keyboard = TouchScreenKeyboard.Open(m_szText, m_eTouchKeyboardType, false, false, true);
		}
	}
	
	protected void getKeyboardInput(string szNewText)
	{
		// When a fix callback is set, its return value becomes the text and OnTextChanged is not
		// called.
		if(m_onFixTextChanged != null)
			m_szText = m_onFixTextChanged(szNewText);
		else
		{
			m_szText = szNewText;
			
			if(m_onTextChanged != null)
				m_onTextChanged(this);
		}
		SetText();
	}
	
	/// <summary>
	/// Hides the base Text: null is stored as is without re-rendering; an empty value clears the
	/// asterisks.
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
