/*
 * Base class for immediate-mode GUI widgets that hold a rectangle, an optional texture and style,
 * localized text, and a click callback with a sound. Init copies a GUIData record, requests the
 * image asynchronously and renders any text once through SetText. SetText turns the caption into a
 * SysFontTexture_GUI sized to the rectangle less 10 pixels. SetTextRect then positions that
 * texture by the text anchor into m_fontTextureRect, which subclasses draw. Changing the
 * rectangle, font size or text through the properties re-renders the caption; the geometry setters
 * do this through the subclass's OnResize.
 */
using UnityEngine;
public abstract class GUIUtil
{
	public delegate void 	OnEvent(EventArgs e);
	protected OnEvent 		m_onClick;
	
	protected Rect 			m_rect;
	
	protected string 		m_szName;
	protected Texture2D 	m_tex;
	
	protected GUIStyle 		m_style;
	
	protected Color 		m_color;
	protected string 		m_szText;
	protected SysFontTexture_GUI 	m_fontTexture;
	protected Rect					m_fontTextureRect;
	
	protected TextAnchor			m_eTextAnchor;
	protected int					m_iFontSize;
	
	
	protected eAudioName 		m_clickSoundID;	
	public GUIUtil 			m_nextUtil;
	
	protected ScaleMode		m_eTexScaleMode;
	
	public abstract void UpdateUtil();
	public abstract void Draw();
	protected abstract void OnResize();
	public abstract void DestroyUtil();
	
	public void Init(GUIData data, TextureLoader loader, bool bIsStratchWidth)
	{
		m_szName = data.szName;
		
		// true takes data.rect and stretches the image to fill it; false takes data.rRectNotScale
		// and fits the image inside it, keeping its aspect ratio.
		if(bIsStratchWidth)
		{
			m_rect = data.rect;
			m_eTexScaleMode = ScaleMode.StretchToFill;
		}
		else
		{
			m_rect = data.rRectNotScale;
			m_eTexScaleMode = ScaleMode.ScaleToFit;
		}
		
		m_szText = Language.GetString(data.iTextIndex);
		
		if(data.szImage == null || string.Empty == data.szImage)
			m_tex = null;
		else
		{
			// The texture arrives later through SetTexture, so m_tex stays unset until the loader
			// calls back.
			loader.CoroutineGetTexture(eResourceType.GUI_TEXTURE, data.szImage, SetTexture, 0);
		}
		
		if(data.szStyle == null || string.Empty == data.szStyle)
			m_style = null;
		else
		{
			m_style = GUIManager.GetStyle(data.szStyle);
		}
		
		m_eTextAnchor = data.eTextAnchor;
		m_iFontSize = GUIManager.GetFontSizeWithRatio(data.fFontRatio);
		// Text is rendered only when the localized string is non-empty, so an empty caption leaves
		// m_fontTexture null.
		if(m_szText != null && string.Empty != m_szText)
			SetText();
	}
	
	public void Init(GUIData data, TextureLoader loader, bool bIsStratchWidth, ScaleMode mode)
	{
		m_szName = data.szName;
		
		if(bIsStratchWidth)
		{
			m_rect = data.rect;
		}
		else
		{
			m_rect = data.rRectNotScale;
		}
		
		m_eTexScaleMode = mode;
		
		m_szText = Language.GetString(data.iTextIndex);
		
		if(data.szImage == null || string.Empty == data.szImage)
			m_tex = null;
		else
		{
			loader.CoroutineGetTexture(eResourceType.GUI_TEXTURE, data.szImage, SetTexture, 0);			
		}
		
		if(data.szStyle == null || string.Empty == data.szStyle)
			m_style = null;
		else
		{
			m_style = GUIManager.GetStyle(data.szStyle);
		}
		
		m_eTextAnchor = data.eTextAnchor;
		m_iFontSize = GUIManager.GetFontSizeWithRatio(data.fFontRatio);
		if(m_szText != null && string.Empty != m_szText)
			SetText();
	}
	
	private void SetTexture(Texture2D tex, int iIndex)
	{
		m_tex = tex;
	}
	
