/*
 * Slides one GUIMonster view out and another in, as a component that destroys itself once the
 * slide ends. SwitchSubView records both views and the callback and starts the coroutine. The
 * coroutine ends the old view, initialises the new one under the loading indicator, and only then
 * puts the component in SWITCH. Update moves both windows over m_fSwitchInterval; when time runs
 * out it places the new view full screen, destroys the old one and removes this component. With a
 * new view, the done callback fires once per switch: at once when there is no old view, otherwise
 * after the slide.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIMonsterSwitch : MonoBehaviour
{
    public enum eState
    {
        NORMAL = 0,
        WAIT,
        SWITCH
    };

    public delegate void OnSwitchDone();
    OnSwitchDone m_onSwitchDone;

    bool m_bIsNewInstance;
    bool m_bSwitchLeft;
    GUIBase.CInitData m_data;

    GUIMonster m_guiNew;
    GUIMonster m_guiCurrent;
    eState m_eState;

    private float m_fSwitchInterval = 0.6f;
    private float m_fSwitchEnd = -1;

    void Start()
    {
        m_fSwitchInterval = 0.6f;
    }

    public void SwitchSubView(GUIMonster old, GUIMonster newUI, GUIBase.CInitData data, OnSwitchDone onDone, bool bSwitchLeft = true)
    {
        m_onSwitchDone = onDone;
        // Pushes the end time far ahead so it stays in the future until the coroutine sets the
        // real one after Init.
        m_fSwitchEnd = Time.time + 999;
        m_guiCurrent = old;
        m_guiNew = newUI;
        Debug.Log(m_guiNew + "_" + m_guiCurrent);
        m_data = data;
        m_bSwitchLeft = bSwitchLeft;
        StartCoroutine(CoroutineEnableGUI());
    }

    IEnumerator CoroutineEnableGUI()
    {
        if (null != m_guiCurrent)
        {
            m_guiCurrent.EndUI();
        }

        if (null != m_guiNew)
        {
            GUIManager.EnableLoading(true);
            // Starts the new view one screen width to the right so it slides in.
            m_guiNew.m_rWindow = new Rect(Screen.width, 0, Screen.width, Screen.height);
            yield return StartCoroutine(m_guiNew.Init(m_data));
            if (null != m_guiCurrent)
            {
                m_guiCurrent.StartSwitchMonster();
            }
            else
            {
                // With no old view there is nothing to wait for, so the caller is told at once;
                // onDone must not be null here.
                m_onSwitchDone();
            }
            m_guiNew.StartSwitchMonster();
            // Timing starts after Init, so the 0.6 second slide does not include loading.
            m_fSwitchEnd = Time.time + m_fSwitchInterval;
            m_eState = eState.SWITCH;
            GUIManager.EnableLoading(false);
        }

        yield break;
    }

    void Update()
    {
        if (m_eState == eState.SWITCH)
        {
            if (m_fSwitchEnd < Time.time)
            {
                if (null != m_guiNew)
                {
                    m_guiNew.m_rWindow = new Rect(0, 0, Screen.width, Screen.height);
                }

                if (null != m_guiCurrent)
                {
                    m_guiCurrent.DestroyUI();
                    m_guiCurrent = null;
                    m_onSwitchDone();
                }

                Destroy(this);
            }
            else // switching between uis 
            {
                // Falls from 1 to 0; with 0.3 seconds left of 0.6 it is 0.5, placing each window
                // half a screen along.
                float fRatio = (m_fSwitchEnd - Time.time) / m_fSwitchInterval;

                if (m_bSwitchLeft)
                {
                    if (null != m_guiCurrent)
                    {
                        m_guiCurrent.m_rWindow.x = Mathf.Lerp(-Screen.width, 0, fRatio);
                    }
                    if (null != m_guiNew)
                    {
                        m_guiNew.m_rWindow.x = Mathf.Lerp(0, Screen.width, fRatio);
                    }
                }
                else
                {
                    if (null != m_guiCurrent)
                    {
                        m_guiCurrent.m_rWindow.x = Mathf.Lerp(Screen.width, 0, fRatio);
                    }
                    if (null != m_guiNew)
                    {
                        m_guiNew.m_rWindow.x = Mathf.Lerp(0, -Screen.width, fRatio);
                    }
                }
            }
        }
    }
}
