using System;
using UnityEngine;

/// <summary>
/// The connect manager that NetBase makes. On Android the platform sign-in takes the network and
/// the main service as Java interfaces; these handles are proxies back to NetBase, through which
/// the sign-in reports the key of the rider it signed in.
/// </summary>
public class ConnectManagerAndroid : IConnectManager
{
    private NetBase m_kNetBase;
    private IntPtr m_pNetwork = IntPtr.Zero;
    private IntPtr m_pMainService = IntPtr.Zero;

    public ConnectManagerAndroid(NetBase kNetBase)
    {
        m_kNetBase = kNetBase;
    }

    public bool isConnected()
    {
        return m_kNetBase.IsConnected();
    }

    public void EnableResolvePacket(bool bEnable)
    {
        m_kNetBase.EnableResolvePacket(bEnable);
    }

    public IntPtr GetNetwork()
    {
        if (m_pNetwork == IntPtr.Zero)
        {
            m_pNetwork = AndroidJNIHelper.CreateJavaProxy(new NetworkProxy(m_kNetBase));
        }
        return m_pNetwork;
    }

    public IntPtr GetMainServiceInterface()
    {
        if (m_pMainService == IntPtr.Zero)
        {
            m_pMainService = AndroidJNIHelper.CreateJavaProxy(new MainServiceProxy(m_kNetBase));
        }
        return m_pMainService;
    }

    private class NetworkProxy : AndroidJavaProxy
    {
        private NetBase m_kNetBase;

        public NetworkProxy(NetBase kNetBase) : base("lannezo.api.INetwork")
        {
            m_kNetBase = kNetBase;
        }

        public bool isConnected()
        {
            return m_kNetBase.IsConnected();
        }
    }

    private class MainServiceProxy : AndroidJavaProxy
    {
        private NetBase m_kNetBase;

        public MainServiceProxy(NetBase kNetBase) : base("lannezo.api.INetService")
        {
            m_kNetBase = kNetBase;
        }

        public void SetAuthKey(string szKey)
        {
            m_kNetBase.SetAuthKey(szKey);
        }
    }
}
