/// <summary>
/// Numeric message ids for the network protocol. A member without a value takes the previous value
/// plus one, so L2C_Login is 25 after C2L_Login = 24, and G2C_PlyEnterFake is 132, next to
/// C2G_ResultFake at 133. Inserting or reordering members shifts these ids. No two members share a
/// value.
/// </summary>
public enum eNetProtocolType
{
    //服务器通知
    Res_ErrCode = 1, 
    Res_Success, 
    //客户请求
    Req_Quit,
    //Login
    ResAccState = 20,
    L2C_SecKey,
    C2L_ReqAcc,
    L2C_ResAcc,
    C2L_ReqAuth = 26,
    C2L_Login = 24,
    L2C_Login,
    C2S_Login = 100, 
    C2G_CharSpeed = 102, 
    G2C_CharSpeed, 
    C2G_CharCommend, 
    G2C_CharCommend, 
    C2G_CharPosi, 
    G2C_CharPosi, 
    //技能
    C2G_UseSkill =108, 
    G2C_ApplySkill,
    G2C_CharProp,
    C2G_ReqActiveTrigger, 
    G2C_ResActiveTrigger, 
    C2G_ReqHitSlideBarrier, 
    G2C_ResHitSlideBarrier, 
    C2G_ReqEnterGame, 
    G2C_ResEnterGame, 
    G2C_MatchSucc, 
    C2G_LoadSucc, 
    G2C_StartGame,
    G2C_Result, 
    C2G_ReqGetItem,
    C2G_ReqAddSlideBarrier,
    G2C_ResAddSlideBarrier,
    C2G_ResultFake = 133,
    G2C_PlyEnter = 130,
    G2C_PlyLeave,
    G2C_PlyEnterFake,
	//Login 200
	G2C_Login = 201,
	C2S_CreateChar = 202, 
    
    //客户端到服务器
    C2G_EnterRoom = 230,
    
    C2G_CaloriesResult = 290,
    C2G_ResFinish,
    G2C_ReqFinish,
    G2C_Reward,
    G2C_GetFinish,
    G2C_CharState,
}
