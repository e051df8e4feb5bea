/*
 * Runs one round of a race along three ropes, in which a rider's progress is its Y value. It waits
 * for a start, walks the riders in, counts down, reads the bike's wheel and buttons each frame,
 * and ends with a result screen. Update takes one network message per frame and dispatches it,
 * then runs the step for the current eState, moving from WAIT_READY to READY, NORMAL, SWITCH_FINAL
 * and FINAL. Server times go through ConvertServerTime, whose offsets are read in InitGame, so
 * InitGame must run before timed messages are handled. In single play the opponent at
 * m_arPlayer[0] is driven by a FakeClientController, and events meant for the server are queued
 * with Main.SetFakeMsg so they return through Update as if the server had answered. Skills,
 * barrier hits and slime share the static m_instance and the static resistance timer for the bike.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 大绳
/// </summary>
public class RopeController : GameController
{
    ////主角状态
    public enum eState
    {
        /// <summary>
        /// Held until a start is known. Update runs no step for it, and InitGame moves the state on
        /// to READY.
        /// </summary>
        WAIT_READY,
        READY,
        NORMAL,
        SWITCH_FINAL,
        FINAL,
        DIE,
        /// <summary>
        /// OnGUI still draws the countdown in HURT, but Update's state switch has no branch for it,
        /// so no per-frame game step runs while in it.
        /// </summary>
        HURT,
    }
    /// <summary>
    /// 人物角色移动速度
    /// </summary>
    public const float m_cfCharMoveRate = 5.0f;
    /// <summary>
    /// 人物角色移动速度
    /// </summary>
    public const float m_cfCharMoveAboutEndRate = 0.1f;
    /// <summary>
    /// 人物角色移动命令数
    /// </summary>
    public const int iCharMoveCommandCount = 2;
    /// <summary>
    /// 移动命令间隔
    /// </summary>
    public const float fCharMoveCommandRate = 2.5f;
	/// <summary>
	/// 最小滚轮值（使够了最少的踩踏动力）
	/// </summary>
	public const float m_cfMinWheel = 0.07f;
    /// <summary>
    /// 踩下踏板的时间
    /// </summary>
    private const float m_fSetStemInterval = 0.2f;
    /// <summary>
    /// 重生后置灰时间
    /// </summary>
    private const float m_cfRespawnInterval = 2.0f;
    /// <summary>
    /// 受击状态时间
    /// </summary>
    private const float m_cfHurtInterval = 0.5f;
    /// <summary>
    /// 摔落偏移值
    /// </summary>
    public const float m_cfFallenOffset = 1.0f;

    /// <summary>
    /// 拦截层
    /// </summary>
    public const int m_iBarrierLayer = 8;
    /// <summary>
    /// 可吃层
    /// </summary>
    public const int m_iEatableLayer = 9;
    /// <summary>
    /// 地面层
    /// </summary>
    public const int m_iGroundLayer = 10;
    /// <summary>
    /// 心脏物品层
    /// </summary>
    public const int m_iHeartLayer = 11;
    /// <summary>
    /// 传送门层
    /// </summary>
    public const int m_iGateLayer = 12;
    /// <summary>
    /// 触发层
    /// </summary>
    public const int m_iTriggerLayer = 13;
    /// <summary>
    /// 地面标志
    /// </summary>
    public const int m_iGroundMask = (1 << m_iBarrierLayer) | (1 << m_iEatableLayer) | (1 << m_iHeartLayer) | (1 << m_iGateLayer);
    /// <summary>
    /// 人物角色移动计时
    /// </summary>
    public float fCharMoveTime = 0f;
    /// <summary>
    /// 调整角色移动速度
    /// </summary>
	private bool m_bIsAboutEnd = false;
	/// <summary>
    /// 游戏类型
    /// </summary>
    private eGameType m_eType;
	/// <summary>
	/// 游戏UI
	/// </summary>
	private GUIGameHud m_hud;
	/// <summary>
	/// 得到的金币
	/// </summary>
	private int m_iGold;
	/// <summary>
	/// 上次的滚轮数据
	/// </summary>
	private byte m_btLastSignal;
    /// <summary>
    /// 游戏状态
    /// </summary>
    private eState m_eState;

    /// <summary>
    /// Shortest time, in seconds, that a hit keeps the bike's magnetic resistance raised. UseSkill
    /// and ApplySkill raise m_fMaxMagnetDuration to this value but never lower a longer one.
    /// </summary>
    protected static readonly float MAX_MAGNET_RESIST_TIME = 2.0f;

    /// <summary>
    /// Static countdown, in seconds, for the raised resistance. Update subtracts Time.deltaTime and
    /// sets the resistance back to 0 on the frame it reaches zero or below. Slime sets it to 200000
    /// (2 × 100000) so it does not run out inside the slime, and LeaveItem clears it.
    /// </summary>
    private static float m_fMaxMagnetDuration = 0.0f;

    /// <summary>
    /// X position of each rope; the array index is the rope index carried in messages.
    /// AddSlideBarrier places barriers with it, and GetXRopeIndex and GetPreciseXRopeIndex map an X
    /// back to an index.
    /// </summary>
    public static float[] m_arfRopeX = new float[] { 11.22f, 0.184f, -10.880f };

	/// <summary>
	/// 滚轮信号
	/// </summary>
	private float m_fWheel;
	/// <summary>
	/// 踏杆信号
	/// </summary>
	private float m_fStem;
    /// <summary>
    /// 设置踩踏板信号时间
    /// </summary>
    private float m_fSetStemTime;
    /// <summary>
    /// 上次的滚轮数据
    /// </summary>
    private byte btWheel;
    /// <summary>
    /// 停止操作开始时间
    /// </summary>
    private float m_fWaitEndTime = 0;
    /// <summary>
    /// 用于同步屏幕后的结束时间
    /// </summary>
    private float m_fStateEndTime;
	/// <summary>
	/// 是否在移动
	/// </summary>
	private bool bIsGo;

    /// <summary>
    /// 单例
    /// </summary>
    private static RopeController m_instance;
    /// <summary>
    /// 滑动障碍的最大ID
    /// </summary>
    protected int m_iMaxSlideBarrierIndex;

    /// <summary>
    /// Trigger滑行障碍店
    /// </summary>
    public GameObject m_triggerSlideGo;
    /// <summary>
    /// 移动障碍的物体
    /// </summary>
    public GameObject m_moveBarrierGo;
    /// <summary>
    /// 垂直移动障碍的物体
    /// </summary>
    public GameObject m_moveBarrierVerticleGo;
    /// <summary>
    /// 能增长的障碍
    /// </summary>
    public GameObject m_growBarrierGo;
    /// <summary>
    /// 玩家物体的父类
    /// </summary>
    public GameObject playerGO;
    /// <summary>
    /// 滑动障碍预设
    /// </summary>
    public GameObject slideBarrierPerfab;
    /// <summary>
    /// 玩家数组
    /// </summary>
    public GameObject[] m_arPlayerGO;
    /// <summary>
    /// 起跑线开始时间
    /// </summary>
    public float m_fStartX;
	/// <summary>
	/// 剩余时间
	/// </summary>
	private float m_fTimeLeft;
	/// <summary>
	/// 是否有结果
	/// </summary>
	private bool m_bIsGetResult;
	/// <summary>
	/// 是否结束
	/// </summary>
	private bool m_bIsEnd;
    /// <summary>
    /// 是否接收开始
    /// </summary>
    private bool bIsGetStart;
    /// <summary>
    /// 开始时间
    /// </summary>
    private float m_fStartTime = 9999;
    /// <summary>
    /// 开始的时间长度
    /// </summary>
    private float m_fStartTimeLength = 9999;
    /// <summary>
    /// 结束时间
    /// </summary>
    private float m_fEndTime = 9999;
    /// <summary>
    /// 主摄像机
    /// </summary>
    private Camera m_cam;

    /// <summary>
    /// The local rider. It is set only in InitGame after a start is known, so handlers that read it
    /// depend on InitGame having reached that point.
    /// </summary>
    private RopePlayer m_mainPlayer;
    /// <summary>
    /// 道具物体
    /// </summary>
    protected Dictionary<int, SlideBarrier> m_dSlideBarrier = new Dictionary<int, SlideBarrier>();
    /// <summary>
    /// 玩家数组
    /// </summary>
    private RopePlayer[] m_arPlayer;
	/// <summary>
	/// 所有玩家的数组（包括主角）
	/// </summary>
	private RopePlayer[] m_arAllPlayer;
    /// <summary>
    /// Waiting X of each rider, indexed like m_arAllPlayer, with opponents first and the local
    /// rider last. The four entries cover at most four riders in all.
    /// </summary>
    public float[] m_arfWaitReadyX = new float[] { 36.5f, 31.5f, 26.5f, 21.5f };
    /// <summary>
    /// 服务器时间偏移
    /// </summary>
    private int m_iServerTimeOffset;
    /// <summary>
    /// 客户端的时间偏移 [服务器时间= Time.time - m_iClientOffset - m_iServerTimeOffset；客户端时间 = Time.time - m_fClientOffset]
    /// </summary>
    public float m_fClientOffset;
    /// <summary>
    /// 伪客户端的控制器
    /// </summary>
    private FakeClientController m_fakeClientController;
    /// <summary>
    /// 是否显示右转提示
    /// </summary>
    private bool m_bIsShowRightTurnNote = true;
    /// <summary>
    /// 是否显示左转提示
    /// </summary>
    private bool m_bIsShowLeftTurnNote = true;

    /// <summary>
    /// 构造函数
    /// </summary>
    private void Awake()
    {
        // Cleared so that InitGame waits for either Main.IsGetStart or a G2C_StartGame message.
        bIsGetStart = false;
        Main.SetGameController(this);
        m_instance = this;
        // Both this class's static and the base GameController static point here. LeaveGame and
        // ApplySkill are static and reach the round through m_instance.
        GameController.m_instance = this;

        m_eState = eState.WAIT_READY;
        m_bIsEnd 
            = m_bIsGetResult 
            = false;

        // The component starts disabled, so Update does not run. OnEnable, which runs InitGame,
        // waits until something enables the component.
        enabled = false;
    }

    /// <summary>
    /// 可用时
    /// </summary>
    private void OnEnable()
    {
        if (null != Main.g_pkMyBikeSystem)
        {
            // The resistance control is switched on and set to 0, so the round begins with no
            // extra load on the bike.
            Main.g_pkMyBikeSystem.SWControlMagnetResist(true);
            Main.g_pkMyBikeSystem.SetMagnetResist(0);
        }

        Debug.LogError("------------ wait start ------------");
		GUIManager.EnableGUI(eGUIName.GAME_HUD, null, null, false, true);
        GameObject go = GameObject.Find("Main Camera");
        m_cam = go.GetComponent<Camera>();
        m_cam.enabled = true;
        // Scene barriers are registered before InitGame, so their IDs are known when activation or
        // hit messages arrive.
        EnableSlideBarrier();
        m_instance = this;
        // InitGame can return early and leave the state at WAIT_READY. Update calls it again when
        // G2C_StartGame arrives.
        InitGame();
    }

    /// <summary>
    /// Registers every SlideBarrier under m_triggerSlideGo through AddTriggerBarrier, which also
    /// raises m_iMaxSlideBarrierIndex to the largest ID found.
    /// </summary>
    protected void EnableSlideBarrier()
    {
        if (null != m_triggerSlideGo)
        {
            SlideBarrier[] arBarrier = m_triggerSlideGo.GetComponentsInChildren<SlideBarrier>();
            foreach(SlideBarrier b in arBarrier)
            {
                AddTriggerBarrier(b);
            }
        }
    }

    /// <summary>
    /// 初始化游戏
    /// </summary>
    private void InitGame()
    {
        Main.g_pkMusicPlayer.Play(eMusicName.MUSIC_GAME_1);
        m_eType = Main.GetGameType();
        m_iGold = 0;
        m_fSetStemTime = 0.0f;
        btWheel = 0;
        m_fStateEndTime = 0;
		bIsGo = false;
        if (null == playerGO)
        {
            playerGO = GameObject.Find("MainPlayer");
        }
        m_hud = GUIManager.GetGUI("GUIGameHud") as GUIGameHud;
        // Once set, the flag stays true, so a repeat call from Update keeps it even if
        // Main.IsGetStart returns false.
        bIsGetStart = bIsGetStart || Main.IsGetStart();

        // Without a start, the controller stays in WAIT_READY. Update calls InitGame again when
        // G2C_StartGame arrives.
        if (!bIsGetStart)
        {
            Debug.Log("false == bIsGetStart " + enabled);
            return;
        }

        //组装数据
        MsgBase.Long6 playerID = Main.GetMainPlayerID();
        int iStartTime;
        int iEndTime;
        int iMaxSpeed;
        MsgBase.Long6[] uiIDArray;
        // Fills both offsets used by ConvertServerTime, the start and end times in server time,
        // and the opponents' IDs.
        Main.GetGameData(out m_iServerTimeOffset, out m_fClientOffset, out iStartTime, out iEndTime, out iMaxSpeed, out uiIDArray);
        // Taken from Main.IsFakeClient. It is cleared further down if no simulated opponent can be
        // set up.
        m_bIsSingleGame = Main.IsFakeClient();
        // The max speed read from game data is replaced by 30 before it is passed to every rider.
        iMaxSpeed = 30;

        // These values mark that there is no start yet. The local start and end are reset, and the
        // state stays as it was.
        if (iStartTime == 9999 || iEndTime == 99999)
        {
            //这不是启动
            m_fStartTime = 9999;
            m_fEndTime = 99999;
            Debug.Log("get no start");
            return;
        }

        Debug.Log("Time.time " + Time.time
            + "\n m_iServerTimeOffset " + m_iServerTimeOffset
            + "\n m_fClientOffset " + m_fClientOffset
            + "\n iStartTime " + iStartTime + "\t m_fStartTime " + m_fStartTime
            + "\n iEndTime " + iEndTime + "\t m_fEndTime " + m_fEndTime + "\t m_bIsSingleGame " + m_bIsSingleGame);

        // Converts to local Time.time. Example: with m_iServerTimeOffset 1000, m_fClientOffset 3.5
        // and iStartTime 1010, the result is 1010 - 1000 + 3.5 = 13.5.
        m_fStartTime = ConvertServerTime(iStartTime);
        // Countdown length as seen at this moment. The HUD below receives the same difference.
        m_fStartTimeLength = m_fStartTime - Time.time;
        m_fEndTime = ConvertServerTime(iEndTime);
        Debug.Log("Time.time " + Time.time
            + "\n m_fStartTime " + m_fStartTime
            + "\n m_fEndTime " + m_fEndTime);

        // Set to five seconds before the converted end time.
        m_fWaitEndTime = m_fEndTime - 5;
        Debug.Log("Main " + playerID);

        if (m_arPlayer != null)
        {
            Debug.Log(m_arPlayer.Length);
        }
        else
        {
            Debug.Log("m_arPlayer null");
        }
        if (uiIDArray != null)
        {
            Debug.Log(uiIDArray.Length);
        }
        else
        {
            Debug.Log("uiIDArray null");
        }

        //读玩家数据
        int iPlayerCount = uiIDArray.Length;
        // One extra slot holds the local rider, who always goes last, at index iPlayerCount.
        int iAllPlayerCount = iPlayerCount + 1;
        m_arAllPlayer = new RopePlayer[iAllPlayerCount];
        if (iPlayerCount > 0)
        {

            // Opponents take the RopePlayer of m_arPlayerGO in order, so m_arPlayerGO needs at
            // least as many entries as there are IDs.
            m_arPlayer = new RopePlayer[iPlayerCount];
            for (int i = 0; i < iPlayerCount; ++i)
            {
                m_arPlayer[i] = m_arPlayerGO[i].GetComponent<RopePlayer>();
                m_arAllPlayer[i] = m_arPlayer[i];
				// Every player starts at height 0.1.
				m_arPlayer[i].Y = 0.1f;
                m_arPlayer[i].ID = uiIDArray[i];
                m_arPlayer[i].SetMaxSpeed(iMaxSpeed);
            }

            // Rider objects beyond the number of IDs received are deactivated together with their
            // children.
            if (iPlayerCount < m_arPlayerGO.Length)
            {
                for (int i = iPlayerCount; i < m_arPlayerGO.Length; ++i)
                {
                    m_arPlayerGO[i].SetActiveRecursively(false);
                }
            }
        }


        //主角状态，这个读服务器数据
        m_mainPlayer = playerGO.GetComponent<RopePlayer>();
        // With the local rider last, each opponent has the same index in m_arPlayer and
        // m_arAllPlayer.
        m_arAllPlayer[iPlayerCount] = m_mainPlayer;
        m_mainPlayer.Y = 0.1f;
        m_mainPlayer.ID = playerID;
        m_mainPlayer.SetMaxSpeed(iMaxSpeed);

        //显示左右转弯
        m_bIsShowRightTurnNote = false;
        m_mainPlayer.ShowRightTurnNote(m_bIsShowRightTurnNote);
        m_bIsShowLeftTurnNote = false;
        m_mainPlayer.ShowLeftTurnNote(m_bIsShowLeftTurnNote);

        for (int i = 0; i < iAllPlayerCount; i++)
        {
            // Example with two opponents: they start at 36.5 and 31.5 and the local rider at 26.5.
            // OnReadyUpdate then walks each rider toward m_fStartX.
            m_arAllPlayer[i].X = m_arfWaitReadyX[i];
        }

        // Single play needs opponent 0 to exist. That opponent gets a FakeClientController, which
        // is given the opponent, the local rider, the map ID and the local start time.
        if (m_bIsSingleGame && null != m_arPlayer && m_arPlayer.Length > 0 && null != m_arPlayer[0])
        {
            Debug.Log(m_bIsSingleGame);
            m_fakeClientController = m_arPlayer[0].gameObject.AddComponent<FakeClientController>();
            m_fakeClientController.SetData(m_arPlayer[0], m_mainPlayer, Main.GetMapID(), m_fStartTime);
        }
        else
        {
            // With no simulated opponent left in the room, the race is not played as single play.
            m_bIsSingleGame = false;
        }



        Debug.LogError("------------ ready game ------------");
        // The HUD gets the countdown length in seconds. The state becomes READY, so Update starts
        // calling OnReadyUpdate.
        m_hud.Ready(m_fStartTime - Time.time);
        m_eState = eState.READY;
    }

    /// <summary>
    /// 开始游戏
    /// </summary>
    private void StartGame()
    {
        // Calories count from zero at the go signal. This discards what CheckBikeInput added
        // during READY.
        m_fCalories = 0.0f;
        m_hud.Go();
        Debug.LogError("------------ start game ------------");
        AudioManager.Play(eAudioName.GO);
        // Moving, vertical and growing barriers are enabled only here, so they stay still during
        // the countdown.
        if (null != m_moveBarrierGo)
        {
            MoveBarrier[] arMoveBarrier = m_moveBarrierGo.GetComponentsInChildren<MoveBarrier>();
            foreach (MoveBarrier o in arMoveBarrier)
            {
                o.enabled = true;
            }
        }

        if (null != m_moveBarrierVerticleGo)
        {
            MoveBarrierVerticle[] arMoveBarrierVerticle = m_moveBarrierVerticleGo.GetComponentsInChildren<MoveBarrierVerticle>();
            foreach (MoveBarrierVerticle o in arMoveBarrierVerticle)
            {
                o.enabled = true;
            }
        }


        if (null != m_growBarrierGo)
        {
            GrowBarrier[] arMoveBarrier = m_growBarrierGo.GetComponentsInChildren<GrowBarrier>();
            foreach (GrowBarrier o in arMoveBarrier)
            {
                o.enabled = true;
            }
        }

        m_mainPlayer.StartGame();
        m_mainPlayer.Go(true);
        m_bIsShowRightTurnNote = true;
        m_bIsShowLeftTurnNote = true;
        m_mainPlayer.ShowRightTurnNote(m_bIsShowRightTurnNote);
        m_mainPlayer.ShowLeftTurnNote(m_bIsShowLeftTurnNote);
        if (null != m_arPlayer)
        {
            foreach (RopePlayer o in m_arPlayer)
            {
                if (null != o)
                {
                    // Riders not yet started during the walk-in are started here. Riders whose
                    // component is already enabled are only told to go.
                    if (!o.enabled)
                    {
                        o.StartGame();
                    }
                    o.Go(true);
                }
            }
        }

        // m_fakeClientController exists whenever this flag is true, because InitGame clears the
        // flag when the controller could not be created.
        if (m_bIsSingleGame)
        {
            m_fakeClientController.StartGame();
        }

        m_eState = eState.NORMAL;
    }

    /// <summary>
    /// 当视图渲染时
    /// </summary>
    private void OnGUI()
    {
        switch (m_eState)
        {
            case eState.NORMAL:
            case eState.HURT:
                // Drawn for the last six seconds. The cast truncates, so 5.9 seconds left shows 5.
                if (m_fTimeLeft <= 6.0f)
                {
                    m_hud.DrawCountDown((int)m_fTimeLeft);
                }
                break;

        }
    }
    /// <summary>
    /// 渲染前的每帧
    /// </summary>
    private void Update()
    {
        //网络消息包
        MsgBase kMsg = Main.GetNetMsg();
        // Only one network message is taken per frame. It is dispatched by type before the state
        // step runs.
        if (null != kMsg)
        {
            // G2C_StartGame reruns InitGame with bIsGetStart forced on.
            if (kMsg.m_sType == (short)eNetProtocolType.G2C_StartGame)
            {
                bIsGetStart = true;
                Debug.Log("[RopeController] G2C_StartGame");
                InitGame();
            }else if(kMsg.m_sType == (short)eNetProtocolType.G2C_ApplySkill)
            {
                NetProtocol.kG2C_ApplySkill = kMsg as NetProtocol.G2C_ApplySkill;
                // A stomp (skill 1) cast by the local rider was already applied with no delay in
                // UseSkill. Its echo is skipped so it does not land twice.
                if (NetProtocol.kG2C_ApplySkill.btSkill == 1 && m_mainPlayer.ID == NetProtocol.kG2C_ApplySkill.uiSourceID)
                {
                    //自己踩踏，本地已处理
                }
                else
                {
                    // Skills from other riders land after m_fSetStemInterval, which is 0.2
                    // seconds.
                    ApplySkill(m_fSetStemInterval, NetProtocol.kG2C_ApplySkill.btSkill, NetProtocol.kG2C_ApplySkill.uiSourceID, NetProtocol.kG2C_ApplySkill.TargetID);
                }
            }
            else if(kMsg.m_sType == (short)eNetProtocolType.G2C_CharPosi)
            {
                SetPosi(kMsg as NetProtocol.G2C_CharPosi);
            }
            else if (kMsg.m_sType == (short)eNetProtocolType.G2C_ResActiveTrigger)
            {
                NetProtocol.kG2C_ResActiveTrigger = kMsg as NetProtocol.G2C_ResActiveTrigger;
                ActiveSlideBarrier(NetProtocol.kG2C_ResActiveTrigger.usID, NetProtocol.kG2C_ResActiveTrigger.iTime);
            }
            else if(kMsg.m_sType == (short)eNetProtocolType.G2C_ResHitSlideBarrier)
            {
                OnHitSlideBarrier(kMsg as NetProtocol.G2C_ResHitSlideBarrier);
            }
            else if (kMsg.m_sType == (short)eNetProtocolType.G2C_CharSpeed)
            {
                SetInput(kMsg as NetProtocol.G2C_CharSpeed);
            }
            else if(kMsg.m_sType == (short)eNetProtocolType.G2C_CharCommend)
            {
                SetCommend(kMsg as NetProtocol.G2C_CharCommend);
            }
            else if(kMsg.m_sType == (short)eNetProtocolType.G2C_ResAddSlideBarrier)
            {
                AddSlideBarrier(kMsg as NetProtocol.G2C_ResAddSlideBarrier);
            }
            else if(kMsg.m_sType == (short)eNetProtocolType.G2C_Result)
            {
                // A result that arrives before FINAL is only flagged. OnSwitchFinalUpdate shows it
                // once the four-second end phase is over.
                if (m_eState == eState.FINAL)
                {
                    SetResult();
                }
                else
                {
                    m_bIsGetResult = true;
                }
            }
        }

        switch (m_eState)
        {
            case eState.WAIT_READY:
                break;

            case eState.READY:
                OnReadyUpdate();
                break;

            case eState.NORMAL:
                InGameUpdate();
                break;

            case eState.SWITCH_FINAL:
                OnSwitchFinalUpdate();
                break;

            case eState.FINAL:

                break;

        }

        // Runs in every state, so raised resistance still wears off after the round ends.
        if (m_fMaxMagnetDuration > 0.0f)
        {
            m_fMaxMagnetDuration -= Time.deltaTime;

            if(m_fMaxMagnetDuration <= 0.0f && null != Main.g_pkMyBikeSystem)
            {
                Main.g_pkMyBikeSystem.SetMagnetResist(0);
            }
        }
        // Runs every frame, including before the start, and keeps m_fTimeLeft current for OnGUI.
        UpdateHud();
    }

    /// <summary>
    /// 准备状态更新
    /// </summary>
    protected void OnReadyUpdate()
    {
        // The countdown ends at the converted start time, whatever the frame rate.
        if (Time.time >= m_fStartTime)
        {
            Debug.LogError(m_fStartTime + " " + Time.time);
            StartGame();
        }
        else
        {
            //播放角色动画
            float fDelta = 20 * Time.deltaTime;
            for (int i = 0; i < m_arAllPlayer.Length; i++)
            {
                if (!m_arAllPlayer[i].enabled)
                {
                    m_arAllPlayer[i].X -= fDelta;
                    if (m_arAllPlayer[i].X <= m_fStartX)
                    {
                        m_arAllPlayer[i].StartGame();
                    }
                }
            }
        }

        // Input is read during the countdown too, so the exit dialog and steering work before the
        // go signal.
        CheckBikeInput();
    }

    /// <summary>
    /// Runs one frame of racing. It checks for the end of time, switches the local run animation at
    /// the wheel threshold, passes input to the rider, sends position, speed and commands, and then
    /// reads input for the next frame.
    /// </summary>
    protected void InGameUpdate()
    {
        //1.游戏时间终止
        if (Time.time >= m_fEndTime)
        {
            //单机模式
            if (m_bIsSingleGame)
            {
                // In single play no server reports the opponent's score, so it is sent from here.
                // The score is the fake client's gold, or the opponent's height in tenths: Y 23.46
                // gives 235.
                switch (m_eType)
                {
                    case eGameType.ROPE_GOLD:
                        NetProtocol.kC2G_ResultFake.iScore = m_fakeClientController.m_iGold;
                        break;
                    case eGameType.ROPE_DISTANCE:
                        if (null != m_arPlayer[0])
                        {
                            NetProtocol.kC2G_ResultFake.iScore = Mathf.RoundToInt(m_arPlayer[0].Y * 10);
                        }
                        else
                        {
                            NetProtocol.kC2G_ResultFake.iScore = 0;
                        }
                        break;
                }
                Main.m_kNetBase.SendGameMessage(NetProtocol.kC2G_ResultFake);
            }
            NetProtocol.kC2G_ResultFake.Log();
            Debug.LogWarning("--------- time's up ----------");
            EndGame();
        }
        //2.动画控制
        if (m_fWheel > m_cfMinWheel)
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

        // A wheel rate of 0.8 or above shows a warning on the HUD.
        if (m_fWheel >= 0.8)
        {
            m_hud.ShowWarningSign();
        }

        //客户端代码
        //3.1角色转移动
        m_mainPlayer.SetInput(m_btLastSignal * 0.01f);

        // Steering set in CheckBikeInput: -0.5 for left, 0.5 for right, 0 otherwise.
        m_mainPlayer.SetStem(m_fStem);

        //3.2角色转控制
        SendCharMove();
        //每帧，检测输入
        CheckBikeInput();
    }

    /// <summary>
    /// Waits out the four seconds set by EndGame, then enters FINAL. If G2C_Result has already
    /// arrived the result shows at once; otherwise Update shows it when that message comes.
    /// </summary>
    protected void OnSwitchFinalUpdate()
    {
        if (Time.time > m_fStateEndTime)
        {
            m_eState = eState.FINAL;
            if (m_bIsGetResult)
            {
                SetResult();
            }
        }
    }

    /// <summary>
    /// Recomputes the time left and the HUD text every frame from m_fEndTime, the game type and the
    /// positions of all riders.
    /// </summary>
    protected void UpdateHud()
    {
        if (null != m_hud)
        {
            m_fTimeLeft = m_fEndTime - Time.time;
            if (m_fTimeLeft > 0)
            {
                // Shows minutes and seconds: 125.7 seconds left shows 02:05.
                m_hud.SetTime(string.Format("{0:00}:{1:00}", Mathf.Floor(m_fTimeLeft / 60), Mathf.Floor(m_fTimeLeft % 60)));
            }
            else
            {
                m_hud.SetTime("--:--");
            }
            switch (m_eType)
            {
                case eGameType.ROPE_GOLD:
                    // String 38 of the language table is formatted with the gold count. String 46
                    // below is formatted with the local height.
                    m_hud.SetMsg(string.Format(Language.GetString(38), m_iGold));
                    break;
                case eGameType.ROPE_DISTANCE:
                    if (null != m_mainPlayer)
                    {
                        m_hud.SetMsg(string.Format(Language.GetString(46), m_mainPlayer.Y));
                        m_hud.GetHeight(Mathf.RoundToInt(m_mainPlayer.Y));
                    }
                    break;
            }
            if (null != m_arPlayer)
            {
                for(int i = 0; i < m_arPlayer.Length; i++)
                {
                    // An opponent's HUD slot is its index in m_arPlayer.
                    m_hud.UpdateOtherPosi(i, m_arPlayer[i].Y, m_arPlayer[i].X);
                }
            }
            if (null != m_mainPlayer)
            {
                m_hud.UpdateSelfY(m_mainPlayer.Y);
            }
        }
    }

    /// <summary>
    /// 退出游戏
    /// </summary>
    public static void LeaveGame()
    {
        // Resistance is cleared before leaving, so the bike is not left loaded after the race.
        if (null != Main.g_pkMyBikeSystem)
        {
            Main.g_pkMyBikeSystem.SetMagnetResist(0);
        }

        // This uses the static instance, so it needs a live RopeController. Calories are sent
        // before the leave message.
        m_instance.SendCaloriesResult();
        //消息类型-离开房间
        NetProtocol.kC2G_EnterRoom.btRoomType = 1;
        //发送数据到服务器
        Main.m_kNetBase.SendGameMessage(NetProtocol.kC2G_EnterRoom);
        //跳转到登录场景
        Application.LoadLevel("Login");
		//显示菜单
		GUIManager.EnableGUI(eGUIName.MENU, null, null, false, true);		
    }

    /// <summary>
    /// 检测A机输入
    /// </summary>
    protected void CheckBikeInput()
    {
        // Reset on every call, so steering applies only on frames when the button is held.
        m_fStem = 0.0f;
        //检测是否想退出
        if (Main.g_bikeInput.GetButton(eBikeButton.R_RIGHT))
        {
            // While the exit dialog is open, the right button confirms leaving.
            if (m_hud.IsOnExit)
            {
                //离开游戏
                LeaveGame();
            }
            else
            {
                //向右
                m_fStem = 0.5f;
                // Each turn hint is hidden the first time that direction is used and stays hidden
                // after that.
                if (m_bIsShowRightTurnNote)
                {
                    m_bIsShowRightTurnNote = false;
                    m_mainPlayer.ShowRightTurnNote(m_bIsShowRightTurnNote);
                }
            }
        }
        else if (Main.g_bikeInput.GetButton(eBikeButton.R_DOWN))
        {
            //调用gui
            if (m_hud.IsOnExit)
            {
                m_hud.OnCancelExit();
            }
            else
            {
                m_hud.OnExit(null);
            }
        }
        else if (Main.g_bikeInput.GetButton(eBikeButton.L_LEFT))
        {
            //向左
            m_fStem = -0.5f;
            if (m_bIsShowLeftTurnNote)
            {
                m_bIsShowLeftTurnNote = false;
                m_mainPlayer.ShowLeftTurnNote(m_bIsShowLeftTurnNote);
            }
        }

        // While the exit dialog is open the wheel counts as 0, so the rider stops and no calories
        // are added.
        if (!m_hud.IsOnExit)
        {
            m_fWheel = Main.g_bikeInput.GetWheelRate();
        }
        else
        {
            m_fWheel = 0;
        }
        // The wheel rate in hundredths: 0.374 becomes 37. SendCharMove compares and sends this
        // value.
        btWheel = (byte)Mathf.Round(m_fWheel * 100.0f);
        // Example: a wheel rate of 1.0 held for 60 seconds adds 6.
        m_fCalories += m_fWheel * Time.deltaTime * 0.1f;
    }

    /// <summary>
    /// Casts a skill from the local rider on iTarget. Self-stomps apply at once, and some skills
    /// raise resistance on the local bike. A positive target is sent to the server or, in single
    /// play, queued as a fake server reply. A target of 0 or less only plays the missed effect.
    /// </summary>
    public void UseSkill(int iSkill, MsgBase.Long6 iTarget)
    {
        Debug.Log("UseSkill " + iSkill + " " + iTarget);
        Skill kProp = PropManager.GetSkill(iSkill);
        if (null == kProp)
        {
            Debug.LogWarning("null skill " + iSkill);
            return;
        }
        // The cast effect plays here for the local rider. CoroutineApplySkill skips it when the
        // source is the local rider, so it does not play twice.
        m_mainPlayer.OnUseSkill(kProp.eCastEffect);
        //自己踩踏
        if (iSkill == 1 && m_mainPlayer.ID == iTarget)
        {
            Debug.Log("ApplySkill");
            // Applied with no delay. Update skips the matching echo that comes back.
            ApplySkill(0, iSkill, m_mainPlayer.ID, m_mainPlayer.ID);
        }

        if (m_mainPlayer.ID == iTarget)
        {
            // Skills 1, 3, 5 and 6 aimed at oneself set resistance to 60 and keep it raised for at
            // least MAX_MAGNET_RESIST_TIME.
            if (iSkill == 1 || iSkill == 3 || iSkill == 5 || iSkill == 6)
            {
                if (null != Main.g_pkMyBikeSystem)
                {
                    if (m_fMaxMagnetDuration < MAX_MAGNET_RESIST_TIME)
                    {
                        m_fMaxMagnetDuration = MAX_MAGNET_RESIST_TIME;
                    }

                    Main.g_pkMyBikeSystem.SetMagnetResist(60);
                }
            }
        }

        // The target is compared as an int, and callers pass 0 for no target.
        if (0 < (int)iTarget)
        {
            if (m_bIsSingleGame)
            {
                NetProtocol.kG2C_ApplySkill.Log();
                NetProtocol.kG2C_ApplySkill.uiSourceID = m_mainPlayer.ID;
                NetProtocol.kG2C_ApplySkill.TargetID= iTarget;
                NetProtocol.kG2C_ApplySkill.btSkill = (byte)iSkill;
                // The queued reply comes back through Update and is applied like a server message,
                // with the 0.2-second delay. A self-stomp is the exception and is skipped there.
                Main.SetFakeMsg(NetProtocol.kG2C_ApplySkill);
            }
            else
            {
                NetProtocol.kC2G_UseSkill.uiTargetID = iTarget;
                NetProtocol.kC2G_UseSkill.btSkill = (byte)iSkill;
                Main.m_kNetBase.SendGameMessage(NetProtocol.kC2G_UseSkill);
            }
        }
        else
        {
            m_mainPlayer.OnEmptyTarget(kProp.eFlyEffect);
        }
    }

    
    /// <summary>
    /// Single-play counterpart of UseSkill for the simulated opponent in m_arPlayer[0]. It plays
    /// the cast effect and applies the skill directly with no delay, sending nothing.
    /// </summary>
    public void UseSkillFake(int iSkill, MsgBase.Long6 iTarget)
    {
        Debug.Log("UseSkillFake " + iSkill + " " + iTarget);
        Skill kProp = PropManager.GetSkill(iSkill);
        if (null == kProp)
        {
            Debug.LogWarning("null skill " + iSkill);
            return;
        }
        m_arPlayer[0].OnUseSkill(kProp.eCastEffect);

        if (0 < (int)iTarget)
        {
            // ApplySkill still raises the local bike's resistance when the local rider is the
            // target.
            ApplySkill(0, iSkill, m_arPlayer[0].ID, iTarget);
        }
        else
        {
            m_arPlayer[0].OnEmptyTarget(kProp.eFlyEffect);
        }
    }

    /// <summary>
    /// 使用技能
    /// </summary>
    public static void ApplySkill(float fTime, int iPropID, MsgBase.Long6 uiSourceID, MsgBase.Long6 uiPlayerID)
    {
        Debug.Log("apply skill " + fTime + " " + iPropID + " " + uiPlayerID);
        // Skills 1, 3 and 4 aimed at the local rider set resistance to 60 for at least two
        // seconds, whoever cast them.
        if (iPropID == 3 || iPropID == 4 || iPropID == 1)
        {
            if (m_instance.m_mainPlayer.ID == uiPlayerID && null != Main.g_pkMyBikeSystem)
            {
                if (m_fMaxMagnetDuration < MAX_MAGNET_RESIST_TIME)
                {
                    m_fMaxMagnetDuration = MAX_MAGNET_RESIST_TIME;
                }

                Main.g_pkMyBikeSystem.SetMagnetResist(60);
            }
        }

        // The visible part runs in a coroutine on the instance, so the hit can wait fTime seconds.
        m_instance.StartCoroutine(m_instance.CoroutineApplySkill(fTime, iPropID, uiSourceID, uiPlayerID));
    }

    /// <summary>
    /// Looks up both riders by ID, plays the cast and fly effects, waits fTime seconds, then plays
    /// the hit effect and adds the skill's state to the target. An unknown target or skill ends it
    /// with no effects. An unknown source only skips the cast and fly effects.
    /// </summary>
    public IEnumerator CoroutineApplySkill(float fTime, int iPropID, MsgBase.Long6 uiSourceID, MsgBase.Long6 uiPlayerID)
    {
        Debug.Log("CoroutineApplySkill " + fTime);
        RopePlayer source = GetPlayer(uiSourceID);
        RopePlayer target = GetPlayer(uiPlayerID);
        if (null == target)
        {
            yield break;
        }
        Skill prop = PropManager.GetSkill(iPropID);
        if (prop == null)
        {
            yield break;
        }
        // A local source already played its cast effect in UseSkill.
        if (null != source && source != m_instance.m_mainPlayer)
        {
            source.OnUseSkill(prop.eCastEffect);
        }
        if (null != source)
        {
            target.OnFlySkill(source, prop.eFlyEffect);
        }
        // Even with fTime 0, the hit lands on a later frame.
        yield return new WaitForSeconds(fTime);
        target.OnApplySkill(prop.eHitEffect);
        target.AddState(prop);

    }
    /// <summary>
    /// 碰撞道具
    /// </summary>
    public override void HitItem(GameObject go)
    {
        
        // Nothing is collected once the round reaches FINAL. During SWITCH_FINAL, collisions still
        // count.
        if(m_eState == eState.FINAL)
        {
            Debug.Log("FINAL");
            return;
        }
        switch (go.layer)
        {
            case m_iTriggerLayer:
                TriggerDestroyer destroyer = go.GetComponent<TriggerDestroyer>();
                if (null != destroyer)
                {
                    // Active returns the trigger's ID. In single play the activation comes back as
                    // a fake server reply.
                    int id = destroyer.Active();
                    if (m_bIsSingleGame)
                    {
                       
                        NetProtocol.kG2C_ResActiveTrigger.usID = (ushort)id;
                        // Rounded to whole seconds one second ahead: Time.time 12.4 gives 13.
                        NetProtocol.kG2C_ResActiveTrigger.iTime = (int)Mathf.Round(Time.time+1);
                        Main.SetFakeMsg(NetProtocol.kG2C_ResActiveTrigger);
                    }
                    else
                    {
                        NetProtocol.kC2G_ReqActiveTrigger.usID = (ushort)id;
                        Main.m_kNetBase.SendGameMessage(NetProtocol.kC2G_ReqActiveTrigger);
                    }
                }
                break;
            case m_iBarrierLayer:
                // A rider whose IsSuper is set passes barriers with no effect.
                if (!m_mainPlayer.IsSuper)
                {
                    SlideBarrier sildeBarrier = go.GetComponent<SlideBarrier>();
                    if (null != sildeBarrier)
                    {
                        // A sliding barrier resets the respawn point and is reported. The stomp
                        // comes back through OnHitSlideBarrier, which also removes the barrier.
                        m_mainPlayer.SetRespownPoint();
                        EffectManager.GetEffect(eEffectName.HEAD_HIT, m_mainPlayer.transform);
                        if (m_bIsSingleGame)
                        {
                            NetProtocol.kG2C_ResHitSlideBarrier.usID = (ushort)sildeBarrier.ID;
                            NetProtocol.kG2C_ResHitSlideBarrier.uiPlayerID = m_mainPlayer.ID;
                            Main.SetFakeMsg(NetProtocol.kG2C_ResHitSlideBarrier);
                        }
                        else
                        {
                            NetProtocol.kC2G_ReqHitSlideBarrier.usID = (ushort)sildeBarrier.ID;
                            Main.m_kNetBase.SendGameMessage(NetProtocol.kC2G_ReqHitSlideBarrier);
                        }
                    }
                    else
                    {
                        // Any other barrier sets the respawn point from that object and stomps the
                        // local rider at once through UseSkill.
                        m_mainPlayer.SetRespownPoint(go);
                        m_instance.UseSkill(1, m_mainPlayer.ID);
                    }
                }

                break;
            case m_iEatableLayer:
                // Prefixes are tested in order, so a "prop_fast" name never reaches the later
                // tests. A "prop" name that matches none of them is only removed below, and any
                // name not starting with "prop" counts as gold.
                if(go.name.StartsWith("prop"))
                {
                    if (go.name.StartsWith("prop_fast"))
                    {
                        m_instance.UseSkill(2, m_mainPlayer.ID);
                    }
                    else if (go.name.StartsWith("prop_slow"))
                    {
                        // Skill 3 is cast on every opponent higher than the local rider, with one
                        // UseSkill each. If none is higher, it is cast on target 0 to show the
                        // miss.
                        bool bIsFound= false;
                        if (null != m_arPlayer)
                        {
                            foreach (RopePlayer o in m_arPlayer)
                            {
                                if (null != o && o.Y > m_mainPlayer.Y)
                                {
                                    m_instance.UseSkill(3, o.ID);
                                    bIsFound = true;
                                }
                            }
                        }
                        if (!bIsFound)
                        {
                            m_instance.UseSkill(3, 0);
                        }
                    }
                    else if (go.name.StartsWith("prop_attack1"))
                    {
                        // Only the highest opponent above the local rider is hit. With the local
                        // rider at 10 and opponents at 12 and 15, the one at 15 is chosen. The
                        // strict > keeps the first of equal heights.
                        float fY = m_mainPlayer.Y;
                        int iIndex = -1;
                        if (null != m_arPlayer)
                        {
                            for(int i = 0; i < m_arPlayer.Length; i++)
                            {
                                if (null != m_arPlayer[i] && m_arPlayer[i].Y > fY)
                                {
                            
                                    iIndex = i;
                                    fY = m_arPlayer[i].Y;
                                }
                            }

                        }
                        if (iIndex != -1)
                        {
                            m_instance.UseSkill(4, m_arPlayer[iIndex].ID);
                        }
                        else
                        {
                            m_instance.UseSkill(4, 0);
                        }
                    }
                    else if (go.name.StartsWith("prop_drop"))
                    {
                        //掉落小车
                        if (m_bIsSingleGame)
                        {
                            // New barrier IDs continue after the largest known ID, so they do not
                            // clash with scene barriers registered by AddTriggerBarrier.
                            m_instance.m_iMaxSlideBarrierIndex++;

                            Debug.Log(m_instance.m_iMaxSlideBarrierIndex);
                            NetProtocol.kG2C_ResAddSlideBarrier.iTime = (int)(Time.time + 1);
                            NetProtocol.kG2C_ResAddSlideBarrier.usID = (ushort)m_instance.m_iMaxSlideBarrierIndex;
                            NetProtocol.kG2C_ResAddSlideBarrier.btRope = (byte)m_mainPlayer.RopeIndex;
                            // The barrier is placed 3 units below the player, in tenths. For
                            // example, at height 20 it is sent as 170. Below height 3 it is placed
                            // at 0.
                            NetProtocol.kG2C_ResAddSlideBarrier.usY = (ushort)Mathf.Round(Mathf.Max(0, m_mainPlayer.Y - 3) * 10);
                            Main.SetFakeMsg(NetProtocol.kG2C_ResAddSlideBarrier);
                        }
                        else
                        {
                            NetProtocol.kC2G_ReqAddSlideBarrier.btRope = (byte)m_mainPlayer.RopeIndex;
                            NetProtocol.kC2G_ReqAddSlideBarrier.usY = (ushort)Mathf.Round(Mathf.Max(0, m_mainPlayer.Y - 3) * 10);
                            Main.m_kNetBase.SendGameMessage(NetProtocol.kC2G_ReqAddSlideBarrier);
                            // Online, the drop effect plays at once. In single play it does not
                            // play here.
                            m_mainPlayer.OnDropBarrier();
                        }
                    }
                }
                else
                {
                    // Each gold pickup is reported to the server and also counted locally for the
                    // HUD.
                    NetProtocol.kC2G_ReqGetItem.btType = 1;
                    Main.m_kNetBase.SendGameMessage(NetProtocol.kC2G_ReqGetItem);
                    ++m_iGold;
                    m_hud.GetGold(m_iGold);
                    EffectManager.GetEffect(eEffectName.GET_GOLD, m_mainPlayer.transform);
                    AudioManager.Play(eAudioName.GOLD);
                }
                //碰撞后处理：删除该物体
                if (m_bIsSingleGame)
                {
                    // In single play only the children and the renderer are destroyed, so the
                    // object itself stays in the scene. Online, the whole object is destroyed.
                    Transform kTransform = go.transform;
                    foreach (Transform child in kTransform)
                    {
                        Destroy(child.gameObject);
                    }
                    Renderer pkRenderer = go.renderer;
                    if (null != pkRenderer)
                    {
                        Destroy(pkRenderer);
                    }
                }
                else
                {
                    Destroy(go);
                }
                break;
            case m_iGateLayer:
                //进入粘液区域
                if (go.name.StartsWith("slime"))
                {
                    // Slime raises resistance to 80. If the timer is below two seconds it is set
                    // to 200000 seconds, so Update does not reset it while inside; LeaveItem ends
                    // it.
                    m_mainPlayer.OnSlimeEnter();
                    if (null != Main.g_pkMyBikeSystem)
                    {
                        if (m_fMaxMagnetDuration < MAX_MAGNET_RESIST_TIME)
                        {
                            m_fMaxMagnetDuration = MAX_MAGNET_RESIST_TIME * 100000;
                        }

                        Main.g_pkMyBikeSystem.SetMagnetResist(80);
                    }
                }

                break;
            default:
                break;
        }
    }


    /// <summary>
    /// Collision handler for the simulated opponent m_arPlayer[0] in single play. It mirrors
    /// HitItem, but every outcome is sent as a fake server reply or applied through UseSkillFake.
    /// Gold goes to the fake controller, and nothing is destroyed or shown.
    /// </summary>
    public override void FakeClientHitItem(GameObject go)
    {
        if (m_eState == eState.FINAL)
        {
            Debug.Log("FINAL");
            return;
        }
        if (null == m_arPlayer[0])
        {
            Debug.Log("m_arPlayer[0] null");
            return;
        }
        switch (go.layer)
        {
            case m_iTriggerLayer:
                TriggerDestroyer destroyer = go.GetComponent<TriggerDestroyer>();
                if (null != destroyer)
                {
                    int id = destroyer.Active();
                    NetProtocol.kG2C_ResActiveTrigger.usID = (ushort)id;
                    NetProtocol.kG2C_ResActiveTrigger.iTime = (int)Mathf.Round(Time.time+1);
                    Main.SetFakeMsg(NetProtocol.kG2C_ResActiveTrigger);
                }
                break;
            case m_iBarrierLayer:
                if (!m_arPlayer[0].IsSuper)
                {
                    SlideBarrier sildeBarrier = go.GetComponent<SlideBarrier>();
                    if (null != sildeBarrier)
                    {
                        m_arPlayer[0].SetRespownPoint();
                        NetProtocol.kG2C_ResHitSlideBarrier.usID = (ushort)sildeBarrier.ID;
                        NetProtocol.kG2C_ResHitSlideBarrier.uiPlayerID = m_arPlayer[0].ID;
                        Main.SetFakeMsg(NetProtocol.kG2C_ResHitSlideBarrier);
                    }
                    else
                    {
                        m_arPlayer[0].SetRespownPoint(go);
                        m_instance.UseSkillFake(1, m_arPlayer[0].ID);
                    }
                }

                break;
            case m_iEatableLayer:
                if (go.name.StartsWith("prop"))
                {
                    if (go.name.StartsWith("prop_fast"))
                    {
                        m_instance.UseSkillFake(2, m_arPlayer[0].ID);
                    }
                    else if (go.name.StartsWith("prop_slow"))
                    {
                        bool bIsFound = false;
                        // The only possible target is the local rider, and only when it is higher
                        // than the opponent.
                        if (null != m_mainPlayer && m_mainPlayer.Y > m_arPlayer[0].Y)
                        {

                            m_instance.UseSkillFake(3, m_mainPlayer.ID);
                            bIsFound = true;

                        }
                        if (!bIsFound)
                        {
                            m_instance.UseSkillFake(3, 0);
                        }
                    }
                    else if (go.name.StartsWith("prop_attack1"))
                    {
                        bool bIsFound = false;
                        if (null != m_mainPlayer && m_mainPlayer.Y > m_arPlayer[0].Y)
                        {
                            m_instance.UseSkillFake(4, m_mainPlayer.ID);
                            bIsFound = true;

                        }
                        if (!bIsFound)
                        {
                            m_instance.UseSkillFake(4, 0);
                        }
                    }
                    else if (go.name.StartsWith("prop_drop"))
                    { //掉落小车
                        m_instance.m_iMaxSlideBarrierIndex++;
                        Debug.Log(m_instance.m_iMaxSlideBarrierIndex);
                        NetProtocol.kG2C_ResAddSlideBarrier.iTime = (int)(Time.time + 1);
                        NetProtocol.kG2C_ResAddSlideBarrier.usID = (ushort)m_instance.m_iMaxSlideBarrierIndex;
                        NetProtocol.kG2C_ResAddSlideBarrier.btRope = (byte)m_arPlayer[0].RopeIndex;
                        NetProtocol.kG2C_ResAddSlideBarrier.usY = (ushort)Mathf.Round(Mathf.Max(0, m_arPlayer[0].Y - 3) * 10);
                        Main.SetFakeMsg(NetProtocol.kG2C_ResAddSlideBarrier);
                    }
                }
                else
                {
                    // The opponent's gold is only counted here. The final score uses this count.
                    m_fakeClientController.m_iGold++;
                }
                break;
            case m_iGateLayer:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// When the local rider leaves a gate object named "slime", it ends the slime effect and clears
    /// both the resistance and its timer.
    /// </summary>
    public override void LeaveItem(GameObject go)
    {
        
        if (m_eState == eState.FINAL)
        {
            Debug.Log("FINAL");
            return;
        }

        switch (go.layer)
        {
            case m_iGateLayer:

                if (go.name.StartsWith("slime"))
                {
                    m_mainPlayer.OnSlimeLeave();
                    if (null != Main.g_pkMyBikeSystem)
                    {
                        m_fMaxMagnetDuration = 0.0f;
                        Main.g_pkMyBikeSystem.SetMagnetResist(0);
                    }
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 根据uiID返回玩家对象
    /// </summary>
    public RopePlayer GetPlayer(MsgBase.Long6 uiID)
    {
        // Linear search over all riders, the local one included. It returns null for an unknown ID
        // and needs the array built by InitGame.
        for (int i = 0; i < m_arAllPlayer.Length; i++)
        {
            if (null != m_arAllPlayer[i] && uiID == m_arAllPlayer[i].ID)
            {
                return m_arAllPlayer[i];
            }
        }
        return null;
    }


    /// <summary>
    /// 获取主控角色的输入
    /// </summary>
    public float GetMainPlayerInput()
    {
        return m_mainPlayer.Input;
    }

    /// <summary>
    /// 获得主角
    /// </summary>
    public MsgBase.Long6 GetMainPlayerID()
    {
        return m_mainPlayer.ID;
    }

    /// <summary>
    /// 主角Y值
    /// </summary>
    public static float GetMainPlayerY()
    {
        return m_instance.m_mainPlayer.Y;
    }

    /// <summary>
    /// 发送玩家坐标
    /// </summary>
    public void SendPosi()
    {
        // Height goes out in tenths, truncated: Y 12.37 is sent as 123. SetPosi turns a received
        // value back into a height by multiplying by 0.1.
        NetProtocol.kC2G_CharPosi.iX = (int)(m_mainPlayer.Y * 10);
        NetProtocol.kC2G_CharPosi.btRope = (byte)m_mainPlayer.RopeIndex;
        Main.m_kNetBase.SendGameMessage(NetProtocol.kC2G_CharPosi);
    }

    /// <summary>
    /// 发送人物移动属性
    /// </summary>
    public void SendCharMove()
    {
        // With more than two seconds left, position is sent every m_cfCharMoveRate (5) seconds. In
        // the last two seconds it is sent every 0.1 seconds, starting with one send at the switch.
        if(m_fEndTime - Time.time > 2.0f)
        {
            if (Time.time >= fCharMoveTime)
            {
                SendPosi();
                fCharMoveTime = Time.time + m_cfCharMoveRate;

            }
        }
        else
        {
            if (m_bIsAboutEnd)
            {
                if (Time.time >= fCharMoveTime)
                {
                    SendPosi();
                    fCharMoveTime = Time.time + m_cfCharMoveAboutEndRate;
                }
            }
            else
            {
                m_bIsAboutEnd = true;
                SendPosi();
                fCharMoveTime = Time.time + m_cfCharMoveAboutEndRate;
            }
        }
        // Speed is resent only when it differs by more than 5 hundredths from the last value sent.
        // From 40, a reading of 46 is sent and 45 is not.
        if (Mathf.Abs(m_btLastSignal - btWheel) > 5)
        {
            m_btLastSignal = btWheel;
            NetProtocol.kC2G_CharSpeed.btSpeed = btWheel;
            Main.m_kNetBase.SendGameMessage(NetProtocol.kC2G_CharSpeed);
        }
        // A command of 0 means none. Any other value is forwarded on each frame it is returned.
        byte btCommand = m_mainPlayer.GetCommand();
        if (btCommand != 0)
        {
            NetProtocol.kC2G_CharCommend.btCmd = btCommand;
            Main.m_kNetBase.SendGameMessage(NetProtocol.kC2G_CharCommend);
        }
    }
    /// <summary>
    /// 设置角色移动速度
    /// </summary>
    public void SetInput(NetProtocol.G2C_CharSpeed data)
    {
        // Echoes for the local rider are ignored, and unknown IDs are dropped.
        if (m_mainPlayer.ID != data.uiID)
        {
            RopePlayer kPlayer = GetPlayer(data.uiID);
            if (null != kPlayer)
            {
                kPlayer.SetInput(data.btSpeed * 0.01f);
            }
        }
    }

    /// <summary>
    /// 设置角色移动属性
    /// </summary>
    public void SetCommend(NetProtocol.G2C_CharCommend data)
    {
        if (m_mainPlayer.ID != data.uiID)
        {
            RopePlayer kPlayer = GetPlayer(data.uiID);
            if (null != kPlayer)
            {
                kPlayer.SetCharCommend(data.btCmd);
            }
        }
    }

	/// <summary>
	/// 设置位置
	/// </summary>
    public void SetPosi(NetProtocol.G2C_CharPosi data)
    {
        if (null != data && m_mainPlayer.ID != data.uiID)
        {
            RopePlayer kPlayer = GetPlayer(data.uiID);
            if (null != kPlayer)
            {
                // The received height is in tenths, so 123 becomes 12.3. The rope index is used as
                // sent.
                kPlayer.SetFixPosi(data.iX * 0.1f);
                kPlayer.RopeIndex = data.btRope;
            }
            else if (null != data)
            {
                Debug.Log("[RopeController] player id " + data.uiID + " null");
            }
        }
    }

    /// <summary>
    /// 添加滑动障碍
    /// </summary>
    public void AddTriggerBarrier(SlideBarrier barrier)
    {
        // For a duplicate ID the first barrier registered is kept. The largest ID seen is tracked
        // for new drops in single play.
        if (!m_dSlideBarrier.ContainsKey(barrier.ID))
        {
            if (barrier.ID > m_iMaxSlideBarrierIndex)
            {
                m_iMaxSlideBarrierIndex = barrier.ID;
            }
            m_dSlideBarrier.Add(barrier.ID, barrier);
        }
    }

    /// <summary>
    /// 激活滑动障碍
    /// </summary>
    public void ActiveSlideBarrier(int iID, int iServerTime)
    {
        // The time is converted to local time first. Unknown IDs are ignored.
        float fTime = ConvertServerTime(iServerTime);
        if (m_dSlideBarrier.ContainsKey(iID))
        {
            m_dSlideBarrier[iID].Active(fTime);
        }
    }

    /// <summary>
    /// 时间转换为客户端时间
    /// </summary>
    public float ConvertServerTime(int iTime)
    {
        return iTime - m_iServerTimeOffset + m_fClientOffset;
    }

    /// <summary>
    /// Handles a confirmed barrier hit. The rider who hit gets a stomp after 0.2 seconds through
    /// ApplySkill, and the barrier is destroyed and removed from the table. An unknown barrier ID
    /// is only logged.
    /// </summary>
    public void OnHitSlideBarrier(NetProtocol.G2C_ResHitSlideBarrier data)
    {
        // When another rider was hit, the head-hit effect plays at the local rider's transform.
        // For the local rider it already played in HitItem.
        if (m_mainPlayer.ID != data.uiPlayerID)
        {
            EffectManager.GetEffect(eEffectName.HEAD_HIT, m_mainPlayer.transform);
        }
        ApplySkill(m_fSetStemInterval, 1, data.uiPlayerID, data.uiPlayerID);

        int iKey = data.usID;
        if (m_dSlideBarrier.ContainsKey(iKey))
        {
            Destroy(m_dSlideBarrier[iKey].gameObject);
            m_dSlideBarrier.Remove(iKey);
        }
        else
        {
            Debug.LogError("no key " + iKey);
        }
    }

    /// <summary>
    /// Builds a dropped barrier from a server or fake message unless its ID already exists. It is
    /// placed on the given rope at usY tenths high (170 gives 17.0), keeps the prefab's z, and
    /// starts at the converted time.
    /// </summary>
    public void AddSlideBarrier(NetProtocol.G2C_ResAddSlideBarrier data)
    {
        if (null == data)
        {
            return;
        }
        if (!m_dSlideBarrier.ContainsKey(data.usID))
        {
            GameObject go = Instantiate(slideBarrierPerfab) as GameObject;
            if (null != go)
            {
                float fTime = ConvertServerTime(data.iTime);
                Transform trans = go.transform;
                trans.position = new Vector3(m_arfRopeX[data.btRope], data.usY * 0.1f, trans.position.z);
                SlideBarrier sildeBarrier = go.GetComponent<SlideBarrier>();
                sildeBarrier.ID = data.usID;
                Debug.Log(data.usID + " " + sildeBarrier.ID);
                sildeBarrier.Active(fTime);
                m_dSlideBarrier.Add(data.usID, sildeBarrier);
            }
        }
    }

    /// <summary>
    /// Returns the index of the nearest rope. X 5 lies 6.22, 4.816 and 15.88 from the ropes, so the
    /// result is 1. The strict &lt; gives ties to the lower index.
    /// </summary>
    public static int GetXRopeIndex(float fX)
    {
        int iLength = m_arfRopeX.Length;
        float[] arDis = new float[iLength];
        for (int i = 0; i < iLength; i++)
        {
            arDis[i] = Mathf.Abs(fX - m_arfRopeX[i]);
        }

        float fMin = 9999999f;
        int iMinIndex = 0;
        for (int i = 0; i < iLength; i++)
        {
            if (arDis[i] < fMin)
            {
                iMinIndex = i;
                fMin = arDis[i];
            }
        }
        return iMinIndex;
    }

    /// <summary>
    /// Same search, but returns -1 when the nearest rope is more than 2 away. X 5 gives -1; X 10 is
    /// 1.22 from rope 0 and gives 0.
    /// </summary>
    public static int GetPreciseXRopeIndex(float fX)
    {
        int iLength = m_arfRopeX.Length;
        float[] arDis = new float[iLength];
        for (int i = 0; i < iLength; i++)
        {
            arDis[i] = Mathf.Abs(fX - m_arfRopeX[i]);
        }

        float fMin = 9999999f;
        int iMinIndex = 0;
        for (int i = 0; i < iLength; i++)
        {
            if (arDis[i] < fMin)
            {
                iMinIndex = i;
                fMin = arDis[i];
            }
        }
        if (fMin > 2)
        {
            return -1;
        }
        else
        {
            return iMinIndex;
        }
    }
    /// <summary>
    /// 游戏结束
    /// </summary>
    public void EndGame()
    {
        // Calories are sent at the end. LeaveGame also sends them.
        SendCaloriesResult();
        m_bIsEnd = true;
        m_hud.Finish();
        // The SWITCH_FINAL phase lasts four seconds before results can show.
        m_fStateEndTime = Time.time + 4.0f;
        m_eState = eState.SWITCH_FINAL;
        // Every non-null rider, the local one included, is told the round has ended.
        foreach (RopePlayer o in m_arAllPlayer)
        {
            if (null != o)
            {
                o.End();
            }
        }

        UnityEngine.Object kObj = Resources.Load("Prefab/ResultBG");
        Object.Instantiate(kObj);
    }

    /// <summary>
    /// Shows the results. In single play the opponent's score and ID are first written into the
    /// result strings. Then the result data is stored, the music is switched, the riders cheer, the
    /// HUD closes, the camera is parked, and the result GUI opens with this controller.
    /// </summary>
    public void SetResult()
    {
        if (m_bIsSingleGame)
        {
            int iScore = 0;
            switch (m_eType)
            {
                case eGameType.ROPE_GOLD:
                    iScore = m_fakeClientController.m_iGold;
                    break;
                case eGameType.ROPE_DISTANCE:
                    if (null != m_arPlayer[0])
                    {
                        iScore = Mathf.RoundToInt(m_arPlayer[0].Y * 10);
                    }
                    break;
            }
            // Every ",0,0,0," in the list is rewritten so its first zero becomes the opponent's
            // score: with score 235 it becomes ",235,0,0,". The ID list gets the same change with
            // the opponent's ID.
            NetProtocol.kG2C_Result.szScoreList =
                NetProtocol.kG2C_Result.szScoreList.Replace(",0,0,0,", "," + iScore + ",0,0,");
            NetProtocol.kG2C_Result.szIDList =
                NetProtocol.kG2C_Result.szIDList.Replace(",0,0,0,", "," + m_arPlayer[0].ID + ",0,0,");
        }
        Main.m_gameData.SetResult(NetProtocol.kG2C_Result);

        Main.g_pkMusicPlayer.Play(eMusicName.MUSIC_MAIN);
        foreach (RopePlayer o in m_arAllPlayer)
        {
            if (null != o)
            {
                o.Hurray();
            }
        }
        GUIManager.DisableGUI();
        // The follow script is disabled, and the camera is placed at (0, 0, 100) for the result
        // screen.
        CameraFollow pkFollow = m_cam.gameObject.GetComponent<CameraFollow>();
        pkFollow.enabled = false;
        m_cam.transform.position = new Vector3(0, 0, 100);

        GUIResult.CResultInitData kInitData = new GUIResult.CResultInitData(this);
        GUIManager.EnableGUI(eGUIName.RESULT, kInitData, null, false, true);
    }

    /// <summary>
    /// Moves a rider to a point on the result screen and plays its win, loss or draw reaction.
    /// Sounds play only for the local rider, and unknown IDs are ignored.
    /// </summary>
    public void SetPlayerResultPosi(MsgBase.Long6 uiID, float fX, float fY, bool bIsWin, bool bIsLoss)
    {
        RopePlayer kPlay = GetPlayer(uiID);
        if (null != kPlay)
        {
            Debug.Log("bIsWin " + bIsWin + " bIsLoss " + bIsLoss);
            // The screen point is turned into world space at the near clip plane, and then z is
            // forced to 90.
            Vector3 kPosi = m_cam.ScreenToWorldPoint(new Vector3(fX, fY, m_cam.nearClipPlane));

            kPosi.z = 90;
            Debug.Log(kPosi);
            kPlay.transform.position = kPosi;
            kPlay.ResetColor();

            if (bIsWin)
            {
                if(m_mainPlayer == kPlay)
                {
                    AudioManager.Play(eAudioName.WIN);
                }
                kPlay.Win();
                EffectManager.GetEffect(eEffectName.WIN, kPlay.transform);
            }
            else if (bIsLoss)
            {
                if (m_mainPlayer == kPlay)
                {
                    AudioManager.Play(eAudioName.LOSS);
                }
                kPlay.Loss();
                EffectManager.GetEffect(eEffectName.LOSS, kPlay.transform);
            }
            else
            {
                if(m_mainPlayer == kPlay)
                {
                    AudioManager.Play(eAudioName.DUCE);
                }
            }
        }
    }

    /// <summary>
    /// The main music plays again whenever the component is disabled.
    /// </summary>
    private void OnDisable()
    {
        Main.g_pkMusicPlayer.Play(eMusicName.MUSIC_MAIN);
    }

    public void SendCaloriesResult()
    {
        Debug.Log("calories " + m_fCalories);
        // Truncated to a whole number: 6.8 calories are sent as 6.
        NetProtocol.kC2G_CaloriesResult.usCalories = (ushort)m_fCalories;
        Main.m_kNetBase.SendGameMessage(NetProtocol.kC2G_CaloriesResult);
        Debug.Log(NetProtocol.kC2G_CaloriesResult.usCalories);
    }

    /// <summary>
    /// 人物角色
    /// </summary>
    public class CharMove
    {
        public MsgBase.Long6 uiID;
        public float fY;
        /// <summary>
        /// 平均速度
        /// </summary>
        public float fAvgSpeed;
        /// <summary>
        /// 待处理命令，通过一个字节以二进制的方式存储
        /// </summary>
        public byte[] arbCommand;
    }
}
