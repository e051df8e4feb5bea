/*
 * Drives a barrier's x scale through a repeating timed cycle. The barrier jitters near a short
 * length, quickly grows to a long and slightly taller shape, jitters there, then shrinks back and
 * repeats. OnEnable resets the transform's x scale to zero, turns each vibration length and period
 * into a slope, and schedules the first short phase. Update then advances a four-state machine in
 * which each state sets fEndTime for the next. The states share the cached transform, the working
 * scale m_scale and that pending deadline.
 */
using UnityEngine;

public class GrowBarrier : MonoBehaviour {

    /// <summary>
    /// 状态枚举
    /// </summary>
    private enum eState
    {
        READY,  //尚未开始生长
        GROW,   //生长
        UNGROW, //消失
        HOLD    //固定大小
    }

    /// <summary>
    /// Duration of both the grow and the shrink transitions, in seconds.
    /// </summary>
    private const float fGrowTime = 0.1f; //生长，消失时间

    private eState m_eState; //状态

    /// <summary>
    /// Subtracted only from the first short phase scheduled in OnEnable, so barriers with different
    /// offsets start growing at different times; later short phases use the full fMinLengthTime.
    /// </summary>
    public float fOffsetTime;

    public float m_fMinLength = 2; //最密长度
    public float m_fMinHeight = 1; //最密高度

    public float fMinLengthTime = 1.5f; //最密长度持续时间

    public float m_fMaxLength = 25; //最疏长度
    public float m_fMaxHeight = 1.2f; //最疏高度

    public float fMaxLengthTime = 1; //最疏长度持续时间

    public float fMaxVibrationFrequency = 0.05f; //震动频率,以算一次震动的时间代表
    public float fMaxVibrationLength = 1.5f; // 震动长度
    private float fMaxVibrationRatio = 1.5f; 

    public float fMinVibrationFrequency = 0.05f; //震动频率,以算一次震动的时间代表
    public float fMinVibrationLength = 1.5f; // 震动长度
    private float fMinVibrationRatio = 1.5f; 


    private Vector3 m_scale;    //用来记录大小变量的中介变量，记录x轴上的大小

    public bool bIsRight = true;        //是否是右边边界

    private Transform trans;            //transform

    private float fEndTime = 1;

    GameObject goGrow;

    void Awake()
    {
        // The component starts disabled; enabling it runs OnEnable, which restarts the cycle from
        // READY.
        enabled = false;
    }

    void OnEnable()
    {

        // Negative lengths make the barrier extend leftwards, on every enable alike.
        if (!bIsRight)
        {
            m_fMaxLength = -Mathf.Abs(m_fMaxLength);
            m_fMinLength = -Mathf.Abs(m_fMinLength);
        }

        if ( null == goGrow)
            goGrow = gameObject;

        goGrow.layer = LayerMask.NameToLayer("barrier");
        trans = goGrow.transform;
        m_scale = trans.localScale;
        m_scale.x = 0;
        trans.localScale = m_scale;

        // A period of zero or less would divide by zero in the slope below, so it falls back to
        // 0.05 s.
        if (fMaxVibrationFrequency <= 0)
            fMaxVibrationFrequency = 0.05f;
        // Slope that maps PingPong's 0..period output onto 0..vibration length; with the defaults
        // 1.5 / 0.05 = 30, so the added length sweeps from 0 to 1.5 and back every 0.1 s.
        fMaxVibrationRatio = fMaxVibrationLength / fMaxVibrationFrequency;



        if (fMinVibrationFrequency <= 0)
            fMinVibrationFrequency = 0.05f;
        fMinVibrationRatio = fMinVibrationLength / fMinVibrationFrequency;


        m_eState = eState.READY;
        fEndTime = Time.time + fMinLengthTime - fOffsetTime;
    }

	// Update is called once per frame
	void Update () 
    {
        switch (m_eState)
        {
            case eState.READY:      //准备期
                if (Time.time > fEndTime)
                {
                    m_eState = eState.GROW;
                    fEndTime = Time.time + fGrowTime;
                }
                else
                {
					// Only x is written here; y keeps whatever the last transition, or the
					// transform's own scale, left there.
					m_scale.x = m_fMinLength + Mathf.PingPong(Time.time, fMinVibrationFrequency ) *fMinVibrationRatio; 
                    trans.localScale = m_scale;
                }
                break;
            case eState.GROW:     //生长期
                if (Time.time >= fEndTime) //生长结束
                {
                    // Snapping to the exact end size covers the frame that passes fEndTime, which
                    // the interpolation below never reaches exactly.
                    m_scale.x = m_fMaxLength;   //调整大小
                    m_scale.y = m_fMaxHeight;   //调整大小
                    trans.localScale = m_scale;

                    m_eState = eState.HOLD;
                    fEndTime = Time.time + fMaxLengthTime;
                }
                else
                {
                    // ratio falls from 1 to 0 over the 0.1 s, so the Lerp moves from the short
                    // size to the long one; with 0.04 s left, ratio is 0.4 and x = 25 + (2 - 25) *
                    // 0.4 = 15.8 with the defaults.
                    float ratio = (fEndTime - Time.time)/ fGrowTime;
                    m_scale.x = Mathf.Lerp(m_fMaxLength,m_fMinLength,ratio);   //调整大小
                    m_scale.y = Mathf.Lerp(m_fMaxHeight, m_fMinHeight, ratio);   //调整大小
                    trans.localScale = m_scale;
                }
                break;
            case eState.HOLD:
                if (Time.time > fEndTime)
                {

                    m_eState = eState.UNGROW;
                    fEndTime = Time.time + fGrowTime;
                }
                else
                {
                    m_scale.x = m_fMaxLength + Mathf.PingPong(Time.time, fMaxVibrationFrequency) * fMaxVibrationRatio; 
                    trans.localScale = m_scale;
                }
                break;
            case eState.UNGROW:     //消失
                if (Time.time >= fEndTime)
                {
                    m_scale.x = m_fMinLength;   //调整大小
                    m_scale.y = m_fMinHeight;   //调整大小
                    trans.localScale = m_scale;

                    m_eState = eState.READY;
                    // Unlike the deadline set in OnEnable, this one has no offset, so the offset
                    // only shifts the first cycle.
                    fEndTime = Time.time + fMinLengthTime;
                }
                else
                {
                    // Same 1-to-0 ratio as growing, but with the Lerp ends swapped, so the shape
                    // shrinks from the long size back to the short one.
                    float ratio = (fEndTime - Time.time) / fGrowTime;
                    m_scale.x = Mathf.Lerp(m_fMinLength, m_fMaxLength ,ratio);   //调整大小
                    m_scale.y = Mathf.Lerp(m_fMinHeight, m_fMaxHeight, ratio);   //调整大小
                    trans.localScale = m_scale;
                }
                break;
        }
	}
}
