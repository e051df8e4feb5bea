/*
 * Runs a single screen-switching GUI system from static state on one GameObject. Screens are
 * components added by class name, and only one is current at a time. EnableGUI starts a coroutine
 * that initialises the new screen off-screen under the loading indicator and then puts the manager
 * in SWITCH. Update slides the old and new windows across over m_fSwitchInterval, then destroys
 * the old screen and starts the new one. LoadUI reads per-screen layout data into m_arDData, which
 * GetData serves to screens and parts. Start must run before EnableGUI, and Init before
 * EnableLoading, since they set m_instance and m_guiLoading.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIManager : MonoBehaviour
{
    static private GUISkin m_skin;

    /// <summary>
    /// NORMAL is idle, WAIT covers the new screen's Init, and SWITCH covers the slide animation
    /// driven by Update.
    /// </summary>
    public  enum eState
    {
        NORMAL = 0,
        WAIT,
        SWITCH
    };

    static private GUIManager m_instance;
    static private GameObject m_go;
    /// <summary>
    /// Start and DisableGUI set it to eGUIName.NUM, a value that no screen request matches.
    /// </summary>
    static private eGUIName m_eGuiCurrent;
    static private GUIBase m_guiCurrent;
    /// <summary>
    /// The screen being brought in; after a switch it still refers to the same object as
    /// m_guiCurrent.
    /// </summary>
    static private GUIBase m_guiNew;
    static private GUIBase.CStartData m_startData;
    /// <summary>
    /// Count of outstanding EnableLoading(true) calls; the loading indicator shows while it is
    /// above zero.
    /// </summary>
    static private int m_iLoadingCount;
    static private bool m_bIsLoading;
    static private eState m_eState;
    
    /// <summary>
    /// One dictionary per eGUIName value, keyed by the name of each layout entry.
    /// </summary>
    static private Dictionary<string, GUIData>[] m_arDData;

    static public GUIStyle m_transparentStyle;
    static public GUIStyle m_selectionBoxStyle;

    /// <summary>
    /// Base font size for a 1024 by 768 screen, rescaled by Init.
    /// </summary>
    static private int m_iBaseFont = 30;
    static private GUILoading m_guiLoading;
    static private GUIConnecting m_guiConnecting;

    static private float m_fSwitchInterval = 0.2f;
    /// <summary>
    /// Time at which the current slide finishes; -1 until the first switch.
    /// </summary>
    static private float m_fSwitchEnd = -1;
    static private bool m_bSwitchLeft = true;

    static private bool m_bIsDrawBG;
    static private Rect m_rBG;
    static private Texture2D m_texBG;

    public static string g_szNormalFontName = "Arial";

    void Start()
    {
        // The static methods act on these, so EnableGUI called before this Start finds no instance
        // and does nothing.
        m_go = this.gameObject;
        m_instance = this;
        m_eGuiCurrent = eGUIName.NUM;
        m_rBG = new Rect(0, 0, Screen.width, Screen.height);
        
        m_texBG = Resources.Load("Image/bg_tamago_score") as Texture2D;
        m_bIsDrawBG = true;
        Debug.Log(m_bIsDrawBG + " " + m_texBG);
    }

    public IEnumerator Init()
    {
        m_guiLoading = this.gameObject.AddComponent<GUILoading>();
        m_guiLoading.enabled = false;

        // Scales by the tighter screen ratio: 1280 by 720 gives min(1.25, 0.9375) times 30 =
        // 28.125, rounded to 28.
        m_iBaseFont = (int)Mathf.Round(Mathf.Min(Screen.width / 1024.0f, Screen.height / 768.0f) * m_iBaseFont);

        yield return StartCoroutine(LoadUI());

        yield return true;
    }

    static public void EnableGUI(eGUIName eNum, GUIBase.CInitData data = null, GUIBase.CStartData startData = null, bool bIsNewInstance = false, bool bSwitchLeft = true)
    {
        // Any screen request hides the startup background drawn by OnGUI.
        m_bIsDrawBG = false;
        Debug.LogWarning("EnableGUI " + eNum);
        if (null != m_instance)
        {
            m_instance.StartCoroutine(CoroutineEnableGUI(eNum, data, startData, bIsNewInstance, bSwitchLeft));
        }
    }

    static public void DisableGUI()
    {
        if (null != m_guiCurrent)
        {
            m_guiCurrent.DestroyUI();
            Destroy(m_guiCurrent);
        }
        // No screen is shown now, so the next EnableGUI of any screen builds it.
        m_eGuiCurrent = eGUIName.NUM;
    }

    static public GUIBase GetGUI(string szGUI)
    {
        // Looks the screen up by its component class name, the same names CoroutineEnableGUI uses.
        return (m_go.GetComponent(szGUI) as GUIBase);
    }

    static private IEnumerator CoroutineEnableGUI(eGUIName eNum, GUIBase.CInitData data, GUIBase.CStartData startData, bool bIsNewInstance, bool bSwitchLeft)
    {
        Debug.LogWarning("ori " + m_eGuiCurrent + " isNewInstance " + bIsNewInstance);
        m_bSwitchLeft = bSwitchLeft;

        // A request for the screen that is already current is ignored unless a new instance is
        // forced.
        if (m_eGuiCurrent == eNum && !bIsNewInstance)
        {
            yield break;
        }
        m_eGuiCurrent = eNum;

        string szName = string.Empty;
        // Maps each screen to its component class name; values not listed leave the name empty.
        switch (m_eGuiCurrent)
        {
            case eGUIName.DORLATRO_LOGIN:
                szName = "GUIdorlaTroLogin";
                break;
            case eGUIName.LOGIN:
                szName = "GUILogin";
                break;
            case eGUIName.MENU:
                szName = "GUIMenu";
                break;
            case eGUIName.GAME_README:
                szName = "GUIGameReadMe";
                break;
            case eGUIName.CREATE_CHAR:
                szName = "GUICreateChar";
                break;
            case eGUIName.MATCH:
                szName = "GUIMatch";
                break;
            case eGUIName.RACE_MENU:
                szName = "GUIRaceMenu";
                break;
            case eGUIName.RESULT:
                szName = "GUIResult";
                break;
            case eGUIName.MONSTER_CONTROLLER:
                szName = "GUIMonsterController";
                break;
            case eGUIName.GAME:
                szName = "GUIGame";
                break;
            case eGUIName.INPUT_CORRECTION_KEYBOARD:
                szName = "GUIInputCorrection";
                break;
            case eGUIName.BikeCalibrate:
                {
                    szName = "BikeCalibrate";
                }
                break;
            case eGUIName.GAME_HUD:
                szName = "GUIGameHud";
                break;
            default:
                break;
        }

        // Forcing a new instance adds a second component even when one of that class already
        // exists.
        if (bIsNewInstance || null == m_go.GetComponent(szName))
        {
            m_guiNew = m_go.AddComponent(szName) as GUIBase;
        }
        else
        {
            m_guiNew = m_go.GetComponent(szName) as GUIBase;
        }

        if (null != m_guiNew)
        {
            // The incoming screen ignores bike input until Update finishes the switch.
            m_guiNew.EnableBikeInput(false);
        }
        Debug.LogWarning("new " + szName + " " + m_guiNew);
        if (null != m_guiCurrent)
        {
            m_guiCurrent.EndUI();
        }

        if (null != m_guiNew)
        {
            // Parks the new window one screen width to the right so it can slide in from
            // off-screen.
            m_guiNew.m_rWindow = new Rect(Screen.width, 0, Screen.width, Screen.height);
            m_eState = eState.WAIT;
            // Paired with the false call below, which balances it once Init completes.
            EnableLoading(true);
            yield return m_instance.StartCoroutine(m_guiNew.Init(data));
            m_startData = startData;
            // The slide starts only after Init, so loading time is not counted in the 0.2 second
            // animation.
            m_fSwitchEnd = Time.time + m_fSwitchInterval;
            m_eState = eState.SWITCH;
            EnableLoading(false);
        }
      
        yield break;
    }

    void Update()
    {
        if (m_eState == eState.SWITCH)
        {
            // Finishes at once when either side is missing, so the first screen, with no current
            // one, appears without sliding.
            if (null == m_guiNew || null == m_guiCurrent || m_fSwitchEnd < Time.time)
            {
                if (null != m_guiCurrent)
                {
                    m_guiCurrent.DestroyUI();
                    Destroy(m_guiCurrent);
                }
              

                if (null != m_guiNew)
                {
                    m_guiCurrent = m_guiNew;

                    m_guiCurrent.m_rWindow = new Rect(0, 0, Screen.width, Screen.height);
                    // The start data saved by CoroutineEnableGUI reaches the new screen only now,
                    // after the old one is destroyed.
                    m_guiCurrent.StartUI(m_startData);
                }

                m_eState = eState.NORMAL;
                m_guiNew.EnableBikeInput(true);
            }
            else // switching between uis 
            {
                // Runs from 1 at the start of the slide down to 0 at its end.
                float fRatio = (m_fSwitchEnd - Time.time) / m_fSwitchInterval;

                if (m_bSwitchLeft)
                {
                    // Moving left with a width of 1024, at ratio 0.5 the old window is at -512 and
                    // the new one at 512.
                    m_guiCurrent.m_rWindow.x = Mathf.Lerp(-Screen.width, 0, fRatio);
                    m_guiNew.m_rWindow.x = Mathf.Lerp(0, Screen.width, fRatio);
                }
                else
                {
                    // The mirror case moves both windows right, with the new one entering from the
                    // left.
                    m_guiCurrent.m_rWindow.x = Mathf.Lerp(Screen.width, 0, fRatio);
                    m_guiNew.m_rWindow.x = Mathf.Lerp(0, -Screen.width, fRatio);
                }
            }

            // On each frame of SWITCH, logs the first of the eight bike buttons found held.
            CheckBikeInput();
        }
    }

    protected virtual void CheckBikeInput()
    {
        if (Main.g_bikeInput.GetButton(eBikeButton.L_UP))
            Debug.LogWarning("stolen L_UP");
        else if (Main.g_bikeInput.GetButton(eBikeButton.R_UP))
            Debug.LogWarning("stolen R_UP");
        else if (Main.g_bikeInput.GetButton(eBikeButton.L_LEFT))
            Debug.LogWarning("stolen L_LEFT");
        else if (Main.g_bikeInput.GetButton(eBikeButton.R_LEFT))
            Debug.LogWarning("stolen R_LEFT");
        else if (Main.g_bikeInput.GetButton(eBikeButton.R_RIGHT))
            Debug.LogWarning("stolen R_RIGHT");
        else if (Main.g_bikeInput.GetButton(eBikeButton.R_DOWN))
            Debug.LogWarning("stolen R_DOWN");
        else if (Main.g_bikeInput.GetButton(eBikeButton.L_RIGHT))
            Debug.LogWarning("stolen L_RIGHT");
        else if (Main.g_bikeInput.GetButton(eBikeButton.L_DOWN))
            Debug.LogWarning("stolen L_DOWN");
        else
            return;
    }

    static public GUIStyle g_selectionBoxStyle
    {
        get
        {
            return m_selectionBoxStyle;
        }
    }

    static public GUIStyle GetStyle(string szStyle)
    {
        // Returns null until LoadUI has loaded the skin.
        if (null == m_skin)
        {
            Debug.LogWarning("null skin");
            return null;
        }
        return m_skin.FindStyle(szStyle);
    }

    static public Dictionary<string, GUIData> GetData(eGUIName eGUI)
    {
        int iIndex = (int)eGUI;
        // Values past the loaded entries log an error and return null.
        if (iIndex < m_arDData.Length)
        {
            return m_arDData[iIndex];
        }
        Debug.LogError(eGUI + " " + m_arDData.Length);
        return null;
    }

    static public IEnumerator LoadUI()
    {
        m_skin = Resources.Load("EggSkin") as GUISkin;
        m_selectionBoxStyle = GetStyle("selection");
        m_transparentStyle = GetStyle("transparent");

        // Each index from 0 to 25 is also cast to eGUIName for the file name, so this count sets
        // which screens get data.
        int iLength = 26;
        m_arDData = new Dictionary<string, GUIData>[iLength];

        for (int i = 0; i < iLength; i++)
        {
            m_arDData[i] = new Dictionary<string, GUIData>();

            string szGUI = ((eGUIName)i).ToString();
            string szWWWPath = WWWManager.getWWWLoadingPath(eResourceType.GUI_DATA, szGUI, eAssetType.TEXT);
            // The wait loop below spins without yielding, so each file is read in full before the
            // next request, all within one frame.
            WWW www = new WWW(szWWWPath);
            if (null == www)
            {
                Debug.LogWarning("[GUIManager] null www " + szWWWPath);
                continue;
            }

            while (!www.isDone) ;

            // A failed request logs and leaves that screen's dictionary empty.
            if (www.error != null)
            {
                Debug.LogWarning("error = " + www.error);
                Debug.Log(szWWWPath);
            }
            else
            {
                string szContext = www.text;

                if (null == szContext || szContext.Length == 0)
                {
                    continue;
                }

                string[] szLines = szContext.Split('\n');
                foreach (string szLine in szLines)
                {
                    // Skips lines of three characters or fewer, such as blank or lone "\r" lines.
                    if (szLine.Length <= 3)
                    {
                        continue;
                    }

                    GUIData tmp = new GUIData(szLine.Replace("\r", string.Empty));
                    // Dictionary.Add throws on a repeated key, so names must be unique within one
                    // file.
                    m_arDData[i].Add(tmp.szName, tmp);
                }
            }
        }
        Debug.Log("finish init GUIManager");
        yield break;
    }

    static public TextAnchor parseTextAnchor(string szAnchorIndex)
    {
        int iIndex = 0;
        // Null, empty or non-numeric text yields UpperLeft, as do 0 and values outside 1 to 8.
        if (null != szAnchorIndex && szAnchorIndex.Length > 0 && int.TryParse(szAnchorIndex, out iIndex))
        {
            // Indices read row by row: 0 to 2 upper, 3 to 5 middle, 6 to 8 lower, each as left,
            // center, right; "4" gives MiddleCenter.
            switch (iIndex)
            {
                default: 
                    return TextAnchor.UpperLeft;
                case 1:
                    return TextAnchor.UpperCenter;
                case 2:
                    return TextAnchor.UpperRight;
                case 3:
                    return TextAnchor.MiddleLeft;
                case 4:
                    return TextAnchor.MiddleCenter;
                case 5:
                    return TextAnchor.MiddleRight;
                case 6:
                    return TextAnchor.LowerLeft;
                case 7:
                    return TextAnchor.LowerCenter;
                case 8:
                    return TextAnchor.LowerRight;
            }
        }
        return TextAnchor.UpperLeft;
    }

    public int GetBaseFontSize()
    {
        return m_iBaseFont;
    }

    static public int GetFontSizeWithRatio(float fRatio)
    {
        // Example: base 28 and ratio 1.5 give 42.
        return (int)Mathf.Round(m_iBaseFont * fRatio);
    }

    public void OnGUI()
    {
        if (m_bIsDrawBG && null != m_texBG)
        {
            GUI.depth = 11;
            GUI.DrawTexture(m_rBG, m_texBG);
        }

        // The current screen is drawn from here only during WAIT and SWITCH; in NORMAL this method
        // draws at most the background.
        if (m_eState == eState.WAIT || m_eState == eState.SWITCH)
        {
            if (null != m_guiCurrent)
            {
                GUI.depth = 11;
                m_guiCurrent.OnGUI();
            }
        }
    }

    static public string GetErrorMsg(short sIndex)
    {
        // The language key is 299 minus the error id, so id 5 reads string 294.
        return Language.GetString(299 - sIndex);
    }

    static public void ShowError(NetProtocol.Res_ErrCode data)
    {
        if (null != data)
        {
            GUIAlert.CAlertInitData initData = new GUIAlert.CAlertInitData();

            initData.fInterval = 4;
            initData.szMsg = GetErrorMsg(data.sErrorId);

            // One GUIAlert component is reused across errors and is added only the first time.
            GUIAlert alert = m_go.GetComponent<GUIAlert>();
            if (null == alert)
            {
                alert = m_go.AddComponent<GUIAlert>();
            }

            m_instance.StartCoroutine(alert.Init(initData));
        }
    }

    static public void ShowReconnecting(bool bValue)
    {
    }

    static public void EnableLoading(bool bValue)
    {
        if (bValue)
        {
            // Calls nest: two true calls need two false calls before the indicator hides.
            ++m_iLoadingCount;
        }
        else
        {
            // Extra false calls cannot push the count below zero.
            if (m_iLoadingCount > 0)
            {
                --m_iLoadingCount;
            }
        }

        if (m_iLoadingCount > 0)
        {
            m_bIsLoading = true;
            if (!m_guiLoading.enabled)
            {
                m_guiLoading.enabled = true;
            }
        }
        else
        {
            m_bIsLoading = false;
            if (m_guiLoading.enabled)
            {
                m_guiLoading.enabled = false;
            }
        }
    }

    /// <summary>
    /// Scales the rectangle uniformly so it covers the whole screen, centring the axis that
    /// overflows and dropping the original position.
    /// </summary>
    static public Rect ResizeToFitSmallestSide(Rect rect)
    {
        float fRatioW = Screen.width / rect.width;
        float fRatioH = Screen.height / rect.height;
        Rect newRect = rect;

        if (fRatioW == fRatioH)
        {
            newRect.width = Screen.width;
            newRect.height = Screen.height;
            newRect.x = 0;
            newRect.y = 0;
            return newRect;
        }

        // Example: 1024 by 768 on a 1280 by 720 screen gives ratios 1.25 and 0.9375, so the result
        // is 1280 by 960 at y = -120.
        if (fRatioW > fRatioH)
        {
            newRect.width = Screen.width;
            newRect.height = rect.height * fRatioW;
            newRect.x = 0;
            newRect.y = (Screen.height - newRect.height) * 0.5f;
            return newRect;
        }
        
        newRect.width = rect.width * fRatioH;
        newRect.height = Screen.height;
        newRect.x = (Screen.width - newRect.width) * 0.5f;
        newRect.y = 0;
        return newRect;
    }

    /// <summary>
    /// Same covering fit for a bare width and height.
    /// </summary>
    static public Rect ResizeToFitSmallestSide(float fWidth, float fHeight)
    {
        float fRatioW = Screen.width / fWidth;
        float fRatioH = Screen.height / fHeight;
        Rect newRect = new Rect(0, 0, 0, 0);

        if (fRatioW == fRatioH)
        {
            newRect.width = Screen.width;
            newRect.height = Screen.height;
            newRect.x = 0;
            newRect.y = 0;
            return newRect;
        }

        if (fRatioW > fRatioH)
        {
            newRect.width = Screen.width;
            newRect.height = fHeight * fRatioW;
            newRect.x = 0;
            newRect.y = (Screen.height - newRect.height) * 0.5f;
            return newRect;
        }

        newRect.width = fWidth * fRatioH;
        newRect.height = Screen.height;
        newRect.x = (Screen.width - newRect.width) * 0.5f;
        newRect.y = 0;
        return newRect;
    }
}
