/*
 * Defines the message classes the client exchanges with its login, gateway and character servers,
 * and keeps one shared static instance of each inside NetProtocol. Each message class derives from
 * MsgBase, stamps its numeric type into m_sType in its constructor and overrides Log to print its
 * fields to the Unity console. InitProtocol hands the shared instances listed in it to
 * NetBase.RegisterClientMessage. logErrorCode takes any received MsgBase, picks out the error
 * message by its type number and logs it. The type numbers, not the section headings, are what
 * tell messages apart, and every constructor here sets a different one.
 */
using UnityEngine;
using System;
///================================================================
/// 协议头
///================================================================
public class NetProtocol
{
    /// <summary>
    /// One instance per message class, created when NetProtocol's static fields are initialised.
    /// Because the fields are static, every caller that fills or reads a k field works on the same
    /// object rather than on a fresh message.
    /// </summary>
    public static Res_ErrCode	    kRes_ErrCode         = new Res_ErrCode();
	public static Res_Success 		kRes_Success         = new Res_Success();
	public static Req_Quit		    kReq_Quit            = new Req_Quit();
    
	///------------------------
	/// Br2L  20 列表以下：验证/账号 协议/消息/更新/认证
	///------------------------
	public static ResAccState	    kResAccState         = new ResAccState();	// 验证->客户端，表明登录结果
	public static L2C_SecKey		kL2C_SecKey          = new L2C_SecKey();		// 验证->客户端，服务器给出密钥
	public static C2L_ReqAcc		kC2L_ReqAcc          = new C2L_ReqAcc();		// 客户端->验证
	public static L2C_ResAcc		kL2C_ResAcc          = new L2C_ResAcc();		// 验证->客户端，账号走这条通道，自行管理
	public static C2L_ReqAuth		kC2L_ReqAuth         = new C2L_ReqAuth();		// 客户端->验证
	public static C2L_Login			kC2L_Login           = new C2L_Login();		// 客户端->验证
	public static L2C_Login			kL2C_Login           = new L2C_Login();		// 验证->客户端
    
    ///------------------------
	/// Br2G 100 列表以下：网关协议/消息/更新/认证
	///------------------------ 
    public static C2G_CharSpeed	    kC2G_CharSpeed       = new C2G_CharSpeed();	// 角色速度
    /// <summary>
    /// In this block the G2C class of each C2G/G2C pair carries the same payload as its C2G partner
    /// plus a uiID field, as the class definitions below show for speed, command and position.
    /// </summary>
    public static G2C_CharSpeed	    kG2C_CharSpeed       = new G2C_CharSpeed();
    public static C2G_CharCommend   kC2G_CharCommend     = new C2G_CharCommend();// 角色开始
    public static G2C_CharCommend   kG2C_CharCommend     = new G2C_CharCommend();
    public static C2G_CharPosi	    kC2G_CharPosi        = new C2G_CharPosi();	// 角色位置
    public static G2C_CharPosi	    kG2C_CharPosi        = new G2C_CharPosi();

    public static C2G_ReqGetItem    kC2G_ReqGetItem      = new C2G_ReqGetItem(); // 使用道具
    public static G2C_CharProp	    kG2C_CharProp        = new G2C_CharProp();	// 角色属性 - 血,增益.减益,位置
    public static C2G_UseSkill	    kC2G_UseSkill        = new C2G_UseSkill();	// 角色技能
    public static G2C_ApplySkill    kG2C_ApplySkill      = new G2C_ApplySkill();
    public static G2C_CharState	    kG2C_CharState       = new G2C_CharState();	// 角色状态
    public static G2C_Reward	    kG2C_Reward          = new G2C_Reward();		// 角色道具
	/// <summary>
	/// Its constructor sets type 294, inside the 29x range of the finish messages rather than the
	/// gateway range this block sits in, like kG2C_CharState (295) and kG2C_Reward (293).
	/// </summary>
	public static G2C_GetFinish	    kG2C_GetFinish       = new G2C_GetFinish();
	public static C2G_ReqActiveTrigger kC2G_ReqActiveTrigger= new C2G_ReqActiveTrigger();// 角色请求获取障碍物或者道具，给服务器发送这样一条消息
	public static G2C_ResActiveTrigger kG2C_ResActiveTrigger= new G2C_ResActiveTrigger();// 地图波次数据，服务器通知客户端创建交互障碍物或者道具消息
	public static C2G_ReqHitSlideBarrier kC2G_ReqHitSlideBarrier = new C2G_ReqHitSlideBarrier();// 角色碰撞时光墙，服务器同步障碍
	public static G2C_ResHitSlideBarrier kG2C_ResHitSlideBarrier = new G2C_ResHitSlideBarrier();// 角色碰撞时光墙，服务器同步障碍，否则某些客户端光墙可能存在
	public static C2G_ReqEnterGame  kC2G_ReqEnterGame    = new C2G_ReqEnterGame();// 单人 - 进入
    public static G2C_ResEnterGame  kG2C_ResEnterGame    = new G2C_ResEnterGame();
    public static G2C_PlyLeave	    kG2C_PlyLeave        = new G2C_PlyLeave();	// 玩家 - 离开
	public static G2C_PlyEnter	    kG2C_PlyEnter        = new G2C_PlyEnter();	// 玩家 - 进入
    /// <summary>
    /// Has the same fields as kG2C_PlyEnter but type 132. The G2C_PlyEnter(G2C_PlyEnterFake)
    /// constructor turns one of these into a type-130 message.
    /// </summary>
    public static G2C_PlyEnterFake	kG2C_PlyEnterFake    = new G2C_PlyEnterFake();// 玩家 - 进入
    public static G2C_MatchSucc	    kG2C_MatchSucc       = new G2C_MatchSucc();	// 多人 - 进入
    public static C2G_LoadSucc	    kC2G_LoadSucc        = new C2G_LoadSucc();	// 准备 - 加载完毕
    public static G2C_StartGame	    kG2C_StartGame       = new G2C_StartGame();	// 地图 - 开始游戏
    public static G2C_Result	    kG2C_Result          = new G2C_Result();		// 角色 - 结算
	public static C2G_ResultFake	kC2G_ResultFake      = new C2G_ResultFake();	// 角色 - 假结算
	public static C2G_ReqAddSlideBarrier kC2G_ReqAddSlideBarrier = new C2G_ReqAddSlideBarrier();// 添加光墙
	public static G2C_ResAddSlideBarrier kG2C_ResAddSlideBarrier = new G2C_ResAddSlideBarrier();// 服务器同步客户端添加光墙
	
