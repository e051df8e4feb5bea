/*
 * Animates name cards, each with its own state and deadline. Enter, ReEnter, Leave and Go only set
 * a state and an end time. Update then moves each card by interpolation until its deadline passes.
 * Go stops the BgRotate and moves every entering or waiting card to its go position, running the
 * callback as each card arrives.
 */
using UnityEngine;


public class ResultController : MonoBehaviour 
{
	public BgRotate rotate;
	private const float m_fNameCardHeight = 4f;
	private const float m_fEnterInterval = 1.5f; 
	private const float m_fLeaveInterval = 1f;
	private const float m_fGoInterval = 2f;
	public Transform[] m_arTrans;
	private int iCount;
	private Color m_nameCardColor = Color.black;
	private float m_fHeight = -8.09f;
	private enum eState : int
	{
		NORMAL = 0,
		WAIT_GO = 1,
		ENTER = 2,
		LEAVE = 3,
		REENTER_LEAVE = 4,
		GO = 5,
	}
	private eState[] m_arEState;
	public float[] m_fEndActiveTime;
	private string[] m_arszTmpName;
	private Vector3[] m_vStartPosi;
	private Vector3[] m_vGoPosi;
	private Vector3[] m_vTmpPosi;
	private Vector3[] m_vEndPosi;

	private OnGoEnd m_onGoEnd;
	public delegate void OnGoEnd();

	private Camera cam;

	void Awake()
	{
		cam = Camera.main;
		iCount = m_arTrans.Length;
		m_arEState = new eState[iCount];
		m_fEndActiveTime = new float[iCount];
		m_arszTmpName = new string[iCount];
		m_vTmpPosi = new Vector3[4];
		m_vStartPosi = new Vector3[] 
		{
			new Vector3(-12.37f,m_fHeight,165f),
			new Vector3(-3.61f,m_fHeight,164f),
			new Vector3(5.05f,m_fHeight,163f),
			new Vector3(13.61f,m_fHeight,162f)
		};
		// The cards stay where the match lobby left them and go off to the left as they go there.
		m_vEndPosi = m_vStartPosi;
		m_vGoPosi = new Vector3[] 
		{
			new Vector3(-53.37f,m_fHeight,165f),
			new Vector3(-46.61f,m_fHeight,164f),
			new Vector3(-39.05f,m_fHeight,163f),
			new Vector3(-32.61f,m_fHeight,162f)
		};
		for(int i = 0;i < iCount;i++)
		{
			m_arEState[i] = eState.NORMAL;
			if(null != m_arTrans[i])
			{
				m_arTrans[i].position = m_vStartPosi[i];
			}
		}
		
		// The main player's card enters at slot 0 as soon as the component wakes.
		Enter(0, Main.GetMainPlayerName());
	}

	void Update () 
	{
		for(int i = 0;i < iCount;i++)
		{
			switch(m_arEState[i])
			{
			case eState.ENTER:
				// The factor is the time left divided by the duration and falls from 1 to 0, so
				// the card moves from the second Lerp argument to the first. With 0.75 s left of
				// 1.5 s, the card is halfway.
				if(m_fEndActiveTime[i] > Time.time)
				{
					m_arTrans[i].position = Vector3.Lerp(m_vEndPosi[i],m_vStartPosi[i],(m_fEndActiveTime[i] - Time.time) / m_fEnterInterval);
				}
				else
				{
					m_arTrans[i].position = m_vEndPosi[i];
					m_arEState[i] = eState.WAIT_GO;
				}
				break;
			case eState.LEAVE:
				if(m_fEndActiveTime[i] > Time.time)
				{
					// Slides from the position captured by Leave to the start position.
					m_arTrans[i].position = Vector3.Lerp(m_vStartPosi[i],m_vTmpPosi[i],(m_fEndActiveTime[i] - Time.time) / m_fLeaveInterval);
				}
				else
				{
					m_arEState[i] = eState.NORMAL;
				}
				break;
			case eState.REENTER_LEAVE:
				if(m_fEndActiveTime[i] > Time.time)
				{
					m_arTrans[i].position = Vector3.Lerp(m_vStartPosi[i],m_vTmpPosi[i],(m_fEndActiveTime[i] - Time.time) / m_fLeaveInterval);
				}
				else
				{
					// After the same slide as LEAVE, the stored name goes to Enter, which restarts
					// the enter timing.
					Enter(i,m_arszTmpName[i]);
				}
				break;
			case eState.GO:
				if(m_fEndActiveTime[i] > Time.time)
				{
					m_arTrans[i].position = Vector3.Lerp(m_vGoPosi[i],m_vTmpPosi[i],(m_fEndActiveTime[i] - Time.time) / m_fGoInterval);
				}
				else
				{
					// The callback runs once for each card that finishes GO, not once per Go call.
					if(null != m_onGoEnd)
						m_onGoEnd();
					m_arEState[i] = eState.NORMAL;
				}
					break;
			}
		}
	}

	public void Enter(int iIndex,string szName)
	{
		Debug.Log("[MatchController] Enter " + iIndex + " " + szName);
		m_fEndActiveTime[iIndex] = Time.time + m_fEnterInterval;
		m_arEState[iIndex] = eState.ENTER;
	}

	public void ReEnter(int iIndex,string szName)
	{
		Debug.Log("[MatchController] ReEnter " + iIndex + " " + szName);
		m_fEndActiveTime[iIndex] = Time.time + m_fLeaveInterval;
		// Capturing the current position lets the slide start from wherever the card is, even
		// mid-animation.
		m_vTmpPosi[iIndex] = m_arTrans[iIndex].position;
		m_arEState[iIndex] = eState.REENTER_LEAVE;
		m_arszTmpName[iIndex] = szName;
	}

	public void Leave(int iIndex)
	{
		Debug.Log("[MatchController] Leave " + iIndex);
		m_vTmpPosi[iIndex] = m_arTrans[iIndex].position;
		m_fEndActiveTime[iIndex] = Time.time + m_fLeaveInterval;
		Debug.Log(m_fEndActiveTime[iIndex] + " " + Time.time);
		m_arEState[iIndex] = eState.LEAVE;
	}

	public void Go(OnGoEnd ongo)
	{
		m_onGoEnd = ongo;
		rotate.enabled = false;
		float fTime = Time.time + m_fGoInterval;
		for(int i = 0;i < iCount;i++)
		{
			// Only entering or waiting cards move, and they share one deadline so they arrive
			// together.
			if(eState.WAIT_GO == m_arEState[i] ||
				eState.ENTER == m_arEState[i])
			{
				m_vTmpPosi[i] = m_arTrans[i].position;
				m_fEndActiveTime[i] = fTime;
				Debug.Log(m_fEndActiveTime[i] + " " + Time.time);
				m_arEState[i] = eState.GO;
			}
		}
	}
	
	public float GetUIX(int iIndex)
	{
		// Returns the card's screen-space x in pixels, using the main camera cached in Awake.
		return cam.WorldToScreenPoint(m_arTrans[iIndex].position).x;
	}
	
	void OnDestroy()
	{
		Destroy(this.gameObject);
	}
}
