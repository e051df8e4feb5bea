/*
 * Draws one plate label in a full-screen group: "pan" until OnBirth and again after ReBirth, and
 * "dish" after OnBirth. The group starts one screen width to the left, so the label stays off
 * screen until m_rWindow.x changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUIDish : GUIBase
{
	public GUIDish()
	{
	}

	public override IEnumerator Init(GUIBase.CInitData data)
	{
		this.m_rWindow.x = -Screen.width;
		this.m_rWindow.width = Screen.width;
		this.m_rWindow.height = Screen.height;
		Debug.LogError("init dish");
		Dictionary<string, GUIData> dData = GUIManager.GetData(eGUIName.DISH);
		this.m_loader = base.gameObject.AddComponent<TextureLoader>();
		this.m_arlDish = new GUIUtilLabel[2];
		this.m_arlDish[0] = new GUIUtilLabel(dData["pan"], this.m_loader, false);
		this.m_arlDish[1] = new GUIUtilLabel(dData["dish"], this.m_loader, false);
		while (this.m_loader.m_bIsLoading)
		{
			yield return false;
		}
		yield break;
	}

	public override void StartUI(GUIBase.CStartData data)
	{
	}

	public void OnBirth()
	{
		// Index 1 is the "dish" label and 0 is "pan", matching the order in which Init fills
		// m_arlDish.
		this.m_iCurrentDish = 1;
	}

	public void ReBirth()
	{
		this.m_iCurrentDish = 0;
	}

	public override void OnGUI()
	{
		GUI.BeginGroup(this.m_rWindow);
		GUI.depth = 10;
		// The array is null until Init creates the labels, and m_iCurrentDish must stay 0 or 1.
		if (this.m_arlDish != null)
		{
			this.m_arlDish[this.m_iCurrentDish].Draw();
		}
		this.SetGUIFocus();
		GUI.EndGroup();
	}

	public override void EndUI()
	{
		base.enabled = false;
	}

	public override void DestroyUI()
	{
		UnityEngine.Object.Destroy(this.m_loader);
		this.m_loader = null;
	}

	private TextureLoader m_loader;

	private int m_iCurrentDish;

	private GUIUtilLabel[] m_arlDish;
}
