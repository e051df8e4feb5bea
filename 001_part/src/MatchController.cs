/*
 * Animates up to four player name cards on a matching screen through a per-slot state machine
 * stepped in Update. Enter slides a card from its start position to its end position, and Leave
 * slides it back from wherever it is. ReEnter also slides it back, then calls Enter with the
 * stored name. Go turns off the background rotation and dashes every entered or waiting card to
 * its go position, calling a one-shot callback when a dash ends. Once rotation is off, Enter and
 * ReEnter start a dash directly. Awake sizes the arrays from m_arTrans and enters slot 0 with the
 * main player's name.
 */
using UnityEngine;

public class MatchController : MonoBehaviour {
	
	enum eState {
		NORMAL,
		WAIT_GO,
		ENTER,
		LEAVE,
		REENTER_LEAVE,
		GO,
	}
	
	// const value
	private const float m_fNameCardHeight = 4f;
	private const float m_fEnterInterval = 1.5f;	// 进入时间
	private const float m_fLeaveInterval = 1f;		// 离开时间
	private const float m_fGoInterval = 2f;			// 冲刺时间
	
	public delegate void OnGoEnd();

	private int iCount;
	private eState[] m_arEState;
	public Transform[] m_arTrans;
	private Camera cam;
	public BgRotate rotate;
	public float[] m_fEndActiveTime;
	private Color m_nameCardColor = Color.black;
	private string[] m_arszTmpName;
	private Vector3[] m_vStartPosi;
	private Vector3[] m_vGoPosi;
	private Vector3[] m_vTmpPosi;
	private Vector3[] m_vEndPosi;
	private OnGoEnd m_onGoEnd;

	// local positon
	private float m_fHeight = -9.98f;


	void Awake() {
		cam = gameObject.GetComponent<Camera>();

		iCount = m_arTrans.Length;
		m_arEState = new eState[iCount];
		m_fEndActiveTime = new float[iCount];
		m_arszTmpName = new string[iCount];
		// The position tables hold four entries each, so m_arTrans may have at most four
		// transforms.
		m_vTmpPosi = new Vector3[4];

		m_vStartPosi = new Vector3[]{
			new Vector3(31.86f, m_fHeight, 165f),
			new Vector3(31.86f, m_fHeight, 164f),
			new Vector3(31.86f, m_fHeight, 163f),
			new Vector3(31.86f, m_fHeight, 162f)
		};

		m_vGoPosi = new Vector3[]{
			new Vector3(-53.37f, m_fHeight, 165f),
			new Vector3(-46.61f, m_fHeight, 164f),
			new Vector3(-39.05f, m_fHeight, 163f),
			new Vector3(-32.61f, m_fHeight, 162f)
		};

		m_vEndPosi = new Vector3[]{
    		new Vector3(-12.37f, m_fHeight, 165f),
    		new Vector3(-3.61f, m_fHeight, 164f),
    		new Vector3(5.05f, m_fHeight, 163f),
    		new Vector3(13.61f, m_fHeight, 162f)
    	};

		// initialize transform
		for(int i=0; i<iCount; ++i) {
			m_arEState[i] = eState.NORMAL;

			if(null != m_arTrans[i]) {
				m_arTrans[i].position = m_vStartPosi[i];
			}
		}

		// temporary add local enter
		Enter(0, Main.GetMainPlayerName());
	}

