/*
 * Animates a congratulation label. Show fades it in over 2 seconds while it grows from a small
 * rect at the bottom center of its target rect. Hide fades and shrinks it over 0.5 seconds and
 * then disables the component, which stops Update and OnGUI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUICongratulation : GUIBase
{
	public GUICongratulation()
	{
	}

	public override IEnumerator Init(GUIBase.CInitData data)
	{
		Dictionary<string, GUIData> dData = GUIManager.GetData(eGUIName.CONGRATULATION);
		this.m_loader = base.gameObject.AddComponent<TextureLoader>();
		this.m_lCon = new GUIUtilLabel(dData["congra"], this.m_loader, false);
		this.rTarget = this.m_lCon.Rect;
		// The start rect is 10% of the target, centered horizontally and aligned to the bottom:
		// target (100,200,400,100) gives (280,290,40,10).
		this.rStart.width = this.rTarget.width * 0.1f;
		this.rStart.height = this.rTarget.height * 0.1f;
		this.rStart.x = this.rTarget.x + this.rTarget.width * 0.45f;
		this.rStart.y = this.rTarget.y + this.rTarget.height - this.rStart.height;
		// The label stays hidden until Show enables the component.
		base.enabled = false;
		while (this.m_loader.m_bIsLoading)
		{
			yield return false;
		}
		yield break;
	}

	public override void StartUI(GUIBase.CStartData data)
	{
	}

	private GUICongratulation.eState m_eState;

	public void Show()
	{
		this.m_eState = GUICongratulation.eState.FADE_IN;
		this.m_color.a = 0f;
		this.m_fFadeInTime = Time.time + this.m_fFadeInInterval;
		base.enabled = true;
	}

	public void Hide()
	{
		this.m_eState = GUICongratulation.eState.FADE_OUT;
		this.m_fFadeInTime = Time.time + this.m_fFadeOutInterval;
	}

	private void Update()
	{
		switch (this.m_eState)
		{
		case GUICongratulation.eState.FADE_IN:
			// t falls from 1 to 0 as the deadline approaches, so alpha rises from 0 to 1; halfway
			// through the 2-second fade, t is 0.5.
			if (Time.time < this.m_fFadeInTime)
			{
				float t = (this.m_fFadeInTime - Time.time) / this.m_fFadeInInterval;
				this.m_color.a = Mathf.Lerp(1f, 0f, t);
				this.m_lCon.Rect = Tools.LerpRect(this.rTarget, this.rStart, t);
			}
			else
			{
				this.m_eState = GUICongratulation.eState.SHOW;
			}
			break;
		case GUICongratulation.eState.FADE_OUT:
			// m_fFadeInTime is reused as the fade-out deadline. Here alpha equals t, so it falls
			// from 1 to 0.
			if (Time.time < this.m_fFadeInTime)
			{
				float t = (this.m_fFadeInTime - Time.time) / this.m_fFadeOutInterval;
				this.m_color.a = Mathf.Lerp(0f, 1f, t);
				this.m_lCon.Rect = Tools.LerpRectFromBottomCenter(this.rStart, this.rTarget, t);
			}
			else
			{
				base.enabled = false;
			}
			break;
		}
	}

	public override void OnGUI()
	{
		GUI.depth = 2;
		GUI.color = this.m_color;
		this.m_lCon.Draw();
		GUI.color = Color.white;
	}

	public override void EndUI()
	{
		base.enabled = false;
	}

	public override void DestroyUI()
	{
		UnityEngine.Object.Destroy(this.m_loader);
		this.m_loader = null;
		this.m_lCon.DestroyUtil();
	}

	private float m_fFadeOutInterval = 0.5f;

	private float m_fFadeInInterval = 2f;

	private float m_fFadeInTime;

	private TextureLoader m_loader;

	private GUIUtilLabel m_lCon;

	private Rect rStart;

	private Rect rTarget;

	private Color m_color = Color.white;

	private enum eState
	{
		FADE_IN,
		SHOW,
		FADE_OUT
	}
}
