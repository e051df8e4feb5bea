/*
 * Patrols an animated biter back and forth along x while bobbing and facing its direction of
 * travel, and switches to a biting sequence when OnColliderEnter is called. SwitchState records
 * the state and plays the clip with the same index from m_szAnimeName. For NORMAL, EAT and CHEW it
 * also sets the handler that Update calls through m_update. OnColliderEnter starts EAT only from
 * NORMAL. EAT lasts one clip length and then moves to CHEW, which loops its clip under a 5 second
 * deadline.
 */
using UnityEngine;

public class MoveBite : MonoBehaviour
{
    enum eState
    {
        NORMAL,
        EAT,
        CHEW,
        RELEASE
    }

    float fLastValue;
    float fStartTime;
    public float fOffsetTime = 0;
    public float fLoopTime = 5f;
    public float m_fA = 17.5f;
    public float m_fB = -17.5f;
    float m_fLength = 35f;
    float m_fOriY;
    float m_fRatio = 1f;
    float m_fTime;
    bool m_bIsInRange;
    eState m_eState;
    const float m_fChewMaxTime = 5f;
    public Animation m_anime;
    public string[] m_szAnimeName = new string[4]{ "Move", "Attack","Eating", "Back"};
    Transform trans;
    public Vector3 posi;

    delegate void UpdateDelegate();
    UpdateDelegate m_update;
	// Use this for initialization
	void Start () 
    {   
        // This sets m_update before the first Update calls it. m_anime must be assigned, since
        // every state plays a clip.
        SwitchState(eState.NORMAL);
        
        m_fLength = (m_fA - m_fB);
        if (fLoopTime < 1f)
        {
            fLoopTime = 1f;
        }

        m_fRatio = m_fLength / fLoopTime;

        this.fStartTime = Time.time + fOffsetTime;
        this.trans = transform;
        this.posi = this.trans.position;
        this.m_fOriY = this.posi.y;
        
        // Looping keeps the chew clip playing for as long as CHEW lasts.
        m_anime[m_szAnimeName[(int)eState.CHEW]].wrapMode = WrapMode.Loop;

        
	}
	
    void Update()
    {
       
        m_update();
    }

    void SwitchState(eState eValue)
    {
        m_eState = eValue;
        int iAnimeIndex = (int)m_eState;

        switch (m_eState)
        {
            case eState.NORMAL:
                m_anime.Play(m_szAnimeName[iAnimeIndex]);
                m_update = new UpdateDelegate(OnNormal);
                break;
            case eState.EAT:
                m_fTime = Time.time + m_anime[m_szAnimeName[iAnimeIndex]].length;
                m_anime.Play(m_szAnimeName[iAnimeIndex]);
                m_update = new UpdateDelegate(OnEat);
                break;
            case eState.CHEW:
                m_fTime = Time.time + m_fChewMaxTime ;
                m_anime.Play(m_szAnimeName[iAnimeIndex]);
                m_update = new UpdateDelegate(OnChew);
                break;
            case eState.RELEASE:
                m_fTime = Time.time + m_anime[m_szAnimeName[iAnimeIndex]].length;
                m_anime.Play(m_szAnimeName[iAnimeIndex]);
                break;
        }
    }

    public void OnColliderEnter()
    {
        m_bIsInRange = true;

        if(m_eState == eState.NORMAL)
        {
            SwitchState(eState.EAT);
        }
    }

    public void OnColliderLeave()
    {
        m_bIsInRange = false;
    }

    void OnNormal()
    {
        float value = Mathf.PingPong(Time.time - fStartTime, fLoopTime) * m_fRatio + m_fB;
        posi.x = value;       
        posi.y = m_fOriY + Mathf.Sin(Time.time) * 0.4f;
        // Facing uses this frame's step, so the model turns along its motion before the move is
        // applied.
        trans.forward = (posi - trans.position);
        Debug.DrawLine(posi, trans.position, Color.red);
        trans.position = posi;
        
    }

    void OnEat()
    {
        if(Time.time >= m_fTime)
        {
            SwitchState(eState.CHEW);
        }
    }

    void OnChew()
    {
        if(Time.time >= m_fTime)
        {
        }
    }

	
}
