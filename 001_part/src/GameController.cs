/*
 * Abstract base for per-mode game controllers, exposing a static instance field that LeaveGame and
 * getInstance read. LeaveGame sends the calories total, sends an enter-room request with room type
 * 1, and loads the Login scene with the menu GUI enabled. LoadRenderSetting is a coroutine that
 * downloads the current map's tab-separated text and applies ambient light and fog, falling back
 * to a default for each field that fails to parse. Subclasses supply the item hit, leave and
 * fake-client hit callbacks that trigger components raise.
 */
using UnityEngine;
using System.Collections;

public abstract class GameController : MonoBehaviour {

	protected static GameController m_instance = null;
	protected float m_fCalories;

	protected bool m_bIsSingleGame = false;

	/// <summary>
	/// Leaves the running game: each subclass sets m_instance in its Awake.
	/// </summary>
	public static void LeaveGame() {	
		// 发送卡路里
		m_instance.SendCaloriesResult();

		NetProtocol.kC2G_EnterRoom.btRoomType = 1;
		Main.m_kNetBase.SendGameMessage(NetProtocol.kC2G_EnterRoom);

		// set states
		Application.LoadLevel("Login");
		GUIManager.EnableGUI(eGUIName.MENU, null, null,false, true);
	}

	public void SendCaloriesResult() {
		Debug.Log("calories " + m_fCalories);
        // The float is truncated toward zero before the ushort cast, so 123.9 calories are sent as
        // 123. Values must fit 0..65535.
        NetProtocol.kC2G_CaloriesResult.usCalories = (ushort)m_fCalories;
        Main.m_kNetBase.SendGameMessage(NetProtocol.kC2G_CaloriesResult);
		Debug.Log(NetProtocol.kC2G_CaloriesResult.usCalories);
	}

    /// <summary>
    /// Gets the get instance.
    /// </summary>
    /// <value>The get instance.</value>
    public static GameController getInstance
    {
        get { return m_instance; }
    }
    
    /// <summary>
    /// load render setting
    /// </summary>
    /// <returns>The render setting.</returns>
    protected IEnumerator LoadRenderSetting() {
        ushort usID = Main.GetMapID();

        string szWWWPath = WWWManager.getWWWLoadingPath(eResourceType.DATA, usID.ToString(), eAssetType.TEXT);
        
        WWW www = new WWW(szWWWPath);
		Debug.Log("[GameController] loading sceneData path = " + szWWWPath);
        if (null == www) {
			Debug.LogWarning("[GameController] null www");
			
            // Each failure path yields true once and then ends. While the download runs, the
            // coroutine yields false every frame, so a caller can wait on it with StartCoroutine.
            yield return true;
            yield break;
        }
        
        while (!www.isDone) {
            yield return false;
        }
        
        if (null != www.error) {
			Debug.LogWarning("[GameController] loading sceneData error = " + www.error);

            yield return true;
            yield break;
        }

        string szContext = www.text;
        if (null == szContext || szContext.Length == 0) {
			Debug.Log("[GameController] loaded sceneData text empty " + szContext);
            
            yield return true;
            yield break;
        }

        // Fields by index: 0-2 are ambient RGB, 3-5 fog RGB, 6 fog density, 7-8 fog start and end
        // distance, and 9 fog mode. At least ten fields are required, otherwise only a warning is
        // logged.
        string[] szSplit = szContext.Split('\t');
		float[] fValue = new float[3];
        if (null != szSplit && szSplit.Length > 9) {
            if (float.TryParse(szSplit[0], out fValue[0])
                && float.TryParse(szSplit[1], out fValue[1])
                && float.TryParse(szSplit[2], out fValue[2])) {
                // Components are read as 0-1 floats, so "0.5\t0.5\t0.5" gives mid grey.
                RenderSettings.ambientLight = new Color(fValue[0], fValue[1], fValue[2]);
            }
            else {
                RenderSettings.ambientLight = Color.gray;
            }

            if ("false" == szSplit[2]) {
                RenderSettings.fog = false;
            }
            else {
                RenderSettings.fog = true;

                if (float.TryParse(szSplit[3], out fValue[0])
                    && float.TryParse(szSplit[4], out fValue[1])
                    && float.TryParse(szSplit[5], out fValue[2])) {
                    RenderSettings.fogColor = new Color(fValue[0], fValue[1], fValue[2]);
                }
                else {
                    RenderSettings.fogColor = Color.gray;
                }

                if (float.TryParse(szSplit[6], out fValue[0])) {
                    RenderSettings.fogDensity = fValue[0];
                }
                else {
                    RenderSettings.fogDensity = 0.01f;
                }

                if (float.TryParse(szSplit[7], out fValue[0])
                    && float.TryParse(szSplit[8], out fValue[1])) {
                    RenderSettings.fogStartDistance = fValue[0];
                    RenderSettings.fogEndDistance = fValue[1];
                }
                else {
                    // The default fog range is 0 to 1 when either distance fails to parse.
                    RenderSettings.fogStartDistance = 0;
                    RenderSettings.fogEndDistance = 1;
                }

                int iParse;
                if (int.TryParse(szSplit[9], out iParse)) {
                    // The integer is cast straight to Unity's FogMode, where 1, 2 and 3 are
                    // Linear, Exponential and ExponentialSquared.
                    RenderSettings.fogMode = (FogMode)iParse;
                }
                else {
                    RenderSettings.fogMode = FogMode.Linear;
                }
            }
        }
        else {
			Debug.LogWarning("[GameController] parse map data error " + szContext);
        }
    }

    // callback function

    /// <summary>
    /// Hits the item.
    /// </summary>
    /// <param name="go">Go.</param>
    public abstract void HitItem(GameObject go);

    public abstract void LeaveItem(GameObject go);

    public abstract void FakeClientHitItem(GameObject go);
}
