/*
 * Patrols a barrier between m_fB and m_fA at a constant speed and, when Active is called with a
 * target time, runs a timed attack. The states go NORMAL, WAIT_START, READY, ACTIVE, BACK and back
 * to NORMAL: it waits, dashes to the end ahead of it, attacks, then returns to patrol. BreakActive
 * cuts an attack short. Clips are taken from arszStateAnime by state index, and the collider stays
 * off from Active until BACK ends. m_fTime, inherited from TriggerStateController, holds the
 * deadline of the current state.
 */
using UnityEngine;

public class MoveBarrierTrigger : TriggerStateController
{
    enum eState
    {
        NORMAL,
        WAIT_START,
        READY,
        ACTIVE,
        BACK,
        NUM
    }

    /// <summary>
    /// Active copies these into the ACTIVE and BACK slots of arfStateInterval, replacing whatever
    /// the inspector set.
    /// </summary>
    protected float fActiveTime = 2f;
    protected float fBackTime = 1f;

    protected float fLastValue;
    public float fLoopTime = 5f;
    public float m_fA = 17.5f;
    public float m_fB = -17.5f;
    protected float m_fLength = 35f;

    [SerializeField]
    protected float m_fSpeed = 1f;   

    protected float m_fOriY;

    protected bool bRight = false;

    [SerializeField]
    protected bool bUpdtaeForward = false;

    protected Transform trans;
    protected Vector3 posi;

    [SerializeField]
    string[] arszStateAnime = new string[5] { "Move", string.Empty, "Attack", "Eating", "Back" };

    [SerializeField]
    float[] arfStateInterval = new float[5] { 0f, 0f, 0f, 1f, 1f };

    [SerializeField]
    eState m_eState;

    Animation anime;

    void Awake()
    {
        m_fLength = m_fA - m_fB;
        if (fLoopTime < 1f)
        {
            fLoopTime = 1f;
        }

        // At this speed one round trip takes fLoopTime: a 35-unit span over 5 s gives 14 units per
        // second.
        m_fSpeed = 2f * m_fLength / fLoopTime;

        trans = transform;
        posi = trans.position;
        m_fOriY = posi.y;
        m_eState = eState.NORMAL;

        anime = gameObject.GetComponentInChildren<Animation>();
        if(null != anime)
        {
            anime.Play(arszStateAnime[(int)m_eState]);
        }

        m_collider = collider;
        if(null != goNormal)
        {
            goNormal.SetActive(true);
        }

        if(null != goStart)
        {
            goStart.SetActive(false);
        }

        if(null != goRun)
        {
            goRun.SetActive(false);
        }
    }

    public override void Active(float fTime)
    {
        if(null != m_collider)
        {
            m_collider.enabled = false;
        }

        arfStateInterval[3] = fActiveTime;
        arfStateInterval[4] = fBackTime;

        // Waiting time is counted back so the attack clip ends at fTime: the wait ends at fTime
        // minus the clip. If the clip is longer than the time left, the wait ends 0.1 seconds
        // before fTime instead.
        float fLeftTime = fTime - Time.time;
        if(null != anime)
        {
            fLeftTime -= anime[arszStateAnime[(int)eState.ACTIVE]].length;
            // This plays the clip of the state the barrier is in when Active is called, so from
            // NORMAL the "Move" clip keeps playing through the wait.
            anime.Play(arszStateAnime[(int)m_eState]);
        }

        // For example, with fTime 5 s away and a 1.5 s clip the wait ends 3.5 s from now; with
        // fTime 1 s away it ends at fTime - 0.1.
        if(fLeftTime > 0)
        {
            m_fTime = Time.time + fLeftTime;
        }
        else
        {
            m_fTime = fTime - 0.1f;
        }

        m_eState = eState.WAIT_START;
    }

    /// <summary>
    /// 提早停止
    /// </summary>
    public void BreakActive()
    {
        // Only an attack in progress can be cut short; in any other state the call does nothing.
        if(m_eState == eState.ACTIVE)
        {
            // The return lasts exactly as long as the "Back" clip, or 0.1 seconds without one.
            m_fTime = Time.time + (null != anime ? anime[arszStateAnime[(int)eState.BACK]].length : 0.1f);
            m_eState = eState.BACK;

            if(null != anime)
            {
                anime.Play(arszStateAnime[(int)eState.BACK]);
            }
        }
    }

