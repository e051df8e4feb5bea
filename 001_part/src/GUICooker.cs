/*
 * Animates a cook figure with CCookerState objects kept in a seven-slot array, using eCookerState
 * values directly as slot indices; Init fills slots 0 and 2 to 6. Textures arrive asynchronously
 * through TextureLoader callbacks, each storing its texture in the matching state's arTex. Each
 * frame, Update advances the current state, or slot 6 during the one-second hurray window after a
 * level-up, passing the wheel rate and half the monster width; OnGUI draws that same state. States
 * request transitions through m_onChangeState, which routes to ChangeState, and the monster's
 * level-up callback slot 1 routes to OnLevelUp.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUICooker : GUIBase
{
	public GUICooker()
	{
	}

	/// <summary>
	/// data must be a CCookerInitData, or null with m_mon already set, because the monster's growth
	/// state is read below.
	/// </summary>
	public override IEnumerator Init(GUIBase.CInitData data)
	{
		if (data != null)
		{
			this.m_mon = (data as GUICooker.CCookerInitData).mon;
		}
		this.m_rGroup = new Rect(0.5f * Screen.width - 0.35f * Screen.height, 0.4f * Screen.height, 0.3f * Screen.height, 0.5f * Screen.height);
		this.m_loader = base.gameObject.AddComponent<TextureLoader>();
		this.arState = new CCookerState[7];
		this.arState[0] = new CNormalState();
		this.arState[0].m_eCurrentGrowth = this.m_mon.GrowthState;
		this.arState[0].m_onChangeState = new CCookerState.OnChangeState(this.ChangeState);
		this.arState[0].arTex = new Texture2D[1];
		this.m_loader.CoroutineGetTexture(eResourceType.GUI_TEXTURE, "lc09", new TextureLoader.SetIndexedTexture(this.SetNormalTexture), 0);
		this.arState[6] = new CHurrayState();
		this.arState[6].m_eCurrentGrowth = this.m_mon.GrowthState;
		this.arState[6].m_onChangeState = new CCookerState.OnChangeState(this.ChangeState);
		this.arState[6].arTex = new Texture2D[2];
		this.m_loader.CoroutineGetTexture(eResourceType.GUI_TEXTURE, "lc09", new TextureLoader.SetIndexedTexture(this.SetHurrayTexture), 0);
		this.m_loader.CoroutineGetTexture(eResourceType.GUI_TEXTURE, "lc10", new TextureLoader.SetIndexedTexture(this.SetHurrayTexture), 1);
		this.arState[2] = new CWaveState();
		this.arState[2].m_onChangeState = new CCookerState.OnChangeState(this.ChangeState);
		this.arState[2].arTex = new Texture2D[2];
		this.m_loader.CoroutineGetTexture(eResourceType.GUI_TEXTURE, "lc01", new TextureLoader.SetIndexedTexture(this.SetWaveTexture), 0);
		this.m_loader.CoroutineGetTexture(eResourceType.GUI_TEXTURE, "lc02", new TextureLoader.SetIndexedTexture(this.SetWaveTexture), 1);
		this.arState[3] = new CWaveHardState();
		this.arState[3].m_onChangeState = new CCookerState.OnChangeState(this.ChangeState);
		this.arState[3].arTex = new Texture2D[2];
		this.m_loader.CoroutineGetTexture(eResourceType.GUI_TEXTURE, "lc03", new TextureLoader.SetIndexedTexture(this.SetWaveHardTexture), 0);
		this.m_loader.CoroutineGetTexture(eResourceType.GUI_TEXTURE, "lc04", new TextureLoader.SetIndexedTexture(this.SetWaveHardTexture), 1);
		this.arState[4] = new CSpoonState();
		this.arState[4].m_onChangeState = new CCookerState.OnChangeState(this.ChangeState);
		this.arState[4].arTex = new Texture2D[2];
		this.m_loader.CoroutineGetTexture(eResourceType.GUI_TEXTURE, "lc05", new TextureLoader.SetIndexedTexture(this.SetSpoonTexture), 0);
		this.m_loader.CoroutineGetTexture(eResourceType.GUI_TEXTURE, "lc06", new TextureLoader.SetIndexedTexture(this.SetSpoonTexture), 1);
		this.arState[5] = new CSpoonHardState();
		this.arState[5].m_onChangeState = new CCookerState.OnChangeState(this.ChangeState);
		this.arState[5].arTex = new Texture2D[2];
		this.m_loader.CoroutineGetTexture(eResourceType.GUI_TEXTURE, "lc07", new TextureLoader.SetIndexedTexture(this.SetSpoonHardTexture), 0);
		this.m_loader.CoroutineGetTexture(eResourceType.GUI_TEXTURE, "lc08", new TextureLoader.SetIndexedTexture(this.SetSpoonHardTexture), 1);
		// Replaces whatever handler was in slot 1 of the monster's level-up callbacks.
		this.m_mon.m_arOnLevelUp[1] = new Monster.OnEvent(this.OnLevelUp);
		yield break;
	}

	/// <summary>
	/// Resets directly to slot 0 without calling ChangeState, so no timer is set and no facing side
	/// is carried over.
	/// </summary>
	public override void StartUI(GUIBase.CStartData data)
	{
		this.iCurrentState = 0;
	}

	/// <summary>
	/// iIndex is the index passed to CoroutineGetTexture, so "lc09" and "lc10" land in slots 0 and
	/// 1 of the hurray state.
	/// </summary>
	private void SetNormalTexture(Texture2D tex, int iIndex)
	{
		this.arState[0].arTex[iIndex] = tex;
	}

	private void SetHurrayTexture(Texture2D tex, int iIndex)
	{
		this.arState[6].arTex[iIndex] = tex;
	}

	private void SetWaveTexture(Texture2D tex, int iIndex)
	{
		this.arState[2].arTex[iIndex] = tex;
	}

	private void SetWaveHardTexture(Texture2D tex, int iIndex)
	{
		this.arState[3].arTex[iIndex] = tex;
	}

	private void SetSpoonTexture(Texture2D tex, int iIndex)
	{
		this.arState[4].arTex[iIndex] = tex;
	}

	private void SetSpoonHardTexture(Texture2D tex, int iIndex)
	{
		this.arState[5].arTex[iIndex] = tex;
	}

	private void Update()
	{
		// While the hurray flag is set it overrides the current state until m_fHurrayEndTime
		// passes. iCurrentState is not touched, so the previous state resumes afterwards.
		if (this.m_bIsHurray)
		{
			if (Time.time > this.m_fHurrayEndTime)
			{
				this.m_bIsHurray = false;
			}
			else
			{
				this.arState[6].Update(this.m_fCurrentWheel, this.m_fMonsterWidth * 0.5f);
			}
		}
		else if (this.arState != null && this.arState[this.iCurrentState] != null)
		{
			this.arState[this.iCurrentState].Update(this.m_fCurrentWheel, this.m_fMonsterWidth * 0.5f);
		}
	}

	public void OnBirth()
	{
		this.m_bIsStart = false;
		this.ChangeState(eCookerState.HURRAY);
	}

	public void StartChild()
	{
		// Turns on the wheel rate, switches to the normal state and tells that state the monster
		// is now a child.
		this.m_bIsStart = true;
		this.ChangeState(eCookerState.NORMAL);
		this.arState[0].OnLevelUp(eMonsterGrowth.CHILD);
	}

	public override void OnGUI()
	{
		GUI.BeginGroup(this.m_rWindow);
		GUI.depth = 6;
		if (this.m_bIsHurray)
		{
			this.arState[6].Draw();
		}
		else if (this.arState != null && this.arState[this.iCurrentState] != null)
		{
			this.arState[this.iCurrentState].Draw();
		}
		this.SetGUIFocus();
		GUI.EndGroup();
	}

	/// <summary>
	/// Until StartChild or StartClick(true) runs, the rate is forced to 0, so SetRate(0.8) stores
	/// 0.
	/// </summary>
	public void SetRate(float fRate)
	{
		if (this.m_bIsStart)
		{
			this.m_fCurrentWheel = fRate;
		}
		else
		{
			this.m_fCurrentWheel = 0f;
		}
	}

	/// <summary>
	/// The new state gets a fresh timer from its own start interval, inherits the previous state's
	/// facing side and the monster's growth, and Update runs at once so it advances in the same
	/// frame.
	/// </summary>
	private void ChangeState(eCookerState eStateTmp)
	{
		Debug.LogError("change " + eStateTmp);
		int iLast = this.iCurrentState;
		this.iCurrentState = (int)eStateTmp;
		this.arState[this.iCurrentState].fNextLeftTime = Time.time + this.arState[this.iCurrentState].fNextLeftIntervalStart;
		this.arState[this.iCurrentState].bIsLeft = this.arState[iLast].bIsLeft;
		this.arState[this.iCurrentState].m_eCurrentGrowth = this.m_mon.GrowthState;
		this.Update();
	}

	public void OnFinish()
	{
		// After the switch, the hurray state's bIsLeft is cleared, overriding the facing side it
		// inherited.
		this.ChangeState(eCookerState.HURRAY);
		this.arState[6].bIsLeft = false;
	}

	private void OnLevelUp()
	{
		if (this.arState != null && this.arState[this.iCurrentState] != null && this.m_mon != null)
		{
			// Only non-egg growth states start the one-second hurray window; for eggs the states
			// are updated without it.
			if (this.m_mon.GrowthState != eMonsterGrowth.EGG && this.m_mon.GrowthState != eMonsterGrowth.EGG_1 && this.m_mon.GrowthState != eMonsterGrowth.EGG_2)
			{
				this.m_bIsHurray = true;
				this.m_fHurrayEndTime = Time.time + 1f;
			}
			Debug.LogError(this.iCurrentState + " " + this.m_mon.GrowthState);
			// The normal and hurray states always receive the new growth. The current state is
			// told as well, which repeats the call when it is one of those two.
			this.arState[0].OnLevelUp(this.m_mon.GrowthState);
			this.arState[6].OnLevelUp(this.m_mon.GrowthState);
			this.arState[this.iCurrentState].OnLevelUp(this.m_mon.GrowthState);
		}
	}

	public override void EndUI()
	{
		base.enabled = false;
	}

	public override void DestroyUI()
	{
	}

	/// <summary>
	/// Returns false when the current slot is out of range or empty.
	/// </summary>
	public bool IsLeft
	{
		get
		{
			if (this.arState != null && this.iCurrentState < this.arState.Length && this.arState[this.iCurrentState] != null)
			{
				return this.arState[this.iCurrentState].bIsLeft;
			}
			return false;
		}
	}

	/// <summary>
	/// Horizontal center of the rect on the side the figure faces: with bIsLeft set and
	/// rCurrentLeft at x 100 with width 40, it returns 120. It returns 0 when no state is
	/// available.
	/// </summary>
	public float CenterX
	{
		get
		{
			if (this.arState != null && this.iCurrentState < this.arState.Length && this.arState[this.iCurrentState] != null)
			{
				if (this.arState[this.iCurrentState].bIsLeft)
				{
					return this.arState[this.iCurrentState].rCurrentLeft.x + 0.5f * this.arState[this.iCurrentState].rCurrentLeft.width;
				}
				return this.arState[this.iCurrentState].rCurrentRight.x + 0.5f * this.arState[this.iCurrentState].rCurrentRight.width;
			}
			else
			{
				return 0f;
			}
		}
	}

	/// <summary>
	/// Rebinds to the main player's current monster, rehooks its level-up slot 1 and resets to slot
	/// 0 without ChangeState. It then syncs the growth of the normal and hurray states.
	/// </summary>
	public void StartClick(bool bIsStart)
	{
		this.m_mon = Main.m_mainPlayer.GetCurrentMonster();
		this.m_mon.m_arOnLevelUp[1] = new Monster.OnEvent(this.OnLevelUp);
		this.m_bIsStart = bIsStart;
		this.iCurrentState = 0;
		this.arState[0].OnLevelUp(this.m_mon.GrowthState);
		this.arState[6].OnLevelUp(this.m_mon.GrowthState);
	}

	private bool m_bIsStart;

	private Rect m_rGroup;

	private Rect m_rCurrent;

	private TextureLoader m_loader;

	private CCookerState[] arState;

	public int iCurrentState;

	public int iLastState;

	public bool m_bIsHurray;

	public float m_fHurrayEndTime;

	private float m_fCurrentWheel;

	/// <summary>
	/// Half of this width goes to every state update.
	/// </summary>
	public float m_fMonsterWidth;

	public GUIMonster.eHitState m_eMonsterState;

	private Monster m_mon;

	private bool m_bLeft = true;

	public class CCookerInitData : GUIBase.CInitData
	{
		public Monster mon;
	}
}