	///------------------------
	/// Br2S 200 列表以下：角色服 协议/消息/推送
	///------------------------ 
	public static C2S_Login		    kC2S_Login           = new C2S_Login();		// 角色服 - 登录角色服
	/// <summary>
	/// Despite the G2C prefix it is grouped with the character-server messages, and its constructor
	/// sets type 201.
	/// </summary>
	public static G2C_Login		    kG2C_Login           = new G2C_Login();		// 角色服 - 游戏的角色相关数据、皮肤、道具
	public static C2S_CreateChar	kC2S_CreateChar      = new C2S_CreateChar();	// 角色服 - 创建角色

    ///------------------------
	/// Br2Fk 230 列表以下：房间协议/消息/更新
	///------------------------
	public static C2G_EnterRoom	    kC2G_EnterRoom       = new C2G_EnterRoom();	// 进入房间
    
    ///------------------------
	/// Br2Ft 290 列表以下：游戏结束协议/消息/更新
	///------------------------
	public static C2G_CaloriesResult kC2G_CaloriesResult = new C2G_CaloriesResult();// 为了便于反作弊，客户端直接计算本次游戏得到的卡路里，只需传递消耗的卡路里
	public static C2G_ResFinish		kC2G_ResFinish       = new C2G_ResFinish();// 玩家游戏后自动会发送一条服务器就绪信号
	public static G2C_ReqFinish	    kG2C_ReqFinish       = new G2C_ReqFinish();// 服务器通知客户端，游戏真正结束

    /// <summary>
    /// Registers the shared instances through NetBase.RegisterClientMessage in the order written.
    /// The headings inside group calls only loosely: kC2L_Login (24), kC2S_Login (100), kReq_Quit
    /// (3) and kG2C_PlyEnter (130) all sit under the 200 heading. The number a message is known by
    /// always comes from its own constructor.
    /// </summary>
    public static void InitProtocol()
    {
        ///------------------------
    	/// Br2X MessageID 为 1 列表以下：错误
    	///------------------------
        NetBase.RegisterClientMessage(kRes_ErrCode);
        
    	///------------------------
    	/// Br2L  MessageID 为 20 列表以下：验证
    	///------------------------             
     	NetBase.RegisterClientMessage(kResAccState);
        NetBase.RegisterClientMessage(kL2C_SecKey);
        NetBase.RegisterClientMessage(kC2L_ReqAcc);
        NetBase.RegisterClientMessage(kL2C_ResAcc);
        NetBase.RegisterClientMessage(kC2L_ReqAuth);

        ///------------------------
    	/// Br2G MessageID 为 100 列表以下：网关
    	///------------------------  
        NetBase.RegisterClientMessage(kC2G_CharSpeed);      
        NetBase.RegisterClientMessage(kG2C_CharSpeed);
        NetBase.RegisterClientMessage(kC2G_CharCommend);      
        NetBase.RegisterClientMessage(kG2C_CharCommend);
        NetBase.RegisterClientMessage(kC2G_CharPosi);
        NetBase.RegisterClientMessage(kG2C_CharPosi);
        NetBase.RegisterClientMessage(kC2G_UseSkill);
        NetBase.RegisterClientMessage(kG2C_ApplySkill);
        NetBase.RegisterClientMessage(kG2C_CharProp);
        NetBase.RegisterClientMessage(kC2G_ReqActiveTrigger);
		NetBase.RegisterClientMessage(kG2C_ResActiveTrigger);
		NetBase.RegisterClientMessage(kC2G_ReqHitSlideBarrier);
		NetBase.RegisterClientMessage(kG2C_ResHitSlideBarrier);
        NetBase.RegisterClientMessage(kC2G_ReqGetItem);
        NetBase.RegisterClientMessage(kC2G_ReqAddSlideBarrier);
		NetBase.RegisterClientMessage(kG2C_ResAddSlideBarrier);
		NetBase.RegisterClientMessage(kG2C_Result);
		NetBase.RegisterClientMessage(kC2G_ResultFake);
        NetBase.RegisterClientMessage(kC2G_ReqEnterGame);
 		NetBase.RegisterClientMessage(kG2C_ResEnterGame);
   		NetBase.RegisterClientMessage(kG2C_MatchSucc);
        NetBase.RegisterClientMessage(kC2G_LoadSucc);
        NetBase.RegisterClientMessage(kG2C_StartGame);
        
    	///------------------------
    	/// Br2S MessageID 为 200 列表以下：游戏
    	///------------------------ 
      	NetBase.RegisterClientMessage(kC2L_Login);
        NetBase.RegisterClientMessage(kL2C_Login);
        NetBase.RegisterClientMessage(kC2S_Login);
        NetBase.RegisterClientMessage(kG2C_Login);
        NetBase.RegisterClientMessage(kC2S_CreateChar);
        NetBase.RegisterClientMessage(kC2G_EnterRoom);
        NetBase.RegisterClientMessage(kReq_Quit);
		NetBase.RegisterClientMessage(kG2C_PlyEnter);
        NetBase.RegisterClientMessage(kG2C_PlyEnterFake);
        NetBase.RegisterClientMessage(kG2C_PlyLeave);
        NetBase.RegisterClientMessage(kC2G_CaloriesResult);
        NetBase.RegisterClientMessage(kC2G_ResFinish);
        NetBase.RegisterClientMessage(kG2C_ReqFinish);
    }
    
