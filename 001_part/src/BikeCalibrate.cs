/*
 * Runs a one-pass steering calibration screen: the rider turns the bars fully left, then fully
 * right, then holds them centred, and confirms each step with the R_RIGHT button. OnGUI drives the
 * whole sequence and reads the raw stem value from BikeInput on every pass. It keeps the lowest
 * nonzero reading for the left step, the highest for the right step and the latest for the centre
 * step. On the centre confirmation the three values go to BikeInput and are written through
 * BikeCalibratePersist under the bike's ID, together with the current button mapping and fixed
 * brake limits. The last step shows a confirm button, and that button or another R_RIGHT press
 * hands over to the login screen.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
public class BikeCalibrate : GUIBase
{
    private TextureLoader m_loader;
    private BikeCalibratePersist m_pkPersist = null;

    /// <summary>
    /// Steps in order; each value also indexes m_ariMsg, so the enum and that array must stay
    /// aligned.
    /// </summary>
    private enum EProcedure
    {
        NONE,
        STEER_LEFT_LIMIT,
        STEER_RIGHT_LIMIT,
        STEER_MID_LIMIT,
        COMPLETE,
        NUM_PROCEDURE,
    }

    /// <summary>
    /// Start values that the first real reading replaces in the min and max comparisons; a step
    /// confirmed before any reading does so applies and saves the start value unchanged.
    /// </summary>
    private int m_iMinSteering = 9999;
    private int m_iMaxSteering = -9999;
    private int m_iMidSteering = -9999;
    /// <summary>
    /// These brake limits are passed to BikeInput but never measured here; they are the 0 and 100
    /// that the saved file holds.
    /// </summary>
    private int m_iMinLeftBreak = 0;
    private int m_iMaxLeftBreak = 100;

    private EProcedure m_eProcedure;

    /// <summary>
    /// Language string IDs for the prompt, indexed by (int)EProcedure. Only the entries for
    /// STEER_RIGHT_LIMIT, STEER_MID_LIMIT and COMPLETE are read, each right after the step
    /// advances.
    /// </summary>
    private int[] m_ariMsg;

    // UI
    GUIUtilLabel m_lBg;
    GUIUtilLabel m_lText;
    GUIUtilLabel m_lImgRight;
    GUIUtilLabel m_lImgLeft;
    GUIUtilLabel m_lImgMid;
    GUIUtilButton m_btnComfirm;
    
    /// <summary>
    /// Coroutine: builds the widgets from the BikeCalibrate layout data, then yields each frame
    /// until the texture loader finishes before calling InitUtil. The step starts at
    /// STEER_LEFT_LIMIT, so the first OnGUI pass already tracks the left limit.
    /// </summary>
    public override IEnumerator Init(GUIBase.CInitData data)
    {
        m_eProcedure = EProcedure.STEER_LEFT_LIMIT;

        Dictionary<string, GUIData> d = GUIManager.GetData(eGUIName.BikeCalibrate);
        m_loader = gameObject.AddComponent<TextureLoader>();

        m_ariMsg = new int[]
        {
            0,
            28,
            29,
            32,
            31,
        };

        m_lBg = new GUIUtilLabel(d["bg"], m_loader, true);
        m_lText = new GUIUtilLabel(d["text"], m_loader, false);
        m_lImgLeft = new GUIUtilLabel(d["img_left"], m_loader, false, ScaleMode.ScaleToFit);
        m_lImgRight = new GUIUtilLabel(d["img_right"], m_loader, false, ScaleMode.ScaleToFit);
        m_lImgMid = new GUIUtilLabel(d["img_mid"], m_loader, false, ScaleMode.ScaleToFit);
        m_btnComfirm = new GUIUtilButton(d["btn"], m_loader, false);
        // The confirm button calls Finish with its event args; OnGUI also calls Finish directly
        // with null.
        RegisterUtil(m_btnComfirm, eEventType.CLICK, new GUIUtil.OnEvent(Finish), eAudioName.CLICK);

        while (m_loader.m_bIsLoading)
        {
            yield return false;
        }
        InitUtil();
        yield break;
    }

    public override void StartUI(GUIBase.CStartData data)
    {
    }

    /// <summary>
    /// Acts only after the last step; CheckBikeInput then runs once per frame while the confirm
    /// screen is up.
    /// </summary>
    void Update()
    {
        if (m_eProcedure == EProcedure.COMPLETE)
        {
            CheckBikeInput();
        }
    }

    /// <summary>
    /// Cancel leaves only when a saved calibration for this bike loads; without one, the cancel
    /// does nothing and the screen stays.
    /// </summary>
    protected override void OnCancelPushed()
    {
        BikeCalibratePersist pk = new BikeCalibratePersist();
        if (pk.Load(Main.g_pkMyBikeSystem.GetBikeID()))
        {
            GUIManager.EnableGUI(eGUIName.LOGIN, null, null, false, true);
        }
    }

    public override void OnGUI()
    {
        GUI.depth = 11;
        GUI.BeginGroup(m_rWindow);

        if (m_lBg != null)
        {
            m_lBg.Draw();
        }
        if (m_lText != null)
        {
            m_lText.Draw();
        }

        // GetButton consumes the press, so it is read once before the switch and a single press
        // advances at most one step, even though OnGUI runs several times per frame.
        bool bRRight = Main.g_bikeInput.GetButton(eBikeButton.R_RIGHT);
        int iRaw = 0;
        
        switch(m_eProcedure)
        {
            case EProcedure.STEER_LEFT_LIMIT:
                iRaw = Main.g_bikeInput.GetStemLeanRaw();

                if (m_lImgLeft != null)
                {
                    m_lImgLeft.Draw();
                }

                // Zero readings are skipped here, so a zero from the sensor can't become the left
                // limit; the right step has no such check.
                if (iRaw != 0)
                {
                    if (iRaw < m_iMinSteering)
                    {
                        m_iMinSteering = iRaw;
                    }
                }

                if (bRRight == true)
                {
                    m_eProcedure = EProcedure.STEER_RIGHT_LIMIT;
                    // The prompt index follows the new step: STEER_RIGHT_LIMIT is 2, so entry 2 of
                    // m_ariMsg is shown.
                    m_lText.Text = Language.GetString(m_ariMsg[(int)m_eProcedure]);
                    Debug.Log("m_iMinSteering " + m_iMinSteering);
                    Debug.Log(" ------- STEER_RIGHT_LIMIT ----------");
                }
                break;
            case EProcedure.STEER_RIGHT_LIMIT:
                iRaw = Main.g_bikeInput.GetStemLeanRaw();

                if (m_lImgRight != null)
                {
                    m_lImgRight.Draw();
                }

                if (iRaw > m_iMaxSteering)
                {
                    m_iMaxSteering = iRaw;
                }

                if (bRRight == true)
                {
                    m_eProcedure = EProcedure.STEER_MID_LIMIT;
                    m_lText.Text = Language.GetString(m_ariMsg[(int)m_eProcedure]);
                    Debug.Log(m_lText.Text);
                    Debug.Log("m_iMaxSteering " + m_iMaxSteering);
                    Debug.Log(" ------- STEER_MID_LIMIT ----------");
                }
                break;
            case EProcedure.STEER_MID_LIMIT:
                iRaw = Main.g_bikeInput.GetStemLeanRaw();
                if (m_lImgMid != null)
                {
                    m_lImgMid.Draw();
                }
                // No min or max here: the reading taken at the moment of the confirming press is
                // the one kept as the centre.
                m_iMidSteering = iRaw;

                if (bRRight == true)
                {
                    Debug.Log("m_iMidSteering " + m_iMidSteering);

                    m_eProcedure = EProcedure.COMPLETE;
                    m_lText.Text = Language.GetString(m_ariMsg[(int)m_eProcedure]);

                    // > Set to BikeInput
                    Debug.Log(" ------- COMPLETE ------- ");
                    // Applies the new values to live input before saving, so steering uses them
                    // right away even if the save fails.
                    Main.g_bikeInput.SetStemCalibrateValue(m_iMinSteering, m_iMaxSteering, m_iMidSteering);
                    Main.g_bikeInput.SetLBreakCalibrateValue(m_iMinLeftBreak, m_iMaxLeftBreak);

                    // Button IDs are copied from BikeInput's current mapping into the record only
                    // when the record is first created.
                    if (m_pkPersist == null)
                    {
                        m_pkPersist = new BikeCalibratePersist();
                        m_pkPersist.m_iBtnLUpID = Main.g_bikeInput.getEBikeButtonValue(eBikeButton.L_UP);
                        m_pkPersist.m_iBtnLLeftID = Main.g_bikeInput.getEBikeButtonValue(eBikeButton.L_LEFT);
                        m_pkPersist.m_iBtnLRightID = Main.g_bikeInput.getEBikeButtonValue(eBikeButton.L_RIGHT);
                        m_pkPersist.m_iBtnLDownID = Main.g_bikeInput.getEBikeButtonValue(eBikeButton.L_DOWN);
                        m_pkPersist.m_iBtnRUpID = Main.g_bikeInput.getEBikeButtonValue(eBikeButton.R_UP);
                        m_pkPersist.m_iBtnRLeftID = Main.g_bikeInput.getEBikeButtonValue(eBikeButton.R_LEFT);
                        m_pkPersist.m_iBtnRRightID = Main.g_bikeInput.getEBikeButtonValue(eBikeButton.R_RIGHT);
                        m_pkPersist.m_iBtnRDownID = Main.g_bikeInput.getEBikeButtonValue(eBikeButton.R_DOWN);
                    }
                    m_pkPersist.m_iMinSteering = m_iMinSteering;
                    m_pkPersist.m_iMaxSteering = m_iMaxSteering;
                    m_pkPersist.m_iMidSteering = m_iMidSteering;
                    m_pkPersist.m_iMinLeftBreak = 0;
                    m_pkPersist.m_iMaxLeftBreak = 100;

                    // Saved under the bike's ID; a failed write is only logged, and the step still
                    // stays COMPLETE.
                    m_pkPersist.Save(Main.g_pkMyBikeSystem.GetBikeID());
                }
                break;
            case EProcedure.COMPLETE:
                if(m_btnComfirm != null)
                {
                    m_btnComfirm.Draw();
                }
                if(bRRight == true)
                {
                    Finish(null);
                }
                SetGUIFocus();
                break;
        }

        GUI.EndGroup();
    }
    
    void Finish(EventArgs e)
    {
        // Removes only this component, then hands over to the login GUI.
        Destroy(this.gameObject.GetComponent("BikeCalibrate"));
        GUIManager.EnableGUI(eGUIName.LOGIN, null, null, false, true);
    }
    public override void EndUI()
    {
        // Disabling stops Update and OnGUI, so no further steps run.
        enabled = false;
    }

    public override void DestroyUI()
    {
        Destroy(m_loader);
        m_loader = null;
    }
}
