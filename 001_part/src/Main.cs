/*
 * Bootstraps the app on one persistent object. Awake opens the network connection on two service
 * ports. Start, a coroutine, waits for the bike sensor device to report ready, then adds and
 * initialises the GUI, audio, language, effect, prop, map, music and input components in order and
 * shows the login GUI. Each frame, Update pulls at most one network message into a queue and
 * applies one queued message at a time to the game state. That message then sits in a single
 * static slot until GetNetMsg takes it, and nothing more is pulled or processed until then.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Net.Sockets;
using System.Collections.Generic;



public class Main : MonoBehaviour
{
    #region port
    /// <summary>
    /// Awake passes this main service port and the game service port to NetBase.Connect as one
    /// pair.
    /// </summary>
    public static readonly int LALA_MAIN_SERVICE = 15816;
    public static readonly int LALA_GAME_SERVICE = 15848;
    #endregion port

    public const int g_iRoomCountMax = 3;

    #region netbase
    /// <summary>
    /// Created in Awake and static so other code can send through it; OnDestroy disconnects it.
    /// </summary>
    public static NetBase m_kNetBase = null;

    public static GameController g_pkGameController { get { return m_pkGameController; } }
    private static GameController m_pkGameController = null;

    public static MusicPlayer g_pkMusicPlayer { get { return m_pkMusicPlayer; } }
    private static MusicPlayer m_pkMusicPlayer = null;

    /// <summary>
    /// Stays null until ConnectDorlaTro creates it, which is why Start, OnApplicationPause and
    /// OnDestroy check for null before using it.
    /// </summary>
    public static BikeSensorSystem2 g_pkMyBikeSystem { get { return m_pkMyBikeSystem; } }
    private static BikeSensorSystem2 m_pkMyBikeSystem = null;
    #endregion netbase

    public static Main m_instance = null;
    public static BikeInput g_bikeInput = null;

    private AndroidJavaClass m_dorlaTrosJavaClass;

    private void Awake()
    {
        // Awake runs before Start, so the connection is opened before device, GUI and protocol
        // setup begins.
        m_kNetBase = gameObject.AddComponent<NetBase> ();
        m_kNetBase.Connect (LALA_MAIN_SERVICE, LALA_GAME_SERVICE);
		m_kNetBase.EnableResolvePacket (false);
    }
    
    private IEnumerator Start()
    {
        Screen.sleepTimeout = UnityEngine.SleepTimeout.NeverSleep;
        m_instance = this;

        // Everything below waits until the bike system reports STATUS_OK, so no GUI or audio
        // exists before the device is ready.
        yield return StartCoroutine(ConnectDorlaTro());
		
		Handheld.ClearShaderCache ();

        // Keeps this object, and every component added to it below, alive across scene loads.
        DontDestroyOnLoad(gameObject);
        {
            // Each Init coroutine is awaited before the next component is added, so the components
            // are set up strictly one after another.
            GUIManager guiMan = gameObject.AddComponent<GUIManager>();
            yield return StartCoroutine(guiMan.Init());
        }
        {
            AudioManager audioMan = gameObject.AddComponent<AudioManager>();
            yield return StartCoroutine(audioMan.Init());
        }
        {
            Language lan = gameObject.AddComponent<Language>();
            yield return StartCoroutine(lan.Init(eLanguageType.CHINESE));
        }
        {
            gameObject.AddComponent<EffectManager>();
        }
        {
            gameObject.AddComponent<PropManager>();
        }
        { gameObject.AddComponent<MapDataManager>(); }
        {
            m_pkMusicPlayer = gameObject.AddComponent<MusicPlayer>();
            // Playback starts only if initialisation succeeded; on failure the component stays
            // attached but plays nothing.
            yield return StartCoroutine(m_pkMusicPlayer.Init("http://download.music.example:15890/egg"));
            if (m_pkMusicPlayer.IsInitSucceed())
            {
                m_pkMusicPlayer.Play(eMusicName.MUSIC_MAIN, 1.0f);
                Debug.LogWarning("music start");
            }
        }

        {
            g_bikeInput = gameObject.AddComponent<BikeInput>();
            g_bikeInput.enabled = true;
        }

        // Protocol setup runs after all components exist and before the login GUI is enabled.
        NetProtocol.InitProtocol();

        GUIManager.EnableGUI(eGUIName.DORLATRO_LOGIN);

        // ConnectDorlaTro has already created the system and enabled magnet control, so this
        // repeats that call.
        if (null != g_pkMyBikeSystem)
        {
            Debug.Log("######## Set SW Magnet ctrl true ######");
            g_pkMyBikeSystem.SWControlMagnetResist(true);
        }
    }

    /// <summary>
    /// Polls the device status once per frame until it reports STATUS_OK. For example,
    /// UNINITIALIZED for three frames and then OK takes three yields, enables software magnet
    /// control and sets resistance to 0 before the coroutine ends.
    /// </summary>
    private IEnumerator ConnectDorlaTro()
    {
        Debug.Log("start connecting molo sport");
        m_pkMyBikeSystem = gameObject.AddComponent<BikeSensorSystem2>();
        m_pkMyBikeSystem.InitDevice("YOUR_DEVELOPER_ID");
        int iStatus = 0;
        bool bSystemReady = false;
        while (!bSystemReady)
        {
            iStatus = m_pkMyBikeSystem.GetStatus();
            switch (iStatus)
            {
                // Each waiting status yields one frame and then polls again.
                case (int)BikeSensorSystem2.eBikeStatus.STATUS_UNINITIALIZED:
                    {
                        yield return null;
                        break;
                    }
                case (int)BikeSensorSystem2.eBikeStatus.STATUS_MISSING_TRACE_PERMISSION:
                    {
                        yield return null;
                        break;
                    }
                case (int)BikeSensorSystem2.eBikeStatus.STATUS_OK:
                    {
                        bSystemReady = true;

                        Debug.Log("######## Set SW Magnet ctrl true ######");
                        m_pkMyBikeSystem.SWControlMagnetResist(true);
                        m_pkMyBikeSystem.SetMagnetResist(0);
                        break;
                    }
                // A failed auth re-runs InitDevice and waits a frame, so the loop keeps retrying
                // without any retry limit.
                case (int)BikeSensorSystem2.eBikeStatus.STATUS_AUTH_NOT_PASSED:
                    {
                        Debug.LogError("DorlaTro Auth Failed, maybe due to network issue, restart bike system");
                        m_pkMyBikeSystem.InitDevice("YOUR_DEVELOPER_ID");
                        Debug.LogError("MyBikeSystem2 InitDevice Called.");
                        yield return null;
                        break;
                    }
            }
        }
    }

    void OnDisable()
    {
    }

    /// <summary>
    /// Magnet control is handed back before the system is stopped and destroyed, and the network is
    /// disconnected last.
    /// </summary>
    void OnDestroy()
    {
        if (null != m_pkMyBikeSystem)
        {
            Debug.Log("######## Set SW Magnet ctrl false ######");
            m_pkMyBikeSystem.SWControlMagnetResist(false);

            m_pkMyBikeSystem.StopAll();
            Destroy(m_pkMyBikeSystem);
        }

        if (null != m_kNetBase)
        {
            m_kNetBase.Disconnect();
        }
    }

    #region USE DORLATRO API
    #region DORLATRO DEFAULT FUNC
    /// <summary>
    /// Polls GetEvent on the Java class each frame until it returns 1; that case's continue skips
    /// the yield and goes straight to the loop test, which then ends the loop.
    /// </summary>
    private IEnumerator WaitDorlaTrosSystemReady()
    {
        m_dorlaTrosJavaClass = new AndroidJavaClass("dorlatros.api.DorlaTrosAPI");
        bool bSystemReady = false;
        while (!bSystemReady)
        {
            int iEventNo = m_dorlaTrosJavaClass.CallStatic<int>("GetEvent");
            switch(iEventNo)
            {
                case 1:
                    {
                        bSystemReady = true;
                        continue;
                    }
                default:
                    {
                        break;
                    }
          
            }
            yield return null;
        }

        Debug.Log ("@!!! MoLo Sports System Ready...");
    }
    #endregion

    #endregion

    /// <summary>
    /// Pausing turns software magnet control off, and resuming turns it back on; both branches skip
    /// the call when no bike system exists.
    /// </summary>
    private IEnumerator OnApplicationPause(bool paused) {
        Debug.LogWarning("OnApplicationPause " + paused);

        if( false == paused )
        {
            if (null != g_pkMyBikeSystem)
            {
                g_pkMyBikeSystem.SWControlMagnetResist(true);
            }

            yield break;
        }

        if (null != g_pkMyBikeSystem)
        {
            g_pkMyBikeSystem.SWControlMagnetResist(false);
        }
    }

    public enum eApplicationState
    {
        START,
        ACTIVATED,
        LOADING,
        BREAK_LOADING,
        IN_GAME,
        DEACTIVATED,
    }

    /// <summary>
    /// Set to ACTIVATED when the login reply is processed.
    /// </summary>
    private static eApplicationState g_eApplicationState = eApplicationState.START;

    private static MainPlayerDatabase m_database = new MainPlayerDatabase();

    bool mm_bShowMenu = false;
    public static MainPlayer m_mainPlayer;
    /// <summary>
    /// Holds the system time taken from the login reply.
    /// </summary>
    private static UInt32 uiSysTime = 0;

    public static GameData m_gameData = new GameData();

    /// <summary>
    /// Single-slot hand-off holding the last processed message until GetNetMsg takes it; while it
    /// is set, pulling and processing both stop.
    /// </summary>
    private static MsgBase m_msg = null;
    private static ENetEventID m_eNetEvent = ENetEventID.eNE_None;
    /// <summary>
    /// Public queue fed by UpdateNetMessage and by SetFakeMsg, drained one message per frame.
    /// </summary>
    public static Queue<MsgBase> m_qNetMsg = new Queue<MsgBase>();

    /// <summary>
    /// Pulling before processing lets a message fetched this frame be applied in the same frame.
    /// </summary>
    void Update()
    {
        UpdateNetMessage();
        ProcessNetMessage();
    }

    private static void UpdateNetMessage()
    {
        // While a message is parked, nothing is fetched, so incoming messages wait inside NetBase.
        if (null != m_msg){
            return;
        }

        // At most one message is moved per frame.
        MsgBase kNetCenterMsg = m_kNetBase.GetNCMessage();
        if (null != kNetCenterMsg)
        {
            m_qNetMsg.Enqueue(kNetCenterMsg);
        }
    }

    private static void ProcessNetMessage()
    {
        if(null == m_qNetMsg || m_qNetMsg.Count <= 0){
            return;
        }

        if (null != m_msg )
        {
            return;
        }

        // Only one message is handled per call, and only when the slot is empty.
        MsgBase msg = m_qNetMsg.Dequeue();
        if (null == msg) return;

        // Position, command and speed messages skip the detailed Log dump.
        if (msg.m_sType != (short)eNetProtocolType.G2C_CharPosi && msg.m_sType != (short)eNetProtocolType.G2C_CharCommend && msg.m_sType != (short)eNetProtocolType.G2C_CharSpeed)
        {
            Debug.Log("-- get msg " + (eNetProtocolType)msg.m_sType + " " + msg.m_sType + " " + m_msg);
            msg.Log();
        }
        Debug.Log("-- get msg " + (eNetProtocolType)msg.m_sType + " " + msg.m_sType + " " + m_msg);

        if(msg.m_sType == (short)eNetProtocolType.G2C_Login)
        {
            Debug.Log("!!!");
            g_eApplicationState = eApplicationState.ACTIVATED;
            // The as cast yields null on a type mismatch, so the login data and time are stored
            // only after the null check.
            NetProtocol.kG2C_Login = msg as NetProtocol.G2C_Login;
            if (null != NetProtocol.kG2C_Login)
            {
                m_database.SetLoginData(NetProtocol.kG2C_Login);
                uiSysTime = NetProtocol.kG2C_Login.uiSysTime;
                Debug.Log("@@@" + uiSysTime);
            }
        }
        else if (msg.m_sType == (short)eNetProtocolType.Res_ErrCode)
        {
            // Unlike the login branch, these branches pass the as cast result straight to their
            // handlers without a null check.
            GUIManager.ShowError(msg as NetProtocol.Res_ErrCode);
        }
        else if (msg.m_sType == (short)eNetProtocolType.G2C_ResEnterGame)
        {
            m_gameData.SetResEnterGame(msg as NetProtocol.G2C_ResEnterGame);
        }
        else if (msg.m_sType == (short)eNetProtocolType.G2C_MatchSucc)
        {
            m_gameData.SetMatchSucc(msg as NetProtocol.G2C_MatchSucc);
        }
        else if (msg.m_sType == (short)eNetProtocolType.G2C_PlyEnter)
        {
            m_gameData.SetPlyEnter(msg as NetProtocol.G2C_PlyEnter);
        }
		else if(msg.m_sType == (short)eNetProtocolType.G2C_PlyEnterFake)
		{
			m_gameData.SetPlyEnterFake(msg as NetProtocol.G2C_PlyEnterFake);
		}
        else if (msg.m_sType == (short)eNetProtocolType.G2C_PlyLeave)
        {
            m_gameData.SetPlyLeave(msg as NetProtocol.G2C_PlyLeave);
        }
        else if (msg.m_sType == (short)eNetProtocolType.G2C_StartGame)
        {
            m_gameData.SetStartGame(msg as NetProtocol.G2C_StartGame);
        }
        else if (msg.m_sType == (short)eNetProtocolType.G2C_Result)
        {
            m_gameData.SetResult(msg as NetProtocol.G2C_Result);
        }
		
        // Every dequeued message is parked here, including types that no branch above handled.
        m_msg = msg;
    }
	
	/// <summary>
	/// Null is ignored; other messages join the queue behind any real ones and are processed the
	/// same way.
	/// </summary>
	public static void SetFakeMsg(MsgBase msg)
	{
		if(null == msg)
		{
			return;
		}
		
		msg.Log();
        m_qNetMsg.Enqueue(msg);
	}

    /// <summary>
    /// Read-and-clear: returns null when nothing is parked, and clearing the slot lets the next
    /// message be processed.
    /// </summary>
    public static MsgBase GetNetMsg()
    {
        MsgBase msg = m_msg;
        m_msg = null;
        return msg;
    }

	/// <summary>
	/// Returns the stored event and resets it to eNE_None, so each event is returned once.
	/// </summary>
	public static ENetEventID GetEventU()
	{
		ENetEventID eEvent = m_eNetEvent;
		m_eNetEvent = ENetEventID.eNE_None;
		return eEvent;
	}
	
	#region game
	public static void ReqEnterGame()
	{
        // The level type comes from the stored game type cast to a byte, so SetGameType must be
        // called before this request is sent.
        NetProtocol.kC2G_ReqEnterGame.btLevelType = (byte)m_gameData.GetType();
		m_kNetBase.SendGameMessage(NetProtocol.kC2G_ReqEnterGame);
	}

    public static void SetGameController(GameController cont)
    {
        m_pkGameController = cont;
    }

    public static void SetGameType(eGameType eType)
    {
        Debug.LogWarning("SetGameType " + eType);
        m_gameData.SetType(eType);
    }

    public static eGameType GetGameType()
    {
        return m_gameData.GetType();
    }
	
	public static bool IsGetStart(){
		return m_gameData.IsGetStart();
	}
	
	
	/// <summary>
	/// Every out value is read from the shared game data at call time.
	/// </summary>
	public static void GetGameData(out Int32 iTime, out Single fClientTime, out Int32 iStartTime, out Int32 iEndTime, out int iSpd, out MsgBase.Long6[] uiIDArray){
		iTime = m_gameData.GetSystemTime();
		iStartTime = m_gameData.GetStartTime();
		iEndTime = m_gameData.GetEndTime();
		fClientTime = m_gameData.GetClientTime();
		iSpd = m_gameData.GetSpeed();
		uiIDArray = m_gameData.GetIDArray();
	}
	
	public static bool IsFakeClient(){
		return m_gameData.IsFakeClient();
	}
	
	public static NetProtocol.G2C_PlyEnter[] GetRoomPlayer(){
		return m_gameData.GetRoomPlayer();
	}

    public static int GetRoomPlayerIndex(MsgBase.Long6 uiID)
    {
        return m_gameData.GetRoomPlayerIndex(uiID);
    }

    /// <summary>
    /// If uiID matches the main player's ID, the name comes from the player database; any other ID
    /// is looked up in the game data.
    /// </summary>
    public static string GetUserName(MsgBase.Long6 uiID)
    {
        if(uiID == Main.GetMainPlayerID())
        {
            return Main.GetMainPlayerName();
        }

       return m_gameData.GetUserName(uiID);
    }
	#endregion
	
    #region Database
    public static MainPlayerDatabase Database { get { return m_database; } }

    public static UInt16 GetMapID()
    {
        return m_gameData.GetMapID();
    }

    public static UInt32 GetTotalPlay()
    {
        return m_gameData.GetTotalPlay();
    }

    public static UInt32 GetWinPlay()
    {
        return m_gameData.GetWinPlay();
    }

    public static UInt16 GetHighScore()
    {
        return m_gameData.GetHighScore();
    }

    public static MsgBase.Long6 GetMainPlayerID()
    {
        return m_database.GetMainPlayerID();
    }

    public static string GetMainPlayerName()
    {
        return m_database.GetMainPlayerName();
    }

    public static void GetResult(out int[] iScore,  out MsgBase.Long6[] uiID)
    {
        m_gameData.GetResult(out iScore, out uiID);
    }
    #endregion

    /// <summary>
    /// PlayerPrefs.Save writes the change to storage immediately, and the key and value are logged.
    /// </summary>
    public static void SavePersistString(string szKey, string szValue)
    {
        PlayerPrefs.SetString(szKey, szValue);
        PlayerPrefs.Save();
        Debug.Log("save " + szKey + " " + szValue);
    }

    public static string LoadPersistString(string szKey)
    {
        return PlayerPrefs.GetString(szKey);
    }
}
