/*
 * Turns the connected bike sensor system's readings into game input. Each frame, while connected,
 * it normalises the raw stem value into a lean, turns the speed value into a wheel rate and
 * counts, and maps raw button events to eBikeButton values. A pressed button is latched in
 * m_eDownButton until GetButton consumes it, so each press reaches one caller; on-screen buttons
 * and keys latch the same way. Calibration setters, called by the calibration screen or with
 * values from a saved file, replace the stem and brake limits. OnGUI draws a status label and a
 * scrollable list of device addresses from which one can be selected.
 */
using UnityEngine;
using System.Collections.Generic;
public class BikeInput : MonoBehaviour {

    public enum eBtnStyle
    {
        HIDE,
        DEFAULT,
        YES,
        NO,
        LEAVE,
        TOP_UP,
        CHAR_ROU,
        SHOP_CAR,
        INVITE,
        DEL_FRIEND,
        DEL_CAR,
        OPTION,
        NUM,

    }

    /// <summary>
    /// Sizes m_bButtonsDown, which is indexed by eBikeButton value.
    /// </summary>
    private const int m_iMaxButtonsEnum = 17;
    private const float m_cfWheelRateInterval = 0.1f;
    /// <summary>
    /// The speed value that maps to a wheel rate of 1; for example, 450 gives 0.5.
    /// </summary>
    private const float m_cfMaxWheelCount = 900.0f;
    private const float m_cfLinkTimeInterval = 5.0f;

    // The activated bike system
    public string m_szBikeSystemName = string.Empty;

    private int m_iCurrentSelectDevice = -1;
    private string m_szConnectingBikeAddr = string.Empty;
    private string m_szBikeAddr = string.Empty;
    
    /// <summary>
    /// Hardware button number for each eBikeButton, indexed by the enum's value. Update searches it
    /// in reverse to map an event, and setButtonID can rewrite an entry.
    /// </summary>
    private int[] m_iEBikeButtonValues = new int[]
    {
        4,
        5,
        7,
        6,
        8,
        15,
        16,
        14,
        13,
        11,
        12,
        10,
        9,
        0,
    };

    private enum eEventID
    {
        NO_EVENT,
        LINK_SUCCESS,
        LINK_FAIL,
        LINK_LOST,
        SENSER_INPUT,

        NUM,
    }
    
    private enum EConnectingState
    {
        NONE,
        RECONNECTING,
        SEARCHING,
        WAIT_SELECT_DEVICE,
        SELECT_DEVICE,
        FINISHED,
        REFUSED,
    }
    
    private EConnectingState m_eState;

    private class CDeviceInfo
    {
        public int iIndex = 0;
        public string szAddr = string.Empty;
    }

    private enum ESensorState
    {
        eNone,
        eNotSupport,
        eInitializing,
        eReady,
        eBTRefused,
        eSearching,
        eSearchingFinished,
        eConnected,
    }

    private int m_iGroup;
    /// <summary>
    /// Default stem calibration until SetStemCalibrateValue runs; with these values, raw 196 gives
    /// a lean of (196 - 146) / 50 = 1.
    /// </summary>
    private float m_fMinStemValue = 100;
    private float m_fCenterStemValue = 146;
    private float m_fStemRange = 50;
    private float m_fMaxStemValue = 230;
    private float m_fStemValueScale = 0.5f;
    private float m_fStemLean;
    private float m_fRawStem;

    private int m_iBreakValueScale = 100;

    private int m_iRoll;
    private int m_iRollValueScale = 100;

    private TextureLoader texLoader;

    private bool[] m_bButtonsDown = new bool[m_iMaxButtonsEnum];
    
    /// <summary>
    /// The last pressed button, latched until GetButton for that button consumes it; a newer press
    /// overwrites it.
    /// </summary>
    private eBikeButton m_eDownButton = eBikeButton.NONE;

    private Rect[] m_rBtns;

    private Rect rStemRect;
    private Rect rWheelCountRect;
    private Rect rBikeNameRect;
    private Rect rBikeStatusRect;

    private Texture2D[] m_btnTexNormals;
    private Texture2D[] m_btnTexHovers;

    private GUIStyle m_transStyle;

    private eBtnStyle[] m_eCurrentBtnStyles;
    /// <summary>
    /// Raw hardware number of the last down event, kept even when it maps to no eBikeButton;
    /// GetButtonValue reads and clears it.
    /// </summary>
    private int m_iDownButtonID = -1;

    public int m_iCurrentWheelCount, m_iTotalWheelCount;

    Texture2D m_bg;