    //! 打印错误信息
    public static void logErrorCode( MsgBase msg )
    {
        // Compares the short type stamp rather than the runtime class, so a message is handled
        // only when its m_sType equals the Res_ErrCode member of eNetProtocolType. A null msg
        // throws here.
        if( msg.m_sType == (short)eNetProtocolType.Res_ErrCode )
        {
            // Replaces the shared kRes_ErrCode with the received object, so from then on the
            // static field holds the latest error message rather than the instance created at
            // start-up. The as cast gives null for any other class, which leaves the field null
            // and logs nothing.
            kRes_ErrCode = msg as Res_ErrCode;
            if( kRes_ErrCode != null )
                kRes_ErrCode.Log();
        }
    }
    
    ///------------------------
	/// Br2X  MessageID 为 1 列表以下：错误
    ///------------------------
    /// <summary>
    /// 错误描述
    /// </summary>
    public class Res_ErrCode : MsgBase
    {
        //! 错误码参考枚举
        public Int16                    sErrorId;

        public Res_ErrCode()
        {
            // Type 1 is the number logErrorCode looks for before treating a message as this class.
            m_sType = 1;
        }

        public override void Log()
        {
            // Logs the raw number first and then the eErrCode name. Casting an Int16 that matches
            // no eErrCode member is allowed, and ToString then prints the number itself, so an
            // unknown id such as 9999 shows up as 9999 on both lines.
            Debug.LogWarning("[ERROR_MSG] " + sErrorId);
            eErrCode _eErrCode = (eErrCode)sErrorId;
            Debug.LogWarning("[ERROR_MSG] " + _eErrCode.ToString() );
        }
    }
    
    //! 成功描述
    public class Res_Success : MsgBase
    {
        //! 成功码参考枚举
        public Int16                    sStatusId;

        public Res_Success()
        {
            m_sType = 2;
        }

        public override void Log()
        {
            // Prints the id and its eSuccCode name together in one Debug.Log line, unlike
            // Res_ErrCode, which writes two warning lines.
            Debug.Log("[Res_Success]\tsStatusId " + sStatusId + " " + (eSuccCode)sStatusId );
        }
    }
    
    //! 请求退出
    public class Req_Quit : MsgBase
    {
        /// <summary>
        /// Read as an eQuitOpt in Log. The byte is cast straight to the enum, so any of the 256
        /// byte values can be sent and logged, defined or not.
        /// </summary>
        public byte btState;

        public Req_Quit()
        {
            m_sType = 3;
        }

        public override void Log()
        {
            Debug.Log("[Req_Quit]\tbtState " + btState + " " + (eQuitOpt)btState );
        }
    }

    ///------------------------
	/// Br2L MessageID 为 20 列表以下：验证
	///------------------------
    public class ResAccState : MsgBase
    {            
    	//! eLoginState
        public Byte             btState;
        
        public ResAccState()
        {
            m_sType = 20;
        }
        
        public override void Log()
        {
            // The byte is converted to eLoginState only for logging. A value with no matching
            // member prints as its number.
            eLoginState _eLoginState = (eLoginState)btState;
            Debug.LogWarning("[ResAccState]  " + _eLoginState.ToString() );
        }
    
    }
    
