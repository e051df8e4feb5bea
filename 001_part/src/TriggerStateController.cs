/*
 * Runs a trigger's start-then-run display sequence. Awake shows goNormal, hides the others and
 * disables the component. Active turns the collider off, shows goStart and enables updates. Update
 * then moves iState from 1 to 2 once Time.time passes m_fTime, showing goRun for its clip length,
 * and from 2 to 0, restoring goNormal and the collider.
 */
using UnityEngine;

public class TriggerStateController : MonoBehaviour
{
    /// <summary>
    /// Subclasses reuse m_fTime as their own deadline.
    /// </summary>
    protected float m_fTime;

    [SerializeField]
    int iState;

    [SerializeField]
    protected int iID;

    public GameObject goNormal;
    public GameObject goStart;
    public GameObject goRun;
    protected Collider m_collider;

    public void SetData(int id, int layer)
    {
        iID = id;
        gameObject.layer = layer;
    }

    void Awake()
    {
        m_collider = collider;
        if (null != goNormal)
        {
            goNormal.SetActive(true);
        }

        if (null != goStart)
        {
            goStart.SetActive(false);
        }

        if (null != goRun)
        {
            goRun.SetActive(false);
        }

        enabled = false;
    }

    /// <summary>
    /// Calling this again mid-sequence restarts from state 1 with the new time.
    /// </summary>
    public virtual void Active(float fTime)
    {
        if(null != m_collider)
        {
            m_collider.enabled = false;
        }

        // fTime is an absolute time compared with Time.time, not a duration.
        m_fTime = fTime;
        iState = 1;

        if (null != goNormal)
        {
            goNormal.SetActive(false);
        }

        if (null != goStart)
        {
            goStart.SetActive(true);
        }
       
        

        enabled = true;
    }

    public int ID
    {
        set { iID = value; }
        get { return iID; }
    }

    void Update()
    {
        switch (iState)
        {
            case 0:
                break;
            case 1:
                //運行start動畫
                if (Time.time > m_fTime)
                {
                    if (null != goStart)
                    {
                        goStart.SetActive(false);
                    }

                    if (null != goRun)
                    {
                        Animation anime = goRun.GetComponent<Animation>();
                        if (null != anime && null != anime.clip)
                        {
                            // Without a clip, m_fTime keeps the start time that has already
                            // passed, so state 2 finishes on the next frame.
                            m_fTime = Time.time + anime.clip.length;
                            Debug.Log(anime.clip.length);
                        }
                        else
                        {
                            Debug.Log("goRun anime null");
                        }

                        goRun.SetActive(true);
                    }
                    else
                    {
                        Debug.Log("goRun null");
                    }

                    iState = 2;
                }
                break;
            case 2:
                //等run動畫結束
                if (Time.time > m_fTime)
                {
                    if (null != goNormal)
                    {
                        goNormal.SetActive(true);
                    }
                    if (null != goRun)
                    {
                        goRun.SetActive(false);
                    }

                    if(null != m_collider)
                    {
                        m_collider.enabled = true;
                    }

                    // The component stays enabled in state 0, where Update does nothing until
                    // Active runs again.
                    iState = 0;
                }
                break;

            default:
                break;
        }
    }
}
