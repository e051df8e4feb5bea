/*
 * Character-creation screen with a name field and an OK button, both registered so that bike input
 * can move between them. Clicking OK copies the field text into the shared create-char message and
 * sends it. Each frame, Update handles the message returned by Main.GetNetMsg: an error-code
 * response returns to the login screen and G2C_Login opens the menu. Bike input is checked
 * afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUICreateChar : GUIBase
{
	public GUICreateChar()
	{
	}

	public override IEnumerator Init(GUIBase.CInitData data)
	{
		Dictionary<string, GUIData> dData = GUIManager.GetData(eGUIName.CREATE_CHAR);
		this.m_loader = base.gameObject.AddComponent<TextureLoader>();
		this.m_lBg = new GUIUtilLabel(dData["bg"], this.m_loader, true);
		this.m_lName = new GUIUtilLabel(dData["name"], this.m_loader, false);
		this.m_textFieldName = new GUIUtilTextField(dData["tfName"], this.m_loader, false, new GUIUtilTextField.OnTextChanged(this.OnNameChange), null, 0x1E, TouchScreenKeyboardType.Default);
		this.m_btn = new GUIUtilButton(dData["ok"], this.m_loader, false);
		// Both controls are registered before InitUtil so that both enter the navigation order;
		// the text field gets no click handler.
		this.RegisterUtil(this.m_btn, eEventType.CLICK, new GUIUtil.OnEvent(this.OnClick), eAudioName.CLICK);
		this.RegisterUtil(this.m_textFieldName, eEventType.CLICK, null, eAudioName.CLICK);
		// The hint's two OnHit callbacks run the same handlers as the confirm and cancel bike
		// buttons.
		this.m_hint = new GUIPartButtonHint(this.m_loader, null, Language.GetString(42), null, new GUIPartButtonHint.OnHit(this.OnMiddlePushed), new GUIPartButtonHint.OnHit(this.OnCancelPushed));
		this.InitUtil();
		while (this.m_loader.m_bIsLoading)
		{
			yield return false;
		}
		yield break;
	}

	public override void StartUI(GUIBase.CStartData data)
	{
	}

	private void Update()
	{
		MsgBase netMsg = Main.GetNetMsg();
		if (netMsg != null)
		{
			eNetProtocolType smType = (eNetProtocolType)netMsg.m_sType;
			if (smType != eNetProtocolType.Res_ErrCode)
			{
				if (smType == eNetProtocolType.G2C_Login)
				{
					GUIManager.EnableGUI(eGUIName.MENU, null, null, false, true);
				}
			}
			else
			{
				GUIManager.EnableGUI(eGUIName.LOGIN, null, null, false, true);
			}
		}
		this.CheckBikeInput();
	}

	public override void OnGUI()
	{
		GUI.BeginGroup(this.m_rWindow);
		GUI.depth = 11;
		this.m_lBg.Draw();
		this.m_hint.Draw();
		this.m_btn.Draw();
		this.m_lName.Draw();
		this.m_textFieldName.Draw();
		// Runs last so the selection box is drawn over the controls.
		this.SetGUIFocus();
		GUI.EndGroup();
	}

	private void OnClick(EventArgs e)
	{
		Debug.Log(e.szUtilName);
		NetProtocol.kC2S_CreateChar.zCharName = this.m_textFieldName.Text;
		Main.m_kNetBase.SendGameMessage(NetProtocol.kC2S_CreateChar);
	}

	/// <summary>
	/// Typing in the field moves hot focus to it, so the next SetGUIFocus selects the field.
	/// </summary>
	public void OnNameChange(GUIUtilTextField field)
	{
		this.SetHotFocus(field.Name);
	}

	public override void EndUI()
	{
		base.enabled = false;
	}

	public override void DestroyUI()
	{
		UnityEngine.Object.Destroy(this.m_loader);
		this.m_loader = null;
		this.m_btn.DestroyUtil();
		this.m_lBg.DestroyUtil();
		this.m_lBg.DestroyUtil();
		this.m_lName.DestroyUtil();
		this.m_hint.DestroyUtil();
		this.m_textFieldName.DestroyUtil();
	}

	private TextureLoader m_loader;

	private GUIUtilButton m_btn;

	private GUIUtilLabel m_lBg;

	private GUIUtilLabel m_lName;

	private GUIUtilTextField m_textFieldName;

	private GUIPartButtonHint m_hint;
}
