/*
 * Checks at startup whether the compiled build number matches the number a version server reports.
 * Start requests the check URL with the bundle ID and a timestamp. On a network error or an
 * unparsable reply it continues as up to date, adding BikeServiceChecker and removing itself. Only
 * a different number from the server sets m_bNeedUpdate; OnGUI then shows a centered dialog whose
 * button starts the lobby and quits the application.
 */
using System;
using System.Collections;
using UnityEngine;

public static class GameBundleVersion
{
	public static readonly int version = 14;
	public static readonly string BundleID = "focus.game.eggv2";
}
	
public class VersionChecker : MonoBehaviour
{
	public static string VERSION_CHECK_URL = "http://versions.example:15890/letsgobikingv2/check_version.aspx?gameid=";
	GUIStyle m_kBoxStyle;
	
	bool m_bNeedUpdate = false;
	
	int m_iDefaultWidth = 1200;
	int m_iDefaultHeight = 800;
	
	public IEnumerator Start()
	{
		//檢查client端版本號//
		
		string szURL = VERSION_CHECK_URL + GameBundleVersion.BundleID;
		Debug.Log("CheckVersion URL:"+szURL);
			
		// The sortable timestamp makes each request URL different.
		szURL = szURL + "&" + DateTime.Now.ToString("s");
		//CheckVersion
		WWW www = new WWW(szURL);

		yield return www;

		m_bNeedUpdate = false;

		if(Util.WWWError(www) == true)
		{
			Debug.Log("WWW Error");
		}
		else
		{
			string szVer = www.text;
			int iNewVer = -1;

			Debug.Log("New Version:"+szVer);
			Debug.Log("Current Version:"+GameBundleVersion.version.ToString());

			if(int.TryParse(szVer, out iNewVer) == true)
			{
				// Any number other than the built one, older or newer, asks for an update; a reply
				// of -1 does not.
				if(iNewVer != GameBundleVersion.version)
				if(iNewVer != -1)
				{
					Debug.Log("Need update");
					m_bNeedUpdate = true;
				}
			}
		}
		//取得版本號，若是有新版本釋出則提示，並且引導使用者進入大廳進行更新//

		if(m_bNeedUpdate == false)
		{	
			gameObject.AddComponent<BikeServiceChecker>();
			Destroy(this); //自殺
		}
	}
	
	public void OnDestroy()
	{

	}
	
	public void OnGUI()
	{
		Vector3 vScale;
		// Scales a 1200x800 layout to the screen: a 2400x1600 screen gives a factor of 2 on each
		// axis.
		vScale.x = ((float)Screen.width / m_iDefaultWidth);
		vScale.y = ((float)Screen.height / m_iDefaultHeight);
		vScale.z = 1;
		
		Debug.Log(vScale.x);
		
		Matrix4x4 matrix = GUI.matrix;
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, vScale);
		
		if(m_kBoxStyle == null)
		{
			InitGUIStyle();	
		}
		
		if(true == m_bNeedUpdate)
		{
			int iWindowW = 550;
			int iWindowH = 250;
			
			// Centers the 550x250 window: x = (1200 - 550) / 2 = 325 and y = (800 - 250) / 2 =
			// 275.
			int iWindowX = (m_iDefaultWidth - iWindowW) / 2;
			int iWindowY = (m_iDefaultHeight - iWindowH) / 2;
			
			GUILayout.Window(0, new Rect(iWindowX, iWindowY, iWindowW, iWindowH), DrawForm, "訊息視窗", m_kBoxStyle);	
		}
		
		// Restores the previous matrix so later GUI code is not scaled.
		GUI.matrix = matrix;
	}
	
	void DrawForm(int iNo)
	{	
		GUILayout.BeginVertical();
		
		int iButtonW = 120;
		int iButtonH = 60;
		int iWindowW = 550;
		int iWindowH = 250;
		
		// The label goes at y = (250 - 60) / 2 - 20 = 75, and the button below it at x = (550 -
		// 120) / 2 = 215, y = 250 - 60 - 12 = 178.
		int iLabelY = (iWindowH - iButtonH)/2 - 20;
		GUIStyle kLblStyle = GUI.skin.GetStyle("Label");
		kLblStyle.alignment = TextAnchor.MiddleCenter;
		kLblStyle.fontSize = 22;
		GUI.Label(new Rect(0, iLabelY, iWindowW, 60), "應用程式需要更新，將導引至大廳下載", kLblStyle);
		
		int iButtonX = (iWindowW - iButtonW)/2;
		int iButtonY = iWindowH - iButtonH - 12;
		GUIStyle kBtnStyle = GUI.skin.GetStyle("Button");
		kBtnStyle.alignment = TextAnchor.MiddleCenter;
		kBtnStyle.fontSize = 22;
		if(true == GUI.Button(new Rect(iButtonX, iButtonY, iButtonW, iButtonH), "確認", kBtnStyle))
		{
			dorlaTroLoginAPI.StartLobby();
			Application.Quit();
		}
		
		GUILayout.EndVertical();
	}
	
	void InitGUIStyle()
	{
		m_kBoxStyle = new GUIStyle(GUI.skin.window);
		m_kBoxStyle.fontSize = 22;
	}
	
	Texture2D MakeBkgndTexture()
	{
		Color[] pix = new Color[4];
		pix[0] = Color.blue;
		pix[1] = Color.blue;
		pix[2] = Color.blue;
		pix[3] = Color.blue;

		Texture2D destTex = new Texture2D(2, 2);
		destTex.SetPixels(pix);
		destTex.Apply();

		
		return destTex;
	}
}