	public virtual void SetText()
	{
		// The previous font texture is destroyed first, so each caption change keeps one live
		// texture; empty text leaves the field null.
		if(m_fontTexture != null)
			m_fontTexture.Destroy();
		m_fontTexture = null;
		
		if(m_szText.Length > 0)
		{
			// The wrap area is the rectangle less 10 pixels each way, clamped at 0; a 200x40 rect
			// gives 190x30.
			m_fontTexture = new SysFontTexture_GUI(m_iFontSize, 
													m_szText, 
													GUIManager.g_szNormalFontName, Color.black, 
													(int)Mathf.Max(0, m_rect.width - 10),
													(int)Mathf.Max(0, m_rect.height - 10),
													true);
			SetTextRect();
		}
	}
	
	protected void SetTextRect()
	{
		if(m_fontTexture != null)
		{
			// Each padding is clamped to 0..5 pixels: rect height 40 with text height 20 gives
			// min(5, 10) = 5, while height 28 gives max(0, -2) = 0.
			int iHeightOffset = (int)Mathf.Min(5,Mathf.Max(0, m_rect.height - m_fontTexture.TextHeightPixels - 10));
			int iWidthOffset = (int)Mathf.Min(5, Mathf.Max(0, m_rect.width - m_fontTexture.TextWidthPixels - 10));
			
			// The default x is the left edge plus padding; the switch overrides y for every anchor
			// and x for the center and right anchors.
			m_fontTextureRect = new Rect(m_rect.x + iWidthOffset,
											m_rect.y - iHeightOffset,
											m_fontTexture.WidthPixels,
											m_fontTexture.HeightPixels);
			switch(m_eTextAnchor)
			{
			case TextAnchor.UpperLeft:
				// Upper anchors put the texture's bottom at rect.y + TextHeightPixels + padding,
				// so its last TextHeightPixels rows start padding pixels below the rect's top.
				m_fontTextureRect.y = m_rect.y
									+ m_fontTexture.TextHeightPixels
									- m_fontTexture.HeightPixels
									+ iHeightOffset;
				break;
				
			case TextAnchor.UpperCenter:
				// Centers the text width: rect x 100, width 200 and text width 80 give x = 100 +
				// 60 = 160.
				m_fontTextureRect.x = m_rect.x
									+ (m_rect.width - m_fontTexture.TextWidthPixels) / 2.0f;
				m_fontTextureRect.y = m_rect.y
									+ m_fontTexture.TextHeightPixels
									- m_fontTexture.HeightPixels
									+ iHeightOffset;
				break;
				
			case TextAnchor.UpperRight:
				// Right anchors end the text width padding pixels before the rect's right edge.
				m_fontTextureRect.x = m_rect.x
									+ (m_rect.width - m_fontTexture.TextWidthPixels - iWidthOffset);
				m_fontTextureRect.y = m_rect.y
									+ m_fontTexture.TextHeightPixels
									- m_fontTexture.HeightPixels
									+ iHeightOffset;
				break;
				
			case TextAnchor.MiddleLeft:
				// Middle anchors center the bottom TextHeightPixels rows: rect y 100, height 60,
				// text height 20 and texture height 32 give 100 + 40 - 32 = 108, so those rows
				// span 120 to 140 around the center at 130.
				m_fontTextureRect.y = m_rect.y
									+ ((m_rect.height + m_fontTexture.TextHeightPixels) / 2.0f- m_fontTexture.HeightPixels);
				break;
				
			case TextAnchor.MiddleCenter:	
				m_fontTextureRect.x = m_rect.x
									+ (m_rect.width - m_fontTexture.TextWidthPixels) / 2.0f;
				m_fontTextureRect.y = m_rect.y
									+ ((m_rect.height + m_fontTexture.TextHeightPixels) / 2.0f- m_fontTexture.HeightPixels);
				break;
				
			case TextAnchor.MiddleRight:
				m_fontTextureRect.x = m_rect.x
									+ (m_rect.width - m_fontTexture.TextWidthPixels - iWidthOffset);
				m_fontTextureRect.y = m_rect.y
									+ ((m_rect.height + m_fontTexture.TextHeightPixels) / 2.0f- m_fontTexture.HeightPixels);
				break;
				
			case TextAnchor.LowerLeft:
				// Lower anchors put the texture's bottom padding pixels above the rect's bottom
				// edge.
				m_fontTextureRect.y = m_rect.y
									+ m_rect.height
									- m_fontTexture.HeightPixels
									- iHeightOffset;
				break;
				
			case TextAnchor.LowerCenter:
				m_fontTextureRect.x = m_rect.x
									+ (m_rect.width - m_fontTexture.TextWidthPixels) / 2.0f;
				m_fontTextureRect.y = m_rect.y
									+ m_rect.height
									- m_fontTexture.HeightPixels
									- iHeightOffset;
				break;
				
			case TextAnchor.LowerRight:
				m_fontTextureRect.x = m_rect.x
									+ (m_rect.width - m_fontTexture.TextWidthPixels - iWidthOffset);
				m_fontTextureRect.y = m_rect.y
									+ m_rect.height
									- m_fontTexture.HeightPixels
									- iHeightOffset;
				break;
			}
		}
	}
	