    public class L2C_SecKey : MsgBase
    {            
        /// <summary>
        /// The whole payload is one unsigned 16-bit number, 0 to 65535.
        /// </summary>
        public UInt16           usNum;
    	    
        public L2C_SecKey()
        {
            m_sType = 21;
        }
        
        public override void Log()
        {
            Debug.LogWarning("[L2C_SecKey]  " + usNum );
        }
    
    }
    
    public class C2L_ReqAcc : MsgBase
    {
        /// <summary>
        /// sGameId starts at 3 on every new instance, so 3 is what goes out unless a caller assigns
        /// another value. Both strings start empty rather than null.
        /// </summary>
        public short           sGameId          = 3;
        public string          szMacID          = string.Empty;
        public string          szSession        = string.Empty;
        public C2L_ReqAcc()
        {
            m_sType = 22;
        }
        
        public override void Log()
        {
            // szSession is written as *** so the session value never reaches the console.
            // L2C_Login and C2S_Login mask their session strings the same way.
            Debug.Log("---------- C2L_ReqAcc ----------\n"
                       + " sGameId "                + sGameId        + "\n"
                       + " szMacID "                + szMacID        + "\n"
                       + " szSession "              + "***"                  + "\n"
                       + "---------- C2L_ReqAcc ----------");
        }
    }
    
    public class L2C_ResAcc : MsgBase
    {
        /// <summary>
        /// Both identifiers travel as plain strings and start empty rather than null.
        /// </summary>
        public string          zAppID           = string.Empty;
        public string          zSimID           = string.Empty;
        
        public L2C_ResAcc()
        {
            m_sType = 23;
        }
        
        public override void Log()
        {
            Debug.LogWarning("---------- L2C_ResAcc ----------\n"
                       + " zAppID "                 + zAppID         + "\n"
                       + " zSimID "                 + zSimID         + "\n"
                       + "---------- L2C_ResAcc ----------");
        }
    }
    
    public class C2L_ReqAuth : MsgBase
    {
        /// <summary>
        /// Carries the same two string fields as L2C_ResAcc, but with type 26. That number comes
        /// after C2L_Login's 24 and L2C_Login's 25, even though those classes are declared below.
        /// </summary>
        public string     zAppID    = string.Empty;
        public string     zSimID    = string.Empty;
        
        public C2L_ReqAuth()
        {
            m_sType = 26;
        }
        
        public override void Log()
        {
            Debug.LogWarning("---------- C2L_ReqAuth ----------\n"
                       + " zAppID "     + zAppID         + "\n"
                       + " zSimID "     + zSimID         + "\n"
                       + "---------- C2L_ReqAuth ----------");
        }
    }

    //! 协议开始
    public class C2L_Login : MsgBase
    {
        public string     zBikeId    = string.Empty;
        
        public C2L_Login()
        {
            // Type 24 sits between L2C_ResAcc (23) and C2L_ReqAuth (26). Type numbers follow no
            // declaration order, so check the whole file before choosing a new one.
            m_sType = 24;
        }
    
        public override void Log()
        {
            Debug.LogWarning("[C2L_Login] zBikeId " + zBikeId);
        }
    }

    //! 服务器发送从服务器连接方式以及密钥
    public class L2C_Login : MsgBase
    {
        /// <summary>
        /// Holds a port as a signed int plus an IP and a session as strings. Log prints the IP and
        /// port but hides the session.
        /// </summary>
        public int          iSlavePort;
        public string       zSlaveIp    = string.Empty;
        public string       zSession    = string.Empty;
        
        public L2C_Login()
        {
            m_sType = 25;
        }
    
        public override void Log()
        {
            Debug.LogWarning("[L2C_Login] zSlaveIp " + zSlaveIp + "\t zSession " + "***" + "\t iSlavePort " + iSlavePort);
        }
    }
    
    ///------------------------
	/// Br2G MessageID 为 100 列表以下：网关
	///------------------------    
    
    ///--------- Move
    //! 角色速度
    public class C2G_CharSpeed : MsgBase
    {
        /// <summary>
        /// The speed travels as a single byte, 0 to 255. C# will not narrow an int into it without
        /// an explicit cast, so a caller holding a larger value has to clamp or scale it first.
        /// </summary>
        public byte         btSpeed;

        public C2G_CharSpeed()
        {
            m_sType = 102;
        }

        public override void Log()
        {
            Debug.Log("[C2G_CharSpeed] btSpeed " + btSpeed);
        }
    }
    
    //! 角色速度
    public class G2C_CharSpeed : MsgBase
    {
        public byte         btSpeed;
        public Long6        uiID         = 0;

        public G2C_CharSpeed()
        {
            m_sType = 103;
        }

        public override void Log()
        {
            Debug.Log("[G2C_CharSpeed] \t uiID " + uiID + "\t btSpeed " + btSpeed);
        }
    }
    