    protected void Move()
    {
        PingPongX();
        
        posi.y = m_fOriY + Mathf.Sin(Time.time) * 0.4f;
        trans.position = posi;
    }

    /// <summary>
    /// 位移
    /// </summary>
    protected void PingPongX()
    {
        if(bRight)
        {
            // x is not clamped, so it can pass an end by one frame's step before turning.
            posi.x -= m_fSpeed * Time.deltaTime;

            if(m_fB >= posi.x)
            {
                bRight = false;
                if (bUpdtaeForward)
                {
                    trans.localEulerAngles = new Vector3(0, 90, 0);
                }
            }
        }
        else
        {
            posi.x += m_fSpeed * Time.deltaTime;

            if (m_fA <= posi.x)
            {
                bRight = true;
                if (bUpdtaeForward)
                {
                    trans.localEulerAngles = new Vector3(0, 270, 0);
                }
            }
        }
    }

    /// <summary>
    /// Only NORMAL moves the barrier and bobs its height; READY moves x alone, and ACTIVE and BACK
    /// hold it still.
    /// </summary>
    void Update()
    {
        switch (m_eState)
        {
            case eState.NORMAL:
                Move();
                break;
            case eState.WAIT_START:
                CheckWaitStartTime();
                break;
            case eState.READY:
                CheckReadyTime();
                break;
            case eState.ACTIVE:
                CheckActiveTime();
                break;
            case eState.BACK:
                CheckBackTime();
                break;
        }
    }

    /// <summary>
    /// 等待時間的處理
    /// </summary>
    private void CheckWaitStartTime()
    {
        if(Time.time >= m_fTime)
        {
            // Leaving the wait starts the dash. Without an Animation, a 0.1 s deadline is stored
            // instead of a clip length.
            m_eState = eState.READY;

            if(null != anime)
            {
                anime.Play(arszStateAnime[(int)m_eState]);
                m_fTime = Time.time + anime[arszStateAnime[(int)m_eState]].length;
            }
            else
            {
                m_fTime = Time.time + 0.1f;
            }
        }
    }

    /// <summary>
    /// 待機時間處理
    /// (主要是處理到達定點的問題)
    /// </summary>
    private void CheckReadyTime()
    {
        // It dashes to the nearer end of its current direction at three times the walking speed,
        // then attacks there for the ACTIVE interval.
        if(bRight)
        {
            // At 14 units per second for walking, the dash covers 42 units per second, so the full
            // 35-unit span takes under a second.
            posi.x -= m_fSpeed * Time.deltaTime* 3f;

            if(m_fB >= posi.x)
            {
                if(null != anime) anime.Play(arszStateAnime[(int)eState.ACTIVE]);
                // The attack lasts arfStateInterval[ACTIVE], which is 2 s after any call to
                // Active.
                m_fTime = Time.time + arfStateInterval[(int)eState.ACTIVE];
                m_eState = eState.ACTIVE;
                
            }
        }
        else
        {
            posi.x += m_fSpeed * Time.deltaTime * 3f;

            if (m_fA <= posi.x)
            {
                if(null != anime) anime.Play(arszStateAnime[(int)eState.ACTIVE]);
                m_fTime = Time.time + arfStateInterval[(int)eState.ACTIVE];
                m_eState = eState.ACTIVE;
            }
        }

        trans.position = posi;
    }

    /// <summary>
    /// 處於攻擊的時間處理
    /// </summary>
    private void CheckActiveTime()
    {
        if( Time.time >= m_fTime)
        {            
            m_fTime = Time.time + arfStateInterval[(int)eState.BACK];
            // BACK reached by timeout plays the clip in the READY slot, while BreakActive plays
            // the clip in the BACK slot.
            if(null != anime) anime.Play(arszStateAnime[(int)eState.READY]);
            m_eState = eState.BACK;
        }
    }

    /// <summary>
    /// 後退時間處理
    /// </summary>
    private void CheckBackTime()
    {
        // Patrol resumes from where the dash stopped with bRight unchanged, so the first NORMAL
        // frame past the end reverses the barrier.
        if(Time.time >= m_fTime)
        {
            m_eState = eState.NORMAL;
            if(null != m_collider)
            {
                m_collider.enabled = true;
            }

            if( null != anime)
            {
                anime.Play(arszStateAnime[(int)m_eState]);
            }
        }
    }

    void OnTriggerEnter()
    {
        Debug.Log("!");
    }
}