    private List<CDeviceInfo> m_listDeviceInfo;

    private float m_fStateEndTime;

    private int m_iRawLBreak = 999;
    /// <summary>
    /// Default brake limits until SetLBreakCalibrateValue replaces them.
    /// </summary>
    private float m_fMinLBreakValue = 112;
    private float m_fMaxLBreakValue = 152;
    private int m_iLBreak;

    private int m_iRBreak;
    
    private bool m_bIsShowText = false;
    private GUIUtilLabel m_lText = null;

    private Vector2 vPosi = Vector2.zero;
    private Rect m_rDeviceList;
    private Rect m_rDeviceListInside;
    private GUIStyle m_gridStyle;
    private GUIStyle m_selectStyle;
    private Rect m_rDeviceGrid;

    private ESensorState m_eBikeSystemStatus;

    private bool bIsShowButton = true;
    private bool bIsShowInfo = true;
    public bool m_bIsShowConnecting = false;
    public  bool m_bLinkSucc = false;
    private float m_fLapRate;

    private int m_iIntervalLapCount = 0;

    public void OnApplicationPause(bool paused)
    {
    }

	// Use this for initialization
	void Start () {
        m_szConnectingBikeAddr = null;

        for (int i = 0; i < m_bButtonsDown.Length; ++i)
        {
            m_bButtonsDown[i] = false;
        }
        // Eight button slots; drawButton and setButtonStyle index them as enum minus 5.
        m_eCurrentBtnStyles = new eBtnStyle[8];
        resetBtnStyleEnum();

        // One screen rect per style slot, so rects and styles share the slot index.
        m_rBtns = new Rect[m_eCurrentBtnStyles.Length];

        m_transStyle = GUIManager.GetStyle("transparent");

        texLoader = gameObject.AddComponent<TextureLoader>();

        // Twelve textures, one per eBtnStyle value before NUM, indexed by the style's value in
        // drawButton.
        m_btnTexNormals = new Texture2D[12];
        m_btnTexHovers = new Texture2D[12];
        
        Dictionary<string, GUIData> d = GUIManager.GetData(eGUIName.BIKE_INPUT);
        // Layout comes from the BIKE_INPUT GUI data keys btn0 to btn7, one per slot, so the data
        // must define all eight.
        for (int i = 0; i < m_rBtns.Length; ++i)
        {
            m_rBtns[i] = d["btn" + i].rect;
        }
        rStemRect = d["stem"].rect;

        m_rDeviceList = d["list"].rect;
        m_rDeviceListInside = new Rect(0, 0, m_rDeviceList.width, m_rDeviceList.height);
        
        rWheelCountRect   = d["wheel"].rect;
        rBikeNameRect   = d["bikeName"].rect;
        rBikeStatusRect = d["bikeStatus"].rect;

        m_lText = new GUIUtilLabel(d["text"], texLoader, true);

        GUIData GridData = d["listGrid"];
        m_rDeviceGrid = GridData.rect;
        // Rows are placed from the scroll content's origin, not from the layout position.
        m_rDeviceGrid.x = m_rDeviceGrid.y = 0;

        m_gridStyle = GUIManager.GetStyle(GridData.szStyle);
        m_selectStyle = GUIManager.GetStyle(d["selection"].szStyle);

        enabled = true;

        m_bg = Resources.Load("bgWhite2") as Texture2D;
        InvokeRepeating("setWheelRate", 0.0f, m_cfWheelRateInterval);
    }

    private void setNormalTexture(Texture2D tex, int iIndex)
    {
        m_btnTexNormals[iIndex] = tex;
    }

    private void setHoverTexture(Texture2D tex, int iIndex)
    {
        m_btnTexHovers[iIndex] = tex;
    }

    private void setWheelRate()
    {
    }

    /// <summary>
    /// Returns the hardware number for a button, or -1 when the enum value lies past the end of the
    /// table.
    /// </summary>
    public int getEBikeButtonValue(eBikeButton eBtn) {

        int iIndex = (int)eBtn;
        if (iIndex < m_iEBikeButtonValues.Length)
        {
            return m_iEBikeButtonValues[iIndex];
        }
        return -1;
    }

