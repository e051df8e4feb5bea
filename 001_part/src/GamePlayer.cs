/*
 * Base player component exposing a read-only speed, serialized for the inspector, and a settable
 * network ID.
 */
using UnityEngine;

public class GamePlayer : MonoBehaviour {
	
	public float Speed {
		get {
			return m_fSpeed;
		}
	}
	
	protected MsgBase.Long6 uiID;
	
	public MsgBase.Long6 ID {
		get { 
			return uiID;
		}
		set {
			uiID = value;
		}
	}

	[SerializeField]
	protected float m_fSpeed = 0;
}
