using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The client's connection to the game server: one CSocket to the dispatcher's address, a CService
/// for each service number, packets polled each Update and handed out one at a time through
/// GetNCMessage. The address is read from the GAME_SERVER setting ("ip:port"), else from
/// StreamingAssets/server.txt.
/// </summary>
public class NetBase : MonoBehaviour
{
    private static Dictionary<short, MsgBase> m_dicClientMessage = new Dictionary<short, MsgBase>();

    private CSocket m_kSocket;
    private CDispatcherManager m_kDispatcher = new CDispatcherManager();
    private Dictionary<int, CService> m_dicService = new Dictionary<int, CService>();
    private CService m_kMainService;
    private CService m_kGameService;
    private ConnectManagerAndroid m_kConnectManager;
    private bool m_bResolvePacket = true;
    private bool m_bMainServiceAuth;
    private string m_szAuthKey = string.Empty;

    /// <summary>
    /// Registers the shared NetProtocol instance that messages of its type are decoded into.
    /// </summary>
    public static void RegisterClientMessage(MsgBase msg)
    {
        m_dicClientMessage[msg.m_sType] = msg;
    }

    public void Connect(int iMainService, int iGameService)
    {
        m_kConnectManager = new ConnectManagerAndroid(this);
        string szServer = Environment.GetEnvironmentVariable("GAME_SERVER");
        string szSetting = Path.Combine(Application.streamingAssetsPath, "server.txt");
        if (string.IsNullOrEmpty(szServer) && File.Exists(szSetting))
        {
            szServer = File.ReadAllText(szSetting).Trim();
        }
        if (!string.IsNullOrEmpty(szServer))
        {
            string[] arParts = szServer.Split(':');
            ByteArray kAddr = new ByteArray();
            foreach (string szPart in arParts[0].Split('.'))
            {
                kAddr.writeByte(int.Parse(szPart));
            }
            kAddr.writeBytes(ByteArray.writeInt(int.Parse(arParts[1]), 2));
            m_kDispatcher.clear();
            m_kDispatcher.addDispatcher(kAddr);
        }

        m_kSocket = new CSocket();
        m_kSocket.connect(m_kDispatcher.getDispatcher_Ran());
        m_kMainService = AddService(iMainService);
    }

    public CService AddService(int iService)
    {
        if (!m_dicService.ContainsKey(iService))
        {
            m_dicService.Add(iService, new CService(iService));
        }
        if (null != m_kMainService)
        {
            m_kGameService = m_dicService[iService];
        }
        return m_dicService[iService];
    }

    public bool IsConnected()
    {
        return null != m_kSocket && m_kSocket.isConnected();
    }

    public void EnableResolvePacket(bool bEnable)
    {
        m_bResolvePacket = bEnable;
    }

    public void SetMainServiceAuth(bool bAuth)
    {
        m_bMainServiceAuth = bAuth;
    }

    public void SetAuthKey(string szKey)
    {
        m_szAuthKey = szKey;
    }

    /// <summary>
    /// The key that the platform sign-in gave the main service; empty until the service is
    /// authorised.
    /// </summary>
    public string GetAuthKey()
    {
        return m_bMainServiceAuth ? m_szAuthKey : string.Empty;
    }

    public IConnectManager GetConnectManager()
    {
        return m_kConnectManager;
    }

    /// <summary>
    /// Sends through the game service once it is added, else through the main service.
    /// </summary>
    public void SendGameMessage(MsgBase msg)
    {
        if (null == m_kSocket)
        {
            return;
        }
        ByteArray kPayload = new ByteArray();
        msg.Write(kPayload);
        CService kService = m_kGameService ?? m_kMainService;
        m_kSocket.send(kService.addPacket(kPayload));
    }

    /// <summary>
    /// The next received message, decoded into its registered instance; null when nothing is
    /// waiting, while resolving is off, or for a type nobody registered.
    /// </summary>
    public MsgBase GetNCMessage()
    {
        if (!m_bResolvePacket || null == m_kSocket)
        {
            return null;
        }
        ByteArray kPacket = m_kSocket.getQueue();
        if (null == kPacket)
        {
            return null;
        }
        kPacket.readUnsignedByte();
        int iService = ByteArray.readInt(kPacket, 2);
        int iRecvNum = ByteArray.readInt(kPacket, 2);
        if (m_dicService.ContainsKey(iService))
        {
            m_dicService[iService].recvNum = iRecvNum;
        }
        short sType = (short)ByteArray.readInt(kPacket, 2);
        MsgBase msg;
        if (!m_dicClientMessage.TryGetValue(sType, out msg))
        {
            Debug.LogWarning("[NetBase] unregistered message " + sType);
            return null;
        }
        msg.Read(kPacket);
        return msg;
    }

    void Update()
    {
        if (null != m_kSocket)
        {
            m_kSocket.onSocketRev();
        }
    }

    public void Disconnect()
    {
        if (null != m_kSocket)
        {
            m_kSocket.release();
        }
    }
}
