/*
 * Shows a transient message that fades in over one second, stays for the requested time, fades out
 * over one second and then hides. ShowMessage and HideMessage set the state and its end time.
 * Update advances the state machine and keeps the message horizontally centred on m_cooker's
 * CenterX, clamped to the screen's right edge. OnGUI draws background and text with the current
 * alpha. Once hidden the component disables itself, and ShowMessage enables it again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class GUIMessage : GUIBase
{
    public enum eMessageState
    {
        HIDE,
        FADE_IN,
        SHOW,
        FADE_OUT,
    }

    #region private member
    public eMessageState m_eMsgState;
    float m_fShowMsgEnd;
    float m_fShowMsgInterval;        // 出现方法需要的时间
    Rect m_rTmp;
    GUIUtilLabel m_lMessage;
    GUIUtilLabel m_lMessageBG;
    Color m_cMsg = new Color(1, 1, 1, 0);
    TextureLoader m_loader;            // 读取基础纹理
    public GUICooker m_cooker;
    #endregion

    /// <summary>
    /// init GUI
    /// </summary>
    public override IEnumerator Init(CInitData data)
    {
        Dictionary<string, GUIData> dData = GUIManager.GetData(eGUIName.MESSAGE);

        m_loader = gameObject.AddComponent<TextureLoader>();
        // Starts disabled; ShowMessage turns it on.
        enabled = false;

        m_lMessageBG = new GUIUtilLabel(dData["messageBG"], m_loader, false);
        m_lMessage = new GUIUtilLabel(dData["message"], m_loader, false);

        // 通过重新指定矩形加速吗绘制过程中的计算
        m_rTmp = m_lMessageBG.Rect;
        // m_rTmp keeps the background's configured position and becomes the drawing group, and
        // both labels are then placed at 0,0 inside it.
        m_lMessageBG.Rect = new Rect(0, 0, m_lMessageBG.Rect.width, m_lMessageBG.Rect.height);
        m_lMessage.Rect = new Rect(0, 0, m_lMessage.Rect.width, m_lMessage.Rect.height);

        while (m_loader.m_bIsLoading)
        {
            yield return false;
        }
        m_eMsgState = eMessageState.HIDE;
        yield break;
    }

    /// <summary>
    /// show UI.
    /// </summary>
    public override void StartUI(CStartData data)
    {
    }
    /// <summary>
    /// show Message.
    /// </summary>
    public void ShowMessage(string szText, float fTime)
    {
        Debug.Log("show msg " + szText + " " + fTime);
        m_lMessage.Text = szText;
        m_eMsgState = eMessageState.FADE_IN;
        m_fShowMsgInterval = fTime;
        m_cMsg.a = 0;
        // Fade-in always lasts one second; fTime sets only how long the message stays fully shown.
        m_fShowMsgEnd = 1 + Time.time;
        enabled = true;
    }
    /// <summary>
    /// hide message
    /// </summary>
    public void HideMessage()
    {
        Debug.Log("hide msg");
        m_eMsgState = eMessageState.FADE_OUT;
        m_fShowMsgEnd = 1 + Time.time;
    }
    /// <summary>
    /// update message
    /// </summary>
    void Update()
    {
        switch (m_eMsgState)
        {
            case eMessageState.HIDE:
                // Disabling itself stops further Update and OnGUI calls until ShowMessage runs.
                enabled = false;
                break;
            case eMessageState.FADE_IN:
                if (Time.time > m_fShowMsgEnd)
                {
                    m_fShowMsgEnd = Time.time + m_fShowMsgInterval;
                    m_eMsgState = eMessageState.SHOW;
                    m_cMsg.a = 1;
                }
                else
                {
                    // Lerp clamps the remaining time to 0..1 and pulls alpha toward 1 by the
                    // elapsed fraction each frame, compounding. Starting from 0, 0.9 s left gives
                    // 0.1, then 0.8 s left gives 0.28.
                    m_cMsg.a = Mathf.Lerp(1, m_cMsg.a, m_fShowMsgEnd - Time.time);
                }
                break;
            case eMessageState.SHOW:
                if (Time.time > m_fShowMsgEnd)
                {
                    m_fShowMsgEnd = Time.time + 1;
                    m_eMsgState = eMessageState.FADE_OUT;
                }
                break;
            case eMessageState.FADE_OUT:
                if (Time.time > m_fShowMsgEnd)
                {
                    m_fShowMsgEnd = Time.time + m_fShowMsgInterval;
                    m_eMsgState = eMessageState.HIDE;
                    m_cMsg.a = 0;
                }
                else
                {
                    // Alpha equals the remaining time, falling linearly from 1 to 0 over the
                    // second.
                    m_cMsg.a = Mathf.Lerp(0, 1, m_fShowMsgEnd - Time.time);
                }
                break;
        }
        UpdateMsgPosi();
    }
    /// <summary>
    /// 设置消息的位置
    /// </summary>
    void UpdateMsgPosi()
    {
        // m_cooker must be assigned before Update runs; the x is clamped so the message never
        // passes the right screen edge.
        m_rTmp.x = Mathf.Min(Screen.width - m_rTmp.width, m_cooker.CenterX - 0.5f * m_rTmp.width);
    }
    /// <summary>
    /// 绘制消息
    /// </summary>
    public override void OnGUI()
    {
        GUI.depth = 1;
        GUI.BeginGroup(m_rTmp);
        // Both labels inherit the alpha, and GUI.color is reset to white afterwards.
        GUI.color = m_cMsg;
        if (null != m_lMessageBG)
        {
            m_lMessageBG.Draw();
        }
        if (null != m_lMessage)
        {
            m_lMessage.Draw();
        }
        GUI.color = Color.white;
        GUI.EndGroup();

        SetGUIFocus();
    }
    /// <summary>
    /// 销毁控件前隐藏
    /// </summary>
    public override void EndUI()
    {
        enabled = false;
    }

    /// <summary>
    /// 切换场景前直接释放掉
    /// </summary>
    public override void DestroyUI()
    {
        Destroy(m_loader);
        m_loader = null;
        if (null != m_lMessage)
        {
            m_lMessage.DestroyUtil();
        }
        if (null != m_lMessageBG)
        {
            m_lMessageBG.DestroyUtil();
        }
    }
}
