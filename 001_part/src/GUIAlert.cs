/*
 * Shows a message on a background label for a set number of seconds, then hides itself. Init
 * builds both labels from the ALERT GUI data and waits for their textures to load before it starts
 * the timer. Update disables the component once the time passes, which also stops OnGUI from
 * drawing it. DestroyUI releases the loader and both labels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIAlert : GUIBase
{
    public class CAlertInitData : CInitData
    {
        public float fInterval = 0.0f;
        public string szMsg = null;
    }

    float m_fInterval = 0.0f;
	float m_fEndTime = 0.0f ;

    TextureLoader m_loader = null;
    GUIUtilLabel m_lMsgBg = null;
    GUIUtilLabel m_lMsg = null;

    public void Awake()
    {
        // Keeps Update from ending the alert while Init is still loading textures.
        m_fEndTime = Time.time + 9999.0f;
    }

    public override IEnumerator Init( CInitData data )
    {
        CAlertInitData initData = data as CAlertInitData;
        Dictionary<string, GUIData> dData = GUIManager.GetData(eGUIName.ALERT);

        m_loader = gameObject.AddComponent<TextureLoader>();

        m_lMsg = new GUIUtilLabel(dData["msg"], m_loader, false);
        m_lMsg.Text = initData.szMsg;

        m_lMsgBg = new GUIUtilLabel(dData["msgBg"], m_loader, false);
        m_fInterval = initData.fInterval;

        while (m_loader.m_bIsLoading)
        {
            yield return false;
        }

		// The countdown starts only once loading completes, so load time does not shorten the
		// display.
		m_fEndTime = Time.time + m_fInterval ;

        enabled = true;
		yield break ;
	}
	
    public override void StartUI(CStartData data)
    {
        
    }

    void Update()
    {
		if(Time.time > m_fEndTime )
		{
			EndUI() ;
		}
    }
	
	public override void OnGUI()
	{
		GUI.depth = 0;

        // The background is drawn first so the message appears on top.
        if (null != m_lMsgBg)
        {
            m_lMsgBg.Draw();
        }
        if (null != m_lMsg)
        {
            m_lMsg.Draw();
        }

        SetGUIFocus();
	}

	public override void EndUI()
	{
        enabled = false;
        
	}

	public override void DestroyUI()
	{
        Destroy(m_loader);
        m_loader = null;

        m_lMsgBg.DestroyUtil();
        m_lMsg.DestroyUtil();
    }
		
	
}