	public void SetOnClick(OnEvent onClick, eAudioName eSound)
	{
		m_onClick = onClick;
		m_clickSoundID = eSound;
	}
	
	/// <summary>
	/// Passes only the widget name, leaving eEvent at its default, and plays the click sound
	/// whether or not a callback is set.
	/// </summary>
	public virtual void Click()
	{
		if(m_onClick != null)
		{
			EventArgs arg = new EventArgs();
			arg.szUtilName = m_szName;
			m_onClick(arg);
		}
		
		AudioManager.Play(m_clickSoundID, true);
	}
	
	/// <summary>
	/// Moves the widget without OnResize, so the caption texture keeps its old size and
	/// m_fontTextureRect keeps its old position.
	/// </summary>
	public void ScaleRectWithoutRedraw(Rect rNew)
	{
		m_rect = rNew;
	}
	
	public float TextWidth
	{
		get
		{
			if(m_fontTexture != null)
			{
				// Adds back the 10 pixels that SetText subtracts from the rect for the wrap width.
				return m_fontTexture.TextWidthPixels + 10;
			}
			else
				return 0;
		}
	}
	
	public Rect Rect
	{
		get
		{
			return m_rect;	
		}
		
		// Geometry setters call OnResize so subclasses can re-render the caption for the new size.
		set
		{
			m_rect = value;
			OnResize();
		}
	}
	
	public float X
	{
		get
		{
			return m_rect.x;	
		}
		
		set
		{
			m_rect.x = value;	
			OnResize();
		}
	}
	
	public float Y
	{
		get
		{
			return m_rect.y;	
		}
		
		set
		{
			m_rect.y = value;	
			OnResize();
		}
	}
	
	public float Width
	{
		get
		{
			return m_rect.width;	
		}
		
		set
		{
			m_rect.width = value;	
			OnResize();
		}
	}
	
	public float Height
	{
		get
		{
			return m_rect.height;	
		}
		
		set
		{
			m_rect.height = value;	
			OnResize();
		}
	}
	public Texture2D Texture
	{
		get
		{
			return m_tex;
		}
		
		set
		{
			m_tex = value;	
		}
	}
	public string Name
	{
		get
		{
			return m_szName;
		}
		
		set
		{
			Debug.LogWarning("setting util name " + m_szName + " to " + value);
			m_szName = value;	
		}
	}
	public int FontSize
	{
		get
		{
			return m_iFontSize;
		}
		
		set
		{
			m_iFontSize = value;
			SetText();
		}
	}
	
	public string Text
	{
		get
		{
			return m_szText;
		}
		
		set
		{
			// Null becomes empty, and an unchanged value skips the texture rebuild.
			if(value == null)
				value = string.Empty;
			
			if(value != m_szText)
			{
				m_szText = value;
				SetText();
			}
		}
	}
}
