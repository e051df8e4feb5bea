/*
 * Runs a matchmaking waiting screen. Init builds the title, animated title bars, a hint bar and
 * four player name cards, loads the "match" scene, finds a MatchController on the "Camera" object
 * and seats players already in the room. Update handles one network message per frame: it
 * refreshes the local card, seats or removes other players and starts the match. When the
 * controller finishes Go, OnGoFinish starts LoadMap, which additively loads the map scene and
 * sends kC2G_LoadSucc. Cancel asks for room type 1 and loads the Login scene, after which Update
 * ends this UI and enables the menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUIMatch : GUIBase {
	/// <summary>
	/// One player's info panel. The constructor shifts each child label left by the background's x
	/// so labels sit relative to the group, e.g. background x 120 and name x 150 put the name at 30
	/// inside the group.
	/// </summary>
	class CNameCard {
		public Rect m_rGroup;
		public GUIUtilLabel m_lHightScore;
		public GUIUtilLabel m_lHightScoreText;
		public GUIUtilLabel m_lName;
		public GUIUtilLabel m_lDataBG;
		public GUIUtilLabel m_lWin;
		public GUIUtilLabel m_lWinText;

		public CNameCard (Dictionary<string, GUIData> dData, TextureLoader loader, float fY, bool bIsMain) {
			if (bIsMain) {
				m_lDataBG = new GUIUtilLabel (dData["dataBgMain"], loader);
			} else {
				m_lDataBG = new GUIUtilLabel (dData["dataBgOther"], loader);
			}
			m_lName = new GUIUtilLabel (dData["name"], loader);
			m_lHightScore = new GUIUtilLabel (dData["highScore"], loader);
			m_lHightScoreText = new GUIUtilLabel (dData["highScoreText"], loader);
			m_lWin      = new GUIUtilLabel (dData["win"], loader);
			m_lWinText  = new GUIUtilLabel (dData["winText"], loader);

			float fx = m_lDataBG.Rect.x;
			m_lDataBG.Rect = new Rect (0, m_lDataBG.Rect.y, m_lDataBG.Rect.width, m_lDataBG.Rect.height);

			m_lName.Rect = new Rect (m_lName.Rect.x - fx, m_lName.Rect.y, m_lName.Rect.width, m_lName.Rect.height);
			m_lHightScore.Rect = new Rect (m_lHightScore.Rect.x - fx, m_lHightScore.Rect.y, m_lHightScore.Rect.width, m_lHightScore.Rect.height);
			m_lHightScoreText.Rect = new Rect (m_lHightScoreText.Rect.x - fx, m_lHightScoreText.Rect.y, m_lHightScoreText.Rect.width, m_lHightScoreText.Rect.height);
			m_lWin.Rect = new Rect (m_lWin.Rect.x - fx, m_lWin.Rect.y, m_lWin.Rect.width, m_lWin.Rect.height);
			m_lWinText.Rect = new Rect (m_lWinText.Rect.x - fx, m_lWinText.Rect.y, m_lWinText.Rect.width, m_lWinText.Rect.height);

			m_rGroup = m_lDataBG.Rect;
			m_rGroup.x = 0;
			m_rGroup.y = fY;
		}

		public void Draw () {
			GUI.BeginGroup(m_rGroup);
			m_lDataBG.Draw ();
			m_lHightScore.Draw ();
			m_lHightScoreText.Draw ();
			m_lName.Draw ();
			m_lWin.Draw ();
			m_lWinText.Draw ();
			GUI.EndGroup();
		}

		/// <summary>
		/// The packet's ushort high score is widened to uint.
		/// </summary>
		public void SetData(NetProtocol.G2C_PlyEnter data) {
			SetData(data.szName, (uint)data.usHighScore, data.uiWinPlay, data.uiTotalPlay);
		}

		/// <summary>
		/// High score text is set only for the two rope game types, and other types keep the
		/// earlier text. For ROPE_DISTANCE the value is scaled, so 1234 is formatted as 123.4.
		/// </summary>
		public void SetData (string szName, uint uiHighScore, uint uiWin, uint uiTotal) {
			eGameType type = Main.GetGameType();
			m_lName.Text = szName;
			switch (type) {
			case eGameType.ROPE_DISTANCE:
				m_lHightScore.Text = string.Format(Language.GetString (37), 0.1f * uiHighScore);
				break;
			case eGameType.ROPE_GOLD:
				m_lHightScore.Text = string.Format(Language.GetString (38), uiHighScore);
				break;
			}
			m_lWin.Text = string.Format(Language.GetString (40), uiWin, uiTotal);
		}

		/// <summary>
		/// Centres the card on fX: with width 200 and fX 400, the group x becomes 300.
		/// </summary>
		public void SetX (float fX) {
			m_rGroup.x = fX - 0.5f * m_rGroup.width;
		}

		public void DestroyUtil () {
			if (null != m_lHightScore) {
				m_lHightScore.DestroyUtil ();
			}
			if (null != m_lHightScoreText) {
				m_lHightScoreText.DestroyUtil ();
			}
			if (null != m_lName) {
				m_lName.DestroyUtil();
			}
			if (null != m_lDataBG) {
				m_lDataBG.DestroyUtil();
			}
			if (null != m_lWin) {
				m_lWin.DestroyUtil();
			}
			if (null != m_lWinText) {
				m_lWinText.DestroyUtil();
			}
		}
	}

	/// <summary>
	/// Number of title bars drawn, cycled through 1 to 3 by Update.
	/// </summary>
	public int m_iCurrentBarCount = 1;
	AsyncOperation op;

	ushort usMapID;

	TextureLoader m_loader;

	GUIPartButtonHint m_hint;
	GUIUtilLabel m_lTitle;
	GUIUtilLabel m_lBg;
	GUIUtilLabel[] m_arlTitleBar;

	bool m_bIsLoadingScene;
	bool m_bIsLeave;

	MatchController match;

	/// <summary>
	/// Slot i holds the player ID shown in match slot and name card i + 1, and 0 marks an empty
	/// slot.
	/// </summary>
	MsgBase.Long6[] m_uiRoomMem;

	/// <summary>
	/// Card 0 is the local player and cards 1 to 3 are the other room members.
	/// </summary>
	CNameCard[] m_arNameCard;

	/// <summary>
	/// Records a match start that arrived while match was still null, so Update can forward it once
	/// the controller exists.
	/// </summary>
	bool m_bIsGo;

	public override IEnumerator Init (CInitData data) {
		m_bIsGo = false;
		m_bIsLeave = false;
		Dictionary<string, GUIData> dData = GUIManager.GetData (eGUIName.MATCH);
		m_loader = gameObject.AddComponent<TextureLoader>();
		m_lTitle = new GUIUtilLabel (dData["title"], m_loader);
		m_arlTitleBar = new GUIUtilLabel[3];
		m_arlTitleBar[0] = new GUIUtilLabel (dData["titleBar1"], m_loader);
		m_arlTitleBar[1] = new GUIUtilLabel (dData["titleBar2"], m_loader);
		m_arlTitleBar[2] = new GUIUtilLabel (dData["titleBar3"], m_loader);

		m_lBg = new GUIUtilLabel (dData["bg"], m_loader, true);
		m_hint = new GUIPartButtonHint (m_loader, null, null, Language.GetString (3), OnMiddlePushed, OnCancelPushed);

		Application.LoadLevelAsync ("match");

		m_arNameCard = new CNameCard[4];
		for (int i = 0; i < m_arNameCard.Length; ++i) {
			// Every card gets y at 20% of screen height, and Update sets x each frame from
			// match.GetUIX.
			m_arNameCard[i] = new CNameCard (dData, m_loader, Screen.height * 0.2f, (0 == i));
		}
		m_arNameCard[0].SetData (Main.GetMainPlayerName(), (uint)Main.GetHighScore(), Main.GetWinPlay(), Main.GetTotalPlay());
		// Waits for textures first, then for the "match" scene, so the controller lookup below
		// runs after the scene is loaded.
		while (m_loader.m_bIsLoading) {
			yield return false;
		}

		Debug.Log ("loading match...");
		while (Application.isLoadingLevel) {
			yield return false;
		}

		// match stays null if no "Camera" object exists or it lacks the component. In that case
		// room players are not seated and Update skips card positioning.
		GameObject matchGO = GameObject.Find ("Camera");
		Debug.Log(matchGO);
		if (null != matchGO) {
			match = matchGO.GetComponent<MatchController>();
		}

		if (0 != Main.m_gameData.GetMapID ()) {
			m_arNameCard[0].SetData (Main.GetMainPlayerName(), (uint)Main.GetHighScore(), Main.GetWinPlay(), Main.GetTotalPlay());
		}
		if (Main.m_gameData.IsGetMatch ()) {
			if (null != match) {
				match.Go(OnGoFinish);
			} else {
				m_bIsGo = true;
			}
		}
		// Null room entries leave their slot at 0, and IDs are recorded only when match exists.
		m_uiRoomMem = new MsgBase.Long6[3];
		NetProtocol.G2C_PlyEnter[] datas = Main.GetRoomPlayer ();
		if (null != datas && datas.Length > 0) {
			for (int i = 0; i < datas.Length; ++i) {
				if (null == datas[i]) {
					m_uiRoomMem[i] = 0;
					continue;
				}
				int iMatchIndex = i + 1;
				if (null != match) {
					match.Enter (iMatchIndex, datas[i].szName);
					m_arNameCard[iMatchIndex].SetData (datas[i]);
					m_uiRoomMem[i] = datas[i].uiPlayerID;
				}
			}
		}
	}

	public override void StartUI (CStartData data) {
		m_bIsLoadingScene = false;
		enabled = true;
		Debug.Log ("[GUIMatch] enabled");
	}

	public void SwitchMap () {
		Destroy (match);
		GameObject gmGO = GameObject.Find("GameController");
		GameController gameController = gmGO.GetComponent<GameController> ();
		gameController.enabled = true;
	}

	/// <summary>
	/// A map ID of 0 skips the additive load but still sends kC2G_LoadSucc after any level load in
	/// progress ends. Otherwise the scene is named by the ID's decimal text.
	/// </summary>
	public IEnumerator LoadMap () {
		Debug.LogError ("LoadMap");
		usMapID = Main.GetMapID ();
		Debug.Log ("map id "+ usMapID);
		if (0 != usMapID) {
			op = Application.LoadLevelAdditiveAsync (usMapID.ToString());
			m_bIsLoadingScene = true;
		}

		Debug.Log ("load start");
		while (Application.isLoadingLevel) {
			yield return false;
		}
		Debug.Log ("load end");
		Main.m_kNetBase.SendGameMessage (NetProtocol.kC2G_LoadSucc);
		Debug.Log ("send kC2G_LoadSucc");
	}

	/// <summary>
	/// At most one queued message is taken per frame.
	/// </summary>
	void Update () {
		MsgBase tmpMsg;
		tmpMsg = Main.GetNetMsg ();
		if (null != tmpMsg) {
			Debug.Log ("[GUIMatch] get " + tmpMsg.m_sType + (eNetProtocolType)(tmpMsg.m_sType));
			if ((ushort)eNetProtocolType.G2C_ResEnterGame == tmpMsg.m_sType) {
				m_arNameCard[0].SetData (Main.GetMainPlayerName(), (uint)Main.GetHighScore(), Main.GetWinPlay(), Main.GetTotalPlay());
			} else if ((ushort)eNetProtocolType.G2C_MatchSucc == tmpMsg.m_sType) {
				if (null != match) {
					match.Go(OnGoFinish);
				} else {
					m_bIsGo = true;
				}
			} else if ((ushort)eNetProtocolType.G2C_PlyEnter == tmpMsg.m_sType) {
				OnPlayerEnter (tmpMsg as NetProtocol.G2C_PlyEnter);
			} else if ((ushort)eNetProtocolType.G2C_PlyEnterFake == tmpMsg.m_sType) {
				OnPlayerEnter (tmpMsg as NetProtocol.G2C_PlyEnterFake);
			} else if ((ushort)eNetProtocolType.G2C_PlyLeave == tmpMsg.m_sType) {
				NetProtocol.G2C_PlyLeave tmp = tmpMsg as NetProtocol.G2C_PlyLeave;
				if (null != tmp && null != match) {
					for (int j = 0; j < m_uiRoomMem.Length; ++j) {
						// Only the first slot holding the leaving ID is cleared and match slot j +
						// 1 is released, and an unknown ID changes nothing.
						if (tmp.uiPlayerID == m_uiRoomMem[j]) {
							m_uiRoomMem[j] = 0;
							match.Leave (j + 1);
							break;
						}
					}
					for (int i = 0; i < m_uiRoomMem.Length; ++i) {
						Debug.Log ("i " + m_uiRoomMem[i]);
					}
				}
			} else if ((ushort)eNetProtocolType.G2C_StartGame == tmpMsg.m_sType) {
				SwitchMap ();
			}
		}
		// Runs once after a flagged load completes. Only a finished "Login" load ends this UI and
		// enables the menu.
		if (m_bIsLoadingScene && (false == Application.isLoadingLevel)) {
			string strLoadedLevelName = Application.loadedLevelName;
			Debug.Log (strLoadedLevelName + " loaded");
			m_bIsLoadingScene = false;
			if ("Login" == strLoadedLevelName) {
				m_bIsLeave = false;
				EndUI ();
				GUIManager.EnableGUI (eGUIName.MENU);
			}
		}

		// Repeat gives a value in [0, 2), rounded to 0, 1 or 2, giving 1 to 3 bars. At t = 0.7 two
		// bars show, and at t = 1.8 three do.
		m_iCurrentBarCount = (int)Mathf.Round (Mathf.Repeat(Time.time, 2.0f)) + 1;

		if (null != match) {
			// Forwards a start that arrived before match was found.
			if (m_bIsGo) {
				match.Go(OnGoFinish);
				m_bIsGo = false;
			}
			for (int i = 0; i < m_arNameCard.Length; ++i) {
				if (null != m_arNameCard[i]) {
					m_arNameCard[i].SetX (match.GetUIX (i));
				}
			}
		}
		CheckBikeInput ();
	}

	void OnPlayerEnter (NetProtocol.G2C_PlyEnter tmp) {
		Debug.Log ("[GUIMatch] G2C_PlyEnter data " + tmp + " match " + match);
		if (null != tmp && null != match) {
			// A negative index means the ID is not in the room and is ignored. A slot that already
			// holds an ID takes ReEnter instead of Enter.
			int index = Main.GetRoomPlayerIndex (tmp.uiPlayerID);
			Debug.Log ("[GUIMatch] id " + tmp.uiPlayerID + " index " + index);
			if (0 <= index) {
				int iMatchIndex = index + 1;
				if (0 == m_uiRoomMem[index]) {
					match.Enter (iMatchIndex, tmp.szName);
				} else {
					match.ReEnter (iMatchIndex, tmp.szName);
				}
				m_arNameCard[iMatchIndex].SetData (tmp);
				m_uiRoomMem[index] = tmp.uiPlayerID;
				for (int i = 0; i < m_uiRoomMem.Length; ++i) {
					Debug.Log ("i " + m_uiRoomMem[i]);
				}
			}
		}
	}

	/// <summary>
	/// Converts the fake packet into a normal enter packet so both share one seating path.
	/// </summary>
	void OnPlayerEnter (NetProtocol.G2C_PlyEnterFake tmp) {
		NetProtocol.G2C_PlyEnter data = new NetProtocol.G2C_PlyEnter (tmp);
		OnPlayerEnter (data);
	}

	/// <summary>
	/// The room request is sent on every press, but leaving only happens when no level is loading.
	/// LoadMap is stopped by name because it was started by name. Setting m_bIsLoadingScene lets
	/// Update catch the end of the Login load.
	/// </summary>
	override protected void OnCancelPushed () {
		NetProtocol.kC2G_EnterRoom.btRoomType = 1;
		Main.m_kNetBase.SendGameMessage (NetProtocol.kC2G_EnterRoom);
		Debug.Log (m_bIsLeave + " " + Application.loadedLevelName);
		if (false == Application.isLoadingLevel) {
			if (null != op) {
				op = null;
			}
			CancelInvoke ("LoadMap");
			StopCoroutine ("LoadMap");
			m_bIsLoadingScene = true;

			Application.LoadLevelAsync ("Login");
		}
	}

	/// <summary>
	/// Passed to match.Go as the completion callback. Starting by string name lets OnCancelPushed
	/// stop the coroutine.
	/// </summary>
	public void OnGoFinish () {
		Debug.Log ("loading game...");
		StartCoroutine ("LoadMap");
	}

	public override void OnGUI () {
		GUI.depth = 11;
		if (enabled == true) {
			GUI.BeginGroup(m_rWindow);

			if (null != m_lTitle) {
				m_lTitle.Draw ();
			}
			if (null != m_hint) {
				m_hint.Draw ();
			}
			if (null != m_arlTitleBar) {
				for (int i = 0; i < m_iCurrentBarCount; ++i) {
					m_arlTitleBar[i].Draw();
				}
			}

			// Drawn from last to first so card 0, the local player, ends up on top.
			for (int i = m_arNameCard.Length - 1; i >=0; --i) {
				m_arNameCard[i].Draw ();
			}

			SetGUIFocus ();

			GUI.EndGroup();
		} else {
			// While disabled, only an empty box covers the window.
			GUI.Box(m_rWindow, string.Empty);
		}
	}

	public override void EndUI () {
		Debug.LogError ("! match end ui");
		enabled = false;
	}

	/// <summary>
	/// Removes the texture loader component and releases every label, card and the hint bar that
	/// was created.
	/// </summary>
	public override void DestroyUI () {
		Destroy (m_loader);
		if (null != m_lBg) {
			m_lBg.DestroyUtil ();
		}
		if (null != m_lTitle) {
			m_lTitle.DestroyUtil ();
		}
		if (null != m_hint) {
			m_hint.DestroyUtil ();
		}
		if (null != m_arlTitleBar) {
			for (int i = 0; i < m_arlTitleBar.Length; ++i) {
				if (null != m_arlTitleBar[i]) {
					m_arlTitleBar[i].DestroyUtil ();
				}
			}
		}
		if (null != m_arNameCard) {
			for (int i = 0; i < m_arNameCard.Length; ++i) {
				if (null != m_arNameCard[i]) {
					m_arNameCard[i].DestroyUtil();
				}
			}
		}

		m_loader = null;
	}
}
