/*
 * Gates the game on the bike service: Start calls BikeSensorSystem2.CheckService, and when it
 * answers true, Main is added to this GameObject and the checker removes itself. Otherwise OnGUI
 * draws a centered message window, laid out in a fixed 1200 by 800 design space scaled to the
 * screen. Its install button opens a download page and quits the app; its ignore button starts
 * Main without the service.
 */
using UnityEngine;

public class BikeServiceChecker : MonoBehaviour
{
	public static string		SOLROTIX_SPORT_LOBBY_PACKAGE 	= "dorlatros.game.lobbyv2plus";

	private GUIStyle			m_kBoxStyle;

	private bool				m_bHasService;
	/// <summary>
	/// Design resolution that every rectangle in this class is written in; OnGUI scales it to the
	/// real screen.
	/// </summary>
	private int					m_iDefaultWidth				= 1200;
	private int					m_iDefaultHeight			= 800;

	// Use this for initialization
	void Start ()
	{
		m_bHasService	= BikeSensorSystem2.CheckService();

		if (m_bHasService == true)
		{
			SwitchToMainScript();
			Destroy(this);
		}
	}

	public void OnGUI()
	{	
		// auto adjust font size
		Vector3 kMatrixScale;
		// Each axis scales on its own, so on a 1920 by 1080 screen x is 1.6 and y is 1.35, and the
		// window stretches rather than keeping its shape.
		kMatrixScale.x = Screen.width  / (float)m_iDefaultWidth;
		kMatrixScale.y = Screen.height / (float)m_iDefaultHeight;
		kMatrixScale.z = 1.0f;
		Debug.Log(kMatrixScale.x);
		// The previous matrix is saved and restored at the end so GUI drawn afterwards is not
		// scaled.
		Matrix4x4 kMatrix  = GUI.matrix;		
		GUI.matrix 	= Matrix4x4.TRS (Vector3.zero, Quaternion.identity, kMatrixScale);

		if (m_kBoxStyle == null)
			InitGUIStyle ();

		if (m_bHasService == false)
		{
			int		iBoxWidth;
			int		iBoxHeight;

			int		iPosX;
			int		iPosY;

			iBoxWidth		= 550;
			iBoxHeight		= 250;
			// Centering in design units: (1200 - 550) / 2 = 325 and (800 - 250) / 2 = 275.
			iPosX			= ((m_iDefaultWidth  - iBoxWidth) / 2);
			iPosY			= ((m_iDefaultHeight - iBoxHeight) / 2);

			GUILayout.Window (0, new Rect (iPosX, iPosY, iBoxWidth, iBoxHeight), DrawForm, "訊息視窗", m_kBoxStyle);
		}

		GUI.matrix 	= kMatrix;
	}

	void DrawForm(int windowID)
	{
		GUILayout.BeginVertical ();

		int		iButtonWidth;
		int		iButtonHeight;

		int		iBoxWidth;
		int		iBoxHeight;

		int		iPosX;
		int		iPosY;

		iButtonWidth	= 120;
		iButtonHeight   = 60;
		iBoxWidth		= 550;
		iBoxHeight		= 250;

		GUIStyle kLabelStyle;

		iPosY			= ((iBoxHeight - iButtonHeight) / 2) - 30;
		kLabelStyle 	= GUI.skin.GetStyle ("Label");
		kLabelStyle.alignment 	= TextAnchor.MiddleCenter;
		kLabelStyle.fontSize 	= 22;
		GUI.Label (new Rect (0, iPosY, iBoxWidth, 60), "需要安裝moLo Sport磁控版大廳App 才可用健身車進行遊戲", kLabelStyle);

		// Rects here are relative to the window: the buttons sit at x 135 and 295, 80 either side
		// of the centered 215, and at y 250 - 60 - 20 = 170.
		iPosX			= ((iBoxWidth - iButtonWidth) / 2)  - 80;
		iPosY			= iBoxHeight - iButtonHeight - 20;
		
		GUIStyle kButtonStyle;
		kButtonStyle 			= GUI.skin.GetStyle ("Button");
		kButtonStyle.alignment	= TextAnchor.MiddleCenter;
		kButtonStyle.fontSize 	= 22;
		if (GUI.Button (new Rect (iPosX, iPosY, iButtonWidth, iButtonHeight), "安裝", kButtonStyle))
			SwitchToOfficialWebsite ();

		iPosX			= ((iBoxWidth - iButtonWidth) / 2)  + 80;
		if (GUI.Button (new Rect (iPosX, iPosY, iButtonWidth, iButtonHeight), "忽略", kButtonStyle))
			SwitchToMainScript();
		
		GUILayout.EndVertical ();
	}

	private void InitGUIStyle()
	{
		m_kBoxStyle 	= new GUIStyle (GUI.skin.window);
		m_kBoxStyle.fontSize 	= 22;
	}

	private Texture2D MakeBkgndTexture()
	{
		Color[]		pixels		= new Color[4];
		pixels[0]				= Color.blue;
		pixels[1]				= Color.blue;
		pixels[2]				= Color.blue;
		pixels[3]				= Color.blue;
		
		Texture2D	tex			= new Texture2D(2, 2);
		tex.SetPixels (pixels);
		tex.Apply ();
		
		return tex;
	}

	private void SwitchToMainScript()
	{		
		// Destroy takes effect at the end of the frame, after which OnGUI stops drawing the
		// window.
		gameObject.AddComponent<Main>();
		Destroy(this);
	}

	private void SwitchToGooglePlay()
	{
		Application.OpenURL("market://details?id=" + SOLROTIX_SPORT_LOBBY_PACKAGE);
		Application.Quit ();
	}

	private void SwitchToOfficialWebsite()
	{
		Application.OpenURL("http://lobby.example/Download");
		Application.Quit ();
	}
}
