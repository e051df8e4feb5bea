/*
 * Draws the in-game HUD: a vertical progress gauge with a marker for the local player and up to
 * three others, edge icons for players far above or below, a message panel, a timer, an exit
 * button with a confirm dialog, timed banners (ready, go, bonus, finish) and a blinking warning
 * sign. Init builds every label from the GAME_HUD layout data and queues texture loads on its own
 * TextureLoader, then waits for loading to end before InitUtil. Callers push values through
 * SetTime, SetMsg, UpdateSelfY and UpdateOtherPosi, and trigger banners through the event methods,
 * each of which starts a repeating invoke every 0.03 s that tweens a rect and alpha until its
 * deadline. OnGUI picks which banner to draw from m_eState, and OnEnable must run after
 * RopeController.m_arfRopeX is filled because UpdateOtherPosi maps into the range it records.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUIGameHud : GUIBase
{
	/// <summary>
	/// Another player's edge icon is shown only when their Y is more than this far above m_fMainY;
	/// see UpdateOtherPosi.
	/// </summary>
	const float m_cfUpperDrawIconDist = 22.3f;
	
	/// <summary>
	/// Edge icon threshold below the local player: a height difference under -7.7 shows the bottom
	/// icon.
	/// </summary>
	const float m_cfLowerDrawIconDist = -7.7f;
	
	/// <summary>
	/// Selects the banner OnGUI draws. GoRepeat and GetGoldRepeat return to NORMAL when done, while
	/// ReadyRepeat and FinishRepeat leave the state as it is, so the finish banner stays up and the
	/// timer stays hidden.
	/// </summary>
	enum eState
	{
		NORMAL,
		READY,
		GO,
		GET_GOLD,
		FINISH,
	}
	/// <summary>
	/// Marker for one other player, drawn at the top or bottom of the screen inside its own GUI
	/// group. The constructor moves both backgrounds to the group origin and shifts both icons left
	/// by the bottom background's original x, so every rect is relative to rGroup.
	/// </summary>
	class CPlayerIcon
	{
		bool				m_bIsDraw;
		bool				m_bIsUp;
		Rect				rGroup;
		float				fUp;
		float				fDown;
		Rect				rIconUp;
		Rect				rIconDown;
		Texture2D			m_texIcon;
		GUIUtilLabel		m_lBGUp;
		GUIUtilLabel		m_lBGDown;
		
		public CPlayerIcon( Dictionary<string, GUIData> dData, TextureLoader texLoader, string szTexName )
		{
			// The texture arrives later through SetIcon; Draw skips the icon until it is set.
			texLoader.CoroutineGetTexture( eResourceType.GUI_TEXTURE, szTexName, SetIcon, 0 );
			rIconUp = dData[ "playerIconUp" ].rRectNotScale;
			rIconDown = dData[ "playerIconDown" ].rRectNotScale;
			m_lBGUp = new GUIUtilLabel( dData[ "playerIconBgUp" ], texLoader );
			m_lBGDown = new GUIUtilLabel( dData[ "playerIconBgDown" ], texLoader );
			// Example: bottom background at x 40 and icon at x 50 leaves the icon at x 10 inside
			// the group.
			float fOffset = m_lBGDown.Rect.x;
			m_lBGDown.Rect = new Rect( 0, 0, m_lBGDown.Rect.width, m_lBGDown.Rect.height );
			m_lBGUp.Rect = new Rect( 0, 0, m_lBGUp.Rect.width, m_lBGUp.Rect.height );
			// Group size covers both the top icon and the top background, measured after the
			// background was moved to 0,0.
			rGroup.width = Mathf.Max( rIconUp.x + rIconUp.width, m_lBGUp.Rect.x + m_lBGUp.Rect.width );
			rGroup.height = Mathf.Max( rIconUp.y + rIconUp.height, m_lBGUp.Rect.y + m_lBGUp.Rect.height );
			rIconUp.x -= fOffset;
			rIconDown.x -= fOffset;
			// Both icons are centred vertically in the group, using the bottom icon's height.
			rIconUp.y = rIconDown.y = 0.5f * ( rGroup.height - rIconDown.height );
			
			fUp = 10;
			// The top slot sits 10 px below the screen top and the bottom slot 10 px above the
			// screen bottom; Screen.height is read once here.
			fDown = Screen.height - 10 - rGroup.height;
			
		}
		
		void SetIcon( Texture2D tex, int iIndex )
		{
			m_texIcon = tex;
		}
		
		public void Draw()
		{
			if( m_bIsDraw && m_texIcon )
			{
				GUI.BeginGroup( rGroup );
				if( m_bIsUp )
				{
					m_lBGUp.Draw();
					GUI.DrawTexture( rIconUp, m_texIcon );
				}
				else
				{
					m_lBGDown.Draw();
					GUI.DrawTexture( rIconDown, m_texIcon );
				}
				GUI.EndGroup();
			}
		}
		
		/// <summary>
		/// Turns drawing on; fX is the screen x of the group's left edge and bIsUp picks the edge
		/// slot.
		/// </summary>
		public void SetPosi( bool bIsUp, float fX )
		{
			m_bIsDraw = true;
			m_bIsUp = bIsUp;
			if( m_bIsUp )
				rGroup.y = fUp;
			else
				rGroup.y = fDown;
			rGroup.x = fX;
		}
		
		public void Disable()
		{
			m_bIsDraw = false;
		}
		
		public void DestroyUtil()
		{
			if(m_lBGUp!=null) m_lBGUp.DestroyUtil();
			if(m_lBGDown!=null) m_lBGDown.DestroyUtil();
		}
		
	}
	
	/// <summary>
	/// Count of other-player markers and icons; UpdateOtherPosi ignores any index at or above it.
	/// </summary>
	int iOtherCount =  3;
	
	eGameType			eType;
	/// <summary>
	/// Gauge range; Init replaces it with the map's iDist and it divides every Y in the gauge
	/// mapping.
	/// </summary>
	float				fHeight = 1000;
	/// <summary>
	/// Last Y from UpdateSelfY, so UpdateSelfY should run before UpdateOtherPosi in a frame for
	/// current comparisons.
	/// </summary>
	float				m_fMainY;
	
	/// <summary>
	/// World and screen X ranges of the rope, filled by OnEnable and used to place edge icons.
	/// </summary>
	float				m_fScreenXMax;
	float				m_fScreenXMin;
	float				m_fScreenXLength;
	float				m_fRopeXMax;
	float				m_fRopeXMin;
	float				m_fRopeXLength;
	
	GUIUtilLabel		m_lSelfPosi;
	GUIUtilLabel[]		m_lOtherPosi;
	Rect[]				m_arOtherPosi;
	Rect				m_posi;
	/// <summary>
	/// Gauge rect after Init moves it; the marker mapping spans its height.
	/// </summary>
	Rect				m_totalPosi;
	GUIUtilLabel		m_lMsgBg;
	GUIUtilLabel		m_lMsgPic;
	GUIUtilLabel		m_lMsg;
	GUIUtilLabel		m_lMsgTitle;
	GUIUtilLabel		m_lMsgUnit;
	GUIUtilLabel		m_lNo;
	GUIUtilLabel		m_lNoBg;
	GUIUtilLabel		m_lHeightBG;
	GUIUtilLabel		m_lTime;		
	
	TextureLoader		m_loader;
	
	eState				m_eState = eState.NORMAL;
	
	float fGoLerpTime;
	Color m_cGo = Color.white;
	Rect				m_rGo;
	Rect				m_rGoMax;
	Rect				m_rGoMin;
	Texture2D			m_texGo;
	
	float fReadyLerpTime;
	float fReadyInterval;
	Color m_cReady = Color.white;
	Rect				m_rReady;
	Rect				m_rReadyMax;
	Rect				m_rReadyMin;
	Texture2D			m_texReady;
	
	float fFinishLerpTime;
	Color m_cFinish = Color.white;
	Rect				m_rFinish;
	Rect				m_rFinishMax;
	Rect				m_rFinishMin;
	Texture2D			m_texFinish;
	
	bool				m_bIsShowWarningSign;
	float				m_fShowWarningSignTime;
	Color				m_cWarningSign = Color.white;
	Rect				m_rWarningSign;
	Texture2D			m_texWarningSign;
	
	int					m_iGetGoldIndex;
	float				fGetGoldLerpTime;
	Color				m_cGetGold = Color.white;
	Rect				m_rGetGold;
	Rect				m_rGetGoldMax;
	Rect				m_rGetGoldMin;
	Texture2D[]			m_arGetTex;
	Texture2D[]			m_arTexGetGold;
	Texture2D[]			m_arTexGetHeight;
	
	GUIUtilLabel[]		m_arlCountDown;
	
	bool				m_bIsOnExit;
	GUIUtilButton		m_btnExit;
	GUIUtilLabel		m_lExitComfirmBg;
	GUIUtilLabel		m_lExitComfirm;
	GUIPartButtonHint	m_hint;
	
	CPlayerIcon[]		m_arOtherIcon;
	
	public GUIGameHud()
	{
	}
	
	public override IEnumerator Init( CInitData data )
	{
		// Init is a coroutine: it builds everything, then yields until the loader finishes.
		Dictionary<string, GUIData> dData = GUIManager.GetData( eGUIName.GAME_HUD );
		m_loader = gameObject.AddComponent<TextureLoader>();
		
		eType = Main.GetGameType();
		
		MapData mapData = MapDataManager.GetGameTypeData( eType );
		
		// Msg
		fHeight = mapData.iDist;
		
		m_lMsgBg = new GUIUtilLabel( dData[ "msgBG" ], m_loader );
		// The message background goes to x 0 and the other message parts move by the same amount,
		// keeping their layout; e.g. background x 30 and text x 50 gives text x 20.
		float fOffset = m_lMsgBg.X;
		m_lMsgBg.X = 0;
		
		m_lMsg = new GUIUtilLabel( dData[ "msg" ], m_loader );
		m_lMsg.X = m_lMsg.X - fOffset;
		
		m_lMsgTitle = new GUIUtilLabel( dData[ "msgTitleHeight" ], m_loader );
		m_lMsgTitle.Text = mapData.szHudText;
		
		// Writes the map's HUD texture into the layout entry so the picture label loads it.
		dData[ "msgHeightPic" ].szImage = mapData.szHudTex;
		m_lMsgPic = new GUIUtilLabel( dData[ "msgHeightPic" ], m_loader );
		
		if( m_lMsgPic != null )
		{
			// Makes the picture square, with side equal to its height.
			m_lMsgPic.Width = m_lMsgPic.Height;
			m_lMsgPic.Rect = new Rect( m_lMsgPic.X - fOffset, m_lMsgPic.Y, m_lMsgPic.Height, m_lMsgPic.Height );
		}
		
		if( m_lMsgTitle != null )
		{
			m_lMsgTitle.X = m_lMsgTitle.X - fOffset;
		}
		// ~Msg
		
		// Height BG
		m_lHeightBG = new GUIUtilLabel( dData[ "heightBG" ], m_loader );
		Rect rectTmp = m_lHeightBG.Rect;
		// The gauge moves to 5% of the screen width, and fOffset now holds how far it moved so the
		// markers follow; e.g. layout x 100 on an 800 px screen gives x 40 and fOffset 60.
		float fNewX = Screen.width * 0.05f;
		fOffset = rectTmp.x - fNewX; 
		rectTmp.x = fNewX;
		m_lHeightBG.Rect = rectTmp; 
		// ~ Height BG
		
		// Ready go !!
		m_eState = eState.NORMAL;
		
		//go
		m_loader.CoroutineGetTexture( eResourceType.GUI_TEXTURE, dData[ "go" ].szImage, SetGoTexture, 0 );
		m_rGoMin = dData[ "go" ].rect;
		// The large start rect is four times the size, with its corner moved up and left by twice
		// the small size; e.g. small (100,50,40,20) gives large (20,10,160,80).
		m_rGoMax.width = m_rGoMin.width * 4;
		m_rGoMax.height = m_rGoMin.height * 4;
		m_rGoMax.x = m_rGoMin.x - m_rGoMin.width * 2; 
		m_rGoMax.y = m_rGoMin.y - m_rGoMin.height * 2;
		
		//ready
		m_loader.CoroutineGetTexture( eResourceType.GUI_TEXTURE, dData[ "ready" ].szImage, SetReadyTexture, 0 );
		m_rReadyMin = dData[ "ready" ].rect;
		m_rReadyMax.width = m_rReadyMin.width * 4;
		m_rReadyMax.height = m_rReadyMin.height * 4;
		m_rReadyMax.x = m_rReadyMin.x - m_rReadyMin.width * 2; 
		m_rReadyMax.y = m_rReadyMin.y - m_rReadyMin.height * 2;
		
		//Finish
		m_loader.CoroutineGetTexture( eResourceType.GUI_TEXTURE, dData[ "finish" ].szImage, SetFinishTexture, 0 );
		m_rFinishMin = dData[ "finish" ].rect;
		m_rFinishMax.width = m_rFinishMin.width * 4;
		m_rFinishMax.height = m_rFinishMin.height * 4;
		m_rFinishMax.x = m_rFinishMin.x - m_rFinishMin.width * 2; 
		m_rFinishMax.y = m_rFinishMin.y - m_rFinishMin.height * 2;
		
		//Warning Sign
		m_loader.CoroutineGetTexture( eResourceType.GUI_TEXTURE, dData[ "warningSign" ].szImage, SetWarningSignTexture, 0 );
		m_rWarningSign = dData[ "warningSign" ].rect;
		
		//height
		m_arTexGetHeight = new Texture2D[10];
		for( int i=0; i<m_arTexGetHeight.Length; i++ )
			m_loader.CoroutineGetTexture( eResourceType.GUI_TEXTURE, string.Format( "UI_tama_tall{0:00}",i+1 ), SetGetHeightTexture, i );
		
		//gold
		m_arTexGetGold = new Texture2D[7];
		m_loader.CoroutineGetTexture( eResourceType.GUI_TEXTURE, dData[ "get100" ].szImage, SetGetGoldTexture, 0 );
		m_loader.CoroutineGetTexture( eResourceType.GUI_TEXTURE, dData[ "get200" ].szImage, SetGetGoldTexture, 1 );
		m_loader.CoroutineGetTexture( eResourceType.GUI_TEXTURE, dData[ "get300" ].szImage, SetGetGoldTexture, 2 );
		m_loader.CoroutineGetTexture( eResourceType.GUI_TEXTURE, dData[ "get400" ].szImage, SetGetGoldTexture, 3 );
		m_loader.CoroutineGetTexture( eResourceType.GUI_TEXTURE, dData[ "get500" ].szImage, SetGetGoldTexture, 4 );
		m_loader.CoroutineGetTexture( eResourceType.GUI_TEXTURE, dData[ "get600" ].szImage, SetGetGoldTexture, 5 );
		m_loader.CoroutineGetTexture( eResourceType.GUI_TEXTURE, dData[ "get700" ].szImage, SetGetGoldTexture, 6 );
		
		// Every bonus and milestone banner shares the get100 rect.
		m_rGetGoldMin = dData[ "get100" ].rect;
		m_rGetGoldMax.width = m_rGetGoldMin.width * 4;
		m_rGetGoldMax.height = m_rGetGoldMin.height * 4;
		m_rGetGoldMax.x = m_rGetGoldMin.x - m_rGetGoldMin.width * 2; 
		m_rGetGoldMax.y = m_rGetGoldMin.y - m_rGetGoldMin.height * 2;
		
		//player icon
		m_arOtherIcon = new CPlayerIcon[ iOtherCount ];
		for( int i=0; i<m_arOtherIcon.Length; i++ )
		{
			m_arOtherIcon[i] = new CPlayerIcon( dData, m_loader, "UI_tama_head02" );
		}
		// ~ player Icon
		
		// count down
		m_arlCountDown = new GUIUtilLabel[ 5 ];
		m_arlCountDown[ 0 ] = new GUIUtilLabel( dData[ "countDown1" ], m_loader );
		m_arlCountDown[ 1 ] = new GUIUtilLabel( dData[ "countDown2" ], m_loader );
		m_arlCountDown[ 2 ] = new GUIUtilLabel( dData[ "countDown3" ], m_loader );
		m_arlCountDown[ 3 ] = new GUIUtilLabel( dData[ "countDown4" ], m_loader );
		m_arlCountDown[ 4 ] = new GUIUtilLabel( dData[ "countDown5" ], m_loader );
		// ~ count down
		
		//Time
		m_lTime = new GUIUtilLabel( dData[ "time" ], m_loader );
		// Pins the timer to the right screen edge.
		m_lTime.Rect = new Rect( Screen.width - m_lTime.Rect.width,
								 m_lTime.Rect.y,
									m_lTime.Rect.width,
									m_lTime.Rect.height );
		
		//Player Icon
		m_totalPosi = m_lHeightBG.Rect;
		
		m_lSelfPosi = new GUIUtilLabel( dData[ "selfPosi" ], m_loader );
		m_posi = m_lSelfPosi.Rect;
		m_posi.x -= fOffset;
		// The self marker starts at the bottom of the gauge, where Y is 0.
		m_posi.y = m_lHeightBG.Rect.height + m_lHeightBG.Rect.y;
		m_lSelfPosi.Rect = m_posi;
		Debug.Log( fOffset );
		
		m_arOtherPosi = new Rect[ iOtherCount ];
		m_lOtherPosi = new GUIUtilLabel[iOtherCount];
		for( int i=0; i<iOtherCount; i++ )
		{
			m_lOtherPosi[i] = new GUIUtilLabel( dData[ "otherPosi" ], m_loader );
			m_arOtherPosi[i] = m_lOtherPosi[i].Rect;
			m_arOtherPosi[i].x -= fOffset;
			// Other markers start at y -50, outside the group, until their first UpdateOtherPosi.
			m_arOtherPosi[i].y = -50;
			m_lOtherPosi[i].Rect = m_arOtherPosi[i];
		}
		//Exit;
		m_btnExit = new GUIUtilButton( dData["exit"], m_loader );
		m_btnExit.Rect = new Rect( Screen.width - m_btnExit.Rect.width,
								 m_btnExit.Rect.y,
									m_btnExit.Rect.width,
									m_btnExit.Rect.height );
		m_lExitComfirm = new GUIUtilLabel( dData[ "exitText" ], m_loader );
		m_lExitComfirmBg = new GUIUtilLabel( dData[ "exitBG" ], m_loader );
		// The confirm dialog calls OnComfirmExit or OnCancelExit.
		m_hint = new GUIPartButtonHint( m_loader, null, Language.GetString( 42 ), Language.GetString( 51 ), OnComfirmExit, OnCancelExit );
		// Clicking exit sets m_bIsOnExit, so OnGUI swaps the button for the confirm dialog.
		RegisterUtil( m_btnExit, eEventType.CLICK, OnExit, eAudioName.CLICK );
		
		// init end
		while( m_loader.m_bIsLoading )
			yield return false;
		InitUtil();
		yield break;
	}
	
	public override void StartUI ( CStartData data )
	{
		// Recomputes the interval as the time left until the deadline Ready set. If Ready was
		// never called, the deadline is 0 and nothing starts. The READY and GO checks keep a
		// second ReadyRepeat from starting.
		fReadyInterval = fReadyLerpTime - Time.time;
		if( fReadyInterval > 0 && m_eState!= eState.READY && m_eState != eState.GO )
		{
			Debug.Log( "ready" );
			InvokeRepeating( "ReadyRepeat", 0, 0.03f );
			AudioManager.Play( eAudioName.READY, true );
			
			m_eState = eState.READY;
		}
	}
	
	public void OnEnable()
	{
		m_fScreenXMax = -9999;
		m_fScreenXMin = 9999;
		m_fRopeXMax = -9999;
		m_fRopeXMin = 9999;
		Vector3 vSpot;
		float fScreenX;
		// Projects each rope X with the main camera and keeps the leftmost and rightmost screen X
		// with their world X; ±9999 are start values any real point replaces.
		for( int i=0; i<RopeController.m_arfRopeX.Length; i++ )
		{
			vSpot = new Vector3( RopeController.m_arfRopeX[i], 0, 0);
			fScreenX = Camera.main.WorldToScreenPoint( vSpot ).x;
			if( fScreenX > m_fScreenXMax )
			{
				m_fScreenXMax = fScreenX;
				m_fRopeXMax = vSpot.x;
				
			}
			if( fScreenX < m_fScreenXMin )
			{
				m_fScreenXMin = fScreenX;
				m_fRopeXMin = vSpot.x;
			}
		}
		m_fScreenXLength = m_fScreenXMax - m_fScreenXMin;
		m_fRopeXLength = m_fRopeXMax - m_fRopeXMin;
	}
	
	public void SetTime( string szTime )
	{
		m_lTime.Text = szTime;
	}
	
	public void SetMsg( string szMsg )
	{
		m_lMsg.Text = szMsg;
	}
	
	/// <summary>
	/// Places another player's gauge marker and decides whether their edge icon shows.
	/// </summary>
	public void UpdateOtherPosi( int iIndex, float fY, float fX )
	{
		if( iIndex >= m_lOtherPosi.Length || iIndex >= m_arOtherPosi.Length )
		{
			Debug.Log( "UpdateOtherY index error " + iIndex );
			Debug.Log( "m_lOtherPosi.Length " + m_lOtherPosi.Length );
			Debug.Log( "m_arOtherPosi.Length " + m_arOtherPosi.Length );
			return;
		}
		
		// Example: fHeight 1000, gauge y 100 and height 400, marker height 20, fY 250 gives
		// 0.75*400+100-10 = 390; fY 0 centres the marker on the gauge bottom.
		m_arOtherPosi[iIndex].y = ( 1 - fY / fHeight ) * m_totalPosi.height + m_totalPosi.y - 0.5f * m_arOtherPosi[iIndex].height;
		
		m_lOtherPosi[iIndex].Rect = m_arOtherPosi[iIndex];
		
		float fHeightDiff = fY - m_fMainY;
		// Example: a difference of 30 shows the top icon, -10 shows the bottom icon, and 5 hides
		// it.
		if( fHeightDiff > m_cfUpperDrawIconDist || fHeightDiff < m_cfLowerDrawIconDist )
		{
			// Linear map from rope X to screen X over the range OnEnable found; each index is
			// nudged 8 px so icons at the same X do not stack.
			float fScreenX = ( fX - m_fRopeXMin ) / m_fRopeXLength * m_fScreenXLength + m_fScreenXMin;
			m_arOtherIcon[iIndex].SetPosi( fHeightDiff > 0, fScreenX + iIndex * 8 );
		}
		else
		{
			m_arOtherIcon[iIndex].Disable();
		}
		
	}
	
	public void UpdateSelfY( float fY )
	{
		m_fMainY = fY;
		// Same gauge mapping as UpdateOtherPosi, also recording the Y the edge icon checks compare
		// against.
		m_posi.y = ( 1 - fY / fHeight ) * m_totalPosi.height + m_totalPosi.y - 0.5f * m_posi.height;
		m_lSelfPosi.Rect = m_posi;
	}
	
	public void SetGoTexture( Texture2D tex, int iIndex )
	{
		m_texGo = tex;
	}
	
	public void SetReadyTexture( Texture2D tex, int iIndex )
	{
		m_texReady = tex;
	}
	
	public void SetFinishTexture( Texture2D tex, int iIndex )
	{
		m_texFinish = tex;
		Debug.Log( m_texFinish );
	}
	
	public void SetWarningSignTexture( Texture2D tex, int iIndex )
	{
		m_texWarningSign = tex;
	}
	
	/// <summary>
	/// iIndex is the slot given when the load was queued in Init, 0 to 6.
	/// </summary>
	public void SetGetGoldTexture( Texture2D tex, int iIndex )
	{
		m_arTexGetGold[iIndex] = tex;
	}
	
	public void SetGetHeightTexture( Texture2D tex, int iIndex )
	{
		m_arTexGetHeight[iIndex] = tex;
		Debug.Log( m_arTexGetHeight[iIndex] );
	}
	
	/// <summary>
	/// Each call restarts the banner at full size and alpha with a 1.5 s deadline; calling again
	/// while in GO only extends it and adds no second invoke.
	/// </summary>
	public void Go()
	{
		m_cGo.a = 1;
		m_rGo = m_rGoMax;
		fGoLerpTime = Time.time + 1.5f;
		if( m_eState != eState.GO )
		{
			Debug.Log( "go" );
			InvokeRepeating( "GoRepeat", 0, 0.03f );
			
			m_eState = eState.GO;
		}	
	}
	
	/// <summary>
	/// Sets a deadline at least 2 s ahead; StartUI starts the animation.
	/// </summary>
	public void Ready(float fInterval)
	{
		m_cReady.a = 1;
		m_rReady = m_rReadyMax;
		fReadyInterval = Mathf.Max( 2, fInterval );
		fReadyLerpTime = Time.time + fReadyInterval;
		Debug.Log( fInterval + " " + Time.time + " " + fReadyInterval + " " + fReadyLerpTime );
	}
	
	/// <summary>
	/// Starts a 2 s blink only when the sign is not already shown; calls while it shows do nothing.
	/// </summary>
	public void ShowWarningSign()
	{
		if(!m_bIsShowWarningSign)
		{
			m_fShowWarningSignTime = Time.time + 2;
			m_cWarningSign.a = 0;
			m_bIsShowWarningSign = true;
			InvokeRepeating( "WarningRepeat", 0, 0.03f );
		}
	}
	
	public void HideWarningSign()
	{
		// Hiding takes effect only once the 2 s have passed, so the sign shows for at least that
		// long.
		if(m_fShowWarningSignTime < Time.time)
		{
			m_bIsShowWarningSign = false;
		}
	}
	
	public void GetGold(int iGold)
	{
		// Amounts 100 to 700 map to slots 0 to 6. Another multiple of 100 sets the index to -1,
		// which stops OnGUI drawing a running bonus banner; any other amount does nothing. The
		// same amount twice restarts the banner.
		switch(iGold)
		{
			case 100:
				m_iGetGoldIndex = 0;
				break;
			case 200:
				m_iGetGoldIndex = 1;
				break;
			case 300:
				m_iGetGoldIndex = 2;
				break;
			case 400:
				m_iGetGoldIndex = 3;
				break;
			case 500:
				m_iGetGoldIndex = 4;
				break;
			case 600:
				m_iGetGoldIndex = 5;
				break;
			case 700:
				m_iGetGoldIndex = 6;
				break;
			default:
				if( iGold%100 == 0 )
				{
					m_iGetGoldIndex = -1;
					Debug.Log( iGold );
				}
				return;
		}
		Debug.Log("GetGold!!!!");
		
		m_arGetTex = m_arTexGetGold;
		
		AudioManager.PlayWithoutOverride( eAudioName.HURRAY );
		
		m_cGetGold.a = 1;
		m_rGetGold = m_rGetGoldMax;
		fGetGoldLerpTime = Time.time + 1.5f;
		if( m_eState != eState.GET_GOLD )
		{
			InvokeRepeating( "GetGoldRepeat", 0, 0.03f );
			
			m_eState = eState.GET_GOLD;
		}
		
	}

	public void GetHeight(int iHeight)
	{
		int iHeightIndex = -1;
		// Ten milestones map to slots 0 to 9; other multiples of 100 clear the index and other
		// values do nothing.
		switch(iHeight)
		{
			case 500:
				iHeightIndex = 0;
				break;
			case 1000:
				iHeightIndex = 1;
				break;
			case 1500:
				iHeightIndex = 2;
				break;
			case 2000:
				iHeightIndex = 3;
				break;
			case 2300:
				iHeightIndex = 4;
				break;
			case 2600:
				iHeightIndex = 5;
				break;
			case 2900:
				iHeightIndex = 6;
				break;
			case 3200:
				iHeightIndex = 7;
				break;
			case 3500:
				iHeightIndex = 8;
				break;
			case 3800:
				iHeightIndex = 9;
				break;
			default:
				if( iHeight%100 == 0 )
					m_iGetGoldIndex = -1;
				return;
		}
		
		// The index is compared with the last one shown, which GetGold also writes, so the same
		// milestone reported again is not re-announced.
		if( m_iGetGoldIndex == iHeightIndex )
			return;
			
		m_iGetGoldIndex = iHeightIndex;
		
		Debug.Log("Get height!!!!");
		
		AudioManager.PlayWithoutOverride( eAudioName.HURRAY );
		
		m_arGetTex = m_arTexGetHeight;
		
		m_cGetGold.a = 1;
		m_rGetGold = m_rGetGoldMax;
		fGetGoldLerpTime = Time.time + 1.5f;
		if( m_eState != eState.GET_GOLD )
		{
			InvokeRepeating( "GetGoldRepeat", 0, 0.03f );
			m_eState = eState.GET_GOLD;
		}
		
	}
	
	public void Finish()
	{
		Debug.Log("finish!!!!");
		
		m_cFinish.a = 1;
		m_rFinish = m_rFinishMax;
		fFinishLerpTime = Time.time + 1.5f;
		if( m_eState != eState.FINISH )
		{
			InvokeRepeating( "FinishRepeat", 0, 0.03f );
			
			m_eState = eState.FINISH;
		}
	}
	
	public void GoRepeat()
	{
		if( fGoLerpTime > Time.time )
		{
			// At the start 1.5 s remain, so the rect begins 20% of the way toward the large size
			// and reaches the small size after 0.3 s (Mathf.Lerp clamps). Alpha stays at or above
			// 1 until the last 0.3 s, then fades.
			float fLerpValue = (fGoLerpTime - Time.time - 1.2f)/1.5f;
			float fAlpha = (fGoLerpTime - Time.time)/0.3f;
			m_rGo.x = Mathf.Lerp( m_rGoMin.x, m_rGoMax.x, fLerpValue );
			m_rGo.y = Mathf.Lerp( m_rGoMin.y, m_rGoMax.y, fLerpValue );
			m_rGo.width = Mathf.Lerp( m_rGoMin.width, m_rGoMax.width, fLerpValue );
			m_rGo.height = Mathf.Lerp( m_rGoMin.height, m_rGoMax.height, fLerpValue );
			m_cGo.a = fAlpha;
		}
		else
		{
			CancelInvoke("GoRepeat");
			
			m_eState = eState.NORMAL;
		}
	}
	
	public void ReadyRepeat()
	{	
		if( fReadyLerpTime > Time.time )
		{
			// The rect starts halfway between small and large and reaches the small size after 0.5
			// s; alpha fades over the last second.
			float fLerpValue = (fReadyLerpTime - Time.time - fReadyInterval + 0.5f)/1.0f;
			float fAlpha = (fReadyLerpTime - Time.time)/1.0f;
			m_rReady.x = Mathf.Lerp( m_rReadyMin.x, m_rReadyMax.x, fLerpValue );
			m_rReady.y = Mathf.Lerp( m_rReadyMin.y, m_rReadyMax.y, fLerpValue );
			m_rReady.width = Mathf.Lerp( m_rReadyMin.width, m_rReadyMax.width, fLerpValue );
			m_rReady.height = Mathf.Lerp( m_rReadyMin.height, m_rReadyMax.height, fLerpValue );
			m_cReady.a = fAlpha;
		}
		else
		{
			// The state stays READY, so OnGUI keeps drawing the ready texture until another event
			// changes the state.
			CancelInvoke( "ReadyRepeat" );
		}
	}
	
	public void GetGoldRepeat()
	{
		if( fGetGoldLerpTime > Time.time )
		{
			// Starts a third of the way toward the large size and shrinks to the small size in 0.5
			// s; fades over the last 0.3 s.
			float fLerpValue = (fGetGoldLerpTime - Time.time - 1)/1.5f;
			float fAlpha = (fGetGoldLerpTime - Time.time)/0.3f;
			m_rGetGold.x = Mathf.Lerp( m_rGetGoldMin.x, m_rGetGoldMax.x, fLerpValue );
			m_rGetGold.y = Mathf.Lerp( m_rGetGoldMin.y, m_rGetGoldMax.y, fLerpValue );
			m_rGetGold.width = Mathf.Lerp( m_rGetGoldMin.width, m_rGetGoldMax.width, fLerpValue );
			m_rGetGold.height = Mathf.Lerp( m_rGetGoldMin.height, m_rGetGoldMax.height, fLerpValue );
			m_cGetGold.a = fAlpha;
		}
		else
		{
			// Lets go of the shown set so the bonus image is not drawn again; the textures stay for
			// the next GetGold or GetHeight.
			m_arGetTex = null;
			CancelInvoke("GetGoldRepeat");
			
			m_eState = eState.NORMAL;
		}
	}
	
	public void WarningRepeat()
	{
		if( m_fShowWarningSignTime > Time.time )
		{
			// PingPong over 0.5 s times 2 takes alpha from 0 to 1 and back once per second.
			m_cWarningSign.a = Mathf.PingPong( Time.time, 0.5f )*2;
		}
		else
		{
			// The first expiry clears the flag and keeps ticking for 2 s more; the next expiry,
			// with the flag clear, stops the invoke.
			if( m_bIsShowWarningSign )
			{
				m_fShowWarningSignTime = Time.time + 2;
				m_bIsShowWarningSign = false;
			}
			else
			{
				CancelInvoke("WarningRepeat");
				m_bIsShowWarningSign = false;
			}
		}
	}
	
	public void FinishRepeat()
	{
		
		if( fFinishLerpTime > Time.time )
		{
			// Starts a third of the way toward the large size and shrinks in 0.5 s, while alpha,
			// taken as 1 minus the raw value, rises as it shrinks.
			float fLerpValue = (fFinishLerpTime - Time.time - 1)/1.5f;
			float fAlpha = 1 - fLerpValue;
			m_rFinish.x = Mathf.Lerp( m_rFinishMin.x, m_rFinishMax.x, fLerpValue );
			m_rFinish.y = Mathf.Lerp( m_rFinishMin.y, m_rFinishMax.y, fLerpValue );
			m_rFinish.width = Mathf.Lerp( m_rFinishMin.width, m_rFinishMax.width, fLerpValue );
			m_rFinish.height = Mathf.Lerp( m_rFinishMin.height, m_rFinishMax.height, fLerpValue );
			m_cFinish.a = fAlpha;
		}
		else
		{
			CancelInvoke( "FinishRepeat" );
		}
	}
	
	/// <summary>
	/// 1-based: 1 to 5 draw a countdown label, and 0, negatives or values past 5 draw nothing.
	/// </summary>
	public void DrawCountDown( int iIndex )
	{
		if( iIndex <= 0 || m_arlCountDown == null )
			return;
		iIndex--;
		if( iIndex < m_arlCountDown.Length && m_arlCountDown[ iIndex ] != null )
		{
			m_arlCountDown[iIndex].Draw();
		}
	}
	
	public override void OnGUI()
	{
		// Every rect below is relative to m_rWindow. Draw order sets layering, so the warning sign
		// drawn last sits on top.
		GUI.depth = 11;
		GUI.BeginGroup( m_rWindow );
		//Height
		if( m_lHeightBG != null )
		{
			m_lHeightBG.Draw();
		}
		//Player Posi
		if( m_lSelfPosi != null )
		{
			m_lSelfPosi.Draw();
		}
		//Other Player Posi
		if( m_lOtherPosi != null )
		{
			for( int i=0 ; i<m_lOtherPosi.Length ; i++ )
			{
				if(m_lOtherPosi[i] != null)
					m_lOtherPosi[i].Draw();
			}
		}
		
		for( int i=0 ; i<m_arOtherIcon.Length ; i++ )
		{
			if(m_arOtherIcon[i] != null)
				m_arOtherIcon[i].Draw();
		}
		//Msg
		if( m_lMsgBg != null )
		{
			m_lMsgBg.Draw();
		}
		if( m_lMsgPic != null )
		{
			m_lMsgPic.Draw();
		}
		if( m_lMsg != null )
		{
			m_lMsg.Draw();
		}
		if(m_lMsgTitle != null)
		{
			m_lMsgTitle.Draw();
		}
		if(m_lMsgUnit != null)
		{
			m_lMsgUnit.Draw();
		}
		//time
		if(m_eState != eState.FINISH && m_lTime != null)
		{
			m_lTime.Draw();
		}
		//Texture
		switch(m_eState)
		{					
			case eState.GO:
				if( null != m_texGo )
				{
					Color cTmp = GUI.color;
					GUI.color = m_cGo;
					GUI.DrawTexture(m_rGo, m_texGo);
					GUI.color = cTmp;
				}
				break;
			case eState.READY:
				if( null != m_texReady )
				{
					Color cTmp = GUI.color;
					GUI.color = m_cReady;
					GUI.DrawTexture(m_rReady, m_texReady);
					GUI.color = cTmp;
				}
				break;
			case eState.GET_GOLD:
				// Guards against the -1 index and against a slot whose texture has not loaded.
				if(null != m_arGetTex && m_iGetGoldIndex >= 0 && null != m_arGetTex[m_iGetGoldIndex])
				{
					Color cTmp = GUI.color;
					GUI.color = m_cGetGold;
					GUI.DrawTexture(m_rGetGold, m_arGetTex[m_iGetGoldIndex]);
					GUI.color = cTmp;
				}
				break;
			case eState.FINISH:
				if( null != m_texFinish )
				{
					Color cTmp = GUI.color;
					GUI.color = m_cFinish;
					GUI.DrawTexture(m_rFinish, m_texFinish);
					GUI.color = cTmp;
				}
				break;
		}
		
		//exit
		if( m_bIsOnExit )
		{
			if( null != m_lExitComfirmBg )
			{
				m_lExitComfirmBg.Draw();
			}
			if( null != m_lExitComfirm )
			{
				m_lExitComfirm.Draw();
			}
			if( null != m_hint )
			{
				m_hint.Draw();
			}
		}
		else
		{
			if( null != m_btnExit )
			{
				m_btnExit.Draw();
			}
		}
		
		//warning
		if( m_bIsShowWarningSign )
		{
			if( null != m_texWarningSign )
			{
				Color cTmp = GUI.color;
				GUI.color = m_cWarningSign;
				GUI.DrawTexture(m_rWarningSign, m_texWarningSign);
				GUI.color = cTmp;
			}
		}
		
		GUI.EndGroup();
	}

	public void OnExit( EventArgs e )
	{
		m_bIsOnExit = true;
	}
	
	void OnComfirmExit()
	{
		RopeController.LeaveGame();
	}
	
	public void OnCancelExit()
	{
		m_bIsOnExit = false;
	}
	
	#region Events
	public override void EndUI ()
	{
		// A disabled component gets no OnGUI calls, and enabling it again reruns OnEnable's rope
		// scan.
		enabled = false;
	}
	
	public override void DestroyUI ()
	{
		// Destroys the loader component, then frees each label, button and icon this HUD built.
		Destroy( m_loader );
		if( null != m_lMsgBg ) m_lMsgBg.DestroyUtil();
		if( null != m_lMsgPic ) m_lMsgPic.DestroyUtil();
		if( null != m_lMsg ) m_lMsg.DestroyUtil();
		if( null != m_lMsgTitle ) m_lMsgTitle.DestroyUtil();
		if( null != m_lMsgUnit ) m_lMsgUnit.DestroyUtil();
		if( null != m_lNo ) m_lNo.DestroyUtil();
		if( null != m_lNoBg ) m_lNoBg.DestroyUtil();
		if( null != m_lHeightBG ) m_lHeightBG.DestroyUtil();
		if( null != m_lTime ) m_lTime.DestroyUtil();
		if( null != m_btnExit )m_btnExit.DestroyUtil();
		if( null != m_lExitComfirmBg )m_lExitComfirmBg.DestroyUtil();
		if( null != m_lExitComfirm )m_lExitComfirm.DestroyUtil();
		if( null != m_hint )m_hint.DestroyUtil();
		if( null != m_lSelfPosi )m_lSelfPosi.DestroyUtil();
		if( null != m_lOtherPosi )
			foreach( GUIUtilLabel l in m_lOtherPosi ) l.DestroyUtil();
		if( null != m_arOtherIcon )
			foreach( CPlayerIcon icon in m_arOtherIcon ) icon.DestroyUtil();
		if( null != m_arlCountDown )
		{
			for( int i=0 ; i<m_arlCountDown.Length ; i++ )
			{
				m_arlCountDown[i].DestroyUtil();
			}
		}
		m_loader = null;
	}
	#endregion
	
	/// <summary>
	/// True while the exit confirm dialog is open.
	/// </summary>
	public bool IsOnExit
	{
		get
		{
			return m_bIsOnExit;
		}
	}
}