    //! C2G_CharCommend
    public class C2G_CharCommend : MsgBase
    {
        /// <summary>
        /// btCmd is logged as a raw number. Unlike the btType fields further down, it is not cast
        /// to any enum.
        /// </summary>
        public byte         btCmd;
        
        public C2G_CharCommend()
        {
            m_sType = 104;
        }
    
        public override void Log()
        {
            Debug.Log("[C2G_CharCommend] btCmd " + btCmd);
        }
    }
    
    //! G2C_CharCommend
    public class G2C_CharCommend : MsgBase
    {
        public byte         btCmd;
        public Long6        uiID     = 0;
        
        public G2C_CharCommend()
        {
            m_sType = 105;
        }
    
        public override void Log()
        {
            Debug.Log("[G2C_CharCommend] uiID " + uiID + "\t btCmd " + btCmd);
        }
    }
    
    //! C2G_CharPosi
    public class C2G_CharPosi : MsgBase
    {
        /// <summary>
        /// iX is signed 32-bit, so negative positions can be carried. btRope is a separate byte
        /// sent alongside it.
        /// </summary>
        public Int32        iX;
        public byte         btRope;

        public C2G_CharPosi()
        {
            m_sType = 106;
        }
    
        public override void Log()
        {
            Debug.Log("[C2G_CharPosi] iX " + iX + "\t btRope " + btRope);
        }
    }
    
    //! G2C_CharPosi
    public class G2C_CharPosi : MsgBase
    {
        /// <summary>
        /// Same iX and btRope as C2G_CharPosi, plus uiID, which Log prints first.
        /// </summary>
        public Int32        iX;
        public byte         btRope;
        public Long6        uiID     = 0;

        public G2C_CharPosi()
        {
            m_sType = 107;
        }
    
        public override void Log()
        {
            Debug.Log("[G2C_CharPosi] uiID " + uiID + "\t iX " + iX + "\t btRope " + btRope);
        }
    }

    ///--------- Prop
    //! C2G_ReqGetItem
    public class C2G_ReqGetItem : MsgBase
    {
        public byte btType;

        public C2G_ReqGetItem()
        {
            // Type 121 is numerically after G2C_CharProp's 110 even though this class is declared
            // first.
            m_sType = 121;
        }
    
        public override void Log()
        {
            // Prints the byte followed by its eItemType name in brackets. A byte with no matching
            // member shows its number in both places.
            Debug.Log("[C2G_ReqGetItem] btType " + btType + "(" + (eItemType)btType + ")");
        }
    }
    
    //! G2C_CharProp
    public class G2C_CharProp : MsgBase
    {
        /// <summary>
        /// btType is read as ePropType and usValue is unsigned 16-bit, so each property update
        /// carries one value from 0 to 65535.
        /// </summary>
        public byte btType;
        public UInt16 usValue;

        public G2C_CharProp()
        {
            m_sType = 110;
        }
    
        public override void Log()
        {
            Debug.Log("[G2C_CharProp]\t btType " + btType + "(" + (ePropType)btType + ")" + "\t usValue " + usValue );
        }
    }

    ///--------- Skill
    //! C2G_UseSkill
    public class C2G_UseSkill : MsgBase
    {
        /// <summary>
        /// The skill is one byte and the target is uiTargetID. G2C_ApplySkill carries a skill byte
        /// back together with a target id and a source id.
        /// </summary>
        public byte         btSkill;
        public Long6        uiTargetID   = 0;
    
        public C2G_UseSkill()
        {
            m_sType = 108;
        }
    
        public override void Log()
        {
            Debug.Log("[C2G_UseSkill] uiTargetID " + uiTargetID + "\t btSkill " + btSkill);
        }
    }
    
    //! G2C_ApplySkill
    public class G2C_ApplySkill : MsgBase
    {
        public byte         btSkill;
        public Long6        TargetID   = 0;
        public Long6        uiSourceID   = 0;
    
        public G2C_ApplySkill()
        {
            m_sType = 109;
        }
    
        public override void Log()
        {
            Debug.Log("[G2C_ApplySkill] uiSourceID " + uiSourceID + "\t uiTargetID " + TargetID + "\t btSkill " + btSkill);
        }
    }

    ///--------- State
    //! G2C_CharState
    public class G2C_CharState : MsgBase
    {
        public byte btType;
        
        public G2C_CharState()
        {
            // Type 295 puts this message in the 29x range with G2C_Reward (293) and G2C_GetFinish
            // (294), not with the gateway numbers around it.
            m_sType = 295;
        }
    
        public override void Log()
        {
            Debug.Log("[G2C_CharState] btType " + btType + "(" + (eStateType)btType + ")" );
        }
    }

    //! G2C_Reward
    public class G2C_Reward : MsgBase
    {
        /// <summary>
        /// An unsigned 16-bit amount, 0 to 65535, logged without any enum lookup.
        /// </summary>
        public UInt16 usReward;
        
        public G2C_Reward()
        {
            m_sType = 293;
        }
    
        public override void Log()
        {
            Debug.Log("[G2C_Reward] usReward " + usReward );
        }
    }
    