	void Update () {
		for(int i=0; i<iCount; ++i) {
			switch(m_arEState[i]) {
			// enter lerp
			case eState.ENTER:
				if(m_fEndActiveTime[i] > Time.time) {
					// The lerp factor falls from 1 to 0 over 1.5 s. At 0.75 s it is 0.5, so the
					// card sits midway between start and end.
					m_arTrans[i].position = Vector3.Lerp(m_vEndPosi[i], m_vStartPosi[i], (m_fEndActiveTime[i] - Time.time) / m_fEnterInterval);
				}
				else {
					m_arTrans[i].position = m_vEndPosi[i];
					m_arEState[i] = eState.WAIT_GO;
				}
				break;
			// leave lerp
			case eState.LEAVE:
				if(m_fEndActiveTime[i] > Time.time) {
					// The card moves from the position captured at Leave back toward its start
					// over one second.
					m_arTrans[i].position = Vector3.Lerp(m_vStartPosi[i], m_vTmpPosi[i], (m_fEndActiveTime[i] - Time.time) / m_fLeaveInterval);
				}
				else {
					m_arEState[i] = eState.NORMAL;
				}
				break;
			// re enter but leave first
			case eState.REENTER_LEAVE:
				if(m_fEndActiveTime[i] > Time.time) {
					m_arTrans[i].position = Vector3.Lerp(m_vStartPosi[i], m_vTmpPosi[i], (m_fEndActiveTime[i] - Time.time) / m_fLeaveInterval);
				}
				else {
					// Enter switches the slot to ENTER or GO, which ends this leave phase.
					Enter(i, m_arszTmpName[i]);
				}
				break;
			// dash lerp
			case eState.GO:
				if(m_fEndActiveTime[i] > Time.time) {
					m_arTrans[i].position = Vector3.Lerp(m_vGoPosi[i], m_vTmpPosi[i], (m_fEndActiveTime[i] - Time.time) / m_fGoInterval);
				}
				else {
					// event delegate
					if(null != m_onGoEnd) {
						// The callback is cleared after its first call. With several cards
						// dashing, only the first slot to finish triggers it, which is the lowest
						// index when they finish in the same frame.
						m_onGoEnd();
						m_onGoEnd = null;
					}
					
					m_arEState[i] = eState.NORMAL;
				}
				break;
			}
		}
	}

	// 进入
	public void Enter(int iIndex, string szName) {
		// rotate.enabled works as the phase flag: it is true before Go and false after.
		if(rotate.enabled) {
			Debug.Log("[MatchController] Enter " + iIndex + " " + szName);
			m_fEndActiveTime[iIndex] = Time.time + m_fEnterInterval;
			m_arEState[iIndex] = eState.ENTER;
		} else {
			m_vTmpPosi[iIndex] = m_arTrans[iIndex].position;
			m_fEndActiveTime[iIndex] = Time.time + m_fGoInterval;
			Debug.Log(m_fEndActiveTime[iIndex] + " " + Time.time);
			m_arEState[iIndex] = eState.GO;
			
		}
	}

	// 重进入
	public void ReEnter(int iIndex, string szName) {
		if(rotate.enabled) {
			Debug.Log("[MatchController] ReEnter " + iIndex + " " + szName);
			m_fEndActiveTime[iIndex] = Time.time + m_fLeaveInterval;
			m_vTmpPosi[iIndex] = m_arTrans[iIndex].position;
			m_arEState[iIndex] = eState.REENTER_LEAVE;
			m_arszTmpName[iIndex] = szName;
		}
		else {
			m_vTmpPosi[iIndex] = m_arTrans[iIndex].position;
			m_fEndActiveTime[iIndex] = Time.time + m_fGoInterval;
			Debug.Log(m_fEndActiveTime[iIndex] + " " + Time.time);
			m_arEState[iIndex] = eState.GO;
		}
	}

	// 离开
	public void Leave(int iIndex) {

		Debug.Log("[MatchController] Leave " + iIndex);
		
		m_vTmpPosi[iIndex] = m_arTrans[iIndex].position;
		m_fEndActiveTime[iIndex] = Time.time + m_fLeaveInterval;
		Debug.Log(m_fEndActiveTime[iIndex] + " " + Time.time);
		m_arEState[iIndex] = eState.LEAVE;
	
	}

	// 冲刺
	public void Go(OnGoEnd ongo) {

		m_onGoEnd = ongo;

		rotate.enabled = false;
		float fEnd = Time.time + m_fGoInterval;
		for(int i=0; i<iCount; ++i) {
			// Slots in NORMAL, LEAVE or REENTER_LEAVE are not dashed.
			if(m_arEState[i] == eState.WAIT_GO || m_arEState[i] == eState.ENTER) {
				m_vTmpPosi[i] = m_arTrans[i].position;
				m_fEndActiveTime[i] = fEnd;
				Debug.Log(m_fEndActiveTime[i] + " " + Time.time);
				m_arEState[i] = eState.GO;
			}
		}
	}

	public float GetUIX(int iIndex) {
		// Returns the card's screen x in pixels, for placing UI next to it.
		return cam.WorldToScreenPoint(m_arTrans[iIndex].position).x;
	}

	void OnDestroy() {
		GameObject.Destroy(gameObject);
	}
}
