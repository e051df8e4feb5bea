/*
 * Moves a barrier back and forth along x between m_fB and m_fA while bobbing its height. It starts
 * disabled, so another script must enable it, and OnEnable then works out the sweep speed and
 * captures the start position. Each frame, Move computes x from the clock. A change of direction
 * swaps which of two markers is shown and can turn the model.
 */
using UnityEngine;

public class MoveBarrier : MonoBehaviour 
{
    protected float fLastValue;
    protected float fStartTime;
    public float fOffsetTime = 0;
    public float fLoopTime = 5f;
    public float m_fA = 17.5f;
    public float m_fB = -17.5f;

    protected float m_fLength = 35f;
    protected float m_fOriY;

    protected float m_fRatio = 1f;

    protected bool bRight = false;

    [SerializeField]
    protected bool bUpdtaeForward = false;

    protected Transform trans;
    protected Vector3 posi;

    [SerializeField]
    GameObject goToLeft;

    [SerializeField]
    GameObject goToRight;

    void Awake()
    {
        enabled = false;
    }

	void OnEnable()
    {
        m_fLength = m_fA - m_fB;
        if(fLoopTime < 1f)
        {
            fLoopTime = 1f;
        }

        // The ratio is distance per second: a 35-unit span over 5 s gives 7.
        m_fRatio = m_fLength / fLoopTime;

        this.fStartTime = Time.time + fOffsetTime;
        this.trans = transform;
        this.posi = this.trans.position;
        this.m_fOriY = this.posi.y;

        if(null != goToRight)
        {
            goToRight.SetActive(false);
        }
    }
	
	// Update is called once per frame
	void Update() 
    {
        Move();
	}

    protected void Move()
    {
        PingPongX();
        
        posi.y = m_fOriY + Mathf.Sin(Time.time) * 0.4f;

        this.trans.position = this.posi;
    }

    protected void PingPongX()
    {
        // x runs from m_fB up to m_fA in one loop time and back in the next. With the numbers
        // above, 2 s into the cycle x is -3.5.
        float fValue = Mathf.PingPong(Time.time - fStartTime, fLoopTime) * m_fRatio + m_fB;

        // bRight is set while x is decreasing, and a frame whose new x moves the other way flips
        // it.
        if(bRight)
        {
            if(fValue > posi.x)
            {
                bRight = false;

                if (null != goToRight)
                {
                    goToRight.SetActive(false);
                }

                if (null != goToLeft)
                {
                    goToLeft.SetActive(true);
                }

                if(bUpdtaeForward)
                {
                    trans.localEulerAngles = new Vector3(0, 90, 0);
                }
            }
        }
        else
        {
            if (fValue < posi.x)
            {
                bRight = true;

                if (null != goToRight)
                {
                    goToRight.SetActive(true);
                }

                if (null != goToLeft)
                {
                    goToLeft.SetActive(false);
                }

                if (bUpdtaeForward)
                {
                    trans.localEulerAngles = new Vector3(0, 270, 0);
                }
            }
        }

        posi.x = fValue;
    }
}
