/*
 * Shows one finish button, laid out from the login screen's data, that switches back to the login
 * screen when clicked. Init loads its texture through a loader of its own and waits until loading
 * ends; StartUI and Update do nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUIInputCorrection : GUIBase {

    private TextureLoader m_loader;
    private GUIUtilButton m_btn;

    public GUIInputCorrection() {
		m_loader=null;
		m_btn=null;
    }

    public override IEnumerator Init(CInitData data) {
        Dictionary<string, GUIData> dData = GUIManager.GetData(eGUIName.LOGIN);
        m_loader = gameObject.AddComponent<TextureLoader>();
        m_btn = new GUIUtilButton(dData["finish"], m_loader, false);
        RegisterUtil(m_btn, eEventType.CLICK, OnClick, eAudioName.CLICK);
        while (m_loader.m_bIsLoading) yield return false;
        yield break;
    }

    public override void StartUI(CStartData data) {
    }

    private void Update() {
    }

    public override void OnGUI() {
        GUI.BeginGroup(m_rWindow);
        m_btn.Draw();
        SetGUIFocus();
        GUI.EndGroup();
    }

    private void OnClick(EventArgs e) {
        Debug.Log(e.szUtilName);
        GUIManager.EnableGUI(eGUIName.LOGIN, null, null, false, true);
    }

    public override void EndUI() {
        this.enabled = false;
    }

    public override void DestroyUI() {
        Destroy(m_loader);
        m_loader = null;
        // Assumes Init created the button before this runs.
        m_btn.DestroyUtil();
    }
}
