/*
 * Holds per-match client state received from the server: game type, map, match and start times, up
 * to three other room members, and the final scores. SetType resets the match fields and must run
 * first, because it allocates the three-slot member array that the lookup and enter/leave methods
 * walk. An entering player fills the first empty slot, a leaving player is cleared by ID, and the
 * local player is never stored. SetResult parses comma-separated ID and score lists into parallel
 * arrays that GetResult hands out.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameData {
	private bool m_bIsGetStart;
	private bool m_bIsFakeClient;
	
	/// <summary>
	/// These defaults stay until SetStartGame overwrites them; SetType does not reset them.
	/// </summary>
	private int m_iStartTime = 9999;
	private int m_iEndTime = 99999;
	
	private eGameType m_type;
	private ushort m_usMapID;
	private float m_fClientTimeOffset;
	private NetProtocol.G2C_PlyEnter[] m_arRoomMem;
	private int m_iSysTime;
	private int m_iSpd;

	private int[] m_iScoreArray;
	private MsgBase.Long6[] m_iScoreIDArray;
	
	private uint m_uiTotalPlay;
	private uint m_uiWinPlay;
	private ushort m_usHighScore;

	public void SetType(eGameType eType) {
		Debug.LogWarning("-----------------------------------");
		Debug.LogWarning("[GameData] reset data & set type " + eType);
		Debug.LogWarning("-----------------------------------");
		
		m_type = eType;
		m_bIsGetStart = false;
		m_bIsFakeClient = false;
		m_usMapID = 0;
		// The value -1 keeps IsGetMatch false until SetMatchSucc stores a positive server time. A
		// server time of 0 also reads as not matched.
		m_iSysTime = -1;
		m_arRoomMem = new NetProtocol.G2C_PlyEnter[3];
	}

	public void SetResEnterGame(NetProtocol.G2C_ResEnterGame data) {
		if(null != data) {
			m_usMapID = data.usMapID;

			m_uiTotalPlay = data.uiTotalPlay;
			m_uiWinPlay = data.uiWinPlay;
			m_usHighScore = data.usHighScore;
		}
	}

	public uint GetTotalPlay() {
		return m_uiTotalPlay;
	}

	public uint GetWinPlay() {
		return m_uiWinPlay;
	}

	public ushort GetHighScore() {
		return m_usHighScore;
	}
	
	public bool IsGetMatch() {
        return m_iSysTime > 0;
	}
	
	public void SetMatchSucc(NetProtocol.G2C_MatchSucc data) {
		if(null != data) {
			m_iSysTime = data.iCurrentTime;
			// Time.time is captured together with the server time, so GetClientTime and
			// GetSystemTime let the two clocks be related.
			m_fClientTimeOffset = Time.time;
			m_iSpd = data.iSpd;
		}
	}

	public NetProtocol.G2C_PlyEnter[] GetRoomPlayer() {
		return m_arRoomMem;
	}
	
	public int GetRoomPlayerIndex(MsgBase.Long6 uID) {
		for (int i = 0; i < m_arRoomMem.Length; i++) {			
			if(null != m_arRoomMem[i] && uID == m_arRoomMem[i].uiPlayerID) {
				return i;	
			}
		}

		// -1 means the ID is in no slot.
		return -1;
	}

	public int GetRoomPlayerCount() {
        int iCount = 0;
		for (int i = 0; i < m_arRoomMem.Length; i++) {			
			if(null != m_arRoomMem[i]) {
				iCount ++;
			}
		}

		return iCount;
	}
	
	public void SetPlyLeave(NetProtocol.G2C_PlyLeave data) {
		if(null == data)
			return;
		
		for(int i = 0; i<m_arRoomMem.Length; ++i) {
			if(null != m_arRoomMem[i] &&
				data.uiPlayerID == m_arRoomMem[i].uiPlayerID) {
				m_arRoomMem[i] = null;
				// Only the first slot holding the ID is cleared.
				break;	
			}
		}
	}

	public void SetPlyEnter(NetProtocol.G2C_PlyEnter data)
	{
	    if (data == null)
		{
			return;
		}

		if(Main.GetMainPlayerID() == data.uiPlayerID)
		{
			Debug.Log ("[GameData] SetPlyEnter pass self enter");
			return;
		}
		Debug.Log ("[GameData] SetPlyEnter id " + data.uiPlayerID);
		int i = 0;
		// Finds the first null slot. A gap left by a departed player is refilled by the next
		// entrant, so slot order is not arrival order.
		for (; i < m_arRoomMem.Length; i++) {
			if(m_arRoomMem[i] == null) {
				break;	
			}
		}
		
		// When all three slots are taken, the entry is logged and dropped.
		if(i >= m_arRoomMem.Length) {
			Debug.LogError("room full");
			data.Log();
			return;
		}

		Debug.Log ("[GameData] SetPlyEnter iIndex " + i);
		// A copy of the message is stored, not the message object itself.
		m_arRoomMem[i] = new NetProtocol.G2C_PlyEnter(data);
	}

	public void SetPlyEnterFake(NetProtocol.G2C_PlyEnterFake data) {
		if(null == data)
			return;

		// The fake flag stays set until the next SetType.
		m_bIsFakeClient = true;
		SetPlyEnter(new NetProtocol.G2C_PlyEnter(data));
	}

	public bool IsFakeClient() {
		return m_bIsFakeClient;
	}

	public void SetStartGame(NetProtocol.G2C_StartGame data) {
		m_bIsGetStart = true;
		
		m_iStartTime = data.iStartTime;
		m_iEndTime = data.iEndTime;

		Debug.LogError(m_bIsGetStart + " " + Time.time);
	}

	public eGameType GetType() {
		return m_type;
	}

	public ushort GetMapID() {
		return m_usMapID;
	}
	
	public int GetSystemTime() {
		return m_iSysTime;
	}
	
	public int GetStartTime() {
		return m_iStartTime;
	}
	
	public int GetEndTime() {
		return m_iEndTime;
	}
	
	public float GetClientTime() {
		return m_fClientTimeOffset;
	}
	
	public int GetSpeed() {
		return m_iSpd;
	}

	public MsgBase.Long6[] GetIDArray() {
		List<MsgBase.Long6> list = new List<MsgBase.Long6>();

		for(int i=0; i<m_arRoomMem.Length; ++i) {
			if(null != m_arRoomMem[i]) {
				list.Add(m_arRoomMem[i].uiPlayerID);
			}
		}
		
		return list.ToArray();
	}

	public string GetUserName(MsgBase.Long6 uiID)
	{
		for (int i = 0; i < m_arRoomMem.Length; i++) {			
			if(null != m_arRoomMem[i] && uiID == m_arRoomMem[i].uiPlayerID) {
				return m_arRoomMem[i].szName;
			}
		}

		return string.Empty;
	}
	
	public bool IsGetStart() {
		return m_bIsGetStart;
	}
	
	public void SetResult(NetProtocol.G2C_Result data) {
		data.Log();

		// "11,22," splits into three parts with an empty last one, which gives a two-element
		// array; "11,22" also gives two. An empty string gives a single empty part and leaves the
		// array null.
		string[] arID = data.szIDList.Split(',');
		if(arID.Length > 0) {
			m_iScoreIDArray = null;
			if(null == arID[arID.Length-1] || arID[arID.Length-1].Length == 0) {
				if(arID.Length > 1) {
					m_iScoreIDArray = new MsgBase.Long6[arID.Length-1];
				}
			}
			else {
				m_iScoreIDArray = new MsgBase.Long6[arID.Length];
			}
			
			if(null != m_iScoreIDArray) {
				for(int i=0; i<m_iScoreIDArray.Length; ++i) {
					if(!MsgBase.Long6.TryParse(arID[i], out m_iScoreIDArray[i])){
						// IDs that fail to parse are stored as 0.
						m_iScoreIDArray[i] = 0;
					}
				}
			}
		}		
		
		string[] arScore = data.szScoreList.Split(',');
		if(arScore.Length > 0) {
			m_iScoreArray = null;
			if(null == arScore[arScore.Length-1] || arScore[arScore.Length-1].Length == 0) {
				if(arScore.Length > 1) {
					m_iScoreArray = new int[arScore.Length-1];
				}
			}
			else {
				m_iScoreArray = new int[arScore.Length];
			}

			if(null != m_iScoreArray) {
				for(int i=0; i<m_iScoreArray.Length; ++i) {
					if(!int.TryParse(arScore[i], out m_iScoreArray[i])){
						// Scores that fail to parse are stored as -1, so they stay apart from a
						// real 0.
						m_iScoreArray[i] = -1;
					}
				}
			}
		}
	}
	
	public void GetResult(out int[] iScore, out MsgBase.Long6[] uiID) {
		// Both arrays are returned by reference and may be null if no result has been parsed.
		iScore = m_iScoreArray;
		uiID = m_iScoreIDArray;
	}
}