    //! G2C_GetFinish
    public class G2C_GetFinish : MsgBase
    {
        public Long6        uiID         = 0;

        public G2C_GetFinish()
        {
            m_sType = 294;
        }
    
        public override void Log()
        {
            Debug.Log("[G2C_GetFinish] uiID " + uiID);
        }
    }

    //! 角色请求获取障碍物或者道具，给服务器发送这样一条消息
    public class C2G_ReqActiveTrigger : MsgBase
    {
        /// <summary>
        /// Uses the same 16-bit id type that G2C_ResActiveTrigger carries back alongside its iTime.
        /// </summary>
        public UInt16 usID;
        
        public C2G_ReqActiveTrigger()
        {
            m_sType = 111;
        }
    
        public override void Log()
        {
            Debug.Log("[C2G_ReqActiveTrigger] usID " + usID);
        }
    }
    
    //! 地图波次数据，服务器通知客户端创建交互障碍物或者道具消息
    public class G2C_ResActiveTrigger : MsgBase
    {
        public UInt16 usID;
        /// <summary>
        /// A signed 32-bit time paired with usID. Log prints both on one tab-separated line.
        /// </summary>
        public Int32  iTime;
        
        public G2C_ResActiveTrigger()
        {
            m_sType = 112;
        }
    
        public override void Log()
        {
            Debug.Log("[G2C_ResActiveTrigger] usID " + usID + "\t iTime " + iTime);
        }
    }
    
    //! 角色碰撞时光墙，服务器同步障碍
    public class C2G_ReqHitSlideBarrier : MsgBase
    {
        public UInt16           usID;
        
        public C2G_ReqHitSlideBarrier()
        {
            m_sType = 113;
        }
    
        public override void Log()
        {
            Debug.Log("[C2G_ReqHitSlideBarrier] usID " + usID );
        }
    }

    //! 角色碰撞时光墙，服务器同步障碍，否则某些客户端光墙可能存在
    public class G2C_ResHitSlideBarrier : MsgBase
    {
        /// <summary>
        /// Same usID as C2G_ReqHitSlideBarrier, with uiPlayerID added, so the receiving client gets
        /// the barrier id together with a player id.
        /// </summary>
        public UInt16           usID;
        public Long6            uiPlayerID   = 0;
        
        public G2C_ResHitSlideBarrier()
        {
            m_sType = 114;
        }
    
        public override void Log()
        {
            Debug.Log("[G2C_ResHitSlideBarrier] uiPlayerID " + uiPlayerID + "\t usID " + usID );
        }
    }
    
    //! C2G_ReqEnterGame
    public class C2G_ReqEnterGame : MsgBase
    {
        public byte btLevelType;

        public C2G_ReqEnterGame()
        {
            m_sType = 115;
        }
    
        public override void Log()
        {
            // Shows the byte and its eGameType name. A byte matching no member prints as a number
            // twice.
            Debug.Log("[C2G_ReqEnterGame] btLevelType " + btLevelType + "(" + (eGameType)btLevelType + ")" );
        }
    }
    
    //! G2C_ResEnterGame
    public class G2C_ResEnterGame : MsgBase
    {
        /// <summary>
        /// uiTotalPlay and uiWinPlay are UInt32, while usHighScore is UInt16, so a high score above
        /// 65535 cannot be carried. G2C_PlyEnter uses the same three types.
        /// </summary>
        public UInt16   usMapID;
        public UInt32   uiTotalPlay;
        public UInt32   uiWinPlay;
        public UInt16   usHighScore;
    
        public G2C_ResEnterGame()
        {
            m_sType = 116;
        }
    
        public override void Log()
        {
            Debug.Log("[G2C_ResEnterGame] usMapID " + usMapID + "\n uiTotalPlay " + uiTotalPlay + "\n uiWinPlay " + uiWinPlay + "\n usHighScore " + usHighScore);
        }
    }

    //! 玩家退出游戏
    public class G2C_PlyLeave : MsgBase
    {
        /// <summary>
        /// The only payload is the player id, which starts at 0.
        /// </summary>
        public Long6   uiPlayerID   = 0;

        public G2C_PlyLeave()
        {
            m_sType = 131;
        }
    
        public override void Log()
        {
            Debug.Log("[G2C_PlyLeave] uiPlayerID " + uiPlayerID);
        }
    }

    //! 玩家进入游戏
    public class G2C_PlyEnter : MsgBase
    {
        public UInt32   uiTotalPlay = 0;
        public UInt32   uiWinPlay   = 0;
        public UInt16   usHighScore = 0;
        public Long6    uiPlayerID  = 0;
        public string   szName      = string.Empty;

        public G2C_PlyEnter()
        {
            m_sType = 130;
        }
        
