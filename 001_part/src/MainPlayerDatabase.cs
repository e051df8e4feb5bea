/*
 * Stores the logged-in player's login data (ID, name, gold and lifetime time, distance and calorie
 * totals) and resolves user names from a dictionary keyed by ID.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainPlayerDatabase {
	private Dictionary<uint, UserData> m_dUserData;

	private MsgBase.Long6 m_uiID = 0;
	private string m_szName = string.Empty;
	public int m_iGold;

	public uint m_uiTotalTime;
	public uint m_uiTotalDist;
	public uint m_uiTotalKCal;
	
	public void SetLoginData(NetProtocol.G2C_Login data) {
		// The dictionary is recreated on each login, so GetUserName works only after SetLoginData
		// has run.
		m_dUserData = new Dictionary<uint, UserData>();

		m_uiID = data.uiID;
		Debug.Log(data.uiID);
		m_szName = data.szName;
		m_iGold = data.iGold;

		m_uiTotalTime = data.uiTotalTime;
		m_uiTotalDist = data.uiTotalDist;
		m_uiTotalKCal = data.uiTotalKCal;
    }


	public string GetMainPlayerName() {
		return m_szName;
	}

	public MsgBase.Long6 GetMainPlayerID() {
		return m_uiID;
	}

	public string GetUserName(uint uiID)
   	{
        if (m_dUserData.ContainsKey (uiID)) {
			UserData user = m_dUserData[uiID];
			if(null != user && null != user.szName) {
				return user.szName;
			}
		}

		// Returns the numeric ID as text when the user is unknown or has no name.
		return uiID.ToString ();
	}
}

public class UserData {
	public string szName = string.Empty;
}