	// Update is called once per frame
	void Update () {

        // Nothing updates while disconnected, not even the stem, so the getters keep returning
        // their last values.
        if (Main.g_pkMyBikeSystem.IsInConnectedState() == false) 
        {
            return;
        }
        
        UpdateByStemRawValue(Main.g_pkMyBikeSystem.GetTurnValue());
        UpdateByWheelRawValue(Main.g_pkMyBikeSystem.GetSpeedValue());

        // Button
        BikeSensorSystem2.ButtonEvent pkEvent = Main.g_pkMyBikeSystem.GetButtonEvent();
        
        if (pkEvent == null)
        {
            return;
        }

        // The raw number is stored before it is looked up, so GetButtonValue also reports buttons
        // that aren't in the table.
        if (pkEvent.IsDown)
        {
            m_iDownButtonID = pkEvent.BtnNo;
        }

        int iIndex = 0;
        // Linear search for the hardware number. When two entries hold the same number the lower
        // index wins, and that index becomes the eBikeButton value.
        for (; iIndex < m_iEBikeButtonValues.Length; ++iIndex)
        {
            if (pkEvent.BtnNo == m_iEBikeButtonValues[iIndex])
            {
                break;
            }
        }

        // Invalid button id.
        if (m_iEBikeButtonValues.Length == iIndex)
        {
            return;
        }

        eBikeButton eBtn = (eBikeButton)iIndex;

        // Only the eight direction buttons change state; any other mapped button is ignored.
        switch (eBtn)
        {
        case eBikeButton.L_LEFT:
        case eBikeButton.L_UP:
        case eBikeButton.L_DOWN:
        case eBikeButton.L_RIGHT:

        case eBikeButton.R_LEFT:
        case eBikeButton.R_UP:
        case eBikeButton.R_DOWN:
        case eBikeButton.R_RIGHT:
            if (pkEvent.IsDown)
            {
                m_eDownButton = eBtn;
                Debug.Log(m_eDownButton);
                m_bButtonsDown[iIndex] = true;
            }
            else
            {
                // A release clears the pressed flag but leaves m_eDownButton latched, so the press
                // still counts if GetButton is called after the release.
                m_bButtonsDown[iIndex] = false;
            }
            break;
        }
    }

