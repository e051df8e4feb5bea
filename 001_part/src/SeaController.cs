/*
 * Runs a networked race in which the local bike input drives the main player's racer and server
 * messages drive the other racers. Update reads at most one network message per frame and sends it
 * to a handler. It then advances a state machine: WAIT_READY until start data arrives, READY while
 * racers roll to the start line, NORMAL while racing and sending input, then SWITCH_FINAL and
 * FINAL for results. InitGame builds m_mainPlayer and m_arAllPlayer, so it must run before any
 * handler that reads them. Server times map to Time.time through ConvertServerTime.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SeaController : GameController
{
	/// <summary>
	/// Next Time.time at which SendCharMove may send the main player's position. It moves forward
	/// by fCharMoveRate after each send, so positions go out at most every 0.2 seconds.
	/// </summary>
	public float fCharMoveTime;
	
	public const float fCharMoveRate = 0.2f;
	public const int iCharMoveCommandCount = 2;
	public const float fCharMoveCommandRate = 0.1f;
	
	public enum eState
	{
		WAIT_READY = 0,
		READY,
		NORMAL,
		SWITCH_FINAL,
		FINAL,
		DIE,
		HURT,
	}
	
	private eGameType m_eType;
	private GUIGameHud m_hud;
	
	/// <summary>
	/// Last wheel rate sent to the server, in hundredths. SendCharMove resends only when btWheel
	/// moves more than 5 away from it. InGame also feeds it back as the main player's input, times
	/// 0.01.
	/// </summary>
	private byte m_btLastSignal;
	
	private eState m_eState;
	
	private int iGold;
	private float fWheel;
	/// <summary>
	/// A wheel rate at or below this stops the main player. Above it, InGame calls Go(true) once.
	/// </summary>
	public const float m_cfMinWheel = 0.07f;
	private float fStem;
	
	private const float m_fSetStemInterval = 0.2f;
	
	private float m_fSetStemTime;
	
	/// <summary>
	/// Wheel rate times 100, rounded, set by CheckBikeInput.
	/// </summary>
	private byte btWheel;
	private float m_fWaitEndTime;
	/// <summary>
	/// Time.time at which SWITCH_FINAL turns into FINAL. EndGame sets it four seconds ahead.
	/// </summary>
	private float m_fStateEndTime;
	private const float m_cfRespawnInterval = 2;
	private const float m_cfHurtInterval = 0.5f;
	public const float m_cfFallenOffset = 0.8f;
	
	/// <summary>
	/// Whether the main player was last told to go. It lets Go be called only when the wheel
	/// crosses m_cfMinWheel, not every frame.
	/// </summary>
	private bool bIsGo;
	
	/// <summary>
	/// Unity layer numbers that HitItem switches on to decide what a touched object is.
	/// </summary>
	public const int m_iBarrierLayer = 8;
	public const int m_iEatableLayer = 9;
	public const int m_iGroundLayer = 10;
	public const int m_iHeartLayer = 11;
	public const int m_iShockLayer = 12;
	public const int m_iTriggerLayer = 13;
	public const int m_iGroundMask = 6912;
		
	/// <summary>
	/// Last enabled controller. The static methods LeaveGame, ApplySkill and GetMainPlayerY act
	/// through it, and both Awake and OnEnable set it.
	/// </summary>
	private static SeaController m_instance;
	
	/// <summary>
	/// Highest barrier ID registered so far by AddTriggerBarrier.
	/// </summary>
	protected int m_iMaxSlideBarrierIndex = 0;
	
	public GameObject m_triggerSlideGo;
	public GameObject m_moveBarrierGo;
	public GameObject m_moveBarrierTriggerGo;
	public GameObject m_growBarrierGo;
	
	public GameObject playerGO;
	public GameObject slideBarrierPerfab;
	
	/// <summary>
	/// Scene objects for the other racers. InitGame uses the first iUseCount of them and
	/// deactivates the rest.
	/// </summary>
	public GameObject[] m_arPlayerGO;
	public float m_fStartX;
	
	/// <summary>
	/// 9999 marks that no start data has arrived yet. InitGame replaces these values with local
	/// times.
	/// </summary>
	private float m_fStartTimeLength = 9999;
	private float m_fStartTime = 9999;
	private float m_fEndTime = 9999;
	private float m_fTimeLeft;
	
	/// <summary>
	/// Set when a result message arrives before FINAL, so that OnSwitchFinal can call SetResult
	/// once the state switches.
	/// </summary>
	private bool m_bIsGetResult = false;
	private bool m_bIsEnd = false;
	/// <summary>
	/// True after G2C_StartGame has been received. In InitGame it only changes logging.
	/// </summary>
	private bool bIsGetStart = false;
	
	private SeaPlayer m_mainPlayer;
	/// <summary>
	/// m_arPlayer holds only the other racers. m_arAllPlayer holds those followed by the main
	/// player in its last slot, and it is the array GetPlayer searches.
	/// </summary>
	private SeaPlayer[] m_arPlayer;
	private SeaPlayer[] m_arAllPlayer;
	
	/// <summary>
	/// One flag per finish rank, so each goal slot goes to one racer only. InitGame sizes it to 4.
	/// </summary>
	private bool[] m_bIsGoalUsed;
	public Transform[] m_goalTrans;
	public Transform[] m_goalRootTrans;
	private int m_iCurrentNo;
	
	/// <summary>
	/// Sliding barriers keyed by ID. AddTriggerBarrier fills it, and server trigger activations
	/// look barriers up here.
	/// </summary>
	protected Dictionary<int, TriggerStateController> m_dSlideBarrier = new Dictionary<int, TriggerStateController>();
	
	/// <summary>
	/// Waiting X for each racer during READY, indexed like m_arAllPlayer. Its length minus one caps
	/// the number of other racers, so the main player always has an entry.
	/// </summary>
	public float[] m_arfWaitReadyX = new float[] { 36.5f,31.5f,26.5f,21.5f };
	
	/// <summary>
	/// Finish distance. InitGame replaces it with the map's iDist, and the HUD shows it minus the
	/// main player's Y.
	/// </summary>
	public float m_fEndY = 1000;
	
    public float m_fMinX = 11.22f;  // 跳台横向坐标的最小值
	public float m_fMaxX = -10.88f; // 跳台横向坐标的最大值
	
	private Camera m_cam;
	
	/// <summary>
	/// Registers this as the game controller and disables itself, so Update and OnGUI do not run
	/// until the component is enabled.
	/// </summary>
	void Awake()
	{
		StartCoroutine( LoadRenderSetting() );
		
		
		Main.SetGameController(this);
		m_instance = this;
		GameController.m_instance = this;
		
		m_eState = eState.WAIT_READY;
		
		m_bIsEnd = false;
		m_bIsGetResult = false;
		
		enabled = false;
	}
	
	/// <summary>
	/// Shows the HUD, turns on the main camera, registers sliding barriers and tries to initialise.
	/// Without start data, InitGame returns early and the controller waits in WAIT_READY for
	/// G2C_StartGame.
	/// </summary>
	void OnEnable()
	{
		Debug.LogError("------------ wait start ------------");
		
		GUIManager.EnableGUI(eGUIName.GAME_HUD);
		
		GameObject camGo = GameObject.Find("Main Camera");
		m_cam = camGo.GetComponent<Camera>();
		m_cam.enabled = true;
		
		EnableSlideBarrier();
		
		m_instance = this;
		
		InitGame();
	}
	
	/// <summary>
	/// Registers each TriggerStateController under m_triggerSlideGo so server trigger messages can
	/// find it by ID. AddTriggerBarrier skips duplicate IDs.
	/// </summary>
	protected void EnableSlideBarrier()
	{
		if(null != m_triggerSlideGo)
		{
			
		    TriggerStateController[] arBarrier = m_triggerSlideGo.GetComponentsInChildren<TriggerStateController>();
			
			foreach(TriggerStateController barrier in arBarrier)
			{
				AddTriggerBarrier(barrier);
			}
		}
	}
	
	/// <summary>
	/// Resets race state, then builds the racer arrays, converts the start and end times and moves
	/// to READY. It runs from OnEnable and again on G2C_StartGame. Before Main reports start data,
	/// it returns right after the reset and leaves the state unchanged.
	/// </summary>
	private void InitGame()
	{
		m_iCurrentNo = 0;
		m_bIsGoalUsed = new bool[4];
		for(int i = 0; i<m_bIsGoalUsed.Length; ++i)
		{
			m_bIsGoalUsed[i] = false;
		}
		
		Main.g_pkMusicPlayer.Play(eMusicName.MUSIC_GAME_1);
		
		m_eType = Main.GetGameType();
		
		MapData kMap = MapDataManager.GetGameTypeData(m_eType);
		
		m_fEndY = kMap.iDist;
		
		iGold = 0;
		
		m_fSetStemTime = 0;
		
		 btWheel = 0;
		 m_fStateEndTime= 0;
		
		 bIsGo = false;
		
		if(null == playerGO)
		{
			playerGO = GameObject.Find("MainPlayer");
		}
		
		m_hud = GUIManager.GetGUI("GUIGameHud") as GUIGameHud;
		
		
		
		
		if(false == Main.IsGetStart())
		{
			if(bIsGetStart)
			{
				Debug.Log("false == Main.IsGetStart " + enabled);
			}
			
			return ;
		}
		
		MsgBase.Long6 iOwnID = Main.GetMainPlayerID();
		MsgBase.Long6[] uiIDArray;
		
		int iStartTime, iEndTime, iMaxSpeed;
		
		Main.GetGameData(out m_iServerTimeOffset, out m_fClientOffset, out iStartTime, out iEndTime, out iMaxSpeed, out uiIDArray);
		
		// The maximum speed from the server is replaced by 30 for every racer.
		iMaxSpeed = 30;
		
		// On these values, the times stay at their unset markers and initialisation stops before
		// any racer is set up.
		if(9999 == iStartTime || 99999 == iEndTime)
		{
			m_fStartTime = 9999;
			m_fEndTime = 99999;

			Debug.Log("get no start");
			return;
		}
		
		Debug.Log("Time.time " + Time.time + "\n m_iServerTimeOffset " + m_iServerTimeOffset + "\n m_fClientOffset " + m_fClientOffset + 
			"\n iStartTime " + iStartTime + "\t m_fStartTime " + m_fStartTime + "\n iEndTime " + iEndTime + "\t m_fEndTime " + m_fEndTime );
		
		// Start and end become local Time.time values, and m_fStartTimeLength records how long
		// remains until the start.
		m_fStartTime = ConvertServerTime(iStartTime);
		m_fStartTimeLength = m_fStartTime - Time.time;
		
		m_fEndTime = ConvertServerTime(iEndTime);
		
		Debug.Log("Time.time " + Time.time + "\n m_fStartTime " + m_fStartTime + "\n m_fEndTime " + m_fEndTime );
		
		m_fWaitEndTime = m_fEndTime - 5;
		
		Debug.Log("Main " + iOwnID);
		
		if(null != m_arPlayer)
		{
			Debug.Log(m_arPlayer.Length);
		}
		else
		{
			Debug.Log("m_arPlayer null");
		}
		
		if(null != uiIDArray)
		{
			Debug.Log(uiIDArray.Length);
		}
		else
		{
			Debug.Log("uiIDArray null");
		}
		
		// The number of other racers is capped by the IDs received, the scene objects available,
		// and the start positions minus the one kept for the main player. Example: 5 IDs, 3
		// objects and 4 positions give 3 others and 4 racers in all.
		int iUseCount = Mathf.Max(0, Mathf.Min(uiIDArray.Length, m_arPlayerGO.Length, m_arfWaitReadyX.Length - 1));
		int iLength = iUseCount + 1;
		
		m_arAllPlayer = new SeaPlayer[iLength];
		
		if(iUseCount > 0)
		{
			// m_arPlayer is rebuilt only when there is at least one other racer. With none, it
			// keeps its previous value, which is null on the first run.
			m_arPlayer = new SeaPlayer[iUseCount];
			
			for(int i=0;i<iUseCount; ++i)
			{
				m_arPlayer[i] = m_arPlayerGO[i].GetComponent<SeaPlayer>();
				m_arAllPlayer[i] = m_arPlayer[i];
				
				m_arPlayer[i].Y = 0.1f;
				m_arPlayer[i].ID = uiIDArray[i];
				m_arPlayer[i].SetMaxSpeed( iMaxSpeed );
			}
			
			// Racer objects without an ID are hidden.
			if(iUseCount < m_arPlayerGO.Length)
			{
				for(int i = iUseCount; i<m_arPlayerGO.Length; ++i)
				{
					m_arPlayerGO[i].SetActiveRecursively(false);
				}
			}
		}
		
		m_mainPlayer = playerGO.GetComponent<SeaPlayer>();
		
		// The main player takes the slot after the others.
		m_arAllPlayer[iUseCount] = m_mainPlayer;
		
		m_mainPlayer.Y = 0.1f;
		m_mainPlayer.ID = iOwnID;
		m_mainPlayer.SetMaxSpeed( iMaxSpeed );
		
		// Places each racer at its waiting X. OnReady then moves them toward m_fStartX.
		for(int i = 0;i<iLength;++i)
		{
			m_arAllPlayer[i].X = m_arfWaitReadyX[i];
		}
		
		Debug.LogError("------------ ready game ------------");
		
		m_eState = eState.READY;
	}
	
	/// <summary>
	/// Resets calories and starts the HUD. It then enables every moving, trigger and growing
	/// barrier script under their roots and sets all racers going before switching to NORMAL. Other
	/// racers that OnReady has not yet started are started here.
	/// </summary>
	private void StartGame()
	{
		m_fCalories = 0;
		m_hud.Go();
		
		
		
		Debug.LogError("------------ start game ------------");
		
		if(null != m_moveBarrierGo)
		{
			MoveBarrier[] arScript = m_moveBarrierGo.GetComponentsInChildren<MoveBarrier>();
			
			foreach(MoveBarrier script in arScript)
			{
				script.enabled = true;
			}
		}
		
		if(null != m_moveBarrierTriggerGo)
		{
			MoveBarrierTrigger[] arScript = m_moveBarrierTriggerGo.GetComponentsInChildren<MoveBarrierTrigger>();
			
			foreach(MoveBarrierTrigger script in arScript)
			{
				script.enabled = true;
			}
		}
		
		if(null != m_growBarrierGo)
		{
			GrowBarrier[] arScript = m_growBarrierGo.GetComponentsInChildren<GrowBarrier>();
			
			foreach(GrowBarrier script in arScript)
			{
				script.enabled = true;
			}
		}
		
		m_mainPlayer.StartGame();
		m_mainPlayer.Go(true);
		
		if(null != m_arPlayer)
		{
			foreach(SeaPlayer player in m_arPlayer)
			{
				if(null != player)
				{
					if(false == player.enabled)
					{
						player.StartGame();
					}
					player.Go(true);
				}
			}
		}
		
		m_eState = eState.NORMAL;
	}
	
	/// <summary>
	/// Draws the countdown in the last six seconds while NORMAL or HURT. The value is truncated, so
	/// 5.7 seconds shows 5.
	/// </summary>
	void OnGUI()
	{
		switch(m_eState)
		{
		case eState.NORMAL:
		case eState.HURT:
			if(m_fTimeLeft <= 6)
			{
				m_hud.DrawCountDown( (int)m_fTimeLeft );
			}
			break;
		}
	}
	
	/// <summary>
	/// Handles at most one network message per frame, then runs the step for the current state. The
	/// HUD is refreshed every frame, whatever the state.
	/// </summary>
	void Update()
	{
		MsgBase kMsg = Main.GetNetMsg();
		
		if( null != kMsg )
		{
			if(kMsg.m_sType == (short)eNetProtocolType.G2C_StartGame)
			{
				bIsGetStart = true;
				Debug.Log("[SeaController] G2C_StartGame");
				InitGame();
			}
			else if(kMsg.m_sType == (short)eNetProtocolType.G2C_ApplySkill)
			{
				NetProtocol.kG2C_ApplySkill = kMsg as NetProtocol.G2C_ApplySkill;
				
				// The main player's own skill 1 was already applied locally in UseSkill, so its
				// echo from the server is skipped. Every other skill is applied after a 0.2 second
				// flight.
				if(false == (NetProtocol.kG2C_ApplySkill.btSkill == 1 && m_mainPlayer.ID == NetProtocol.kG2C_ApplySkill.uiSourceID))
				{
					ApplySkill(0.2f, NetProtocol.kG2C_ApplySkill.btSkill, NetProtocol.kG2C_ApplySkill.uiSourceID, NetProtocol.kG2C_ApplySkill.TargetID);
				}
			}
			else if(kMsg.m_sType == (short)eNetProtocolType.G2C_CharPosi)
			{
				SetPosi(kMsg as NetProtocol.G2C_CharPosi);
			}
			else if(kMsg.m_sType == (short)eNetProtocolType.G2C_ResActiveTrigger)
			{
				NetProtocol.kG2C_ResActiveTrigger = kMsg as NetProtocol.G2C_ResActiveTrigger;
				
				ActiveSlideBarrier(NetProtocol.kG2C_ResActiveTrigger.usID, NetProtocol.kG2C_ResActiveTrigger.iTime);
			}
			else if(kMsg.m_sType == (short)eNetProtocolType.G2C_ResHitSlideBarrier)
			{
				OnHitSlideBarrier(kMsg as NetProtocol.G2C_ResHitSlideBarrier);
			}
			else if(kMsg.m_sType == (short)eNetProtocolType.G2C_CharSpeed)
			{
				SetInput(kMsg as NetProtocol.G2C_CharSpeed);
			}
			else if(kMsg.m_sType == (short)eNetProtocolType.G2C_CharCommend)
			{
				SetCommend(kMsg as NetProtocol.G2C_CharCommend);
			}
			else if(kMsg.m_sType == (short)eNetProtocolType.G2C_ReqFinish)
			{
				OnGetFinish(kMsg as NetProtocol.G2C_ReqFinish);
			}
			else if(kMsg.m_sType == (short)eNetProtocolType.G2C_Result)
			{
				// The result screen needs FINAL. A result that arrives earlier is remembered, and
				// OnSwitchFinal shows it.
				if(m_eState == eState.FINAL)
				{
					SetResult();
				}
				else
				{
					m_bIsGetResult = true;
				}
			}
		}
		
		switch(m_eState)
		{
		case eState.WAIT_READY:
			break;
		case eState.READY:
			OnReady();
			break;
		case eState.NORMAL:
			InGame();
			break;
		case eState.SWITCH_FINAL:
			OnSwitchFinal();
			break;
		case eState.FINAL:
			break;
		}
		
		UpdateHud();
	}
	
	/// <summary>
	/// Waits for the start time. Until then, racers whose component is disabled have their X
	/// reduced by 20 units per second and start once they reach m_fStartX. Example: at 60 frames
	/// per second, each frame removes about 0.33.
	/// </summary>
	protected void OnReady()
	{		
		if(Time.time >= m_fStartTime)
		{
			Debug.LogError(m_fStartTime + " " + Time.time);
			StartGame();
		}
		else
		{
			float fSub = 20 * Time.deltaTime;
			for(int i=0;i<m_arAllPlayer.Length;++i)
			{
				if(false == m_arAllPlayer[i].enabled)
				{
					m_arAllPlayer[i].X -= fSub;
					if(m_arAllPlayer[i].X <= m_fStartX)
					{
						m_arAllPlayer[i].StartGame();
					}
				}
			}
		}
		
		// Reading the bike here lets the exit prompt work before the start, and calories
		// accumulate.
		CheckBikeInput();
	}
	
	/// <summary>
	/// Ends the race once the end time passes. EndGame switches the state, so the input block below
	/// does nothing on that frame.
	/// </summary>
	protected void InGame()
	{
		if(Time.time >= m_fEndTime)
		{
			Debug.LogWarning("--------- time's up ----------");
			EndGame();
		}
		
		if(eState.NORMAL == m_eState)
		{
			if (fWheel > m_cfMinWheel)
		    {
		        if (!bIsGo)
		        {
		            bIsGo = true;
		            m_mainPlayer.Go(bIsGo);
		        }
		    }
		    else
		    {
		        if (bIsGo)
		        {
		            bIsGo = false;
		            m_mainPlayer.Go(bIsGo);
		        }
		    }
			
			// The main player uses the last value sent to the server, at the same 0.01 scale other
			// clients apply to G2C_CharSpeed.
			m_mainPlayer.SetInput(m_btLastSignal*0.01f);
			m_mainPlayer.SetStem(fStem);
			
			SendCharMove();
			
			CheckBikeInput();
		}
	}
	
	/// <summary>
	/// After the four seconds set by EndGame, moves to FINAL and shows the results if they have
	/// already arrived.
	/// </summary>
	protected void OnSwitchFinal()
	{
		if(Time.time > m_fStateEndTime)
		{
			m_eState = eState.FINAL;
			if(m_bIsGetResult)
			{
				SetResult();
			}
		}
	}
	
	protected void UpdateHud()
	{
		// The main player is set once the start data has arrived.
		if(null != m_hud && null != m_mainPlayer)
		{
			m_fTimeLeft = m_fEndTime - Time.time;
			
			if(m_fTimeLeft > 0)
			{
				// Formats the time left as minutes and seconds: 125.4 seconds shows 02:05.
				m_hud.SetTime( string.Format("{0:00}:{1:00}", Mathf.Floor(m_fTimeLeft/60), Mathf.Floor(m_fTimeLeft%60) ) );
			}
			else
			{
				m_hud.SetTime("--:--");
			}
			
			
			switch(m_eType)
			{
			case eGameType.SEA_SPEED:
				// Only SEA_SPEED shows the distance to go, using Language string 46 as the format.
				m_hud.SetMsg( string.Format( Language.GetString(46), m_fEndY - m_mainPlayer.Y ) );
				m_hud.GetHeight( Mathf.RoundToInt(m_mainPlayer.Y) );
				break;
			}
			
			if(null != m_arPlayer)
			{
				for(int i = 0;i<m_arPlayer.Length;++i)
				{
					m_hud.UpdateOtherPosi(i, m_arPlayer[i].Y, m_arPlayer[i].X);
				}
			}
			
			m_hud.UpdateSelfY(m_mainPlayer.Y);
		}
	}
	
	/// <summary>
	/// Sends calories, sends a room-type-1 enter-room request to the server, loads the Login scene
	/// and shows the menu. As a static method, it acts on m_instance.
	/// </summary>
	public static void LeaveGame()
	{
		m_instance.SendCaloriesResult();
		
		NetProtocol.kC2G_EnterRoom.btRoomType = 1;
        Main.m_kNetBase.SendGameMessage(NetProtocol.kC2G_EnterRoom);
        Application.LoadLevel("Login");
		GUIManager.EnableGUI(eGUIName.MENU);
	}
	
	/// <summary>
	/// R_RIGHT confirms leaving while the exit prompt is up, and R_DOWN toggles the prompt. While
	/// the prompt is up, the wheel rate is forced to 0, so the player stops and burns no calories.
	/// </summary>
	protected void CheckBikeInput()
	{			
		if(Main.g_bikeInput.GetButton(eBikeButton.R_RIGHT))
		{
			if(m_hud.IsOnExit)
			{
				LeaveGame();
			}
		}
		else if(Main.g_bikeInput.GetButton(eBikeButton.R_DOWN))
		{
			if(m_hud.IsOnExit)
			{
				m_hud.OnCancelExit();
			}
			else
			{
				m_hud.OnExit(null);
			}
		}
		
		if(m_hud.IsOnExit)
		{
			fWheel = 0;
		}
		else
		{
			fWheel = Main.g_bikeInput.GetWheelRate();
		}
		
		// Scaled to hundredths for the speed message: a rate of 0.456 becomes 46.
		btWheel = (byte)Mathf.Round(fWheel * 100);
		
		fStem = Main.g_bikeInput.GetStemLean();
		
		// Example: a wheel rate of 0.5 held for 10 seconds adds 0.5 calories.
		m_fCalories += fWheel * Time.deltaTime * 0.1f;
	}
	
	/// <summary>
	/// Plays the cast effect and applies skill 1 on oneself at once. It then sends the skill to the
	/// server when the target ID is positive. A zero target plays the empty-target effect instead.
	/// </summary>
	public void UseSkill(int iSkill, MsgBase.Long6 iTarget)
	{
		Debug.Log("UseSkill " + iSkill + " " + iTarget);
		
		Skill kSkill = PropManager.GetSkill(iSkill);
		
		if(null == kSkill)
		{
			Debug.LogWarning("null skill " + iSkill);
			return;
		}
		
		m_mainPlayer.OnUseSkill(kSkill.eCastEffect);
		
		if(1 == iSkill && m_mainPlayer.ID == iTarget)
		{
			Debug.Log("ApplySkill");
			ApplySkill(0, iSkill, m_mainPlayer.ID, m_mainPlayer.ID);
		}
		
		if(0 < (int)iTarget)
		{
			NetProtocol.kC2G_UseSkill.uiTargetID = iTarget;
    	    NetProtocol.kC2G_UseSkill.btSkill = (byte)iSkill;
    	    Main.m_kNetBase.SendGameMessage(NetProtocol.kC2G_UseSkill);
		}
		else
		{
			m_mainPlayer.OnEmptyTarget(kSkill.eFlyEffect);
		}
	}
	
	/// <summary>
	/// Static entry point that runs the coroutine on m_instance. fTime is the delay before the hit
	/// lands.
	/// </summary>
	public static void ApplySkill(float fTime, int iPropID, MsgBase.Long6 uiSourceID, MsgBase.Long6 uiPlayerID)
	{
		Debug.Log("apply skill " + fTime + " " + iPropID + " " + uiPlayerID);
		
		m_instance.StartCoroutine( m_instance.CoroutineApplySkill(fTime, iPropID, uiSourceID, uiPlayerID) );
	}
	
	/// <summary>
	/// Stops with no effect when the target or the skill is unknown. Casts from others show their
	/// cast effect here, since UseSkill already played the main player's. The flight effect needs a
	/// known source. After fTime, the hit effect plays and the skill's state is added to the
	/// target.
	/// </summary>
	public IEnumerator CoroutineApplySkill(float fTime, int iPropID, MsgBase.Long6 uiSourceID, MsgBase.Long6 uiPlayerID)
	{
		Debug.Log("CoroutineApplySkill " + fTime);
		
		SeaPlayer source = GetPlayer(uiSourceID);
		SeaPlayer target = GetPlayer(uiPlayerID);
		
		if(null == target)
		{
			yield break;
		}
		
		Skill prop = PropManager.GetSkill(iPropID);
		
		if(prop == null)
		{
			yield break;
		}
		
		if(null != source && source != m_instance.m_mainPlayer)
		{
			source.OnUseSkill(prop.eCastEffect);
		}
		
		if(null != source)
		{
		    target.OnFlySkill(source,prop.eFlyEffect);
		}
		
		yield return new WaitForSeconds(fTime);
		
		target.OnApplySkill(prop.eHitEffect);
		
		target.AddState(prop);
		
		yield break;
	}

	/// <summary>
	/// Handles a touched object according to its layer. Nothing happens once the state is FINAL.
	/// </summary>
	public override void HitItem (GameObject go)
	{		
		if(m_eState == eState.FINAL)
		{
			Debug.Log("FINAL");
			return;
		}
		
		Debug.Log(go + " " + go.layer);
		
		switch(go.layer)
		{
		case m_iTriggerLayer:
			TriggerStateController barrier = go.GetComponent<TriggerStateController>();
			if(null != barrier)
			{
				int iBarrierID = barrier.ID;
				
				// A single game makes the activation locally, as a fake server message whose time
				// is now plus m_cfFallenOffset, rounded. An online game asks the server.
				if(m_bIsSingleGame)
				{
					NetProtocol.kG2C_ResActiveTrigger.usID = (ushort)iBarrierID;
					NetProtocol.kG2C_ResActiveTrigger.iTime = (int)Mathf.Round(Time.time + m_cfFallenOffset);
					
					Main.SetFakeMsg(NetProtocol.kG2C_ResActiveTrigger);
				}
				else
				{
					NetProtocol.kC2G_ReqActiveTrigger.usID = (ushort)iBarrierID;
    			    Main.m_kNetBase.SendGameMessage(NetProtocol.kC2G_ReqActiveTrigger);
				}
			}
			break;
		// Unless the main player is super, stores the barrier as the respawn point and applies
		// skill 1 to the main player.
		case m_iBarrierLayer:
			if(false == m_mainPlayer.IsSuper)
			{
				m_mainPlayer.SetRespownPoint(go);
			
				m_instance.UseSkill(1, m_mainPlayer.ID);
			}
			break;
		// Eatable objects are sorted by name prefix and destroyed after handling, whatever they
		// were.
		case m_iEatableLayer:
			if(go.name.StartsWith("prop"))
			{
				if(go.name.StartsWith("prop_fast"))
		    	{
			    	m_instance.UseSkill(2, m_mainPlayer.ID);
		    	}
		    	else if(go.name.StartsWith("prop_slow"))
		    	{
					// prop_slow targets every racer ahead of the main player. With none ahead, it
					// is used with target 0, which only plays the empty-target effect.
					bool bIsOver = false;
					
					if(null != m_arPlayer)
					{
						foreach(SeaPlayer player in m_arPlayer)
						{
							if(null != player && player.Y > m_mainPlayer.Y)
							{
								m_instance.UseSkill(3, player.ID);
								bIsOver = true;
							}
						}
					}
					
					if(false == bIsOver)
					{
						m_instance.UseSkill(3, (MsgBase.Long6)0);
					}
		    	}
				else if(go.name.StartsWith("prop_attack1"))
				{
					// prop_attack1 targets only the racer furthest ahead, and only if that racer
					// is ahead of the main player. On a tie, the first racer found is kept.
					float fSelfY = m_mainPlayer.Y;
					
					float fMaxY = fSelfY;
					int iOwnerIndex = -1;
					if(null != m_arPlayer)
					{
						for(int i=0;i<m_arPlayer.Length;++i)
						{
							if(null != m_arPlayer[i] && m_arPlayer[i].Y > fMaxY)
							{
								iOwnerIndex = i;
								fMaxY = m_arPlayer[i].Y;
							}
						}
					}
					
					if(iOwnerIndex != -1)
					{
						m_instance.UseSkill(4, m_arPlayer[iOwnerIndex].ID);
					}
					else
					{
						m_instance.UseSkill(4, (MsgBase.Long6)0);
					}
					
				}
			}
			else if(go.name.StartsWith("goal"))
			{
				Main.m_kNetBase.SendGameMessage(NetProtocol.kC2G_ResFinish);
			}
			else
			{
		        m_hud.GetGold(++iGold);
				
				NetProtocol.kC2G_ReqGetItem.btType = 1;
    			Main.m_kNetBase.SendGameMessage(NetProtocol.kC2G_ReqGetItem);
				
				EffectManager.GetEffect(eEffectName.GET_GOLD, m_mainPlayer.transform);
				
				AudioManager.Play(eAudioName.GOLD);
			}
		    
		    GameObject.Destroy(go);
			break;
		case m_iShockLayer:
			if(false == m_mainPlayer.IsSuper)
			{
				m_instance.UseSkill(6, m_mainPlayer.ID);
			}
			break;
		default:
			break;
		}
	}
	
	public override void LeaveItem (GameObject go)
	{
	    m_instance.LeaveItemNonStatic(go);       
	}
	
	public void LeaveItemNonStatic(GameObject go)
	{
		if(m_eState == eState.FINAL)
		{
			Debug.Log("FINAL");
			return;
		}
		
	}
	
	/// <summary>
	/// Searches all racers by ID, the main player included. Returns null when no racer has that ID.
	/// </summary>
	public SeaPlayer GetPlayer(MsgBase.Long6 uiID)
	{
		for(int i=0;i<m_arAllPlayer.Length; ++i)
		{
			if(null != m_arAllPlayer[i] && uiID == m_arAllPlayer[i].ID)
			{
				return m_arAllPlayer[i];
			}
		}
		return null;
	}
	
	public float GetMainPlayerInput()
	{
		return m_mainPlayer.Input;
	}
	
	public MsgBase.Long6 GetMainPlayerID()
	{
		return m_mainPlayer.ID;
	}
	
	public static float GetMainPlayerY()
	{
		return m_instance.m_mainPlayer.Y;
	}
	
	//---------------------------------------
	// send
	
	public void SendCharMove()
	{
		if(Time.time >= fCharMoveTime )
		{
			m_mainPlayer.SendC2G_CharPosi();
			fCharMoveTime = Time.time + fCharMoveRate;
		}
		
		// btWheel
		if (Mathf.Abs(m_btLastSignal - btWheel) > 5)
		{
			m_btLastSignal = btWheel;
			
			NetProtocol.kC2G_CharSpeed.btSpeed = btWheel;
			
			Main.m_kNetBase.SendGameMessage(NetProtocol.kC2G_CharSpeed);
		}
		
		byte btCmd = m_mainPlayer.GetCommand();
		
		if(btCmd != 0)
		{
			NetProtocol.kC2G_CharCommend.btCmd = btCmd;
            Main.m_kNetBase.SendGameMessage(NetProtocol.kC2G_CharCommend);
		}
	}
	
	/// <summary>
	/// Applies server speeds to other racers. The main player's own echo is ignored, and an ID
	/// without a racer in this scene is ignored too.
	/// </summary>
	public void SetInput(NetProtocol.G2C_CharSpeed data)
	{
		if(m_mainPlayer.ID != data.uiID)
		{
			SeaPlayer player = GetPlayer(data.uiID);
			
			// An ID without a racer in this scene is ignored.
			if(null != player)
				player.SetInput( data.btSpeed * 0.01f );
		}
	}
	
	public void SetCommend(NetProtocol.G2C_CharCommend data)
	{
		if(m_mainPlayer.ID != data.uiID)
		{
			SeaPlayer player = GetPlayer(data.uiID);
			
			if(null != player)
				player.SetCharCommend( data.btCmd);
		}
	}
	
	public void SetPosi(NetProtocol.G2C_CharPosi data)
	{
		if(m_mainPlayer.ID != data.uiID)
		{
			SeaPlayer player = GetPlayer(data.uiID);
		
			if(null != player)
				player.SetFixPosi(data);
		}
	}
	
	/// <summary>
	/// The first registration of an ID wins, and later ones are ignored.
	/// </summary>
	public void AddTriggerBarrier(TriggerStateController barrier)
	{
		if(false == m_dSlideBarrier.ContainsKey(barrier.ID))
		{
			if(barrier.ID > m_iMaxSlideBarrierIndex)
			{
				m_iMaxSlideBarrierIndex = barrier.ID ;
			}
			
			m_dSlideBarrier.Add(barrier.ID, barrier);
			
			Debug.Log(m_iMaxSlideBarrierIndex + " " + barrier.ID + " " + barrier);
		}
	}
	
	/// <summary>
	/// Converts the server's activation time to local time before activating. Unknown IDs are
	/// ignored.
	/// </summary>
	public void ActiveSlideBarrier(int iID, int iServerTime)
	{
		float fTime = ConvertServerTime(iServerTime);
		
		if(m_dSlideBarrier.ContainsKey(iID))
		{
			m_dSlideBarrier[iID].Active(fTime);
		}
	}
	
	/// <summary>
	/// Maps server time to Time.time by removing the server offset and adding the client offset.
	/// Example: server time 1000 with offsets 900 and 12.5 gives 112.5.
	/// </summary>
	public float ConvertServerTime(int iTime)
	{
		return (iTime - m_iServerTimeOffset) + m_fClientOffset;
	}
	
	private int m_iServerTimeOffset;
	public float m_fClientOffset;
	
	/// <summary>
	/// Sends a finishing racer to the goal spot for its rank. Out-of-range ranks, unknown racers
	/// and ranks already taken are ignored.
	/// </summary>
	public void OnGetFinish(NetProtocol.G2C_ReqFinish data)
	{
		if(null == data)
		{
			return;
		}
		
		if(data.btRank >= m_bIsGoalUsed.Length || data.btRank >= m_goalTrans.Length || data.btRank >= m_goalRootTrans.Length)
		{
			return;
		}
		
		SeaPlayer player = GetPlayer(data.uiID);
		
		if(null != player && false == m_bIsGoalUsed[data.btRank])
		{
			m_bIsGoalUsed[data.btRank] = true;
			player.OnFinish( m_goalTrans[data.btRank], m_goalRootTrans[data.btRank] );
		}
	}
	
	/// <summary>
	/// Plays a head-hit effect on the main player when another racer was hit, then applies skill 1
	/// to the hit racer after 0.2 seconds.
	/// </summary>
	public void OnHitSlideBarrier(NetProtocol.G2C_ResHitSlideBarrier data)
	{
		if(m_mainPlayer.ID != data.uiPlayerID)
		{
			EffectManager.GetEffect(eEffectName.HEAD_HIT, m_mainPlayer.transform);
		}
		
		ApplySkill(0.2f, 1, data.uiPlayerID, data.uiPlayerID);
	}
	
	/// <summary>
	/// Sends calories, shows the HUD finish, ends every racer and loads the result background.
	/// FINAL follows four seconds later through OnSwitchFinal.
	/// </summary>
	public void EndGame()
	{
		SendCaloriesResult();
		
		m_bIsEnd = true;
		m_hud.Finish();
		m_fStateEndTime = Time.time + 4;
		m_eState = eState.SWITCH_FINAL;
		
		foreach(SeaPlayer player in m_arAllPlayer)
		{
			if(null != player)
			{
				player.End();
			}
		}
		
		Object obj = Resources.Load("Prefab/ResultBG");
        Instantiate(obj);
	}
	
	/// <summary>
	/// Plays the main music, cheers every racer, hides all GUI, stops the camera following and
	/// moves the camera to (0, 0, 100).
	/// </summary>
	public void SetResult()
	{
		Main.g_pkMusicPlayer.Play(eMusicName.MUSIC_MAIN);
		
		foreach(SeaPlayer player in m_arAllPlayer)
		{
			if(null != player)
			{
				player.Hurray();
			}
		}
		
		GUIManager.DisableGUI();
		
		CameraFollow kCameraFollow = m_cam.gameObject.GetComponent<CameraFollow>();
		kCameraFollow.enabled = false;
		
		m_cam.transform.position = new Vector3(0, 0, 100);
	}
	
	/// <summary>
	/// Puts a racer at a screen point on the result view, at world z 90, then plays the win, loss
	/// or DUCE feedback. Sounds play only for the main player.
	/// </summary>
	public void SetPlayerResultPosi(uint uiID, float fX, float fY, bool bIsWin, bool bIsLoss)
	{
		SeaPlayer player = GetPlayer((MsgBase.Long6)(long)uiID);
		if(null != player)
		{
			Debug.Log("bIsWin " + bIsWin + " bIsLoss " + bIsLoss);
			
			Vector3 posi = m_cam.ScreenToWorldPoint( new Vector3(fX, fY, m_cam.nearClipPlane) );
			posi.z = 90;
			
			Debug.Log(posi);
			
			player.transform.position = posi;
			
			if(bIsWin)
			{
				// The object casts compare references and skip UnityEngine.Object's overloaded
				// equality.
				if((object)m_mainPlayer == (object)player)
				{
					AudioManager.Play(eAudioName.WIN);
				}
				
				player.Win();
				
				EffectManager.GetEffect(eEffectName.WIN, player.transform);
			}
			else if(bIsLoss)
			{
				if((object)m_mainPlayer == (object)player)
				{
					AudioManager.Play(eAudioName.LOSS);
				}
				player.Loss();
				
				
				EffectManager.GetEffect(eEffectName.LOSS, player.transform);
			}
			else if((object)m_mainPlayer == (object)player)
			{
				AudioManager.Play(eAudioName.DUCE);
			}
			
			Debug.Break();
		}
	}
	
	void OnDisable()
	{
		Main.g_pkMusicPlayer.Play(eMusicName.MUSIC_MAIN);
	}
	
	/// <summary>
	/// Sends calories truncated to a whole number, so 12.8 becomes 12.
	/// </summary>
	public void SendCaloriesResult()
	{
		Debug.Log("calories " + m_fCalories);
		NetProtocol.kC2G_CaloriesResult.usCalories = (ushort)m_fCalories;
		
		Main.m_kNetBase.SendGameMessage(NetProtocol.kC2G_CaloriesResult);
		
		Debug.Log(NetProtocol.kC2G_CaloriesResult.usCalories);
	}
	
	
	public override void FakeClientHitItem (GameObject go)
	{
	}
}
