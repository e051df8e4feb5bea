/*
 * Base class for immediate-mode GUI screens that bike buttons can navigate. Subclasses register
 * their controls by name with RegisterUtil, then call InitUtil to build m_szlistGUIKeys, the
 * navigation order sorted top to bottom and then left to right. CheckBikeInput, polled by a
 * subclass, routes a press to a handler that only moves the hot index. SetGUIFocus, called from
 * OnGUI, commits that index, focuses the control, sets m_currentUtil and draws the selection box.
 * OnMiddlePushed clicks m_currentUtil, and OnDestroy clears the registry before DestroyUI runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class GUIBase : MonoBehaviour
{
	public Rect m_rWindow;
	protected Rect m_rSelection;
	/// <summary>
	/// Index into m_szlistGUIKeys of the focused control. After InitUtil it is -1, meaning none, so
	/// the first SetGUIFocus always sees a change.
	/// </summary>
	protected int m_iCurrentGUI;
	/// <summary>
	/// Requested index, set by the navigation handlers and SetHotFocus; it takes effect only on the
	/// next SetGUIFocus.
	/// </summary>
	protected int m_iHotCurrentGUI;
	protected List<string> m_szlistGUIKeys;
	public abstract IEnumerator Init(GUIBase.CInitData data);

	public abstract void StartUI(GUIBase.CStartData data);

	public abstract void OnGUI();

	public abstract void EndUI();

	public abstract void DestroyUI();

	protected string m_szCurrentGUIKey = string.Empty;

	protected bool m_bIsDrawSelection = true;

	protected bool m_bIsUpdate = true;

	protected Dictionary<string, GUIUtil> m_dUtil;

	protected GUIUtil m_currentUtil;

	/// <summary>
	/// A name that is already taken gets the first free numeric suffix: with "ok" registered, a
	/// second "ok" becomes "ok0" and a third becomes "ok1". If every suffix up to 1000 is taken,
	/// the util is renamed but left out of the registry. A handler is wired only for CLICK with a
	/// non-null onEvent; in every other case the util is just registered.
	/// </summary>
	protected void RegisterUtil(GUIUtil util, eEventType eType, GUIUtil.OnEvent onEvent, eAudioName eSound = eAudioName.CLICK)
	{
		if (util == null)
		{
			return;
		}
		if (this.m_dUtil == null)
		{
			this.m_dUtil = new Dictionary<string, GUIUtil>();
		}
		if (!this.m_dUtil.ContainsKey(util.Name))
		{
			this.m_dUtil.Add(util.Name, util);
		}
		else
		{
			int iSuffix = 0;
			string szName = util.Name + iSuffix;
			while (iSuffix < 1000 && this.m_dUtil.ContainsKey(szName))
			{
				iSuffix++;
				szName = util.Name + iSuffix;
			}
			util.Name = szName;
			if (!this.m_dUtil.ContainsKey(util.Name))
			{
				this.m_dUtil.Add(util.Name, util);
			}
		}
		if (onEvent == null)
		{
			return;
		}
		if (eType != eEventType.CLICK)
		{
			return;
		}
		util.SetOnClick(onEvent, eSound);
	}

	protected void InitUtil()
	{
		if (this.m_szlistGUIKeys == null)
		{
			this.m_szlistGUIKeys = new List<string>();
		}
		else if (this.m_szlistGUIKeys.Count > 0)
		{
			this.m_szlistGUIKeys.Clear();
		}
		List<Vector2> listPosi = new List<Vector2>();
		if (this.m_dUtil == null)
		{
			return;
		}
		// Insertion sort by y, then x. Utils at (10,50), (5,20) and (0,50) end up in the order
		// (5,20), (0,50), (10,50), and an exact tie goes after the existing entry.
		foreach (GUIUtil util in this.m_dUtil.Values)
		{
			if (this.m_szlistGUIKeys.Count == 0)
			{
				listPosi.Add(new Vector2(util.Rect.x, util.Rect.y));
				this.m_szlistGUIKeys.Add(util.Name);
			}
			else
			{
				bool bInserted = false;
				for (int i = 0; i < this.m_szlistGUIKeys.Count; i++)
				{
					if (bInserted)
					{
						Debug.LogError("!");
					}
					if (util.Rect.y < listPosi[i].y)
					{
						listPosi.Insert(i, new Vector2(util.Rect.x, util.Rect.y));
						this.m_szlistGUIKeys.Insert(i, util.Name);
						bInserted = true;
						break;
					}
					if (util.Rect.y == listPosi[i].y && util.Rect.x < listPosi[i].x)
					{
						listPosi.Insert(i, new Vector2(util.Rect.x, util.Rect.y));
						this.m_szlistGUIKeys.Insert(i, util.Name);
						bInserted = true;
						break;
					}
				}
				if (!bInserted)
				{
					listPosi.Add(new Vector2(util.Rect.x, util.Rect.y));
					this.m_szlistGUIKeys.Add(util.Name);
				}
			}
		}
		// Current -1 against hot 0 makes the next SetGUIFocus select the first control in the
		// order.
		this.m_iCurrentGUI = -1;
		this.m_iHotCurrentGUI = 0;
	}

	protected string szControllUtilNew;

	public virtual void EnableBikeInput(bool bEnable)
	{
		this.m_bEnableBikeInput = bEnable;
	}

	/// <summary>
	/// The else-if chain handles at most one button per call, in this priority order, and logs
	/// presses even while bike input is disabled. R_RIGHT acts as confirm and R_DOWN as cancel.
	/// </summary>
	protected virtual void CheckBikeInput()
	{
		if (Main.g_bikeInput.GetButton(eBikeButton.L_UP))
		{
			Debug.Log("L_UP");
			if (this.m_bEnableBikeInput)
			{
				this.OnUpPushed();
			}
		}
		else if (Main.g_bikeInput.GetButton(eBikeButton.R_UP))
		{
			Debug.Log("R_UP");
			if (this.m_bEnableBikeInput)
			{
				this.OnRUpPushed();
			}
		}
		else if (Main.g_bikeInput.GetButton(eBikeButton.L_LEFT))
		{
			Debug.Log("L_LEFT");
			if (this.m_bEnableBikeInput)
			{
				this.OnLeftPushed();
			}
		}
		else if (Main.g_bikeInput.GetButton(eBikeButton.R_LEFT))
		{
			Debug.Log("R_LEFT");
			if (this.m_bEnableBikeInput)
			{
				this.OnRLeftPushed();
			}
		}
		else if (Main.g_bikeInput.GetButton(eBikeButton.R_RIGHT))
		{
			Debug.Log("R_RIGHT");
			if (this.m_bEnableBikeInput)
			{
				this.OnMiddlePushed();
			}
		}
		else if (Main.g_bikeInput.GetButton(eBikeButton.R_DOWN))
		{
			Debug.Log("R_DOWN");
			if (this.m_bEnableBikeInput)
			{
				this.OnCancelPushed();
			}
		}
		else if (Main.g_bikeInput.GetButton(eBikeButton.L_RIGHT))
		{
			Debug.Log("L_RIGHT");
			if (this.m_bEnableBikeInput)
			{
				this.OnRightPushed();
			}
		}
		else if (Main.g_bikeInput.GetButton(eBikeButton.L_DOWN))
		{
			Debug.Log("L_DOWN");
			if (this.m_bEnableBikeInput)
			{
				this.OnDownPushed();
			}
		}
	}

	protected virtual void OnMiddlePushed()
	{
		Debug.Log(this.m_currentUtil);
		if (this.m_currentUtil != null)
		{
			this.m_currentUtil.Click();
		}
	}

	protected virtual void OnRLeftPushed()
	{
	}

	protected virtual void OnCancelPushed()
	{
	}

	/// <summary>
	/// Right and left reuse down and up, so all four buttons step through the same one-dimensional
	/// list.
	/// </summary>
	protected virtual void OnRightPushed()
	{
		this.OnDownPushed();
	}

	protected virtual void OnLeftPushed()
	{
		this.OnUpPushed();
	}

	protected virtual void OnUpPushed()
	{
		if (this.m_szlistGUIKeys == null || this.m_szlistGUIKeys.Count == 0)
		{
			return;
		}
		// Wraps from the first control, or from none (-1), to the last one: with three keys and
		// current 0, hot becomes 2.
		if (this.m_iCurrentGUI <= 0)
		{
			this.m_iHotCurrentGUI = this.m_szlistGUIKeys.Count - 1;
		}
		else
		{
			this.m_iHotCurrentGUI = this.m_iCurrentGUI - 1;
		}
	}

	protected virtual void OnRUpPushed()
	{
	}

	protected virtual void OnDownPushed()
	{
		if (this.m_szlistGUIKeys == null || this.m_szlistGUIKeys.Count == 0)
		{
			return;
		}
		// From the last index this wraps to 0, and from -1 it goes to 0.
		int iNext = this.m_iCurrentGUI + 1;
		if (iNext >= this.m_szlistGUIKeys.Count)
		{
			iNext = 0;
		}
		this.m_iHotCurrentGUI = iNext;
	}

	protected virtual void OnIndexChanged()
	{
	}

	public virtual void SetHotFocus(string szGUIName)
	{
		// A name that is not in the list gives -1 from IndexOf.
		this.m_iHotCurrentGUI = this.m_szlistGUIKeys.IndexOf(szGUIName);
	}

	/// <summary>
	/// Uses GUI calls, so it must run inside OnGUI. The selection box is drawn at the util's rect,
	/// in the coordinates of the caller's current group.
	/// </summary>
	protected void SetGUIFocus()
	{
		if (this.m_szlistGUIKeys == null)
		{
			return;
		}
		if (this.m_iCurrentGUI >= this.m_szlistGUIKeys.Count)
		{
			return;
		}
		if (this.m_iHotCurrentGUI != this.m_iCurrentGUI)
		{
			this.m_iCurrentGUI = this.m_iHotCurrentGUI;
			this.m_szCurrentGUIKey = this.m_szlistGUIKeys[this.m_iCurrentGUI];
			GUI.FocusControl(this.m_szCurrentGUIKey);
			// If the key is not in the registry, m_currentUtil keeps the previously focused util.
			if (this.m_dUtil != null && this.m_dUtil.ContainsKey(this.m_szCurrentGUIKey))
			{
				this.m_currentUtil = this.m_dUtil[this.m_szCurrentGUIKey];
			}
			this.OnIndexChanged();
		}
		if (this.m_bIsDrawSelection && this.m_currentUtil != null)
		{
			if (GUIManager.g_selectionBoxStyle != null)
			{
				GUI.Label(this.m_currentUtil.Rect, string.Empty, GUIManager.g_selectionBoxStyle);
			}
			else
			{
				GUI.Box(this.m_currentUtil.Rect, string.Empty);
			}
		}
	}

	/// <summary>
	/// Unity calls this when the component is destroyed; the shared registry is cleared before the
	/// subclass releases its own resources.
	/// </summary>
	private void OnDestroy()
	{
		if (this.m_dUtil != null)
		{
			this.m_dUtil.Clear();
		}
		this.DestroyUI();
	}

	protected string szControllUtil;

	protected bool m_bEnableBikeInput = true;

	public class CInitData
	{
	}

	public class CStartData
	{
	}
}
