/*
 * Drives one on-screen creature: it loads textures for every growth stage, animates the creature's
 * rectangle each frame through a timed state machine, and draws the body with eyes, cup, hearts
 * and a fill bar. Init builds the widgets and queues texture loads, waits until the loader stops
 * loading, then picks the textures for the current stage. Every frame UpdateMonster advances
 * m_eHitState against the shared deadline m_fEndTime and writes m_rCurrent, which OnGUI then
 * draws. OnClick and OnLevelUp are hooked into the Monster's callback arrays; they spawn hearts,
 * recompute sizes and start animations. UpdateWheel turns wheel input into sway and repeated
 * button clicks, and OnPop removes big hearts and cuts the monster's count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIMonster : GUIBase
{
	/// <summary>
	/// Durations in seconds of the three squash and stretch phases; UpdateMonster divides the
	/// remaining time by them to get a ratio that falls from 1 to 0.
	/// </summary>
	public const float	m_fSwitchReadyInterval = 0.1f;
	public const float	m_fSwitchUpInterval = 0.3f;
	public const float	m_fSwitchDownInterval = 0.2f;
	/// <summary>
	/// Animation states of the creature; each timed state has a deadline in m_fEndTime and moves to
	/// its successor when Time.time passes it.
	/// </summary>
	public enum eHitState
	{
		SWITCH_READY,
		SWITCH_UP,
		SWITCH_DOWN,
		CHANGE_MON,
		NORMAL,
		IDLE,
		GROW,
		RECOVER,
		LEVEL_UP_GROW,
		LEVEL_UP,
		LEVEL_UP_RECOVER,
		FINISH,
		BIRTH_GROW,
		BIRTH,
		START_CHILD_READY,
		START_CHILD_BURST,
		START_CHILD_DOWN,
	}
	
	public GUIStyle m_styleTransparent = null;
	
	/// <summary>
	/// Read by UpdateMonster, OnButtonClick and UpdateWheel, which ignore clicks and wheel input
	/// outside NORMAL, IDLE, GROW and RECOVER.
	/// </summary>
	public eHitState m_eHitState = eHitState.NORMAL;
	
	/// <summary>
	/// m_rCurrent is the rect drawn this frame, m_rOri is the unscaled base rect for the current
	/// stage from ResizeMonster, and m_rCurrentOri is the resting rect scaled by the monster's
	/// Size.
	/// </summary>
	public Rect m_rCurrent;
	public Rect m_rOri;
	public Rect m_rCurrentOri;
	
	/// <summary>
	/// m_rOriGrow is the unscaled grow target; UpdateSize scales it by Size into m_rGrow.
	/// </summary>
	public Rect m_rOriGrow;
	public Rect m_rGrow;
	public float m_fGrowInterval = 0.07f;
	
	public Rect m_rOriIdle, m_rIdle;
	
	public Rect m_rLevelUpGrow;
	
	public Rect m_rSwitchReady;
	public Rect m_rSwitchUp;
	public Rect m_rSwitchDown;
	
	/// <summary>
	/// Deadline shared by every timed state; UpdateSize resets it to the current time, so a running
	/// timed state ends on the next frame.
	/// </summary>
	public float m_fEndTime;
	public Texture m_texNormalCurrent;
	/// <summary>
	/// Indexed by the growth stage cast to int; LoadMonster fills five slots through SetMonTexture.
	/// </summary>
	public Texture[] m_arTexNormal;
	
	//count
	private Rect m_rCountCurrent = new Rect();
	/// <summary>
	/// Drawn inside a group of m_rCountCurrent, whose width is the fill fraction, so the group
	/// clips the label to show progress.
	/// </summary>
	GUIUtilLabel m_lCount = null;
	//icon growth
	GUIUtilLabel m_lCountBg = null;
	GUIUtilLabel m_lCountIconEgg = null;
	GUIUtilLabel m_lCountIconKid = null;
	GUIUtilLabel m_lCountIconAdult = null;
	GUIUtilLabel m_lCountIconFinish = null;
	
	Monster m_monster = null;

	//lvlup
	public Rect m_rBG;
	public Color m_cLvlUp;
	public Texture[] m_artexBGLvlUp = null;
	public float m_fLevelUpGrowInterval = 0.3f;
	public float m_fLevelUpInterval = 1f;
	public float m_fLevelUpSwitchInterval = 0.3f;
	public float m_fLevelUpRecorverInterval = 0.3f;
	public float m_fRecorverInterval = 0.07f;
	/// <summary>
	/// -1 draws no level-up background; 0 or 1 picks one of the two backgrounds and also hides the
	/// hearts and count in DrawMonster.
	/// </summary>
	public int m_iLevelUpTexIndex = -1;
	
	//heart
	public Rect m_rHeart = new Rect();
	public Texture2D m_texHeart = null;
	/// <summary>
	/// Non-generic queue of Heart objects, oldest at the head.
	/// </summary>
	private Queue m_queueHeart = null;
	
	//bigheart
	public Rect m_rBigHeart = new Rect();
	public Texture2D m_texBigHeart = null;
	private Queue m_queueBigHeart = null;
	
	public Color m_color = Color.white;
	private GUIUtilButton m_btnMonster = null;
	
	private TextureLoader m_loader = null;
	
	private float m_fPlayClickTime;
	
	private bool m_bIsSell = false;
	
	/// <summary>
	/// Sway direction for UpdateWheel, flipped when m_fAngle reaches +2 or -2.
	/// </summary>
	public bool m_bRightRotate = true;
	
	private float m_fNextUpdateEyeTime;
	private int m_iEyeCurrent;
	public Texture2D m_texEyeCurrent;
	public Texture2D[] m_arTexAllEye;
	/// <summary>
	/// m_rMonEyeRectOri holds fractions of the body rect; UpdateEye turns them into the absolute
	/// m_rMonEyeRect.
	/// </summary>
	private Rect m_rMonEyeRect, m_rMonEyeRectOri;
	
	/// <summary>
	/// How much shorter the scaled cup is than its full size; ResizeMonster and UpdateSize add it
	/// to push the body down onto the cup.
	/// </summary>
	private float m_fCupOffset;
	private Rect m_rCupRect;
	
	private Texture2D m_texCupCurrent;
	private Texture2D m_texCupBackCurrent;
	private Texture2D[] m_arTexAllCup;
	private Texture2D[] m_arTexAllCupBack;
	
	/// <summary>
	/// Wheel progress in whole-click units; each time it reaches 1 the button is clicked once.
	/// </summary>
	public float m_fCurrentWheel = 0f;
	
	public bool m_bIsLeft = false;
	
	public bool m_bIsStart = false;
	
	public bool m_bIsBirth = false;
	
	/// <summary>
	/// Counts clicks so that every third one starts or extends the GROW animation.
	/// </summary>
	private int m_iCurrentClickCount = 0;
	
	public float m_fStartChildReadyInterval = 0.5f;
	public float m_fStartChildBurstInterval = 0.4f;
	public float m_fStartChildDownInterval = 0.4f;
	
	private Queue<EffectTexture> queueHeartBurst = null;
	
	/// <summary>
	/// Sway in degrees, passed to GUIUtility.RotateAroundPivot around m_vRotateCenter.
	/// </summary>
	public float m_fAngle = 0f;
	public Vector2 m_vRotateCenter;
	
	//effect
	private Texture m_texLight;
	private Rect m_rLight;
	public Color m_cLight;
	
	private Rect m_rStartChildReady;
	
	private EffectTexture m_starBurst;
	
	private Rect m_rWaterTmp;

	private Queue<EffectTexture> queueWater = null;
	
	public void Start()
	{
		// Seeds Unity's random generator with the elapsed seconds truncated to a whole number.
		Random.seed = (int)Time.time;
	}

	//Init when instantiate
	public override IEnumerator Init(CInitData data)
	{	
		// Coroutine: builds every widget from the MONSTER layout data before LoadMonster runs,
		// because LoadMonster's UpdateSize needs none of them but OnClick later needs the heart
		// rects.
		m_styleTransparent = GUIManager.GetStyle ("transparent");

		// The init data must be a CMonsterInitData; with any other type the as cast gives null and
		// reading mon throws.
		m_monster = (data as CMonsterInitData).mon;
		
		m_loader = gameObject.AddComponent<TextureLoader>();
		
		Dictionary<string, GUIData> dData = GUIManager.GetData(eGUIName.MONSTER);
		m_btnMonster = new GUIUtilButton(dData["mon"], m_loader);
		RegisterUtil(m_btnMonster, eEventType.CLICK, OnButtonClick);
		
		m_lCount = new GUIUtilLabel(dData["count"], m_loader);
		// The count rect becomes the clipping group, starting at width 0, and the label moves to
		// (0,0) because GUI.BeginGroup makes coordinates inside it local.
		m_rCountCurrent = m_lCount.Rect;
		m_rCountCurrent.width = 0;
		m_lCount.Rect = new Rect(0, 0, m_lCount.Rect.width, m_lCount.Rect.height);
		
		//icon growth
		m_lCountBg = new GUIUtilLabel(dData["countBG"], m_loader);
		m_lCountIconEgg = new GUIUtilLabel(dData["countIconEgg"], m_loader);
		m_lCountIconKid = new GUIUtilLabel(dData["countIconKid"], m_loader);
		m_lCountIconAdult = new GUIUtilLabel(dData["countIconAdult"], m_loader);
		m_lCountIconFinish = new GUIUtilLabel(dData["countIconFinish"], m_loader);

		//heart
		m_rHeart = dData["heart"].rect;
		// Makes the heart square by using its height for both sides.
		m_rHeart.width = m_rHeart.height;
		m_loader.CoroutineGetTexture(eResourceType.GUI_TEXTURE, dData["heart"].szImage, SetHeartTexture);
		
		m_rBigHeart = Tools.RectMultiplyRatio(m_rHeart, 2.5f);
		
		queueHeartBurst = new Queue<EffectTexture>();
		queueWater = new Queue<EffectTexture>();
		m_rWaterTmp = new Rect();
		m_rWaterTmp.height = m_rWaterTmp.width = Mathf.Max(Screen.height, Screen.width);
		m_rWaterTmp.y = m_rWaterTmp.x = 0;
		
		//light
		m_rLight = dData["light"].rect;
		m_loader.CoroutineGetTexture(eResourceType.GUI_TEXTURE, dData["light"].szImage, SetLightTexture);
		
		LoadMonster();
		
		// Yields once per frame while the loader is busy, so InitTexture only reads the texture
		// arrays after the load callbacks have filled them.
		while(m_loader.m_bIsLoading)	
			yield return false;

		InitTexture();
	}
	
	//called when show ui
	public override void StartUI(CStartData data)
	{
		InitUtil();
	}
	/// <summary>
	/// Hooks this GUI into the monster, sizes it for the current stage and queues every texture
	/// load; ResizeMonster must run before UpdateSize, which reads m_rOri, m_rOriGrow and
	/// m_fCupOffset.
	/// </summary>
	private void LoadMonster()
	{
		if(m_monster == null)	return;
			
		m_bIsSell = m_monster.IsSelled;
		
		Debug.Log(m_monster);
		// Writes slot 0 of the monster's callback arrays, replacing whatever handler was there.
		m_monster.m_arOnLevelUp[0] = OnLevelUp;
		m_monster.m_arOnClick[0] = OnClick;
		
		m_queueHeart = new Queue();
		m_queueBigHeart = new Queue();
		ResizeMonster();
		
		// The loop index is passed with each load and comes back as iIndex, so each texture lands
		// in the slot of its stage.
		m_arTexNormal = new Texture2D[5];
		for(int i = 0; i < m_arTexNormal.Length; i++)
		{
			string szTex = m_monster.Data.arMonGrowthData[i].szTex;
			Debug.Log("monster image "+i+" "+szTex);
			m_loader.CoroutineGetTexture(eResourceType.GUI_TEXTURE, szTex, SetMonTexture, i);
		}
		
		m_rBG = new Rect(0, 0, Screen.width, Screen.height);
	
		m_artexBGLvlUp = new Texture2D[2];
		m_loader.CoroutineGetTexture(eResourceType.GUI_TEXTURE, "lvlUpBG_1", SetLvlUpTexture, 0);
		m_loader.CoroutineGetTexture(eResourceType.GUI_TEXTURE, "lvlUpBG_2", SetLvlUpTexture, 1);
		
		// Two eye frames per stage: slot stage*2 is the resting frame and stage*2+1 the one
		// UpdateEye shows for 0.2 seconds.
		m_arTexAllEye = new Texture2D[(int)eMonsterGrowth.NUM*2];		
		m_arTexAllCupBack = new Texture2D[(int)eMonsterGrowth.NUM];
		m_arTexAllCup = new Texture2D[(int)eMonsterGrowth.NUM];
		
		{
			for(int i = 0; i < (int)eMonsterGrowth.NUM; i++)
			{
				MonsterGrowthData data = m_monster.GetGrowthData((eMonsterGrowth)(i));
				// Stages without growth data leave null slots; the draw code checks each texture
				// for null before drawing.
				if(data != null)
				{
					//eyes
					if(data.arszEyeTex != null)
					{
						Debug.Log(i*2 + " "+data.arszEyeTex[0] + " "+data.arszEyeTex[1]);
						m_loader.CoroutineGetTexture(eResourceType.GUI_TEXTURE, data.arszEyeTex[0], SetEyeTexture, i*2);
						m_loader.CoroutineGetTexture(eResourceType.GUI_TEXTURE, data.arszEyeTex[1], SetEyeTexture, i*2 + 1);
					}
					
					//cup
					m_loader.CoroutineGetTexture(eResourceType.GUI_TEXTURE, data.szCupTex, SetCupTexture, i);
					m_loader.CoroutineGetTexture(eResourceType.GUI_TEXTURE, data.szCupBack, SetCupBackTexture, i);
				}
			}
		}		
	
		// Computes the resting and animation rects from the sizes ResizeMonster just set.
		UpdateSize();
	}
	
	/// <summary>
	/// Load callbacks store a texture in the slot given by iIndex, the index passed when the load
	/// was queued.
	/// </summary>
	public void SetMonTexture(Texture2D tex, int iIndex)
	{
		m_arTexNormal[iIndex] = tex;
	}
	public void SetLightTexture(Texture2D tex, int iIndex)
	{
		m_texLight = tex;
	}
	public void SetLvlUpTexture(Texture2D tex, int iIndex)
	{
		m_artexBGLvlUp[iIndex] = tex;
	}
	/// <summary>
	/// Small and big hearts use the same texture.
	/// </summary>
	public void SetHeartTexture(Texture2D tex, int iIndex)
	{
		m_texHeart = tex;
		m_texBigHeart = tex;
	}
	public void SetEyeTexture(Texture2D tex, int iIndex)
	{
		Debug.Log(iIndex + " "+tex);
		m_arTexAllEye[iIndex] = tex;
	}
	public void SetCupTexture(Texture2D tex, int iIndex)
	{
		m_arTexAllCup[iIndex] = tex;
	}
	public void SetCupBackTexture(Texture2D tex, int iIndex)
	{
		m_arTexAllCupBack[iIndex] = tex;
	}
	
	/// <summary>
	/// Chooses the body, cup and cup-back textures for the current growth stage; OnLevelUp calls it
	/// again after the stage changes.
	/// </summary>
	private void InitTexture()
	{
		if(m_monster != null)
		{
			m_texNormalCurrent = m_arTexNormal[(int)(m_monster.GrowthState)];	
		}
		
		m_texCupCurrent = m_arTexAllCup[(int)m_monster.GrowthState];
		m_texCupBackCurrent = m_arTexAllCupBack[(int)m_monster.GrowthState];
	}
	
	public void Update()
	{
		UpdateMonster();
		CheckBikeInput();
	}
	/// <summary>
	/// Timed states share one pattern: once Time.time passes m_fEndTime they set the next state and
	/// deadline, otherwise fRatio = remaining / interval runs from 1 to 0 and LerpRect moves from
	/// its first rect to its second. Example: GROW with 0.035 of its 0.07 seconds left gives 0.5,
	/// halfway between m_rCurrentOri and m_rGrow.
	/// </summary>
	private void UpdateMonster()
	{
		if(m_monster == null) return;
		
		switch(m_eHitState)
		{
		case eHitState.NORMAL:
			if(Time.time > m_fEndTime)
			{
				m_eHitState = eHitState.IDLE;				
			}
			break;
		case eHitState.FINISH:
			break;
		case eHitState.IDLE:
			// PingPong over [0, π] fed into Sin gives 0 to 1 and back to 0 each π seconds; NORMAL
			// leaves m_fEndTime unchanged, so idle starts near 0, at the resting rect.
			float fIdleRatio = Mathf.Sin(Mathf.PingPong(Time.time - m_fEndTime, Mathf.PI));
			LerpRect(m_rIdle, m_rCurrentOri, fIdleRatio);
			break;
		case eHitState.GROW:
			if(Time.time > m_fEndTime)
			{
				m_fEndTime = Time.time + m_fRecorverInterval;
				m_eHitState = eHitState.RECOVER;
			}
			else
			{
				float fRatio = (m_fEndTime - Time.time)/m_fGrowInterval;
				LerpRect(m_rCurrentOri, m_rGrow, fRatio);
			}
			break;
		case eHitState.RECOVER:
			if(Time.time > m_fEndTime)
			{
				// After recovering, NORMAL waits one second before the idle bob begins.
				m_fEndTime = Time.time + 1f;
				m_eHitState = eHitState.NORMAL;
				
				m_rCurrent = m_rCurrentOri;

				m_iLevelUpTexIndex = -1;
			}
			else
			{
				float fRatio = (m_fEndTime - Time.time)/m_fRecorverInterval;
				LerpRect(m_rCurrent, m_rCurrentOri, fRatio);
				
				m_cLvlUp.a = Mathf.Lerp(0, 1, fRatio);
			}
			break;
		case eHitState.LEVEL_UP_RECOVER:
			if(Time.time > m_fEndTime)
			{
				m_fEndTime = Time.time + 1f;
				m_iLevelUpTexIndex = -1;
				m_eHitState = eHitState.NORMAL;
			}
			else
			{
				float fRatio = (m_fEndTime - Time.time)/m_fLevelUpRecorverInterval;
				m_cLvlUp.a = fRatio;
			}
			break;
		case eHitState.LEVEL_UP_GROW:
			if(Time.time > m_fEndTime)
			{
				m_eHitState = eHitState.LEVEL_UP;
				m_rCurrent = m_rLevelUpGrow;
				
				
				m_cLvlUp.a = 1f;
				
				m_fEndTime = Time.time + m_fLevelUpInterval;
			}
			else			
			{
				// fRatio falls from 1 to 0, so the background fades in from alpha 0 to 1 while the
				// body grows from the resting rect to m_rLevelUpGrow.
				float fRatio = (m_fEndTime - Time.time)/m_fLevelUpGrowInterval;
				
				m_cLvlUp.a = 1 - fRatio;				
				LerpRect(m_rCurrentOri, m_rLevelUpGrow, fRatio);
			}
			break;
		case eHitState.LEVEL_UP:
			if(Time.time > m_fEndTime)
			{
				m_fEndTime = Time.time + m_fLevelUpRecorverInterval;
				m_rCurrent = m_rCurrentOri;
				m_eHitState = eHitState.LEVEL_UP_RECOVER;
			}
			else
			{
				// Repeat keeps the remaining time in [0,1) and rounding gives 0 below 0.5 and 1
				// above, so the two backgrounds alternate every half second; 0.7 seconds left
				// shows background 1, 0.3 shows 0.
				m_iLevelUpTexIndex = Mathf.RoundToInt(Mathf.Repeat(m_fEndTime - Time.time, 1));			
			}	
			break;
		case eHitState.SWITCH_READY:
			if(Time.time > m_fEndTime)
			{
				m_eHitState = eHitState.SWITCH_UP;
				m_fEndTime = m_fSwitchUpInterval + Time.time;
			}
			else
			{
				float fRatio = (m_fEndTime - Time.time)/m_fSwitchReadyInterval;
				LerpRect(m_rCurrentOri, m_rSwitchReady, fRatio);
			}
			
			break;
		case eHitState.SWITCH_UP:
			if(Time.time > m_fEndTime)
			{
				m_eHitState = eHitState.SWITCH_DOWN;
				m_fEndTime = m_fSwitchDownInterval + Time.time;
			}
			else
			{
				float fRatio = (m_fEndTime - Time.time)/m_fSwitchUpInterval;
				LerpRect(m_rSwitchReady, m_rSwitchUp, fRatio);
			}
			break;
		case eHitState.SWITCH_DOWN:
			if(Time.time > m_fEndTime)
			{
				m_fEndTime = Time.time + m_fRecorverInterval;
				m_eHitState = eHitState.RECOVER;
			}
			else
			{
				float fRatio = (m_fEndTime - Time.time)/m_fSwitchDownInterval;
				LerpRect(m_rSwitchUp, m_rSwitchDown, fRatio);
			}
			break;
		case eHitState.BIRTH_GROW:
			if(Time.time > m_fEndTime)
			{
				m_eHitState = eHitState.BIRTH;
				m_rCurrent = m_rLevelUpGrow;
				
				
				m_cLvlUp.a = 1f;
				
				m_fEndTime = Time.time + m_fLevelUpInterval;
			}
			else			
			{
				float fRatio = (m_fEndTime - Time.time)/m_fLevelUpGrowInterval;
				
				m_cLvlUp.a = 1 - fRatio;				
				LerpRect(m_rCurrentOri, m_rLevelUpGrow, fRatio);
			}
			break;
		case eHitState.BIRTH:
			// BIRTH has no deadline and lasts until another call changes the state; over each 0.7
			// second cycle the index is 0 for about 0.5 seconds and 1 for the rest, while y
			// jitters by up to one pixel.
			m_iLevelUpTexIndex = Mathf.RoundToInt(Mathf.Repeat(m_fEndTime - Time.time, 0.7f));	
			m_rCurrent.x = m_rLevelUpGrow.x + Random.Range(-5f, 5f);
			m_rCurrent.y = m_rLevelUpGrow.y + Random.Range(-1f, 1f);
			
			// PingPong over 0.5 doubled sweeps the light alpha from 0 to 1 and back once per
			// second.
			m_cLight.a = Mathf.PingPong(Time.time, 0.5f) * 2;
			
			break;
		case eHitState.START_CHILD_READY:
			if(Time.time > m_fEndTime)
			{
				//start burst
				m_starBurst = EffectManager.SetEffect(eEffectName.STAR_BURST, new Rect(0, 0, Screen.width, Screen.height));
				// OnLevelUp may set LEVEL_UP_GROW and resets m_fEndTime through UpdateSize, so the
				// deadline and state are assigned after it for the burst to take over.
				OnLevelUp();
				m_fEndTime = Time.time + m_fStartChildBurstInterval;
				m_eHitState = eHitState.START_CHILD_BURST;				
			}
			else
			{
				float fRatio = (m_fEndTime - Time.time)/m_fStartChildReadyInterval;
				
				m_cLight.a = Mathf.PingPong(Time.time, 0.5f) * 2;
				
				// Feeding the previous alpha back in each frame makes it ease toward 0.3 instead
				// of moving linearly.
				m_color.a = Mathf.Lerp(0.3f, m_color.a, fRatio);
				m_rCurrent = Tools.LerpRectFromBottomCenter(m_rStartChildReady, m_rCurrent, fRatio);
			}
			break;
		case eHitState.START_CHILD_BURST:
			if(Time.time > m_fEndTime)
			{					
				m_eHitState = eHitState.START_CHILD_DOWN;
				m_fEndTime = m_fStartChildDownInterval + Time.time;
				
				
				m_color = Color.white;
				// Clicks and wheel input are accepted from here on.
				m_bIsStart = true;
				
			}
			else
			{		
				float fRatio = (m_fEndTime - Time.time)/m_fStartChildBurstInterval;
				Debug.Log(fRatio);
				m_color.a = Mathf.Lerp(1, m_color.a, fRatio);
				
				m_rCurrent = Tools.LerpRect(m_rSwitchUp, m_rStartChildReady, fRatio);
			}
			break;
			
		case eHitState.START_CHILD_DOWN:
			{
				// START_CHILD_DOWN has no exit; once the ratio goes negative Mathf.Lerp clamps it
				// and the rect stays at m_rSwitchDown until EndStartChild.
				float fRatio = (m_fEndTime - Time.time)/m_fStartChildDownInterval;
				LerpRect(m_rSwitchUp, m_rSwitchDown, fRatio);
				m_iLevelUpTexIndex = Mathf.RoundToInt(Mathf.Repeat(Time.time, 0.7f));	
			}
			break;
		}
		
		// Recentres horizontally every frame from the current width, whatever the state wrote to
		// x.
		m_rCurrent.x = 0.5f*(Screen.width - m_rCurrent.width);
		UpdateHeart();
		UpdateEye();
		UpdateBigHeart();
	}
	
	/// <summary>
	/// Picks the eye frame and places the eye rect relative to the body. Resting on frame 0, each
	/// frame has a 1-in-100 chance to switch to frame 1, about every 1.7 seconds on average at 60
	/// frames per second, and returns after 0.2 seconds.
	/// </summary>
	private void UpdateEye()
	{
		if(m_arTexAllEye == null)
			return;
		
		if(null == m_texEyeCurrent)
		{			
			int iGrowthIndex = (int)m_monster.GrowthState;
			m_iEyeCurrent = 0;
			
			m_texEyeCurrent = m_arTexAllEye[iGrowthIndex * 2 + m_iEyeCurrent];
		}
		else
		{
			if(m_iEyeCurrent == 0)
			{
				if(Random.Range(0, 100) == 0)
				{
					int iGrowthIndex = (int)m_monster.GrowthState;
					
					m_iEyeCurrent = 1;
					
					m_fNextUpdateEyeTime = Time.time + 0.2f;
					
					// Keeps the index inside the eye array and logs the stage instead.
					if(iGrowthIndex * 2 + m_iEyeCurrent >= m_arTexAllEye.Length)
					{
						Debug.Log(m_monster.GrowthState);
					}
					else
					{
						m_texEyeCurrent = m_arTexAllEye[iGrowthIndex * 2 + m_iEyeCurrent];
					}
				}
			}
			else
			{
				if(Time.time > m_fNextUpdateEyeTime)
				{
					int iGrowthIndex = (int)m_monster.GrowthState;
					m_iEyeCurrent = 0;
					
					m_texEyeCurrent = m_arTexAllEye[iGrowthIndex * 2 + m_iEyeCurrent];
				}
			}
		}
		
		// Eye fractions scale with the body: a 200x300 body at (100,50) with fractions
		// (0.25,0.2,0.5,0.1) puts a 100x30 eye at (150,110).
		m_rMonEyeRect.width = m_rMonEyeRectOri.width * m_rCurrent.width;
		m_rMonEyeRect.height = m_rMonEyeRectOri.height * m_rCurrent.height;
		
		m_rMonEyeRect.x = m_rCurrent.x + m_rMonEyeRectOri.x * m_rCurrent.width;
		m_rMonEyeRect.y = m_rCurrent.y + m_rMonEyeRectOri.y * m_rCurrent.height;
	}
	
	/// <summary>
	/// Writes only m_rCurrent; the arguments are swapped in Mathf.Lerp so that fRatio 1 gives rFrom
	/// and 0 gives rTo, matching the countdown ratios, and Lerp clamps any ratio outside [0,1].
	/// </summary>
	private void LerpRect(Rect rFrom, Rect rTo, float fRatio)
	{
		m_rCurrent.x = Mathf.Lerp(rTo.x, rFrom.x, fRatio);
		m_rCurrent.y = Mathf.Lerp(rTo.y, rFrom.y, fRatio);
		m_rCurrent.width = Mathf.Lerp(rTo.width, rFrom.width, fRatio);
		m_rCurrent.height = Mathf.Lerp(rTo.height, rFrom.height, fRatio);
	}
	
	/// <summary>
	/// Draw order inside the window group: level-up background, monster, the rotated light during
	/// BIRTH and START_CHILD_READY, then the star burst on top.
	/// </summary>
	public override void OnGUI()
	{
		GUI.BeginGroup(m_rWindow);
		
		GUI.depth = 9;
		
		if(0 <= m_iLevelUpTexIndex &&  null != m_artexBGLvlUp[m_iLevelUpTexIndex])
		{
			GUI.color = m_cLvlUp;
			GUI.DrawTexture(m_rBG, m_artexBGLvlUp[m_iLevelUpTexIndex]);
			GUI.color = Color.white;
		}
		
		DrawMonster();
		if(m_eHitState == eHitState.BIRTH || m_eHitState == eHitState.START_CHILD_READY)
		{
			// Saves and restores GUI.matrix so the rotation applies only to the light.
			Matrix4x4 mtx = GUI.matrix;
			
			GUIUtility.RotateAroundPivot(m_fAngle, m_vRotateCenter);

			GUI.color = m_cLight;
			GUI.DrawTexture(m_rCurrent, m_texLight);
			GUI.color = Color.white;
			
			GUI.matrix = mtx;
		}
		
		if(null != m_starBurst)	m_starBurst.Draw();
		
		SetGUIFocus();
		
		GUI.EndGroup();
	}

	/// <summary>
	/// Draws back to front: button, water effects, cup back, the swaying tinted body with its eyes,
	/// the cup front over the body, then the hearts and count, heart bursts and big hearts.
	/// </summary>
	private void DrawMonster()
	{
		if(m_monster == null) return;
		
		if(m_btnMonster != null)	m_btnMonster.Draw();
		
		foreach(EffectTexture et in queueWater)
		{
			et.Draw();
		}
		
		//cup back
		if(null != m_texCupBackCurrent)		GUI.DrawTexture(m_rCupRect, m_texCupBackCurrent);

		
		//normal
		Matrix4x4 mtxOri = GUI.matrix;
		GUIUtility.RotateAroundPivot(m_fAngle, m_vRotateCenter);
		GUI.color = m_color;
		if(null != m_texNormalCurrent)		GUI.DrawTexture(m_rCurrent, m_texNormalCurrent);
		if(null != m_texEyeCurrent)
		{
			GUI.DrawTexture(m_rMonEyeRect, m_texEyeCurrent);
		}
		GUI.color = Color.white;
		GUI.matrix = mtxOri;

		// The cup front is drawn after the body so it covers the body's lower part.
		if(null != m_texCupCurrent)		GUI.DrawTexture(m_rCupRect, m_texCupCurrent);

		// Hearts, count and growth icons are hidden once sold and while a level-up background
		// shows.
		if(!m_bIsSell && 0 > m_iLevelUpTexIndex)
		{
			//heart
			DrawHeart();
			
			//value
			if(null != m_lCountBg)	m_lCountBg.Draw();
			
			if(null != m_lCount)
			{
				// The group's width clips the label, so only the filled fraction of it is visible.
				GUI.BeginGroup(m_rCountCurrent);
				
				m_lCount.Draw();
				
				GUI.EndGroup();
				
			}
			
			//icon
			if(null != m_lCountIconEgg)	m_lCountIconEgg.Draw();
			if(null != m_lCountIconKid)	m_lCountIconKid.Draw();
			if(null != m_lCountIconAdult)	m_lCountIconAdult.Draw();
			if(null != m_lCountIconFinish)	m_lCountIconFinish.Draw();
			
		}
		
		foreach(EffectTexture et in queueHeartBurst)
		{
			et.Draw();
		}
		DrawBigHeart();
	}
	
	/// <summary>
	/// Forwards the button click to the monster only after start and only in the resting or grow
	/// states.
	/// </summary>
	private void OnButtonClick(EventArgs e)
	{
		if(!m_bIsStart)		return;
		
		switch(m_eHitState)
		{
		case eHitState.NORMAL:
		case eHitState.IDLE:
		case eHitState.GROW:
		case eHitState.RECOVER:
			
			m_monster.Click();
			break;
		}
	}
	
	/// <summary>
	/// Handles a click reported by the monster: spawns a heart, sometimes a big heart, resets
	/// sizes, counts clicks and refreshes the fill bar.
	/// </summary>
	private void OnClick()
	{		
		Vector2 vRect = Input.mousePosition;
		if(m_bIsLeft)
			vRect.x = 0.5f * Screen.width - 0.1f * Screen.height;
		else
			vRect.x = 0.5f * Screen.width + 0.1f * Screen.height;
		vRect.y = 0.6f * Screen.height;
		// Both coordinates of the mouse position are overwritten; on a 1920x1080 screen a
		// left-side heart starts at (852, 648).
		m_queueHeart.Enqueue(new Heart(new Rect(vRect.x, vRect.y, m_rHeart.height, m_rHeart.height)));
		
		// Outside the three egg stages, each click has a 1-in-30 chance to launch a big heart of
		// 1.5 to 2 times m_rBigHeart's height; it flies the opposite way to m_bIsLeft.
		if(m_monster.GrowthState != eMonsterGrowth.EGG && 
		m_monster.GrowthState != eMonsterGrowth.EGG_1 && 
		m_monster.GrowthState != eMonsterGrowth.EGG_2 && 
		Random.Range(0, 30) == 0)
		{
			float fTmp = m_rBigHeart.height * Random.Range(1.5f, 2f);
			m_queueBigHeart.Enqueue(new CBigHeart(new Rect(0.5f * Screen.width + 0.1f * Screen.height, 0.7f * Screen.height, fTmp, fTmp), m_styleTransparent, !m_bIsLeft,OnPop));
		}
		
		// Snaps m_rCurrent to rest and resets the deadline, so the grow handling below sets a
		// fresh one.
		UpdateSize();
		
		m_iCurrentClickCount++;
		// Every third click starts GROW from a resting state or, during GROW, pushes its deadline
		// back a full interval.
		if(m_iCurrentClickCount >= 3)
		{
			m_iCurrentClickCount = 0;
			
			//idle
			switch(m_eHitState)
			{
			case eHitState.NORMAL:
			case eHitState.IDLE:
			case eHitState.RECOVER:
				m_eHitState = eHitState.GROW;
				m_fEndTime = Time.time + m_fGrowInterval;
				break;
			case eHitState.GROW:
				m_fEndTime = Time.time + m_fGrowInterval;
				break;
			}
		}
		
		UpdateCount();
	}
	
	/// <summary>
	/// A label 300 pixels wide at Percent 0.4 shows 120 pixels of fill.
	/// </summary>
	private void UpdateCount()
	{
		m_rCountCurrent.width = m_lCount.Rect.width * m_monster.Percent;		
	}
	
	/// <summary>
	/// Handles a stage change: plays the level-up sound outside the egg stages, recomputes sizes,
	/// starts the level-up flash and refreshes the count, textures and eyes.
	/// </summary>
	private void OnLevelUp()
	{
		if(m_monster.GrowthState != eMonsterGrowth.EGG && 
		m_monster.GrowthState != eMonsterGrowth.EGG_1 && 
		m_monster.GrowthState != eMonsterGrowth.EGG_2)
		{
			m_fPlayClickTime = Time.time + AudioManager.GetClipLength(eAudioName.LEVEL_UP);
			AudioManager.Play(eAudioName.LEVEL_UP);
		}
		
		ResizeMonster();
		
		UpdateSize();
		
		// The flash is skipped for the egg stages and CHILD.
		if(m_monster.GrowthState != eMonsterGrowth.EGG && 
		m_monster.GrowthState != eMonsterGrowth.EGG_1 && 
		m_monster.GrowthState != eMonsterGrowth.EGG_2 &&
		m_monster.GrowthState != eMonsterGrowth.CHILD)
		{
			m_fEndTime = m_fLevelUpGrowInterval + Time.time;
			m_eHitState = eHitState.LEVEL_UP_GROW;
			
			m_iLevelUpTexIndex = 0;
			
			m_cLvlUp = new Color(1f, 1f, 1f, 0.2f);
		}
		
		UpdateCount();
		InitTexture();
		UpdateEye();
	}
	/// <summary>
	/// Derives the stage's base rect from the growth data ratios scaled by 0.6 of the screen height
	/// and moved down by 0.3 of it, then sizes the cup and the level-up and start-child rects from
	/// that rect.
	/// </summary>
	private void ResizeMonster()
	{
		Dictionary<string, GUIData> dData = GUIManager.GetData(eGUIName.MONSTER_RECT);
		
		MonsterGrowthData data = m_monster.GetCurrentGrowthData();
		
		m_rOri = Tools.RectMultiplyRatio(data.rRatio, 0.6f*Screen.height);
		m_rOri.y += 0.3f * Screen.height;
		m_rMonEyeRectOri = data.rEyeRatio;
		
		
		Rect rRatioCup = Tools.RectMultiplyRatio(data.rCupRatio, m_rOri.width, m_rOri.height);
		
		// The cup is scaled by NextLevelSize with its bottom kept in place; a 100 pixel cup at 0.8
		// becomes 80 pixels and the body drops by the 20 pixel offset.
		m_rCupRect.width 	= rRatioCup.width * m_monster.NextLevelSize;	
		m_rCupRect.height 	= rRatioCup.height * m_monster.NextLevelSize;
		m_fCupOffset = rRatioCup.height - m_rCupRect.height;
	
		m_rCupRect.x 		= 0.5f*(Screen.width - m_rCupRect.width);
		m_rCupRect.y 		= 0.2f*Screen.height + rRatioCup.y + rRatioCup.height - m_rCupRect.height;
					
		
		m_rOri.y += m_fCupOffset;

		
		m_rOriGrow = Tools.RectMultiplyRatio(dData["monGrow"].oriRect, m_rOri.width, m_rOri.height);	
		m_rOriIdle = Tools.RectMultiplyRatio(dData["monIdle"].oriRect, m_rOri.width, m_rOri.height);	
		
		m_rLevelUpGrow = Tools.RectMultiplyRatio(dData["lvlUp"].oriRect, m_rOri.width * m_monster.Size, m_rOri.height * m_monster.Size);
		
		m_rLevelUpGrow.x = 0.5f*(Screen.width - m_rLevelUpGrow.width);		
		// Centred horizontally; vertically it takes the lower of screen-centred or bottom-aligned
		// with m_rOri, since GUI y grows downward.
		m_rLevelUpGrow.y = Mathf.Max(0.5f*(Screen.height - m_rLevelUpGrow.height), m_rOri.y + m_rOri.height - m_rLevelUpGrow.height);
	
		
		// 1.1 times as wide and half as tall as the level-up rect, sharing its bottom centre.
		m_rStartChildReady.width = m_rLevelUpGrow.width * 1.1f;	
		m_rStartChildReady.height = m_rLevelUpGrow.height * 0.5f;
		m_rStartChildReady.x = m_rLevelUpGrow.x + (0.5f)*(m_rLevelUpGrow.width - m_rStartChildReady.width);		
		m_rStartChildReady.y = m_rLevelUpGrow.y + (m_rLevelUpGrow.height - m_rStartChildReady.height);
		
		
	}
	
	/// <summary>
	/// Recomputes the resting rect and every animation target from m_rOri and the monster's Size,
	/// and snaps m_rCurrent to rest.
	/// </summary>
	private void UpdateSize()
	{
		m_fEndTime = Time.time;
		
		m_rCurrentOri.width = m_rOri.width * m_monster.Size;	
		m_rCurrentOri.height = m_rOri.height * m_monster.Size;	

		m_rCurrentOri.x = 0.5f*(Screen.width - m_rCurrentOri.width);		
		// Bottom-aligned: Size 0.5 on a 400 pixel base gives a 200 pixel body whose top is 200
		// pixels lower than the full-size one.
		m_rCurrentOri.y = m_fCupOffset + 0.2f*Screen.height + (m_rOri.height - m_rCurrentOri.height);
			
		m_rCurrent = m_rCurrentOri;
		
		m_rGrow.width = m_rOriGrow.width * m_monster.Size;	
		m_rGrow.height = m_rOriGrow.height * m_monster.Size;	

		m_rGrow.x = 0.5f*(Screen.width - m_rOriGrow.width);		
		m_rGrow.y = m_rCurrentOri.y + m_rCurrentOri.height - m_rGrow.height;
		
		m_rIdle.width = m_rOriIdle.width * m_monster.Size;	
		m_rIdle.height = m_rOriIdle.height * m_monster.Size;	

		m_rIdle.x = 0.5f*(Screen.width - m_rIdle.width);		
		m_rIdle.y = m_rCurrentOri.y + m_rCurrentOri.height - m_rIdle.height;
		
		//switch
		m_rSwitchReady.width = m_rCurrentOri.width * 1.05f;	
		// The switch rects squash or stretch the resting rect by 5%; the up rect starts at
		// m_rOri's top and the down rect ends 10% of the screen height above its bottom.
		m_rSwitchReady.height = m_rCurrentOri.height * 0.95f;
		m_rSwitchReady.x = 0.5f*(Screen.width - m_rSwitchReady.width);		
		m_rSwitchReady.y = m_rOri.y + m_rOri.height - m_rSwitchReady.height;
		
		m_rSwitchUp.width = m_rCurrentOri.width * 0.95f;	
		m_rSwitchUp.height = m_rCurrentOri.height * 1.05f;
		m_rSwitchUp.x = 0.5f*(Screen.width - m_rSwitchUp.width);		
		m_rSwitchUp.y = m_rOri.y;
		
		m_rSwitchDown.width = m_rCurrentOri.width * 1.05f;	
		m_rSwitchDown.height = m_rCurrentOri.height * 0.95f;
		m_rSwitchDown.x = 0.5f*(Screen.width - m_rSwitchDown.width);		
		m_rSwitchDown.y = m_rOri.y + m_rOri.height - m_rSwitchDown.height - Screen.height * 0.1f;
	
		//rotate
		m_vRotateCenter.x = m_rCurrent.x + 0.5f * m_rCurrent.width;
		// Rotation pivot is the bottom centre of the body.
		m_vRotateCenter.y = m_rCurrent.y + m_rCurrent.height;
	}
	
	/// <summary>
	/// Marks the monster sold, freezes the state machine in FINISH and pops every remaining big
	/// heart.
	/// </summary>
	public void OnFinish()
	{
		m_bIsSell = true;
		m_eHitState = eHitState.FINISH;		
		
		// Each OnPop call removes one heart, so the loop ends; three hearts left cut the count by
		// 45 in total.
		while(m_queueBigHeart.Count > 0)
		{
			OnPop();
		}
	}
	
	private void DrawHeart()
	{
		foreach(Heart h in m_queueHeart)
		{
			h.Draw(m_texHeart);
		}
	}
	/// <summary>
	/// At most one heart leaves per frame, because dequeuing inside the foreach must be followed by
	/// break; all hearts share a one-second life, so the first expired one found is the head.
	/// </summary>
	private void UpdateHeart()
	{
		if(m_queueHeart == null) return;
		
		foreach(Heart h in m_queueHeart)
		{
			if(Time.time > h.fEndTime)
			{
				m_queueHeart.Dequeue();
				break;
			}
			else
			{
				h.Update();
			}
		}
	}
	
	/// <summary>
	/// Draws from a copy, since a click pops its heart out of the queue.
	/// </summary>
	private void DrawBigHeart()
	{
		foreach(CBigHeart h in m_queueBigHeart.ToArray())
		{
			h.Draw(m_texHeart);
		}
	}
	/// <summary>
	/// Moves the big hearts; only OnPop removes them.
	/// </summary>
	private void UpdateBigHeart()
	{
		if(m_queueBigHeart == null) return;
		
		foreach(CBigHeart h in m_queueBigHeart)
		{
			h.Update();
		}
	}
	
	/// <summary>
	/// Only in the resting and grow states, wheel input sways the creature, clicks the button once
	/// per accumulated unit and tints it; when sold the angle resets to 0.
	/// </summary>
	public void UpdateWheel(float fRate)
	{
		switch(m_eHitState)
		{
		case eHitState.NORMAL:
		case eHitState.IDLE:
		case eHitState.GROW:
		case eHitState.RECOVER:
			break;
		default:
			return;
		}
		
		if(!m_bIsSell)
		{
			if(m_bRightRotate)
			{
				// With fRate 1 the angle moves 0.2 degrees per call, taking 10 calls from 0 to 2
				// before turning.
				m_fAngle += fRate * 0.2f;
				if(m_fAngle >= 2)
				{
					m_bRightRotate = false;
				}
			}
			else
			{
				m_fAngle -= fRate * 0.2f;
				
				if(m_fAngle <= -2)
				{
					m_bRightRotate = true;
				}
			}
			
			if(m_bIsStart)
			{
				// With fRate 1 the button is clicked every 10 calls.
				m_fCurrentWheel += fRate * 0.1f;
				if(m_fCurrentWheel >= 1f)
				{
					m_fCurrentWheel-=1;
					m_btnMonster.Click();
				}	
				
				if(!m_bIsBirth)
				{					
					float fRatio = fRate;
					// Blue and green ease toward 1 at fRate 0 and 0.7 at fRate 1 or more, smoothed
					// by 10 times the frame time.
					m_color.b = m_color.g = Mathf.Lerp(m_color.b, Mathf.Lerp(1f, 0.7f, fRatio), 10f * Time.deltaTime);
				}
			}
					
		}
		else
		{
			m_fAngle = 0f;
		}
	}
	
	public override void EndUI()
	{		
	}
		
	/// <summary>
	/// Runs SWITCH_READY, SWITCH_UP, SWITCH_DOWN, then RECOVER: 0.1 + 0.3 + 0.2 + 0.07 seconds
	/// before NORMAL.
	/// </summary>
	public void StartSwitchMonster()
	{
		m_eHitState = eHitState.SWITCH_READY;
		m_fEndTime = Time.time + m_fSwitchReadyInterval;
	}
	
	/// <summary>
	/// Disables input and starts BIRTH_GROW, which enters BIRTH after m_fLevelUpGrowInterval and
	/// stays there.
	/// </summary>
	public void OnBirth()
	{		
		m_color = Color.white;
		
		m_bIsBirth = true;
		
		m_iLevelUpTexIndex = 0;
			
		m_cLvlUp = new Color(1f, 1f, 1f, 0.2f);
		
		m_cLight = new Color(1f, 1f, 1f, 0f);
		
		//start		
		m_bIsStart = false;
		
		m_eHitState = eHitState.BIRTH_GROW;
		m_fEndTime = m_fLevelUpGrowInterval + Time.time;
	}
	
	/// <summary>
	/// Runs READY for m_fStartChildReadyInterval, then BURST, which calls OnLevelUp and enables
	/// input, then DOWN until EndStartChild.
	/// </summary>
	public void StartChild()
	{		
		m_eHitState = eHitState.START_CHILD_READY;
		m_fEndTime = Time.time + m_fStartChildReadyInterval;
	}
	
	public void EndStartChild()
	{
		m_fEndTime = Time.time + m_fRecorverInterval;
		m_eHitState = eHitState.RECOVER;
	}
	
	/// <summary>
	/// Destroys the loader component and each widget created in Init.
	/// </summary>
	public override void DestroyUI()
	{
		Object.Destroy(m_loader);
		if(m_btnMonster != null)	m_btnMonster.DestroyUtil();
		
		if(m_lCount != null)	m_lCount.DestroyUtil();
		if(m_lCountBg != null)	m_lCountBg.DestroyUtil();
		if(m_lCountIconEgg != null)	m_lCountIconEgg.DestroyUtil();
		if(m_lCountIconKid != null)	m_lCountIconKid.DestroyUtil();
		if(m_lCountIconAdult != null)	m_lCountIconAdult.DestroyUtil();
		if(m_lCountIconFinish != null)	m_lCountIconFinish.DestroyUtil();
	}
	
	/// <summary>
	/// Removes the heart marked POP, or the oldest when none is marked, plays the level-up sound,
	/// drops null entries at the head of the burst queue and cuts the monster by 15.
	/// </summary>
	public void OnPop()
	{
		if(m_queueBigHeart.Count > 0)
		{
			// The clicked heart is marked POP and leaves the queue; with none marked, the head does.
			ArrayList hearts = new ArrayList(m_queueBigHeart);
			// A Queue cannot remove from the middle, so it is copied to a list and rebuilt in the
			// same order without the chosen heart.
			CBigHeart bigHeart = hearts[0] as CBigHeart;
			foreach(CBigHeart h in hearts) if(h.m_eState == CBigHeart.eState.POP) bigHeart = h;
			hearts.Remove(bigHeart);
			m_queueBigHeart = new Queue(hearts);
			if(bigHeart != null)
			{
				AudioManager.Play(eAudioName.LEVEL_UP);
				
				while(queueHeartBurst.Count > 0 && null == queueHeartBurst.Peek())
				{
					queueHeartBurst.Dequeue();
				}
				
				m_monster.Cut(15);
				UpdateCount();
			}
		}
	}
	
	/// <summary>
	/// Carries the Monster into Init.
	/// </summary>
	public class CMonsterInitData : CInitData
	{
		public Monster mon;
		public CMonsterInitData(Monster monTmp)
		{
			mon = monTmp;
		}
	}
	
	/// <summary>
	/// A small heart that fades over its lifetime while drifting toward the horizontal centre and
	/// 10% of the screen height.
	/// </summary>
	private class Heart
	{
		public float fEndInterval = 1f;
		public Color color;
		public float fEndTime;

		public float fRange;

		public float fOriY;
		public float fTargetY;
		
		public Heart(Rect rClick, float fTime = 1f)
		{
			fEndInterval = fTime;
			fEndTime = Time.time + fEndInterval;
			rRect = rClick;
			color = Color.white;
			
			fRange = rRect.width * 8f;
			
			fOriY = rRect.y;
			fTargetY = 0.1f*Screen.height;
		}
		
		public Rect rRect;
		
		public void Draw(Texture2D tex)
		{
			GUI.color = color;
			if(null != tex)
			{
				GUI.DrawTexture(rRect, tex);
			}
			GUI.color = Color.white;
		}
		
		public void Update()
		{
			// Ratio falls from 1 to 0 over the lifetime, so alpha goes from opaque to clear.
			float fRatio = (fEndTime - Time.time)/fEndInterval;
			color.a = Mathf.Lerp(0f, 1f, fRatio);
			
			// Lerping from the current position each frame closes a fixed share of the gap, easing
			// in.
			rRect.x = Mathf.Lerp(rRect.x, 0.5f * Screen.width, 5f * Time.deltaTime);
			rRect.y = Mathf.Lerp(rRect.y, fTargetY, 5f * Time.deltaTime);
		}
	}
	
	/// <summary>
	/// A clickable heart that flies under gravity until it lands, then waits; clicking marks it POP
	/// and calls onPop.
	/// </summary>
	private class CBigHeart
	{
		private const float fEndInterval = 1f;
		public enum eState
		{
			FLY,
			IDLE,
			POP,
		}
		
		public OnPop onPop;
		
		public eState m_eState;
		
		public Color color;
		public float fEndTime;

		public float fTargetY;
		
		//fly
		public Rect rRect, rOriRect;
		public float fGravity;		
		public Vector2 vSpeed;
		
		private GUIStyle style;
		
		public CBigHeart(Rect rClick, GUIStyle transStyle, bool bIsLeft, OnPop pop)
		{
			onPop = pop;
			
			// The heart's bottom lands at 90% of the screen height.
			float fHalfRange = Screen.height * 0.9f;
			
			m_eState = eState.FLY;
			
			style = transStyle;
			
			//controller
			if(bIsLeft)
			{
				vSpeed.x = -Screen.height * Random.Range(0.6f, 0.8f);
			}
			else
			{
				vSpeed.x = Screen.height * Random.Range(0.6f, 0.8f);
			}
			
			fTargetY = fHalfRange - rClick.height;
			
			fGravity = Screen.height * 1.2f;
			
			// On a 1000 pixel screen an upward speed of 700 against gravity of 1200 peaks after
			// about 0.58 seconds, roughly 204 pixels up.
			vSpeed.y = -Screen.height * Random.Range(0.6f, 0.8f);
			
			fEndTime = Time.time + fEndInterval;
			rRect = rOriRect = rClick;
			color = Color.white;
			
		}
		
		public delegate void OnPop();
		
		public void Draw(Texture2D tex)
		{
			GUI.color = color;
			if(null != tex)
			{
				// An empty button in the transparent style is an invisible hit area; POP is set
				// before onPop so OnPop picks this heart.
				if(GUI.Button(rRect, string.Empty, style))
				{
					m_eState = eState.POP;
					if(onPop != null)
					{
						onPop();
					}
					else
					{
						Debug.Log("on pop null");
					}
				}
				GUI.DrawTexture(rRect, tex);
			}
			GUI.color = Color.white;
		}
		
		public void Update()
		{
			switch(m_eState)
			{
			case eState.FLY:
				
				rRect.x += vSpeed.x * Time.deltaTime;
				vSpeed.x = Mathf.Lerp(vSpeed.x, 0, 1.5f * Time.deltaTime);
				
				rRect.y += vSpeed.y * Time.deltaTime;
				vSpeed.y += fGravity * Time.deltaTime;
				
				// Clamps to the landing line and switches to IDLE, where it stays.
				if(rRect.y > fTargetY)
				{
					Debug.LogError(m_eState);
					rRect.y = fTargetY;
					m_eState = eState.IDLE;
				}
				
				break;
			case eState.IDLE:
				break;
			case eState.POP:
				break;
			}
		}
	}
}
