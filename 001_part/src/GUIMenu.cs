/*
 * Shows a wrap-around, horizontally scrolling menu of game-mode tiles. Each CGrid tile grows when
 * selected and shrinks when left, cross-fading its normal and selected backgrounds over 0.1
 * seconds. GUIMenu builds three tiles in Init, advances their animations in Update, and lays them
 * out edge to edge in OnGUI. It draws the strip three times (main, left copy, right copy) so
 * stepping past either end looks continuous. Left/right input shrinks the current tile with
 * Recorver and grows the next with Scale. The tile's halfway callback OnSwitchDone sets
 * m_iVisualIndex, which OnMiddlePushed uses to click the registered control, and cancel returns to
 * the login GUI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIMenu : GUIBase
{
    /// <summary>
    /// One menu tile made of a button, backgrounds, picture and name label. MIN and MAX are resting
    /// states, SCALE animates toward the MAX rects and RECORVER animates back toward the MIN rects.
    /// </summary>
    private class CGrid
    {
        public delegate void OnSwitchDone();
        /// <summary>
        /// Length in seconds of both the grow and shrink animations; Scale and Recorver both use
        /// it.
        /// </summary>
        const float m_fSacleInterval = 0.1f;


        enum eState
        {
            MAX,
            MIN,
            SCALE,
            RECORVER,
        }

        const float m_fResacleInterval = 0.1f;

        /// <summary>
        /// Set by Scale and cleared after its single call halfway through the grow animation.
        /// </summary>
        public OnSwitchDone m_onSwitchDone;
        eState m_eState = eState.MIN;
        /// <summary>
        /// Tint colours whose alpha cross-fades the normal and selected backgrounds; Draw applies
        /// them only in SCALE and RECORVER.
        /// </summary>
        Color m_cBgMin = Color.white;
        Color m_cBgMax = Color.white;
        float m_fEndTime;
        float m_fMinFontSize;
        float m_fMaxFontSize;
        float m_fFontSize;
        /// <summary>
        /// The Tmp fields snapshot the size at the moment Scale or Recorver is called, so an
        /// animation interrupted midway restarts from the current size instead of jumping.
        /// </summary>
        float m_fFontSizeTmp;
        Rect m_rBG;
        Rect m_rBGTmp;
        Rect m_rBGMin;
        Rect m_rBGMax;
        Texture2D m_texNormal;
        Texture2D m_texSelect;
        Rect m_rPic;
        Rect m_rPicTmp;
        Rect m_rPicMin;
        Rect m_rPicMax;
        /// <summary>
        /// Name rect as first laid out; UpdateNameRect scales from it to keep its aspect ratio.
        /// </summary>
        Rect m_rNameOri;
        Rect m_rName;
        Texture2D m_texPic;
        GUIUtilLabel m_lName;
        GUIUtilButton m_btn;


        /// <summary>
        /// Texture requests complete through the Set callbacks, so textures may still be null when
        /// Draw first runs, and Draw skips any missing one. dData must contain gridBg,
        /// gridBgSelect, gridPic, gridName and gridBtn.
        /// </summary>
        public CGrid(Dictionary<string, GUIData> dData, TextureLoader loader, string szPic, string szName)
        {
            loader.CoroutineGetTexture(eResourceType.GUI_TEXTURE, dData["gridBg"].szImage, SetNormal, 0);
            loader.CoroutineGetTexture(eResourceType.GUI_TEXTURE, dData["gridBgSelect"].szImage, SetSelect, 0);
            // A null or empty szPic falls back to the default gridPic image.
            if (null == szPic || 0 == szPic.Length)
            {
                loader.CoroutineGetTexture(eResourceType.GUI_TEXTURE, dData["gridPic"].szImage, SetPic, 0);
            }
            else
            {
                loader.CoroutineGetTexture(eResourceType.GUI_TEXTURE, szPic, SetPic, 0);
            }

            m_rBGMin = dData["gridBg"].rect;
            m_rBGMax = dData["gridBgSelect"].rect;
            m_lName = new GUIUtilLabel(dData["gridName"], loader, false);
            if (null != szName && 0 < szName.Length)
            {
                m_lName.Text = szName;
            }
            m_btn = new GUIUtilButton(dData["gridBtn"], loader, false);
            m_rPicMin = dData["gridPic"].rect;

            // Backgrounds are made square from their heights and moved to x 0, since the tile is
            // positioned by the enclosing GUI group.
            m_rBGMin.width = m_rBGMin.height;
            m_rBGMax.width = m_rBGMax.height;

            m_rBGMin.x = m_rBGMax.x = 0;
            m_rBG = m_rBGMin;
            m_btn.Rect = m_rBG;

            // Name label sits along the bottom edge of the small background, spanning its full
            // width.
            m_rName = new Rect(0, m_rBGMin.y + m_rBGMin.height - m_lName.Rect.height, m_rBGMin.width, m_lName.Rect.height);
            m_lName.Rect = m_rNameOri = m_rName;

            m_rPicMin.width = m_rPicMin.height;
            // Picture is made square and centred horizontally in the small background.
            m_rPicMin.x = m_rBGMin.x + 0.5f * (m_rBGMin.width - m_rPicMin.width);

            // Big picture and font scale by the background width ratio. For example, backgrounds
            // 100 and 150 wide give 1.5, so an 80-wide picture becomes 120 wide and is centred at
            // x 15, with its y unchanged.
            float fScaleRatio = m_rBGMax.width / m_rBGMin.width;
            m_rPicMax.width = m_rPicMin.width * fScaleRatio;
            m_rPicMax.height = m_rPicMin.height * fScaleRatio;
            m_rPicMax.x = m_rBGMax.x + 0.5f * (m_rBGMax.width - m_rPicMax.width);
            m_rPicMax.y = m_rPicMin.y;
            m_rPic = m_rPicMin;

            m_fMinFontSize = m_fFontSize = m_lName.FontSize;
            m_fMaxFontSize = m_fMinFontSize * fScaleRatio;
        }

        void SetNormal(Texture2D tex, int i)
        {
            m_texNormal = tex;
        }
        void SetSelect(Texture2D tex, int i)
        {
            m_texSelect = tex;
        }
        void SetPic(Texture2D tex, int i)
        {
            m_texPic = tex;
        }


        /// <summary>
        /// Button is drawn first so the backgrounds, picture and label appear on top of it.
        /// </summary>
        public void Draw()
        {
            m_btn.Draw();
            switch (m_eState)
            {
                case eState.MAX:
                    if (null != m_texSelect)
                    {
                        GUI.DrawTexture(m_rBG, m_texSelect);
                    }
                    break;
                case eState.MIN:
                    if (null != m_texNormal)
                    {
                        GUI.DrawTexture(m_rBG, m_texNormal);
                    }
                    break;
                case eState.SCALE:
                case eState.RECORVER:
                    // During a resize both backgrounds are drawn with complementary alpha, and the
                    // previous GUI.color is restored afterwards so the picture and label draw
                    // unfaded.
                    Color color = GUI.color;
                    if (null != m_texSelect)
                    {
                        GUI.color = m_cBgMax;
                        GUI.DrawTexture(m_rBG, m_texSelect);
                    }
                    if (null != m_texNormal)
                    {
                        GUI.color = m_cBgMin;
                        GUI.DrawTexture(m_rBG, m_texNormal);
                    }
                    GUI.color = color;
                    break;
            }

            if (null != m_texPic)
            {
                GUI.DrawTexture(m_rPic, m_texPic);
            }
            m_lName.Draw();
        }


        /// <summary>
        /// Starts the grow animation from the tile's current size; onSwitchDone is invoked once
        /// when the animation is half done.
        /// </summary>
        public void Scale(OnSwitchDone onSwitchDone)
        {
            m_onSwitchDone = onSwitchDone;
            m_fFontSizeTmp = m_fFontSize;
            m_rPicTmp = m_rPic;
            m_rBGTmp = m_rBG;
            m_fEndTime = Time.time + m_fSacleInterval;
            m_eState = eState.SCALE;
        }
        /// <summary>
        /// Starts the shrink animation from the current size, with no callback.
        /// </summary>
        public void Recorver()
        {
            m_fFontSizeTmp = m_fFontSize;
            m_rPicTmp = m_rPic;
            m_rBGTmp = m_rBG;
            m_fEndTime = Time.time + m_fSacleInterval;
            m_eState = eState.RECORVER;
        }
        /// <summary>
        /// Must be called every frame for the animations to progress; in MIN and MAX nothing
        /// changes.
        /// </summary>
        public void UpdateUtil()
        {
            switch (m_eState)
            {
                case eState.MAX:
                case eState.MIN:
                    break;
                case eState.SCALE:
                    // Once the end time passes, the exact MAX values are applied so no
                    // interpolated size remains.
                    if (Time.time >= m_fEndTime)
                    {
                        m_cBgMax.a = 1;
                        m_cBgMin.a = 0;
                        m_rBG = m_rBGMax;
                        m_rPic = m_rPicMax;
                        m_eState = eState.MAX;
                        m_btn.Rect = m_rBG;
                        m_fFontSize = m_fMaxFontSize;
                        UpdateNameRect();
                    }
                    else
                    {
                        // t runs from 1 at the start to 0 at the end, and Lerp(target, snapshot,
                        // t) moves from the snapshot to the target. With 0.1 s started at time
                        // 10.0, at 10.06 t is 0.4, the callback fires, and the width is 60% of the
                        // way to the big size.
                        float t = (m_fEndTime - Time.time) / m_fSacleInterval;
                        if (t <= 0.5f && null != m_onSwitchDone)
                        {
                            m_onSwitchDone();
                            m_onSwitchDone = null;
                        }
                        m_cBgMin.a = t;
                        m_cBgMax.a = 1 - t;
                        m_rBG.width = Mathf.Lerp(m_rBGMax.width, m_rBGTmp.width, t);
                        m_rBG.height = Mathf.Lerp(m_rBGMax.height, m_rBGTmp.height, t);
                        // Only the picture's x, width and height change; its y stays put because
                        // the small and big pictures share the same y.
                        m_rPic.x = Mathf.Lerp(m_rPicMax.x, m_rPicTmp.x, t);
                        m_rPic.width = Mathf.Lerp(m_rPicMax.width, m_rPicTmp.width, t);
                        m_rPic.height = Mathf.Lerp(m_rPicMax.height, m_rPicTmp.height, t);
                        m_btn.Rect = m_rBG;
                        m_fFontSize = Mathf.Lerp(m_fMaxFontSize, m_fFontSizeTmp, t);
                        UpdateNameRect();
                    }
                    break;
                case eState.RECORVER:
                    if (Time.time >= m_fEndTime)
                    {
                        m_cBgMax.a = 0;
                        m_cBgMin.a = 1;
                        m_rBG = m_rBGMin;
                        m_rPic = m_rPicMin;
                        m_eState = eState.MIN;
                        m_btn.Rect = m_rBG;
                        m_fFontSize = m_fMinFontSize;
                        UpdateNameRect();
                    }
                    else
                    {
                        // Same interpolation as SCALE but toward the MIN rects, with the selected
                        // background fading out as t falls.
                        float t = (m_fEndTime - Time.time) / m_fSacleInterval;
                        m_cBgMin.a = 1 - t;
                        m_cBgMax.a = t;
                        m_rBG.width = Mathf.Lerp(m_rBGMin.width, m_rBGTmp.width, t);
                        m_rBG.height = Mathf.Lerp(m_rBGMin.height, m_rBGTmp.height, t);
                        m_rPic.x = Mathf.Lerp(m_rPicMin.x, m_rPicTmp.x, t);
                        m_rPic.width = Mathf.Lerp(m_rPicMin.width, m_rPicTmp.width, t);
                        m_rPic.height = Mathf.Lerp(m_rPicMin.height, m_rPicTmp.height, t);
                        m_btn.Rect = m_rBG;
                        m_fFontSize = Mathf.Lerp(m_fMinFontSize, m_fFontSizeTmp, t);
                        UpdateNameRect();
                    }
                    break;
            }
        }
        /// <summary>
        /// Keeps the name label 5 pixels narrower than the background, scales its height by the
        /// same factor to keep the original aspect ratio, and keeps it bottom-aligned. The font
        /// size is truncated to an int.
        /// </summary>
        void UpdateNameRect()
        {
            m_rName.width = m_rBG.width - 5;
            m_rName.height = m_rNameOri.height * m_rName.width / m_rNameOri.width;
            m_rName.y = m_rBG.y + m_rBG.height - m_rName.height;
            m_lName.ScaleRectWithoutRedraw(m_rName);
            m_lName.FontSize = (int)m_fFontSize;
        }


        /// <summary>
        /// True while growing or shrinking; OnGUI recentres the strip on the selected tile only
        /// while this holds.
        /// </summary>
        public bool IsResize
        {
            get
            {
                return (eState.SCALE == m_eState || eState.RECORVER == m_eState);
            }
        }
        public float Width
        {
            get
            {
                return m_rBG.width;
            }
        }
        public float Height
        {
            get
            {
                return m_rBG.height;
            }
        }
        public GUIUtilButton Btn
        {
            get
            {
                return m_btn;
            }
        }
        /// <summary>
        /// Releases the label and button; the textures came through the shared loader and are not
        /// released here.
        /// </summary>
        public void DestroyUtil()
        {
            if (null != m_lName)
            {
                m_lName.DestroyUtil();
            }
            if (null != m_btn)
            {
                m_btn.DestroyUtil();
            }
        }
    }

    #region private member
    TextureLoader m_loader;
    GUIUtilLabel m_lBg;
    GUIUtilButton m_btnL;
    GUIUtilButton m_btnR;
    GUIPartButtonHint m_hint;
    #endregion


    /// <summary>
    /// Tiles in display order; m_iIndex is the selected one.
    /// </summary>
    private CGrid[] m_arGrid;
    /// <summary>
    /// m_gridGroup is the strip's main group; m_gridGroupL and m_gridGroupR sit one strip width to
    /// its left and right so the wrap-around looks continuous.
    /// </summary>
    Rect m_gridGroup;
    Rect m_gridGroupR;
    Rect m_gridGroupL;
    /// <summary>
    /// Visible window for the tiles: the middle 80% of the screen width, with tiles outside it
    /// clipped.
    /// </summary>
    Rect m_outterGroup;


    float m_fLasetStemTime;      // 上次摇杆方法的时间
    /// <summary>
    /// Target x of the main strip inside m_outterGroup; OnGUI eases m_gridGroup.x toward it.
    /// </summary>
    float m_fCenter;
    float m_fStem;
    /// <summary>
    /// m_iIndex changes immediately on input, while m_iVisualIndex follows only when the new tile's
    /// grow reaches its halfway point.
    /// </summary>
    int m_iIndex;
    int m_iVisualIndex;


    public override IEnumerator Init(CInitData data)
    {
        m_bIsDrawSelection = false;
        Dictionary<string, GUIData> dData = GUIManager.GetData(eGUIName.MENU);
        
        m_loader = base.gameObject.AddComponent<TextureLoader>();
        m_lBg = new GUIUtilLabel(dData["bg"], m_loader, true);
        m_btnL = new GUIUtilButton(dData["lBtn"], m_loader, false);
        m_btnR = new GUIUtilButton(dData["rBtn"], m_loader, false);
        m_btnL.SetOnClick(OnL, eAudioName.CLICK);
        m_btnR.SetOnClick(OnR, eAudioName.CLICK);
        // Left and right arrow buttons are pinned 5 pixels from the screen edges, keeping their
        // configured y and size.
        m_btnL.Rect = new Rect(5, m_btnL.Rect.y, m_btnL.Rect.width, m_btnL.Rect.height);
        m_btnR.Rect = new Rect(Screen.width - m_btnR.Rect.width - 5, m_btnR.Rect.y, m_btnR.Rect.width, m_btnR.Rect.height);

        // Three tiles: the two rope game types, and a third with the default picture and name and
        // no click handler.
        m_arGrid = new CGrid[3];
        m_arGrid[0] = new CGrid(dData, m_loader, MapDataManager.GetGameTypePicName(eGameType.ROPE_DISTANCE), MapDataManager.GetGameTypeName(eGameType.ROPE_DISTANCE));
        RegisterUtil(m_arGrid[0].Btn, eEventType.CLICK, OnClimb, eAudioName.CLICK);
        m_arGrid[1] = new CGrid(dData, m_loader, MapDataManager.GetGameTypePicName(eGameType.ROPE_GOLD), MapDataManager.GetGameTypeName(eGameType.ROPE_GOLD));
        RegisterUtil(m_arGrid[1].Btn, eEventType.CLICK, OnGold, eAudioName.CLICK);
        m_arGrid[2] = new CGrid(dData, m_loader, null, null);
        RegisterUtil(m_arGrid[2].Btn, eEventType.CLICK, null, eAudioName.CLICK);

        // OnGUI overwrites this width with the summed tile widths on each pass.
        m_gridGroup = new Rect(0, 0, Screen.width * 5, Screen.height);
        m_outterGroup = new Rect(Screen.width * 0.1f, 0, Screen.width * 0.8f, Screen.height);
        m_iIndex = m_iVisualIndex = 0;
        // First tile starts growing so the menu opens with it selected; its callback sets
        // m_iVisualIndex to 0.
        m_arGrid[0].Scale(OnSwitchDone);
        m_gridGroupL = m_gridGroupR = m_gridGroup;
        m_gridGroupL.x -= m_gridGroup.width;
        m_gridGroupR.x += m_gridGroup.width;
        m_hint = new GUIPartButtonHint(m_loader, Language.GetString(41), Language.GetString(42), Language.GetString(2), OnMiddlePushed, OnCancelPushed);

        // Waits a frame at a time until every texture requested above has loaded, then runs
        // InitUtil.
        while (m_loader.m_bIsLoading)
        {
            yield return false;
        }

        InitUtil();

        yield break;
    }

    /// <summary>
    /// Recomputes the centre every 0.3 s for the first second (at 0, 0.3, 0.6 and 0.9 s), while the
    /// first tile may still be growing.
    /// </summary>
    public override void StartUI(CStartData data)
    {
        enabled = true;
        InvokeRepeating("AdjustCenter", 0.0f, 0.3f);
        Invoke("CancelAdjustCenter", 1.0f);
    }


    /// <summary>
    /// Centres the selected tile as if it started at the strip's left edge, which holds for tile 0
    /// at startup. An 800-wide window and a 150-wide tile give 325.
    /// </summary>
    void AdjustCenter()
    {
        m_fCenter = 0.5f * (m_outterGroup.width - m_arGrid[m_iIndex].Width);
    }
    void CancelAdjustCenter()
    {
        CancelInvoke("AdjustCenter");
    }
    void OnClimb(EventArgs e)
    {
        Main.SetGameType(eGameType.ROPE_DISTANCE);
        GUIManager.EnableGUI(eGUIName.GAME_README, null, null, false, true);
    }
    void OnGold(EventArgs e)
    {
        Main.SetGameType(eGameType.ROPE_GOLD);
        GUIManager.EnableGUI(eGUIName.GAME_README, null, null, false, true);
    }
    void OnSea(EventArgs e)
    {
        Main.SetGameType(eGameType.SEA_SPEED);
        GUIManager.EnableGUI(eGUIName.GAME_README, null, null, false, true);
    }
    void OnLib(EventArgs e)
    {
    }

    /// <summary>
    /// Left arrow selects the previous tile and right arrow the next, sharing the up/down input
    /// handlers.
    /// </summary>
    void OnL(EventArgs e)
    {
        OnUpPushed();
    }
    void OnR(EventArgs e)
    {
        OnDownPushed();
    }
    void OnBack(EventArgs e)
    {
        GUIManager.EnableGUI(eGUIName.LOGIN, null, null, false, false);
        EndUI();
        Main.m_kNetBase.SendGameMessage(NetProtocol.kReq_Quit);
    }
    /// <summary>
    /// Shrinks the current tile and grows the next. Stepping past the last tile wraps to index 0
    /// and moves the main strip to the right copy's position, so the first tile appears to the
    /// right and the strip eases left to it instead of sweeping back.
    /// </summary>
    protected override void OnDownPushed()
    {
        m_arGrid[m_iIndex].Recorver();
        m_iIndex++;
        if (m_iIndex >= m_arGrid.Length)
        {
            m_gridGroup = m_gridGroupR;
            m_iIndex = 0;
        }
        m_arGrid[m_iIndex].Scale(OnSwitchDone);
        base.OnDownPushed();
    }
    /// <summary>
    /// Mirror of OnDownPushed: stepping before tile 0 wraps to the last tile and moves the main
    /// strip to the left copy's position.
    /// </summary>
    protected override void OnUpPushed()
    {
        m_arGrid[m_iIndex].Recorver();
        if (m_iIndex <= 0)
        {
            m_gridGroup = m_gridGroupL;
            m_iIndex = m_arGrid.Length - 1;
        }
        else
        {
            m_iIndex--;
        }
        m_arGrid[m_iIndex].Scale(OnSwitchDone);
        base.OnUpPushed();
    }
    /// <summary>
    /// Clicks the control registered at m_iVisualIndex, so a press before the new tile reaches its
    /// halfway point acts on the previously shown tile.
    /// </summary>
    protected override void OnMiddlePushed()
    {
        Debug.Log(m_iIndex + " " + m_iVisualIndex );
        string s = m_szlistGUIKeys[m_iVisualIndex];
        m_currentUtil = m_dUtil[s];
        if(m_currentUtil != null)
        {
            m_currentUtil.Click();
        }
    }


    /// <summary>
    /// Advances every tile's animation each frame, then polls input through CheckBikeInput.
    /// </summary>
    void Update()
    {
        if (null != m_arGrid)
        {
            for (int i = 0; i < m_arGrid.Length; i++)
            {
                if (null != m_arGrid[i])
                {
                    m_arGrid[i].UpdateUtil();
                }
            }
        }
        CheckBikeInput();
    }


    /// <summary>
    /// Cancel goes back to the login GUI and sends a quit request.
    /// </summary>
    protected override void OnCancelPushed()
    {
        OnBack(null);
    }

    /// <summary>
    /// Called by a tile halfway through its grow, so the selection used by OnMiddlePushed changes
    /// while the tile is visibly switching.
    /// </summary>
    void OnSwitchDone()
    {
        m_iVisualIndex = m_iIndex;
    }

    public override void OnGUI()
    {
        GUI.depth = 11;
        GUI.BeginGroup(m_rWindow);
        if (null != m_lBg)
        {
            m_lBg.Draw();
        }
        if (null != m_hint)
        {
            m_hint.Draw();
        }
        GUI.BeginGroup(m_outterGroup);
        // rCurrentGrid.x accumulates tile widths so tiles sit edge to edge; after the loop it
        // holds the total strip width.
        Rect rCurrentGrid = new Rect(0, 0, 0, 0);
        if (null != m_arGrid)
        {
            for (int i = 0; i < m_arGrid.Length; i++)
            {
                if (null != m_arGrid[i])
                {
                    // While the selected tile resizes, the target puts its centre on the window
                    // centre. An 800-wide window and a 100-wide tile at x 200 give 400 - 250 =
                    // 150.
                    if (i == m_iIndex && m_arGrid[i].IsResize)
                    {
                        m_fCenter = m_outterGroup.width * 0.5f - (rCurrentGrid.x + 0.5f * m_arGrid[i].Width);
                    }
                    rCurrentGrid.width = m_arGrid[i].Width;
                    rCurrentGrid.height = m_arGrid[i].Height;
                    // Tiles are centred vertically on the screen, since the outer group starts at
                    // y 0 with the full screen height.
                    rCurrentGrid.y = 0.5f * (Screen.height - rCurrentGrid.height);
                    // Each tile is drawn in the main strip and in both copies, so tiles beyond
                    // either end of the main strip still show.
                    GUI.BeginGroup(m_gridGroup);
                    GUI.BeginGroup(rCurrentGrid);
                    m_arGrid[i].Draw();
                    GUI.EndGroup();
                    GUI.EndGroup();

                    GUI.BeginGroup(m_gridGroupR);
                    GUI.BeginGroup(rCurrentGrid);
                    m_arGrid[i].Draw();
                    GUI.EndGroup();
                    GUI.EndGroup();

                    GUI.BeginGroup(m_gridGroupL);
                    GUI.BeginGroup(rCurrentGrid);
                    m_arGrid[i].Draw();
                    GUI.EndGroup();
                    GUI.EndGroup();
                    rCurrentGrid.x += m_arGrid[i].Width;
                }
            }
        }

        GUI.EndGroup();

        // Eases the strip toward the target, covering 10 * deltaTime of the remaining distance per
        // call, about one sixth at 60 frames per second.
        m_gridGroup.x = Mathf.Lerp(m_gridGroup.x, m_fCenter, 10 * Time.deltaTime);
        // Only the right copy's width eases; the main and left widths snap to the total, and both
        // copies are then placed flush against the main strip.
        m_gridGroupR.width = Mathf.Lerp(m_gridGroupR.width, rCurrentGrid.x, 10 * Time.deltaTime); ;
        m_gridGroupL.width = m_gridGroup.width = rCurrentGrid.x;

        m_gridGroupL.x = m_gridGroup.x - m_gridGroup.width;
        m_gridGroupR.x = m_gridGroup.x + m_gridGroup.width;

        // Arrow buttons are drawn after the tile group ends, so the 80% clip does not apply to
        // them.
        if (null != m_btnL)
        {
            m_btnL.Draw();
        }
        if (null != m_btnR)
        {
            m_btnR.Draw();
        }
        SetGUIFocus();

        GUI.EndGroup();
    }

    /// <summary>
    /// Disabling the component stops Update and OnGUI until StartUI enables it again.
    /// </summary>
    public override void EndUI()
    {
        Debug.LogError("! menu end ui");
        enabled = false;
    }

    /// <summary>
    /// Destroys the loader component and every control, releasing the tiles through
    /// CGrid.DestroyUtil.
    /// </summary>
    public override void DestroyUI()
    {
        Destroy(m_loader);
        if (null != m_lBg)
        {
            m_lBg.DestroyUtil();
        }
        if (null != m_btnL)
        {
            m_btnL.DestroyUtil();
        }
        if (null != m_btnR)
        {
            m_btnR.DestroyUtil();
        }
        if (null != m_hint)
        {
            m_hint.DestroyUtil();
        }
        if (null != m_arGrid)
        {
            for (int i = 0; i < m_arGrid.Length; i++)
            {
                if (null != m_arGrid[i])
                {
                    m_arGrid[i].DestroyUtil();
                }
            }
        }
        m_loader = null;
    }
}