        /// <summary>
        /// Builds a separate type-130 object from another G2C_PlyEnter by copying each of its five
        /// fields. szName ends up referring to the same string, which C# strings cannot change.
        /// </summary>
        public G2C_PlyEnter( G2C_PlyEnter data )
        {
            // Set again here because these constructors do not chain to the parameterless one with
            // : this(). Without this line, m_sType would keep MsgBase's initial value.
            m_sType = 130;
            uiPlayerID  = data.uiPlayerID;
            uiTotalPlay = data.uiTotalPlay;
            uiWinPlay   = data.uiWinPlay;
            usHighScore = data.usHighScore;
            szName      = data.szName;
        }
        
        /// <summary>
        /// Turns a G2C_PlyEnterFake (type 132) into a G2C_PlyEnter by copying the same five fields
        /// and stamping 130 instead of 132.
        /// </summary>
        public G2C_PlyEnter( G2C_PlyEnterFake data )
        {
            m_sType = 130;
            uiPlayerID  = data.uiPlayerID;
            uiTotalPlay = data.uiTotalPlay;
            uiWinPlay   = data.uiWinPlay;
            usHighScore = data.usHighScore;
            szName      = data.szName;
        }

        public override void Log()
        {
            Debug.Log("[G2C_PlyEnter] uiPlayerID " + uiPlayerID
                  + "\n szName " + szName
                  + "\n uiTotalPlay " + uiTotalPlay
                  + "\n uiWinPlay " + uiWinPlay
                  + "\n usHighScore " + usHighScore
                  );
        }
    }

    //! 玩家进入游戏_显示
    public class G2C_PlyEnterFake : MsgBase
    {
        /// <summary>
        /// Field for field the same as G2C_PlyEnter, and only the type number 132 differs. No
        /// constructor here converts a G2C_PlyEnter back into this class.
        /// </summary>
        public UInt32   uiTotalPlay = 0;
        public UInt32   uiWinPlay   = 0;
        public UInt16   usHighScore = 0;
        public Long6    uiPlayerID  = 0;
        public string   szName      = string.Empty;

        public G2C_PlyEnterFake()
        {
            m_sType = 132;
        }

        public override void Log()
        {
            Debug.Log("[G2C_PlyEnterFake] uiPlayerID " + uiPlayerID
                  + "\n szName " + szName
                  + "\n uiTotalPlay " + uiTotalPlay
                  + "\n uiWinPlay " + uiWinPlay
                  + "\n usHighScore " + usHighScore
                  );
        }
    }

    //! 地图 - 多人匹配成功
    public class G2C_MatchSucc : MsgBase
    {
        /// <summary>
        /// Two signed 32-bit ints, printed tab-separated on one log line.
        /// </summary>
        public int iCurrentTime;
        public int iSpd;

        public G2C_MatchSucc()
        {
            m_sType = 117;
        }
    
        public override void Log()
        {
            Debug.Log("[G2C_MatchSucc] iCurrentTime " + iCurrentTime + "\t iSpd " + iSpd );
        }
    }

    //! 准备 - 客户端加载完成
    public class C2G_LoadSucc : MsgBase
    {
        /// <summary>
        /// Has no payload: its type number 118 alone is the message. It sits between G2C_MatchSucc
        /// (117) and G2C_StartGame (119).
        /// </summary>
        public C2G_LoadSucc()
        {
            m_sType = 118;
        }
    
        public override void Log()
        {
            Debug.Log("[C2G_LoadSucc]");
        }
    }

    //! 地图 - 通知开始游戏
    public class G2C_StartGame : MsgBase
    {
        /// <summary>
        /// Start and end are plain signed ints. The class does not check that iEndTime is later
        /// than iStartTime.
        /// </summary>
        public int iStartTime;
        public int iEndTime;
        
        public G2C_StartGame()
        {
            m_sType = 119;
        }
    
        public override void Log()
        {
            Debug.Log("[G2C_StartGame] iStartTime " + iStartTime + "\t iEndTime " + iEndTime);
        }
    }
    
    //! 战斗结果给客户端显示，不同模式不一样的结果
    public class G2C_Result : MsgBase
    {
        /// <summary>
        /// Scores and ids arrive as two strings, not arrays. Nothing here splits them, so parsing
        /// the lists is left to the code that reads these fields.
        /// </summary>
        public string   szScoreList = string.Empty;
        public string   szIDList    = string.Empty;
        
        public G2C_Result()
        {
            m_sType = 120;
        }

        public override void Log()
        {
            Debug.Log("[G2C_Result] szScoreList " + szScoreList + "\t szIDList " + szIDList);
        }
    }
    
    //! 酷跑用
    public class C2G_ResultFake : MsgBase
    {
        /// <summary>
        /// A single signed int score with type 133, the highest number in the 1xx range here.
        /// </summary>
        public int iScore;
        
        public C2G_ResultFake()
        {
            m_sType = 133;
        }
    
        public override void Log()
        {
            Debug.Log("[C2G_ResultFake] iScore " + iScore );
        }
    }

    //! 添加光墙
    public class C2G_ReqAddSlideBarrier : MsgBase
    {
        /// <summary>
        /// usY is declared ushort, the same type as the UInt16 usY in G2C_ResAddSlideBarrier, so
        /// the two can be assigned to each other directly.
        /// </summary>
        public byte btRope;
        public ushort usY;
        
