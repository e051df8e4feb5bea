using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GUIdorlaTroLogin : GUIBase
{
	private bool m_bAPICreated;
	private int m_iState;
    private dorlaTroLoginAPI m_kdorlaTroLoginAPI;
	private int m_iGameServiceNo;

	public GUIdorlaTroLogin(){}
	
	public override IEnumerator Init(CInitData data)
	{
		Debug.LogError( "GUIdorlaTroLogin onenable...." );
		m_bAPICreated = false;
		// Drop any API left from a previous visit before deciding whether to create a new one.
		DeleteLoginAPI();
		
		IConnectManager connectManager = Main.m_kNetBase.GetConnectManager();		
		// 우선 네트워크 연결을 테스트 한다.
		connectManager.EnableResolvePacket(false);
		
		bool bIsConnect = connectManager.isConnected();
		Debug.Log( "is connect test:"+bIsConnect );
		
		// 네트워크 패킷 연결 후 모 로스포츠 로그인 API호출 시작 (최초의 1회만 시작하도록 플래그 획인)
		if( bIsConnect )
		{
			// Only an Android connect manager creates the API; otherwise it stays null and no
			// login starts.
			CreateLoginAPI();
			m_bAPICreated = true;
			if( m_kdorlaTroLoginAPI != null )
			{
				Debug.Log( "call dorlaTro StartLogin from GUIdorlaTroLogin::OnEnable().....");
				m_kdorlaTroLoginAPI.StartLogin();
			}
		}

		yield break;
	}
	
	/***************************** Event ******************************/
	/*************************** Unity Flow ***************************/
	public override void StartUI(CStartData data)
	{
	}
	
	void Update()
	{
		// 네트워크 패킷 연결 후 모 로스포츠 로그인 API 호출 시작 (최초의 1회만 시작하도록 플래그 획인)
		if( m_bAPICreated == false )
		{
			IConnectManager connectManager = Main.m_kNetBase.GetConnectManager();
			bool bIsConnect = connectManager.isConnected();
			if( bIsConnect )
			{
				CreateLoginAPI();
				m_bAPICreated = true;
				if( m_kdorlaTroLoginAPI != null )
				{
					Debug.Log( "call dorlaTro StartLogin from GUIdorlaTroLogin::Update().....");
					m_kdorlaTroLoginAPI.StartLogin();
				}
			}
		}
		else if( m_kdorlaTroLoginAPI != null )
		{
			// States 0 and 1 keep waiting; 2 is success, 3 login failure and 4 a dead connection.
			int iState = m_kdorlaTroLoginAPI.GetStateInt();
			Debug.Log( "get m_kdorlaTroLoginAPI state: "+iState );
			switch( iState )
			{
			case 0: break;
			case 1: break;
			case 2:
				{
					Debug.LogError("Receive dorlaTroLoginAPI login succeed state");
					// The API is disposed but the field is not cleared, so this state is read
					// again on later frames until the panel changes.
					m_kdorlaTroLoginAPI.Dispose();

					// Login API succeeded
					Main.m_kNetBase.SetMainServiceAuth(true);
					// Enable NetMain resolve packet
					Debug.LogError("Enable NetMain resolve packet");
					Main.m_kNetBase.EnableResolvePacket(true);

					// Move to login
					GUIManager.EnableGUI(eGUIName.LOGIN, null, null, false, true);
				}
				break;
			case 3:
				Debug.LogError("Login Failed");
				// 로그인 실패
				GUIManager.EnableGUI(eGUIName.DORLATRO_LOGIN, null, null, true, true);
				break;
			case 4:
				Debug.LogError("Net dead");
				GUIManager.EnableGUI( eGUIName.DORLATRO_LOGIN, null, null, true, true );
				break;
			}
		}
	}
	
	public override void OnGUI()
	{
		if(m_kdorlaTroLoginAPI==null)
			return;
		m_kdorlaTroLoginAPI.UpdateGUI();
	}

	/*************************** CLASS END ****************************/
	
	public override void EndUI()
	{
		enabled = false;
	}
	
	public override void DestroyUI()
	{
		DeleteLoginAPI();
	}

	public void SetGameServiceNo(int iGameServiceNo)
	{
		m_iGameServiceNo = iGameServiceNo;
	}

	// 1. 로그인 API 생성
	private void CreateLoginAPI()
	{
		IConnectManager iConnectManager = Main.m_kNetBase.GetConnectManager();
		ConnectManagerAndroid connectManagerAndroid = iConnectManager as ConnectManagerAndroid;
		if (connectManagerAndroid != null)
		{
			// AtNetwork.Client* NetClient = 0
			System.IntPtr CNetClient = connectManagerAndroid.GetNetwork();
			// AtNet::Proxy* MainServiceInterface
			System.IntPtr MainServiceInterface = connectManagerAndroid.GetMainServiceInterface();
			// Global Channel Context
			System.IntPtr GContext = System.IntPtr.Zero;
			m_kdorlaTroLoginAPI = new dorlaTroLoginAPI(CNetClient, MainServiceInterface, GContext, Main.LALA_MAIN_SERVICE );
		}
	}
	
	protected void DeleteLoginAPI()
	{
		if( m_kdorlaTroLoginAPI != null )
		{
			m_kdorlaTroLoginAPI.Dispose();
			m_kdorlaTroLoginAPI = null;
		}
	}
}
