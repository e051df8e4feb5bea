/*
 * Shows the rules screen for the current game type: a title, a background and three notes whose
 * pictures and text indices come from that type's map data. Init builds all labels through one
 * texture loader and waits until loading ends. StartUI then puts the marker on the first note,
 * sets the title and lets the middle button start a game. Update moves the highlight to the next
 * note every few seconds and opens the match screen when the enter-game reply arrives. OnGUI draws
 * the highlighted note with its large name and the others with small names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUIGameReadMe : GUIBase {
    /// <summary>
    /// Seconds a note stays highlighted before Update moves on to the next one.
    /// </summary>
    private const float m_fInterval = 3.5f;
    /// <summary>
    /// Time.time at which the next rotation is due; it starts at 0, so the first Update rotates at
    /// once.
    /// </summary>
    private float m_fTime;
    /// <summary>
    /// Highlighted note, kept in 0 to m_iNoteCount-1; it also picks the single picture that OnGUI
    /// draws.
    /// </summary>
    private int m_iCurrent;
    private int m_iNoteCount;

    private TextureLoader m_loader;
    private GUIUtilLabel m_lBg;
    private GUIUtilLabel m_lNoteBg;
    /// <summary>
    /// Working copy of the marker rect; only y is changed, then the rect is written back to
    /// m_lNoteIndex.
    /// </summary>
    private Rect m_rIndex;
    private GUIUtilLabel m_lNoteIndex;
    private GUIUtilLabel m_lTitle;
    private GUIUtilLabel[] m_arlPic;
    private GUIUtilLabel[] m_arlName;
    private GUIUtilLabel[] m_arlBigName;
    private GUIPartButtonHint m_hint;
    /// <summary>
    /// Set only by StartUI; until then the middle button does nothing.
    /// </summary>
    private bool m_bIsStart;

    public GUIGameReadMe() {
		m_fTime = 0f;
    }

    public override IEnumerator Init(CInitData data) {
        m_bIsStart = false;
        Dictionary<string, GUIData> dData = GUIManager.GetData(eGUIName.GAME_README);
        m_loader = gameObject.AddComponent<TextureLoader>();
        m_lTitle = new GUIUtilLabel(dData["title"], m_loader, false);
        m_lBg = new GUIUtilLabel(dData["bg"], m_loader, true);
        m_lNoteBg = new GUIUtilLabel(dData["noteBg"], m_loader, false);
        m_lNoteIndex = new GUIUtilLabel(dData["index"], m_loader, false);
        m_rIndex = m_lNoteIndex.Rect;
        MapData map = MapDataManager.GetGameTypeData(Main.GetGameType());
        // Fixed at three, so the map data note arrays must hold at least three entries.
        m_iNoteCount = 3;
        m_arlPic = new GUIUtilLabel[m_iNoteCount];
        m_arlName = new GUIUtilLabel[m_iNoteCount];
        m_arlBigName = new GUIUtilLabel[m_iNoteCount];
        for (int i = 0; i < m_iNoteCount; i++) {
            int iPlusOne = i + 1;
            string szNoteName = "note" + iPlusOne;
            string szNoteBigName = "noteBig" + iPlusOne;

			// The same "readme" entry serves all three pictures; its image name is set to this
			// note's picture just before that note's label is built from it.
			dData ["readme"].szImage = map.ariNotePicName [i];
			Debug.Log (i + " " + dData ["readme"].szImage);
            // The small and large name of a note share one text index.
            dData[szNoteName].iTextIndex = dData[szNoteBigName].iTextIndex = map.ariNoteIndex[i];
            m_arlPic[i] = new GUIUtilLabel(dData["readme"], m_loader, false);
            m_arlName[i] = new GUIUtilLabel(dData[szNoteName], m_loader, false);
            m_arlBigName[i] = new GUIUtilLabel(dData[szNoteBigName], m_loader, false);
        }
        m_hint = new GUIPartButtonHint(
            m_loader,
            null,
            Language.GetString(43),
            Language.GetString(2),
            OnMiddlePushed,
            OnCancelPushed);
        // Init then yields each frame until the loader reports no loading in progress.
        InitUtil();
        while (m_loader.m_bIsLoading) yield return false;
        yield break;
    }

    /// <summary>
    /// Requests entry and switches to the match screen; Update also opens it when a
    /// G2C_ResEnterGame message arrives.
    /// </summary>
    private void OnLvl1(EventArgs e) {
        Main.ReqEnterGame();
        GUIManager.EnableGUI(eGUIName.MATCH, null, null, false, true);
    }

    private void OnBack(EventArgs e) {
        EndUI();
        GUIManager.EnableGUI(eGUIName.MENU, null, null, false, false);
    }

    protected override void OnMiddlePushed() {
        if (m_bIsStart) {
            OnLvl1(null);
        }
    }

    protected override void OnCancelPushed() {
        OnBack(null);
    }

    public override void StartUI(CStartData data) {
        m_iCurrent = 0;
        // Centres the marker on the large name, e.g. name y 100 and height 40 with marker height
        // 20 gives y = 100 + 0.5 × 20 = 110.
        m_rIndex.y = m_arlBigName[m_iCurrent].Rect.y + 0.5f * (m_arlBigName[m_iCurrent].Rect.height - m_rIndex.height);
        m_lNoteIndex.Rect = m_rIndex;
        eGameType eType = Main.GetGameType();
        m_lTitle.Text = MapDataManager.GetGameTypeName(eType);
        m_bIsStart = true;
    }

    private void Update() {
        MsgBase msg = Main.GetNetMsg();
        if (msg != null) {
            if (msg.m_sType == (int)eNetProtocolType.G2C_ResEnterGame) {
                GUIManager.EnableGUI(eGUIName.MATCH, null, null, false, true);
            }
        }
        // Each time the deadline passes, the highlight advances and wraps, e.g. 2 becomes 3, which
        // resets to 0, and the next deadline is 3.5 s later.
        if (Time.time > m_fTime) {
            m_iCurrent++;
            if (m_iCurrent >= m_iNoteCount) m_iCurrent = 0;
            m_fTime = Time.time + m_fInterval;
            m_rIndex.y = m_arlBigName[m_iCurrent].Rect.y + 0.5f * (m_arlBigName[m_iCurrent].Rect.height - m_rIndex.height);
            m_lNoteIndex.Rect = m_rIndex;
        }
        CheckBikeInput();
    }

    public override void OnGUI() {
        GUI.depth = 11;
        GUI.BeginGroup(m_rWindow);
        m_lBg.Draw();
        m_lNoteBg.Draw();
        m_lNoteIndex.Draw();
        if (m_hint != null) m_hint.Draw();
        m_lTitle.Draw();
        m_arlPic[m_iCurrent].Draw();
        for (int i = 0; i < m_iNoteCount; i++) {
            if (i == m_iCurrent) m_arlBigName[i].Draw();
            else m_arlName[i].Draw();
        }
        SetGUIFocus();
        GUI.EndGroup();
    }

    public override void EndUI() {
        this.enabled = false;
    }

    public override void DestroyUI() {
        Destroy(m_loader);
        if (m_hint != null) m_hint.DestroyUtil();
        if (m_lBg != null) m_lBg.DestroyUtil();
        if (m_lNoteBg != null) m_lNoteBg.DestroyUtil();
        if (m_lNoteIndex != null) m_lNoteIndex.DestroyUtil();
        if (m_lTitle != null) m_lTitle.DestroyUtil();
        // Assumes Init has filled all three arrays.
        for (int i = 0; i < m_iNoteCount; i++) {
            m_arlPic[i].DestroyUtil();
            m_arlName[i].DestroyUtil();
            m_arlBigName[i].DestroyUtil();
        }
        m_loader = null;
    }
}
