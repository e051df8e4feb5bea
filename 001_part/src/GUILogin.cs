/*
 * Runs the login screen: a full-screen background, three pet pictures that peek out at random and
 * a start button. Pressing start shows a waiting caption and, after a second, adds the game
 * service and sends a login carrying the auth key. Update then steps through the server's replies,
 * each one answered with the next request, until G2C_Login opens the main menu or the account
 * state opens character creation. An error reply, or 25 seconds without success, puts the start
 * caption back. Account and password text are restored from and saved to persistent strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUILogin : GUIBase {
    private TextureLoader m_loader;
    private GUIUtilButton m_btnFix;
    private GUIUtilButton m_btn;
    private GUIUtilLabel m_lStartText;
    private GUIUtilLabel m_lStartPic;
    private GUIUtilLabel m_lFixText;
    private GUIUtilLabel m_lFixPic;
    private GUIUtilLabel m_dataBG;
    private GUIUtilLabel m_bg;
    private GUIUtilLabel m_title;
    private GUIUtilLabel m_account;
    private GUIUtilLabel m_pwd;
    private GUIUtilTextField m_textFieldName;
    private GUIUtilPasswordField m_tfPwd;

    /// <summary>
    /// True from a start press until reset runs; reset changes the caption only while this is set.
    /// </summary>
    private bool m_bIsConnecting;
    /// <summary>
    /// Time.time after which Update calls reset; it is moved forward on each start press.
    /// </summary>
    private float m_fNextReconnectTime;
    private string m_szIP = string.Empty;
    private string m_szIP1 = "game-server.example";
    /// <summary>
    /// Start caption as laid out, kept so reset and G2C_Login can restore it.
    /// </summary>
    private string oriText = string.Empty;
    private float m_fReconnectInterval = 25f;
    private int m_iPort = 15860;
    private CPetHide[] m_arPet;

    public GUILogin() {
    }

     /// <summary>
     /// Runs each time the component is enabled, clearing any pending login state.
     /// </summary>
     void OnEnable() {
        reset();
    }

    public override IEnumerator Init(CInitData data) {
        Dictionary<string, GUIData> dData = GUIManager.GetData(eGUIName.LOGIN);
        m_loader = gameObject.AddComponent<TextureLoader>();
        m_title = new GUIUtilLabel(dData["title"], m_loader);
        m_account = new GUIUtilLabel(dData["account"], m_loader);
        m_pwd = new GUIUtilLabel(dData["pwd"], m_loader);
        m_textFieldName = new GUIUtilTextField(dData["tfAccount"],m_loader,false,new GUIUtilTextField.OnTextChanged(OnAccountChange),null);
        m_tfPwd = new GUIUtilPasswordField(dData["tfPwd"],m_loader,false,new GUIUtilPasswordField.OnTextChanged(OnPwdChange),null);
        m_bg = new GUIUtilLabel(dData["bg"], m_loader, true);
        // Stretches the background over the whole screen whatever its layout rect says.
        m_bg.Rect = new Rect(0f, 0f, Screen.width, Screen.height);
        m_dataBG = new GUIUtilLabel(dData["dataBG"], m_loader);
        m_btn = new GUIUtilButton(dData["start"], m_loader);
        m_lStartText = new GUIUtilLabel(dData["startText"], m_loader);
        m_lStartPic = new GUIUtilLabel(dData["startPic"], m_loader);
        m_btnFix = new GUIUtilButton(dData["fix"], m_loader);
        m_lFixText = new GUIUtilLabel(dData["fixText"], m_loader);
        m_lFixPic = new GUIUtilLabel(dData["fixPic"], m_loader);
        RegisterUtil(m_btn, eEventType.CLICK, Login, eAudioName.CLICK);
        RegisterUtil(m_btnFix, eEventType.CLICK, Fix, eAudioName.CLICK);
        // Each pet gets a direction cell and the share of its width and height it moves when
        // peeking.
        m_arPet = new CPetHide[3];
        m_arPet[0] = new CPetHide(dData["pet1"], m_loader, 0, 0.3f, 0.3f);
        m_arPet[1] = new CPetHide(dData["pet2"], m_loader, 2, 0.6f, 0.4f);
        m_arPet[2] = new CPetHide(dData["pet3"], m_loader, 5, 0.5f, 0.3f);
        // Saved before anything changes the caption.
        oriText = m_lStartText.Text;
        while (m_loader.m_bIsLoading) yield return false;

        // Fields are filled only after loading ends.
        m_textFieldName.Text = Main.LoadPersistString("account");
        m_tfPwd.Text = Main.LoadPersistString("pwd");
        InitUtil();
        yield break;
    }

    /// <summary>
    /// Saves the account only when it is non-empty and differs from the saved one, so clearing the
    /// field keeps the old saved value.
    /// </summary>
    public void OnAccountChange(GUIUtilTextField field)
    {
        SetHotFocus(field.Name);
        if(String.Empty!=m_textFieldName.Text)
        {
          String savedAccount = Main.LoadPersistString("account");
          if(savedAccount!=m_textFieldName.Text)
          {
           Main.SavePersistString("account",m_textFieldName.Text);
          }
        }
    }
    /// <summary>
    /// Same rule as for the account: an empty password is never saved.
    /// </summary>
    public void OnPwdChange(GUIUtilPasswordField field)
    {
        SetHotFocus(field.Name);
        if(String.Empty!=m_tfPwd.Text)
        {
          String savedPwd = Main.LoadPersistString("pwd");
          if(savedPwd!=m_tfPwd.Text)
          {
           Main.SavePersistString("pwd",m_tfPwd.Text);
          }
        }
    }

    private void OnClick(EventArgs e) {
        GUIManager.EnableGUI(eGUIName.MENU, null, null, false, true);
    }

    private void Fix(EventArgs e) {
        GUIManager.EnableGUI(eGUIName.BikeCalibrate, null, null, false, true);
    }

    /// <summary>
    /// Removes the scene object named "destroyCam" if one exists.
    /// </summary>
    public override void StartUI(CStartData data) {
        // destroy cam
        GameObject goCam = GameObject.Find("destroyCam");
        if (null != goCam) {
            Destroy(goCam);
        }
        m_bIsConnecting = false;
    }

    public override void OnGUI() {
        GUI.depth = 11;
        GUI.BeginGroup(m_rWindow);
        m_bg.Draw();
        if (m_arPet != null) {
            for (int i = 0; i < m_arPet.Length; i++) {
                m_arPet[i].Draw();
            }
        }
        m_dataBG.Draw();
        m_title.Draw();
        m_btn.Draw();
        m_lStartText.Draw();
        m_lStartPic.Draw();
        GUI.EndGroup();
    }

    /// <summary>
    /// Each press restarts the 25-second deadline and starts another delayed send, e.g. a press at
    /// t = 10 makes reset due after t = 35.
    /// </summary>
    private void Login(EventArgs e) {
        m_fNextReconnectTime = Time.time + m_fReconnectInterval;
        m_bIsConnecting = true;
        m_szIP = m_szIP1;
        m_lStartText.Text = "Processing...";
        StartCoroutine(DisconnectAndLink());
    }

    /// <summary>
    /// Waits one second, then adds the game service and sends C2S_Login with the auth key as its
    /// session.
    /// </summary>
    private IEnumerator DisconnectAndLink() {
        yield return new WaitForSeconds(1f);
        Main.m_kNetBase.AddService(Main.LALA_GAME_SERVICE);
		NetProtocol.kC2S_Login.zSession = Main.m_kNetBase.GetAuthKey();
        Main.m_kNetBase.SendGameMessage(NetProtocol.kC2S_Login);
    }

    /// <summary>
    /// Clears the connecting flag and restores the start caption; it does nothing while no login is
    /// pending.
    /// </summary>
    public void reset() {
        if (m_bIsConnecting) {
            m_bIsConnecting = false;
            if (m_lStartText != null) m_lStartText.Text = oriText;
        }
    }

    /// <summary>
    /// Order each frame: animate pets, check the deadline, read bike input, then handle at most one
    /// network message.
    /// </summary>
    private void Update() {
        if (m_arPet != null) {
            for (int i = 0; i < m_arPet.Length; i++) {
                m_arPet[i].UpdateUtil();
            }
        }
        // This test passes every frame once the deadline is past, but reset acts only while a
        // login is pending.
        if (m_fNextReconnectTime < Time.time) {
            reset();
        }
        CheckBikeInput();

        MsgBase msg = Main.GetNetMsg();
        if (msg != null) {
            eNetProtocolType currType=(eNetProtocolType)(msg.m_sType);
            Debug.LogWarning("Login " + currType);

            // An error reply ends handling for this frame after restoring the caption.
            if (currType == eNetProtocolType.Res_ErrCode)
            {
                reset();//<==下次可以点击login
                return;
            }

            //GetServerKey
            if(currType==eNetProtocolType.L2C_SecKey)
            {
                // The session string built here is reused later as the C2S_Login session, so this
                // step must come before L2C_Login.
                NetProtocol.kL2C_SecKey = msg as NetProtocol.L2C_SecKey;
                NetProtocol.kC2L_ReqAcc.sGameId = 3;
                NetProtocol.kC2L_ReqAcc.szMacID = m_textFieldName.Text;
                NetProtocol.kC2L_ReqAcc.szSession = NetProtocol.kL2C_SecKey.usNum + "4567891230";
                Main.m_kNetBase.SendGameMessage(NetProtocol.kC2L_ReqAcc);
            }

            //RecvAccPermission
            else if(currType==eNetProtocolType.ResAccState)
            {
                NetProtocol.kResAccState = msg as NetProtocol.ResAccState;
                eLoginState state = (eLoginState)(NetProtocol.kResAccState.btState);//状态转换为枚举类型
                // No account: request auth with the account text as both ids; auth done: log in
                // with it as bike id; no character: open character creation; any other state is
                // ignored.
                switch (state)
                {
                    case eLoginState.eNoAcc:
                        NetProtocol.kC2L_ReqAuth.zAppID = m_textFieldName.Text;
                        NetProtocol.kC2L_ReqAuth.zSimID = m_textFieldName.Text;
                        Main.m_kNetBase.SendGameMessage(NetProtocol.kC2L_ReqAuth);
                        break;
                    case eLoginState.eAuthOK:
                        NetProtocol.kC2L_Login.zBikeId = m_textFieldName.Text;
                        Main.m_kNetBase.SendGameMessage(NetProtocol.kC2L_Login);
                        break;
                    case eLoginState.eNoChar:
                        GUIManager.EnableGUI(eGUIName.CREATE_CHAR,null,null,false,true);
                        break;
                    default:
                        break;
                }
            }

            else if(currType==eNetProtocolType.L2C_ResAcc)
            {
                // An account reply leads straight to the login request.
                NetProtocol.kL2C_ResAcc = msg as NetProtocol.L2C_ResAcc;
                NetProtocol.kC2L_Login.zBikeId = m_textFieldName.Text;
                Main.m_kNetBase.SendGameMessage(NetProtocol.kC2L_Login);
            }

            //G2C_Login,随后显示主界面，若收到该消息则进入主菜单
            else if(currType==eNetProtocolType.G2C_Login)
            {
                NetProtocol.kG2C_Login = msg as NetProtocol.G2C_Login;
                // Only a reply that casts to G2C_Login restores the caption and opens the menu.
                if (NetProtocol.kG2C_Login != null) {
                    if (m_lStartText != null) m_lStartText.Text = oriText;
                    GUIManager.EnableGUI(eGUIName.MENU, null, null, false, true);
                }
            }

            //登录游戏
            else if(currType==eNetProtocolType.L2C_Login)
            {
                Debug.Log("----- got L2C_Login -----------");
	            NetProtocol.kL2C_Login = msg as NetProtocol.L2C_Login;
	            if (NetProtocol.kL2C_Login != null) {
	                // Adds the game service before sending C2S_Login.
	                Main.m_kNetBase.AddService(Main.LALA_GAME_SERVICE);

                    NetProtocol.kC2S_Login.zSession = NetProtocol.kC2L_ReqAcc.szSession;

	                NetProtocol.kC2S_Login.Log();
	                Main.m_kNetBase.SendGameMessage(NetProtocol.kC2S_Login);
	              } else {
	                Debug.Log("NULL NetProtocol.kL2C_Login!!!!!");
	              }
            }
        }
    }

    /// <summary>
    /// The middle bike button acts the same as clicking start.
    /// </summary>
    protected override void OnMiddlePushed() {
        Login(null);
    }

    /// <summary>
    /// Left, down and up presses do nothing on this screen.
    /// </summary>
    protected override void OnRLeftPushed() {
    }

    protected override void OnDownPushed() {
    }

    protected override void OnUpPushed() {
    }

    public override void EndUI() {
        this.enabled = false;
    }

    public override void DestroyUI() {
        Destroy(m_loader);
        if (m_lStartText != null) m_lStartText.DestroyUtil();
        if (m_lStartPic != null) m_lStartPic.DestroyUtil();
        if (m_lFixText != null) m_lFixText.DestroyUtil();
        if (m_lFixPic != null) m_lFixPic.DestroyUtil();
        if (m_btnFix != null) m_btnFix.DestroyUtil();
        if (m_btn != null) m_btn.DestroyUtil();
        if (m_dataBG != null) m_dataBG.DestroyUtil();
        if (m_bg != null) m_bg.DestroyUtil();
        if (m_title != null) m_title.DestroyUtil();
        if (m_account != null) m_account.DestroyUtil();
        if (m_pwd != null) m_pwd.DestroyUtil();
        if (m_arPet != null) {
            for (int i = 0; i < m_arPet.Length; i++) {
                m_arPet[i].DestroyUtil();
            }
        }
        m_loader = null;
    }

    /// <summary>
    /// A pet picture that rests at its layout rect, slides out by an offset, holds, slides back and
    /// rests again, with random timings.
    /// </summary>
    private class CPetHide {
        private enum eState {
            GO_IN,
            GO_OUT,
            OUT,
            IN
        };
        /// <summary>
        /// Cycle: IN (resting) → GO_OUT → OUT (holding) → GO_IN → IN.
        /// </summary>
        private eState m_eState = eState.IN;
        private Rect m_rOut;
        private Rect m_rIn;
        private Rect m_rect;
        /// <summary>
        /// Time.time at which the current state ends.
        /// </summary>
        private float fEndTime;
        /// <summary>
        /// Duration of the current slide, used to turn remaining time into a 0 to 1 factor.
        /// </summary>
        private float fLength;
        private Texture2D m_tex;
        /// <summary>
        /// iDir picks a cell of a 3×3 grid; the out rect shifts by fXRatio of the width and fYRatio
        /// of the height toward that cell.
        /// </summary>
        public CPetHide(GUIData dData, TextureLoader loader, int iDir,
            float fXRatio, float fYRatio)
        {
            loader.CoroutineGetTexture(eResourceType.GUI_TEXTURE, dData.szImage, SetTexture);
            m_eState = eState.IN;
            // The first peek comes 2 to 20 seconds after creation.
            fEndTime = Time.time + UnityEngine.Random.Range(2f, 20f);
            m_rIn = dData.rRectNotScale;
            m_rOut = m_rIn;
            switch (iDir) {
                // 0 1 2
                // 3 4 5
                // 6 7 8
                case 0:
                    m_rOut.x = m_rIn.x - m_rIn.width * fXRatio;
                    m_rOut.y = m_rIn.y - m_rIn.height * fYRatio;
                    break;
                case 1:
                    m_rOut.y = m_rIn.y - m_rIn.height * fYRatio;
                    break;
                case 2:
                    m_rOut.x = m_rIn.x + m_rIn.width * fXRatio;
                    m_rOut.y = m_rIn.y - m_rIn.height * fYRatio;
                    break;
                case 3:
                    m_rOut.x = m_rIn.x - m_rIn.width * fXRatio;
                    break;
                // Direction 4, and any value outside 0 to 8, leaves the out rect equal to the in
                // rect.
                case 4:
                    break;
                case 5:
                    m_rOut.x = m_rIn.x + m_rIn.width * fXRatio;
                    break;
                case 6:
                    m_rOut.x = m_rIn.x - m_rIn.width * fXRatio;
                    m_rOut.y = m_rIn.y + m_rIn.height * fYRatio;
                    break;
                case 7:
                    m_rOut.y = m_rIn.y + m_rIn.height * fYRatio;
                    break;
                case 8:
                    m_rOut.x = m_rIn.x + m_rIn.width * fXRatio;
                    m_rOut.y = m_rIn.y + m_rIn.height * fYRatio;
                    break;
            }
            m_rect = m_rIn;
        }

        private void SetTexture(Texture2D tex, int iIndex) {
            m_tex = tex;
        }

        public void UpdateUtil() {
            switch (m_eState) {
                // After resting, a slide out lasting 0.1 to 2 s begins.
                case eState.IN:
                    if (Time.time > fEndTime) {
                        fLength = UnityEngine.Random.Range(0.1f, 2f);
                        fEndTime = Time.time + fLength;
                        m_eState = eState.GO_OUT;
                    }
                    break;
                // f falls from 1 to 0, so the rect moves from the out position back to the in
                // position; then it rests for 10 to 25 s.
                case eState.GO_IN:
                    if (Time.time > fEndTime) {
                        fEndTime = Time.time + UnityEngine.Random.Range(10f, 25f);
                        m_eState = eState.IN;
                    }
                    else {
                        float f = (fEndTime - Time.time) / fLength;
                        m_rect.x = Mathf.Lerp(m_rIn.x, m_rOut.x, f);
                        m_rect.y = Mathf.Lerp(m_rIn.y, m_rOut.y, f);
                        m_rect.width = Mathf.Lerp(m_rIn.width, m_rOut.width, f);
                        m_rect.height = Mathf.Lerp(m_rIn.height, m_rOut.height, f);
                    }
                    break;
                // f falls from 1 to 0, so the rect moves from the in position to the out position;
                // then it holds for 0.5 to 2 s.
                case eState.GO_OUT:
                    if (Time.time > fEndTime) {
                        fEndTime = Time.time + UnityEngine.Random.Range(0.5f, 2f);
                        m_eState = eState.OUT;
                    }
                    else {
                        float f = (fEndTime - Time.time) / fLength;
                        m_rect.x = Mathf.Lerp(m_rOut.x, m_rIn.x, f);
                        m_rect.y = Mathf.Lerp(m_rOut.y, m_rIn.y, f);
                        m_rect.width = Mathf.Lerp(m_rOut.width, m_rIn.width, f);
                        m_rect.height = Mathf.Lerp(m_rOut.height, m_rIn.height, f);
                    }
                    break;
                // After holding, a slide back lasting 0.1 to 0.5 s begins.
                case eState.OUT:
                    if (Time.time > fEndTime) {
                        fLength = UnityEngine.Random.Range(0.1f, 0.5f);
                        fEndTime = Time.time + fLength;
                        m_eState = eState.GO_IN;
                    }
                    break;
            }
        }

        public void Draw() {
            // The texture arrives through the loader callback, so nothing is drawn until then.
            if (null != m_tex) {
                GUI.DrawTexture(m_rect, m_tex);
            }
        }

        public void DestroyUtil() {
            m_tex = null;
        }
    }
}
