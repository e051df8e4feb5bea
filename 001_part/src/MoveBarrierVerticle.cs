/*
 * Moves an object up and down around its starting height across m_fLength, one pass per fLoopTime.
 * It starts disabled; OnEnable sets the range and matches the speed of the child animation to the
 * motion.
 */
using UnityEngine;

public class MoveBarrierVerticle : MonoBehaviour 
{
    public float fOffsetTime = 0;
    public float fLoopTime = 5f;
    public float m_fLength = 8f;
    private float m_fA = 4f;
    private float m_fB = -4f;

    private float m_fOriY;

    private float m_fRatio = 1f;

    private Transform trans;
    private Vector3 posi;

    void Awake()
    {
        enabled = false;
    }

    void OnEnable()
    {
        m_fA = m_fLength * 0.5f;
        m_fB = -m_fA;
        if(fLoopTime < 1f)
        {
            fLoopTime = 1f;
        }

        m_fRatio = m_fLength / fLoopTime;

        this.trans = transform;
        this.posi = this.trans.position;
        this.m_fOriY = this.posi.y;

        Animation anime = gameObject.GetComponentInChildren<Animation>();

        if(null != anime && null != anime.clip)
        {
            // With m_fLength 8 and fLoopTime 5, the object moves 1.6 units per second and the clip
            // plays at 1.28, never above 3.5.
            anime[anime.clip.name].speed = Mathf.Min(3.5f, m_fRatio * 0.8f);
        }
    }
	
	// Update is called once per frame
	void Update() 
    {
        Move();
	}

    private void Move()
    {
        posi.y = m_fOriY + Mathf.PingPong(Time.time + fOffsetTime, fLoopTime) * m_fRatio + m_fB;

        this.trans.position = this.posi;
    }
}