    /// <summary>
    /// Loads the saved calibration for the given bike ID and applies the stem and brake limits; the
    /// saved button IDs are only logged, not applied to the mapping. When no usable file is found
    /// it returns false and changes nothing.
    /// </summary>
    private bool LoadCalibratePersist(string szData)
    {
        BikeCalibratePersist pk = new BikeCalibratePersist();
        Debug.Log("Begin Calibrate");
        if (pk.Load(szData))
        {
            Debug.Log("Begin Calibrate");
            SetStemCalibrateValue(pk.m_iMinSteering, pk.m_iMaxSteering, pk.m_iMidSteering);
            SetLBreakCalibrateValue(pk.m_iMinLeftBreak, pk.m_iMaxLeftBreak);
            Debug.Log("L_UP " + pk.m_iBtnLUpID + "\n" +
                "L_LEFT " + pk.m_iBtnLLeftID + "\n" +
                "L_RIGHT " + pk.m_iBtnLRightID + "\n" +
                "L_DOWN " + pk.m_iBtnLDownID + "\n" +
                "R_UP " + pk.m_iBtnRUpID + "\n" +
                "R_LEFT " + pk.m_iBtnRLeftID + "\n" +
                "R_RIGHT " + pk.m_iBtnRRightID + "\n" +
                "R_DOWN " + pk.m_iBtnRDownID);

            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Shows a status text, stops the bike system and starts a new device scan, then resets the
    /// connecting state to NONE.
    /// </summary>
    private void ReconnectDevice()
    {
        SetText(Language.GetString(61));
        // Stop all
        Main.g_pkMyBikeSystem.StopAll();
        // Scan
        Main.g_pkMyBikeSystem.InitDevice("ObravoDeveloper");
        m_eState = EConnectingState.NONE;
    }

    /// <summary>
    /// Read-once: returns the last raw hardware number and clears it, so a second call returns -1
    /// until another down event arrives.
    /// </summary>
    public int GetButtonValue()
    {
        if (m_iDownButtonID != -1)
        {
            int iKey = m_iDownButtonID;
            m_iDownButtonID = -1;
            return iKey;
        }
        return -1;
    }

    /// <summary>
    /// True only for the latched button. The match consumes the latch, plays a click and clears the
    /// pressed flag, so of several callers in a frame only the first sees the press.
    /// </summary>
    public bool GetButton(eBikeButton eType)
    {
        bool bDown = (eType == m_eDownButton);
        if (bDown == true)
        {
            AudioManager.Play(eAudioName.UI_CLICK, true);
            m_eDownButton = eBikeButton.NONE;    // Consume button down event.
            m_bButtonsDown[(int)eType] = false;
        }

        return bDown;
    }

    public int GetBreakValue()
    {
        return m_iLBreak;
    }

    public int GetRBreakValue()
    {
        return m_iRBreak;
    }

    public int GetRawLBreakValue()
    {
        return m_iRawLBreak;
    }

    /// <summary>
    /// Keeps the max above the min; for example, 120 and 120 give a max of 121.
    /// </summary>
    public void SetLBreakCalibrateValue(int iMinLeftBreak, int iMaxLeftBreak)
    {
        m_fMinLBreakValue = iMinLeftBreak;
        m_fMaxLBreakValue = iMaxLeftBreak;

        if (m_fMaxLBreakValue <= m_fMinLBreakValue)
        {
            m_fMaxLBreakValue = m_fMinLBreakValue + 1;
        }
    }

    public float GetStemLean()
    {
        return m_fStemLean;
    }

    public int GetStemLeanRaw()
    {
        return (int)m_fRawStem;
    }

    public void SetStemCalibrateValue(int iMinStemValue, int iMaxStemValue, int iCenterStemValue)
    {
        m_fMinStemValue = iMinStemValue;
        m_fMaxStemValue = iMaxStemValue;
        m_fCenterStemValue = iCenterStemValue;
        // Takes the shorter half so full lean is reachable on both sides; e.g. min 100, centre
        // 146, max 230 gives min(46, 84) = 46. A centre at or outside min or max gives at least 1,
        // so the lean never divides by zero.
        m_fStemRange = Mathf.Max(1, Mathf.Min(m_fCenterStemValue - m_fMinStemValue, m_fMaxStemValue - m_fCenterStemValue));

        // This correction runs after the range is computed, so it changes only the stored max, not
        // m_fStemRange.
        if (m_fMaxStemValue <= m_fMinStemValue)
        {
            m_fMaxStemValue = m_fMinStemValue + 1;
        }
    }

    /// <summary>
    /// Scaled by 100, so a raw roll of 25 gives 0.25.
    /// </summary>
    public float GetRoll()
    {
        return (float)m_iRoll / m_iRollValueScale;
    }

    public int GetRollRaw()
    {
        return m_iRoll;
    }

    public float GetWheelRate()
    {
        return m_fLapRate;
    }

    /// <summary>
    /// The flag is set even for null text, which shows the label with its previous text.
    /// </summary>
    private void SetText(string szText)
    {
        m_bIsShowText = true;
        Debug.Log("set text " + szText);
        if (szText != null && m_lText != null)
        {
            m_lText.Text = szText;
        }
    }

    private void DisableText()
    {
        m_bIsShowText = false;
    }

    private void OnGUI()
    {
        if (m_bIsShowText == true)
        {
            if (m_lText != null)
            {
                m_lText.Draw();
            }
            if (m_listDeviceInfo != null && m_listDeviceInfo.Count > 0)
            {
                // Scroll position is kept in vPosi between frames; the content is as tall as the
                // devices' rows, so a longer list scrolls.
                m_rDeviceListInside.height = Mathf.Max(m_rDeviceList.height, m_listDeviceInfo.Count * m_rDeviceGrid.height);
                vPosi = GUI.BeginScrollView(m_rDeviceList, vPosi, m_rDeviceListInside);
                Rect r = m_rDeviceGrid;
                for (int i = 0; i < m_listDeviceInfo.Count; ++i)
                {
                    if (m_listDeviceInfo[i] != null)
                    {
                        // The selected row is a plain label; the other rows are buttons that
                        // select on click.
                        if (i == m_iCurrentSelectDevice)
                        {
                            GUI.Label(r, m_listDeviceInfo[i].szAddr, m_selectStyle);
                        }
                        else
                        {
                            if (GUI.Button(r, m_listDeviceInfo[i].szAddr, m_gridStyle))
                            {
                                m_iCurrentSelectDevice = i;
                                // A click leaves the loop, so the remaining rows are skipped for
                                // this pass and drawn again on the next one.
                                break;
                            }
                        }
                        // Rows advance only for non-null entries, so null entries leave no gap.
                        r.y += r.height;
                    }
                }

                GUI.EndScrollView();
            }
        }
    }

    /// <summary>
    /// The screen slot is the enum value minus 5, so only values 5 to 12 map to the eight slots. A
    /// click latches the button like a hardware press. The drawn texture is the hover one while the
    /// button is marked pressed and the normal one otherwise, picked by the slot's style; a style
    /// with no loaded texture draws nothing.
    /// </summary>
    private void drawButton(eBikeButton eBtn)
    {
        int iKey = (int)eBtn;
        int index = iKey - 5;
        
        if (GUI.Button(m_rBtns[index], ""))
        {
            m_eDownButton = eBtn;
            m_bButtonsDown[iKey] = true;
        }

        if (index >= 0 && index < m_eCurrentBtnStyles.Length)
        {
            int iStyleIndex = (int)m_eCurrentBtnStyles[index];

            if (m_bButtonsDown[iKey])
            {
                if (null != m_btnTexHovers[iStyleIndex])
                {
                    GUI.DrawTexture(m_rBtns[index], m_btnTexHovers[iStyleIndex]);
                }
            }
            else
            {
                if (null != m_btnTexNormals[iStyleIndex])
                {
                    GUI.DrawTexture(m_rBtns[index], m_btnTexNormals[iStyleIndex]);
                }
            }
        }
    }

    /// <summary>
    /// A key press latches the button the same way a hardware press does.
    /// </summary>
    private void checkInputKey(KeyCode eKey, eBikeButton eBtn)
    {
        if (Input.GetKeyDown(eKey))
        {
            m_eDownButton = eBtn;
            m_bButtonsDown[(int)eBtn] = true;
        }
    }

    public void enabledButtonInfo(bool bIsEnabled) {

        bIsShowButton = bIsEnabled;
    }

    public void enabledStatusInfo(bool bIsEnabled) {
        bIsShowInfo = bIsEnabled;
    }

    /// <summary>
    /// Rewrites the hardware number for a button, so Update then maps events with that number to
    /// this button. Out-of-range enum values are only logged.
    /// </summary>
    public void setButtonID(eBikeButton eBtn, int iID) {

        int iIndex = (int)eBtn;

        if (iIndex < m_iEBikeButtonValues.Length)
        {
            Debug.Log("~~~ set " + eBtn + " " + iID);
            m_iEBikeButtonValues[iIndex] = iID;
            return;
        }
        Debug.Log("!!!!! fail set " + eBtn + " " + iID);
    }

    public void setButtonStyle(eBikeButton eBtn, eBtnStyle eStyle) {
        
        // The same slot as drawButton: screen slots begin at enum value 5.
        int iIndex = (int)eBtn - 5;

        if (iIndex >= 0 && iIndex < m_eCurrentBtnStyles.Length) {
            Debug.Log("~~~ set style " + eBtn + " " + eStyle);
            m_eCurrentBtnStyles[iIndex] = eStyle;
            return;
        }
        Debug.Log("!!!!! fail set " + eBtn + " " + eStyle);
    }

    /// <summary>
    /// Needs m_eCurrentBtnStyles, which Start creates. Slots 0 to 3 start hidden, 4 and 5 as
    /// default, 6 as yes and 7 as no.
    /// </summary>
    public void resetBtnStyleEnum()
    {
        m_eCurrentBtnStyles[0] = eBtnStyle.HIDE;
        m_eCurrentBtnStyles[1] = eBtnStyle.HIDE;
        m_eCurrentBtnStyles[2] = eBtnStyle.HIDE;
        m_eCurrentBtnStyles[3] = eBtnStyle.HIDE;
        
        m_eCurrentBtnStyles[4] = eBtnStyle.DEFAULT;
        m_eCurrentBtnStyles[5] = eBtnStyle.DEFAULT;
        m_eCurrentBtnStyles[6] = eBtnStyle.YES;
        m_eCurrentBtnStyles[7] = eBtnStyle.NO;
    }

    /// <summary>
    /// Lean is the distance from centre in units of m_fStemRange. With min 100, centre 146 and max
    /// 230 the range is 46, so raw 100 gives -1 and raw 192 gives 1. There is no clamp: raw 230
    /// gives 84 / 46, about 1.83.
    /// </summary>
    private void UpdateByStemRawValue(float fRawValue)
    {
        m_fStemLean = (fRawValue - m_fCenterStemValue) / m_fStemRange;
        m_fRawStem = fRawValue;
    }

    /// <summary>
    /// Each frame's speed value is added to both counters. Only the upper end of the rate is
    /// clamped; for example, 1200 / 900 becomes 1.
    /// </summary>
    private void UpdateByWheelRawValue(int iRawValue)
    {
        m_iCurrentWheelCount += iRawValue;
        m_iTotalWheelCount += iRawValue;

        m_iIntervalLapCount = iRawValue;

        m_fLapRate = (float)iRawValue / m_cfMaxWheelCount;
        if (m_fLapRate > 1.0f)
        {
            m_fLapRate = 1.0f;
        }
    }
    
    private void OnDestroy()
    {
    }
}
