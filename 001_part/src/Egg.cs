/*
 * Runs a timed egg sequence driven by Click input values. Ready arms and enables it, CountDown
 * fills the HP bar over a set time, and StartClick opens a two-second window. In that window,
 * presses tilt the egg and drain HP; with no press the egg goes idle and wobbles. OnGUI shows HP
 * as a slider.
 */
using UnityEngine;

public class Egg : MonoBehaviour
{
    public enum eState
    {
        NONE,
        WAIT_START,
        START,
        NORMAL,
        CLICK,
        IDLE
    }
    public float fRate;
    public float fEndTime;
    float fMaxHP = 100f;
    public float fLength;

    Vector3 rota;
    public float fHP;
    public bool bIsClickable;

    public eState m_eState = eState.NORMAL;

    Transform trans;


    // Use this for initialization
    void Start()
    {
        // The component stays disabled until Ready enables it.
        enabled = false;
        m_eState = eState.NONE;

        trans = transform;
        rota = trans.localEulerAngles;

    }

    public void Ready(float fTime)
    {
        m_eState = eState.WAIT_START;
        fEndTime = Time.time + fTime;

        bIsClickable = false;

        rota.z = 0;
        trans.localEulerAngles = rota;

        enabled = true;
    }

    public void CountDown(float fTime)
    {
        fLength = fTime;
        fEndTime = Time.time + fTime;
        m_eState = eState.START;
    }

    public void StartClick()
    {
        fHP = fMaxHP;
        fEndTime = Time.time + 2f;
        m_eState = eState.NORMAL;
        bIsClickable = true;
    }

    // Update is called once per frame
    void Update()
    {
        switch (m_eState)
        {
            case eState.START:
                // The factor falls from 1 to 0 as the end nears, so HP rises from 0 to full. With
                // fLength 3 and 1.5 s left, HP is 50, and after the end it stays at 100.
                fHP = Mathf.Lerp(fMaxHP, 0, (fEndTime - Time.time)/fLength);
                break;
            case eState.NORMAL:
                if(Time.time > fEndTime)
                {
                    fEndTime = Time.time + 1;
                    m_eState = eState.IDLE;
                }
                break;
            case eState.IDLE:
                rota.z = Mathf.PingPong(Time.time - fEndTime, 2)-1;
                trans.localEulerAngles = rota;
                break;
            case eState.CLICK:
                if(Time.time > fEndTime)
                {
                    fEndTime = Time.time + 2f;
                    m_eState = eState.NORMAL;
                }
                else
                {
                    // With fRate 3 the tilt swings between 5 and 8 degrees.
                    rota.z = Mathf.PingPong(Time.time, 0.1f) * fRate * 10 + 5;
                    trans.localEulerAngles = rota;
                }
                break;
        }
    }

    public void OnGUI()
    {
        GUI.HorizontalSlider(new Rect(0, 50, 100, 50), fHP, 0, fMaxHP);

    }

    public void Click(float fValue)
    {
        // Only inputs above 0.2 count: a value of 0.5 gives fRate 3 and keeps the egg in CLICK for
        // one more second.
        if(bIsClickable && fValue > 0.2f)
        {
            fRate = (fValue - 0.2f) * 10;
            rota.z = 0;
            trans.localEulerAngles = rota;
            fEndTime = Time.time + 1;
            fHP -= (fValue - 0.2f) * Time.deltaTime;
            m_eState = eState.CLICK;
        }
    }
}