        public C2G_ReqAddSlideBarrier()
        {
            m_sType = 122;
        }
    
        public override void Log()
        {
            Debug.Log("[C2G_ReqAddSlideBarrier] \t btRope " + btRope + "\t usY " + usY );
        }
    }

    //! 服务器同步客户端添加光墙
    public class G2C_ResAddSlideBarrier : MsgBase
    {
        /// <summary>
        /// Carries btRope and usY as in the request, plus a 16-bit usID and a signed 32-bit iTime.
        /// </summary>
        public UInt16   usID;
        public Int32    iTime;
        public byte     btRope;
        public UInt16   usY;
        
        public G2C_ResAddSlideBarrier()
        {
            m_sType = 123;
        }
    
        public override void Log()
        {
            Debug.Log("[G2C_ResAddSlideBarrier] usID " + usID +
                    "\t iTime " + iTime +
                    "\t btRope " + btRope +
                    "\t usY " + usY
                );
        }
    }
    
    /// ------------ Players
    //! 协议开始
    public class C2S_Login : MsgBase
    {
        public string     zSession    = string.Empty;
        
        public C2S_Login()
        {
            // Type 100 falls outside the 200 heading it is registered under in InitProtocol.
            m_sType = 100;
        }
    
        public override void Log()
        {
            Debug.Log("[C2S_Login] zSession " + "***");
        }
    }
    
    //! 服务器给客户端发送角色信息
	public class G2C_Login : MsgBase
	{
		/// <summary>
		/// iGold is signed, so it can hold a negative balance. The time, distance and calorie
		/// totals are unsigned 32-bit, so they cannot.
		/// </summary>
		public int          iGold;
		public uint         uiSysTime;
		public uint         uiTotalTime;
		public uint         uiTotalDist;
		public uint         uiTotalKCal;
	    public Long6        uiID            = 0;
	    public string       szName          = string.Empty;
    
	    public G2C_Login()
	    {
	        m_sType = 201;
	    }

        public override void Log()
        {
            Debug.Log( "[G2C_Login] uiID " + uiID 
                 + "\t szName " + szName 
                 + "\t iGold " + iGold 
                 + "\t uiSysTime " + uiSysTime 
                 + "\t uiTotalTime " + uiTotalTime 
                 + "\t uiTotalDist " + uiTotalDist 
                 + "\t uiTotalKCal " + uiTotalKCal 
               );
        }
	}

    //! 客户端发现无角色信息消息
    public class C2S_CreateChar : MsgBase
    {
        /// <summary>
        /// The only payload is the name string, which starts empty rather than null.
        /// </summary>
        public string     zCharName    = string.Empty;
        
        public C2S_CreateChar()
        {
            m_sType = 202;
        }
    
        public override void Log()
        {
            Debug.Log("[C2S_CreateChar] zCharName " + zCharName);
        }
    }
    
    /// ------------ Room
    //! C2G_EnterRoom
    public class C2G_EnterRoom : MsgBase
    {
        public byte btRoomType;

        public C2G_EnterRoom()
        {
            // Type 230 is the only number in the room range. Log shows btRoomType with its
            // eRoomType name.
            m_sType = 230;
        }
    
        public override void Log()
        {
            Debug.Log("[C2G_EnterRoom] btRoomType " + btRoomType + "(" + (eRoomType)btRoomType + ")");
        }
    }

    /// ------------ Finishs
    //! 为了便于反作弊，客户端直接计算本次游戏得到的卡路里，只需传递消耗的卡路里
    public class C2G_CaloriesResult : MsgBase
    {
        /// <summary>
        /// Calories go as UInt16, 0 to 65535. A larger total computed on the client has to be
        /// limited before assignment, because an unchecked cast wraps: 70000 cast to UInt16 becomes
        /// 4464.
        /// </summary>
        public UInt16     usCalories;
        
        public C2G_CaloriesResult()
        {
            m_sType = 290;
        }
    
        public override void Log()
        {
            Debug.Log("[C2G_CaloriesResult] usCalories " + usCalories);
        }
    }
    
    //! 玩家游戏后自动会发送一条服务器就绪信号，服务器收到所有玩家该消息时会自动转到房间
    public class C2G_ResFinish : MsgBase
    {
        /// <summary>
        /// Has no payload, so type 291 alone carries the meaning.
        /// </summary>
        public C2G_ResFinish()
        {
            m_sType = 291;
        }
    
        public override void Log()
        {
            Debug.Log("[C2G_ResFinish]");
        }
    }
    
    //! 服务器通知客户端，游戏真正结束
    public class G2C_ReqFinish : MsgBase
    {
        /// <summary>
        /// btRank is a byte, so ranks run 0 to 255. Log prints uiID before btRank.
        /// </summary>
        public byte btRank;
        public Long6        uiID         = 0;

        public G2C_ReqFinish()
        {
            m_sType = 292;
        }
    
        public override void Log()
        {
            Debug.Log("[G2C_ReqFinish] uiID " + uiID + " btRank " + btRank );
        }
    }
}
