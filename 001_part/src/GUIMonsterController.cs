/*
 * Runs the monster cooking screen. It creates its child GUI components on its own GameObject and
 * passes the bike wheel rate each frame to the cooker, the current monster and the value bar. A
 * state machine in m_eState moves through the main flow: the monster's birth and finish callbacks,
 * hooked in SetCurrentMonster, together with middle-button presses, lead from NORMAL through
 * ON_BIRTH and WAIT_START_CHILD and back to NORMAL. After finishing, the flow goes to
 * WAIT_ON_TABLE and ON_TABLE, where the dish slides away and the Login level loads. Text prompts
 * run on a separate timer state, m_eCurrentMsgState, which UpdateMessage polls every frame.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GUIMonsterController : GUIBase
{
	/// <summary>
	/// SetCurrentMonster sets this false and the load of the new monster sets it true. Init does
	/// not complete until then.
	/// </summary>
	private bool bIsDone;
	private GUIMonster m_current;
	private GUIMonster m_new;
	private GUICooker m_cooker;
	private GUIPushButton m_pushButton;
	private GUIDish m_dish;
	private GUIPanUpper m_panUpper;
	private GUIFire m_fire;
	private GUINameCard m_nameCard;
	private GUINameCard2 m_nameCard2;
	private GUIValueBar m_valueBar;
	private GUICongratulation m_congratulation;
	private GUIUtilButton m_btnLeft;
	private GUIUtilButton m_btnRight;
	private GUIUtilButton m_btnGame;
	/// <summary>
	/// Index into m_arlBG, set only to 0 or 1. OnGUI draws just that background.
	/// </summary>
	private int m_iCurrentBG;
	private GUIUtilLabel[] m_arlBG;
	private TextureLoader m_loader;
	
	/// <summary>
	/// Time.time at which the new dish finishes sliding in during NEW_DISH.
	/// </summary>
	private float m_fNewDishTime;
	/// <summary>
	/// Time.time at which the finished dish has slid out and the scene changes.
	/// </summary>
	private float m_fOldDishTime;
	/// <summary>
	/// Length in seconds of both the slide-in and the slide-out.
	/// </summary>
	private float m_fNextDishInterval = 5f;
	/// <summary>
	/// Earliest Time.time at which a middle press in WAIT_START_CHILD may call StartChild.
	/// WaitStartChild sets it.
	/// </summary>
	private float m_fWaitStartChildTime = 5f;
	
	private Monster m_currentMonster;
	
	/// <summary>
	/// Carries the cooker, which this controller and its GUIMessage share.
	/// </summary>
	public class CMonsterControllerInitData : GUIBase.CInitData
	{
		public GUICooker cooker;
	}
	
	/// <summary>
	/// Update acts on SWITCH, NEW_DISH and ON_TABLE. OnMiddlePushed acts on ON_BIRTH,
	/// WAIT_START_CHILD and WAIT_ON_TABLE.
	/// </summary>
	public enum eState
	{
		SWITCH = 0,
		NORMAL,
		ON_BIRTH ,
		WAIT_START_CHILD ,
		WAIT_NEW_DISH,
		NEW_DISH,
		WAIT_ON_TABLE,
		ON_TABLE
	}
	
	/// <summary>
	/// Selects which timed prompt UpdateMessage repeats. NONE stops repeating.
	/// </summary>
	public enum eTextState
	{
		NONE = 0,
		WAIT_START_COOK,
		START_COOK ,
		ON_BIRTH
	}
	
	/// <summary>
	/// Its integer value indexes m_arTextIndexes and m_arTextTimes, so its order must match both
	/// arrays.
	/// </summary>
	private enum eTextType
	{
		START_COOK = 0,
		WAIT_BIRTH,
		ON_BIRTH,
		BIRTH,
		FINISH,
	}

	/// <summary>
	/// Language string id for each eTextType. For example, FINISH (4) maps to 8.
	/// </summary>
	private int[] m_arTextIndexes = new int[5]
	{
		5,6,7,9,8
	};
	
	/// <summary>
	/// Seconds each prompt stays up, also used as the repeat period. For example, START_COOK
	/// repeats every 6 s and ON_BIRTH every 5 s.
	/// </summary>
	private float[] m_arTextTimes = new float[5]
	{
		6f,999,5f,999,999
	};
	
	public eState m_eState;
	
	/// <summary>
	/// Set by OnFinish. Once set, SetCurrentMonster loads the next monster through
	/// CoroutineEnableGUI instead of the switch animation.
	/// </summary>
	private bool m_bIsFinish = false;
	
	private GUIMessage m_msg;

	public eTextState m_eCurrentMsgState;
	/// <summary>
	/// Time.time at which UpdateMessage next advances or repeats the current prompt.
	/// </summary>
	public float m_fNexMsgTime;
	
	private eTextType m_eCurrentMsgType;
	
	/// <summary>
	/// Loads both backgrounds and waits for them, binds the player's current monster, then creates
	/// each missing child component and starts its Init without waiting for it. Completes only once
	/// bIsDone is set by the monster load.
	/// </summary>
	public override System.Collections.IEnumerator Init(CInitData data)
	{
		Dictionary<string, GUIData> dData = GUIManager.GetData(eGUIName.MONSTER_CONTROLLER);
		m_loader = this.gameObject.AddComponent<TextureLoader>();
		
		m_arlBG = new GUIUtilLabel[2];
		
		m_arlBG[0] = new GUIUtilLabel(dData["bg"], m_loader,true);
		m_arlBG[1] = new GUIUtilLabel(dData["bg2"], m_loader,true);
		
		m_iCurrentBG = 0;
		

		
		m_eCurrentMsgState  = eTextState.NONE;

		// Textures must be loaded before the monster is bound and the children are built.
		while(m_loader.m_bIsLoading)
		{
			yield return false;
		}
		
		m_eState = eState.NORMAL;
		
		
		// The children are still null on this first call, so SetCurrentMonster skips its value
		// bar, dish and pan-upper steps.
		SetCurrentMonster(true);
		m_cooker = (data as CMonsterControllerInitData).cooker;
		
		
		if(null == m_fire)
		{
			m_fire = this.gameObject.AddComponent<GUIFire>();
			StartCoroutine(m_fire.Init(null));
		}
		
		if(null == m_congratulation)
		{
			m_congratulation = this.gameObject.AddComponent<GUICongratulation>();
			StartCoroutine(m_congratulation.Init(null));
		}
		
		if(null == m_nameCard)
		{
			m_nameCard = this.gameObject.AddComponent<GUINameCard>();
			StartCoroutine(m_nameCard.Init(null));
		}
		
		if(null == m_nameCard2)
		{
			m_nameCard2 = this.gameObject.AddComponent<GUINameCard2>();
			StartCoroutine(m_nameCard2.Init(null));
		}

		if(null == m_valueBar)
		{
			m_valueBar = this.gameObject.AddComponent<GUIValueBar>();
			StartCoroutine(m_valueBar.Init(null));
		}
		
		if(null == m_dish)
		{
			m_dish = this.gameObject.AddComponent<GUIDish>();
			StartCoroutine(m_dish.Init(null));
		}
		
		if(null == m_panUpper)
		{
			m_panUpper = this.gameObject.AddComponent<GUIPanUpper>();
			StartCoroutine(m_panUpper.Init(null));
		}
		
		if(null == m_msg)
		{
			m_msg = this.gameObject.AddComponent<GUIMessage>();
			StartCoroutine(m_msg.Init(null));
			m_msg.m_cooker = m_cooker;
		}
		
		if(null == m_pushButton)
		{
			m_pushButton = this.gameObject.AddComponent<GUIPushButton>();
			StartCoroutine(m_pushButton.Init(null));
			// Stays disabled until a birth or finish event needs a confirming press.
			m_pushButton.enabled = false;
		}
		
		while(!bIsDone)
		{
			yield return false;
		}
	}

	public override void StartUI(CStartData data)
	{
		
	}
	 
	/// <summary>
	/// Advances the flow state first, then reads input and updates prompts, every frame.
	/// </summary>
	private void Update()
	{
		switch(m_eState)
		{
			case eState.NORMAL:
				break;
			case eState.SWITCH:
				SetFirstDish();
				break;
			case eState.WAIT_NEW_DISH:
				break;
			case eState.NEW_DISH:
				UpdateNewDish();
				break;
			case eState.ON_TABLE:
				UpdateOldDish();
				break;
		}
		
		CheckBikeInput();
		UpdateMessage();

		if(null != m_current && null != m_cooker)
		{
			// The cooker receives the monster's width each frame. The monster's facing follows the
			// cooker only while NORMAL.
			m_cooker.m_fMonsterWidth = m_current.m_rCurrentOri.width;
			
			if(m_eState == eState.NORMAL)
			{
				m_current.m_bIsLeft = m_cooker.IsLeft;
			}
		}
	}
	
	/// <summary>
	/// Reads the wheel rate once and hands the same value to the cooker, the monster and the value
	/// bar.
	/// </summary>
	protected override void CheckBikeInput()
	{
		base.CheckBikeInput();
		float fRate = Main.g_bikeInput.GetWheelRate();
		
		if(null !=  m_cooker)
		{
			m_cooker.SetRate(fRate);
		}
		
		if(null != m_current)
		{
			m_current.UpdateWheel(fRate);
		}
		
		if(null != m_valueBar)
		{
			m_valueBar.Ratio = fRate;
		}
	}
	

	/// <summary>
	/// Draws inside m_rWindow at depth 11. Apart from the background and buttons, only the incoming
	/// m_new is drawn explicitly; m_current is not drawn here.
	/// </summary>
	public override void OnGUI()
	{
		GUI.BeginGroup(m_rWindow);
		
		GUI.depth = 11;
		
		if(m_arlBG != null)
			m_arlBG[m_iCurrentBG].Draw();
		
		if(null != m_new) 
		{
			m_new.OnGUI(); 
		}
		 
		if(m_btnLeft != null) m_btnLeft.Draw();
		if(m_btnRight != null) m_btnRight.Draw();
		if(m_btnGame != null) m_btnGame.Draw();

		
		SetGUIFocus();
		
		GUI.EndGroup();
	}
	
	/// <summary>
	/// Steps the player to the previous monster and animates the switch with bIsLeft true. OnRight
	/// does the opposite with false.
	/// </summary>
	private void OnLeft(EventArgs e)
	{
		Main.m_mainPlayer.LastMonster();
		SetCurrentMonster(true);
	}
	
	private void OnRight(EventArgs e)
	{
		
		Main.m_mainPlayer.NextMonster();
		SetCurrentMonster(false);
	}
	
	/// <summary>
	/// Opens the GAME GUI with the player's current monster.
	/// </summary>
	private void OnGame(EventArgs e)
	{
		Debug.Log("game");
		GUIGame.CGameInitData data = new GUIGame.CGameInitData(
			Main.m_mainPlayer.GetCurrentMonster());
		
		GUIManager.EnableGUI(eGUIName.GAME,data,null,false,true);
	}
	
	private void OnExit(EventArgs e)
	{
		Debug.Log("exit");
		GUIManager.EnableGUI(eGUIName.LOGIN, null, null, false, false);

	}
	
	/// <summary>
	/// Birth callback from the monster. It enables the push button, shows the WAIT_BIRTH prompt,
	/// switches to background 1, stops the fire, hides the value bar and pan upper, and forwards
	/// the event. The next middle press is then handled as ON_BIRTH.
	/// </summary>
	private void OnBirth()
	{
		m_pushButton.enabled = true;
		ShowMessage(eTextType.WAIT_BIRTH);
		
		m_eState = eState.ON_BIRTH;
		
		m_iCurrentBG = 1;
		
		m_fire.StartFire(false);
		

		m_valueBar.enabled = false;
		
		
		m_dish.OnBirth();
		
		m_panUpper.enabled = false;
		
		if(null != m_cooker)
		{
			m_cooker.OnBirth();
		}
	
		if(null != m_current)
		{
			m_current.OnBirth();
		}
	}
	
	/// <summary>
	/// In WAIT_START_CHILD, presses before m_fWaitStartChildTime do nothing. Every state not listed
	/// pops the current monster.
	/// </summary>
	protected override void OnMiddlePushed()
	{
		Debug.Log("!!");
		switch(m_eState)
		{
		case eState.ON_BIRTH:
			
			m_nameCard.SetName(m_currentMonster.m_data.szName);
			m_congratulation.Show();
			ShowMessage(eTextType.BIRTH);
			
			WaitStartChild();
			
			break;
		case eState.WAIT_START_CHILD:
			if(Time.time > m_fWaitStartChildTime)
			{
				StartChild();
			}
			
			break;
		case eState.WAIT_ON_TABLE:
			OnFinishComfirm();
			break;
		default:
			m_current.OnPop();
			break;
		}
		
	}
	
	
	
	private void WaitStartChild()
	{
		m_pushButton.enabled = true;
		
		m_nameCard.SetName(m_currentMonster.m_data.szName);
		m_congratulation.Show();
		
		// Waits out the monster's three start-child phases. For example, at Time.time 10 with
		// intervals 1, 2 and 0.5, presses count from 13.5.
		m_fWaitStartChildTime = Time.time + 
			m_current.m_fStartChildReadyInterval +
			m_current.m_fStartChildBurstInterval +
			m_current.m_fStartChildDownInterval;
		
		m_eState = eState.WAIT_START_CHILD;
		
		if(null != m_current)
		{
			m_current.StartChild();
		}
	}
	
	
	/// <summary>
	/// Ends the start-child phase, hides the cards, shows the value bar with its heart icon, starts
	/// the repeating ON_BIRTH prompt and returns to NORMAL.
	/// </summary>
	private void StartChild()
	{
		if(null != m_current)
		{
			m_current.EndStartChild();
		}
		
		m_pushButton.enabled = false;
		m_congratulation.Hide();
		m_nameCard.Hide();
		
		m_valueBar.enabled = true;
		m_valueBar.SetHeartIcon();
		
		m_eCurrentMsgState = eTextState.ON_BIRTH;
		ShowMessage(eTextType.ON_BIRTH);
		m_fNexMsgTime = Time.time + m_arTextTimes[(int)eTextType.ON_BIRTH];
	
		
		Debug.Log("StartChild");
		m_eState = eState.NORMAL;
		
		if(null != m_cooker)
		{
			m_cooker.StartChild();
		}
	}
	
	/// <summary>
	/// Finish callback. The monster's ID picks the texture in GUINameCard2 as a 1-based index. The
	/// flow then waits for a press in WAIT_ON_TABLE.
	/// </summary>
	private void OnFinish()
	{
		m_bIsFinish = true; 
		
		m_cooker.OnFinish();
		m_current.OnFinish();
		
		m_nameCard2.SetTexture(m_currentMonster.ID);
		m_congratulation.Show();
		
		m_pushButton.enabled = true;
		
		ShowMessage(eTextType.FINISH);
		
		m_eState = eState.WAIT_ON_TABLE;
	}
	
	/// <summary>
	/// The confirming press hides the overlays and starts the slide-out timer that UpdateOldDish
	/// follows.
	/// </summary>
	private void OnFinishComfirm()
	{
		m_congratulation.Hide();
		HideMessage();
		
		m_pushButton.enabled = false;
		
		m_nameCard2.Hide();
		
		
		m_eState = eState.ON_TABLE;
		
		Debug.Log("finish");
		
		
		
		m_fOldDishTime = Time.time + m_fNextDishInterval;
	}
	
	private void UpdateOldDish()
	{
		if(null != m_current)
		{
			if(Time.time > m_fOldDishTime)
			{
				// Loads the Login level and enables MENU once the slide-out time has passed.
				Application.LoadLevel("Login");
				GUIManager.EnableGUI(eGUIName.MENU, null, null, false,false);
			}
			else
			{
				// The ratio starts above 1, and Lerp clamps it, so x holds at 0 for the first 0.2
				// s before sliding right. With a 5 s interval and 2.4 s left, the ratio is 0.5 and
				// x is Screen.width/2.
				float fRatio = (m_fOldDishTime - Time.time) / (m_fNextDishInterval - 0.2f);
				
				m_dish.m_rWindow.x = Mathf.Lerp(Screen.width, 0f, fRatio);
				m_current.m_rWindow.x = Mathf.Lerp(Screen.width, 0f, fRatio);
			}
		}
	}
	
	/// <summary>
	/// Re-hooks the finish and birth callbacks to the player's current monster, resets the dish,
	/// and parks the pan upper one screen to the left. It then adds a new GUIMonster and a
	/// GUIMonsterSwitch. Before the finish, the switch animates from m_current to m_new and calls
	/// OnLoadNewMonDone; after it, CoroutineEnableGUI loads m_new directly.
	/// </summary>
	private void SetCurrentMonster(bool bIsLeft)
	{
		m_currentMonster = Main.m_mainPlayer.GetCurrentMonster();
		m_currentMonster.m_onFinish = new Monster.OnEvent(OnFinish);
		m_currentMonster.m_onBirth = new Monster.OnEvent(OnBirth);
		
		if(null != m_valueBar)
		{
			m_valueBar.SetFireIcon();
		}
		
		if(null != m_dish)
		{
			m_dish.ReBirth();
		}
		
		if(null != m_panUpper)
		{
			m_panUpper.enabled = true;
			m_panUpper.m_rWindow.x = -Screen.width;
		} 
				
		m_iCurrentBG = 1;
		
		// m_new is drawn by OnGUI until it is swapped into m_current.
		m_new = base.gameObject.AddComponent<GUIMonster>();  
				
		GUIMonsterSwitch m_switch =
			base.gameObject.AddComponent<GUIMonsterSwitch>();
				
		bIsDone = false;
  		GUIMonster.CMonsterInitData initData = new GUIMonster.CMonsterInitData(m_currentMonster);
		
		Debug.LogError(m_bIsFinish);
		
     	if(m_bIsFinish)
		{
			StartCoroutine(CoroutineEnableGUI(initData));

		}
		else
		{
			m_switch.SwitchSubView(m_current, m_new, initData, OnLoadNewMonDone, bIsLeft); 
		}
	}
	
	private IEnumerator CoroutineEnableGUI(GUIMonster.CMonsterInitData data)
	{
		if(null != m_new)
		{
			// The new monster starts one full screen to the left, ready to slide in under
			// NEW_DISH.
			m_new.m_rWindow = new Rect(-Screen.width, 0, Screen.width,Screen.height);
			
			// Waits for the monster's own Init to finish.
			yield return StartCoroutine(m_new.Init(data));

			while(m_eState != eState.WAIT_NEW_DISH)
			{
				yield return false;
			}
			
			
			m_new.StartSwitchMonster();
			// The old monster is destroyed before m_new replaces it.
			UnityEngine.Object.Destroy(m_current);
			if(null != m_new)
			{
				m_current = m_new;
				m_new = null;
				m_current.StartUI(null);
				m_current.StartSwitchMonster();
			}
			
						
			// Starts the slide-in timer that UpdateNewDish follows.
			m_fNewDishTime = Time.time + m_fNextDishInterval;
			
			m_eState = eState.NEW_DISH;
			
			bIsDone = true;
			
			m_iCurrentBG = 0;
			Debug.Log("!!!!!!");
			Debug.Break();
		}
		else 
		{
			// Reached only when no new monster exists. Cooking then restarts in place.
			m_panUpper.enabled = true;
			
			m_cooker.StartClick(true);
			m_fire.StartFire(true);
			
			m_iCurrentBG = 0;
			
			if(null != m_valueBar)
			{
				m_valueBar.SetFireIcon();
			}
			
			Debug.Log("CoroutineEnableGUI");
			
			m_eState = eState.NORMAL;
		}
	}
	
	private void UpdateNewDish()
	{
		if(null != m_current)
		{
			if(m_fNewDishTime < Time.time)
			{
				Debug.Log("UpdateNewDish"); 
				
				m_eState = eState.NORMAL;
				
				// At the end of the slide everything snaps to x 0, and the cooker click and fire
				// restart.
				m_dish.m_rWindow.x = 0f;
				m_panUpper.m_rWindow.x = 0f;
				m_current.m_rWindow.x = 0f;
				
				m_current.m_bIsStart = true;
				
				m_cooker.StartClick(true);
				m_fire.StartFire(true);
			
				m_iCurrentBG = 0;
				
				if(null != m_valueBar)
				{
					m_valueBar.SetFireIcon();
				}
			}
			else
			{
				// The ratio falls from 1 to 0, moving x from -Screen.width to 0. With 2.5 s left
				// of 5, x is -Screen.width/2. The dish and pan upper follow the same x.
				float fRatio = (m_fNewDishTime - Time.time) / m_fNextDishInterval;
				
				m_current.m_rWindow.x = Mathf.Lerp(0, -Screen.width,fRatio); 
				
				m_dish.m_rWindow.x = m_current.m_rWindow.x;
				m_panUpper.m_rWindow.x = m_current.m_rWindow.x;
			}
		}
	}

	
	/// <summary>
	/// Completion callback from GUIMonsterSwitch. It swaps m_new into m_current, turns the fire off
	/// and enters SWITCH, so that SetFirstDish tracks the monster's position.
	/// </summary>
	private void OnLoadNewMonDone()
	{
		Debug.LogError("!!!!!!!!!!" + m_eState);
		bIsDone = true;
		
		UnityEngine.Object.Destroy(m_current);
		if(null != m_new)
		{
			m_current = m_new;
			m_new = null;
			m_current.StartUI(null);
		}
		 
		m_dish.ReBirth();
		m_panUpper.enabled = true;
		
		m_fire.StartFire(false);
		
		m_iCurrentBG = 0;
		
		if(null != m_valueBar)
		{
			m_valueBar.SetFireIcon();
		}
		
		m_eState = eState.SWITCH;
	}
	
	
	private void SetFirstDish()
	{
		if(null != m_current)
		{
			// The dish, pan upper and value bar follow the monster's x until it is under 5 pixels.
			// Then all of them snap to 0 and cooking starts.
			if(m_current.m_rWindow.x < 5f)
			{
				Debug.Log("SetFirstDish");
				
				m_eState = eState.NORMAL;
				
				if(null != m_cooker)
				{
					m_cooker.m_rWindow.x = 0f;
					m_cooker.StartClick(true);
					
				}
				
				m_dish.m_rWindow.x = 0f;
				m_panUpper.m_rWindow.x = 0f;
				
				m_fire.StartFire(true);
				
							m_valueBar.m_rWindow.x = 0f;
			
				
				m_current.m_rWindow.x = 0f;
				m_current.m_bIsStart = true;
				
				
				// Schedules the first START_COOK prompt 0.5 s later through UpdateMessage.
				m_eCurrentMsgState = eTextState.WAIT_START_COOK;
				m_fNexMsgTime = Time.time + 0.5f;
			}
			else
			{
				m_dish.m_rWindow.x = m_current.m_rWindow.x;
				m_panUpper.m_rWindow.x = m_current.m_rWindow.x;
				
				m_valueBar.m_rWindow.x = m_current.m_rWindow.x;
			}
		}
	}
	
	private void ShowMessage(eTextType eMsg)
	{
		Debug.Log("show msg " +eMsg);
		
		m_eCurrentMsgType = eMsg;
		
		// For example, ON_BIRTH (2) shows string id 7 for 5 seconds.
		int iIndex = (int)m_eCurrentMsgType;
		
		m_msg.ShowMessage(
			Language.GetString(m_arTextIndexes[iIndex]),												 m_arTextTimes[iIndex]);
		
	}
	
	private void HideMessage()
	{
		Debug.Log("hide msg");
		
		m_msg.HideMessage();
	}
	
	/// <summary>
	/// START_COOK repeats every 6 s until the monster's Percent passes 0.01, then the message is
	/// hidden. ON_BIRTH stops repeating at the same threshold but leaves the last message to time
	/// out.
	/// </summary>
	private void UpdateMessage()
	{
		switch(m_eCurrentMsgState)
		{
		case eTextState.WAIT_START_COOK:
			if(Time.time > m_fNexMsgTime)
			{
				m_eCurrentMsgState = eTextState.START_COOK;
				
				m_fNexMsgTime = Time.time + 
					m_arTextTimes[(int)eTextType.START_COOK];
				
				ShowMessage(eTextType.START_COOK);
			}
			break;
		case eTextState.START_COOK:
			
			if(m_currentMonster.Percent > 0.01f)
			{
				Debug.Log(Time.time + " "+  m_fNexMsgTime + " " + m_currentMonster.Percent);
				
				m_eCurrentMsgState = eTextState.NONE;
				HideMessage();
			}
			else
			if(Time.time > m_fNexMsgTime)
			{
							
				ShowMessage(eTextType.START_COOK);
	
				m_fNexMsgTime = Time.time + 
					m_arTextTimes[(int)eTextType.START_COOK];
			}
			
			break;
		case eTextState.ON_BIRTH:
			
			if(m_currentMonster.Percent > 0.01f)
			{
				Debug.Log(Time.time + " "+  m_fNexMsgTime + " " + m_currentMonster.Percent);
				
				m_eCurrentMsgState = eTextState.NONE;
			}
			else
			if(Time.time > m_fNexMsgTime)
			{
				ShowMessage(eTextType.ON_BIRTH);
				m_fNexMsgTime = Time.time + 
					m_arTextTimes[(int)eTextType.ON_BIRTH];
			}
			
			break;
		}
	}
	
	

	public override void EndUI()
	{
		enabled = false;
	}
	
	/// <summary>
	/// Destroys the current monster, the loader, the labels and the child components. m_cooker,
	/// which came through init data, is destroyed here too.
	/// </summary>
	public override void DestroyUI()
	{
		UnityEngine.Object.Destroy(m_current);
		
		UnityEngine.Object.Destroy(m_loader);
		m_loader = null;

		if(m_btnLeft != null) m_btnLeft.DestroyUtil();
		if(m_btnRight != null) m_btnRight.DestroyUtil();
		if(m_btnGame != null) m_btnGame.DestroyUtil();
		
		if(m_arlBG != null)
		{
			for(int i = 0; i < m_arlBG.Length; ++i)
			{
				m_arlBG[i].DestroyUtil();
			}
		}
		
		
		if(null != m_pushButton)
		{
			GameObject.Destroy(m_pushButton);
		}
		
		if(null != m_dish)
		{
			GameObject.Destroy(m_dish);
		}
		
		if(null != m_panUpper)
		{
			GameObject.Destroy(m_panUpper);
		}
		
		if(null != m_cooker)
		{
			GameObject.Destroy(m_cooker);
		}
		
		if(null != m_fire)
		{
			GameObject.Destroy(m_fire);
		}
		
		if(null != m_nameCard)
		{
			GameObject.Destroy(m_nameCard);
		}
		
		if(null != m_nameCard2)
		{
			GameObject.Destroy(m_nameCard2);
		}
		
		if(null != m_congratulation)
		{
			GameObject.Destroy(m_congratulation);
		}
		
		if(null != m_valueBar)
		{
			GameObject.Destroy(m_valueBar);
		}
	}
}
