/// <summary>
/// Holds one dispatcher server's IPv4 address and port, and keeps _sKey equal to "ip:port"; both
/// the _sIP and _iPort setters rebuild it, and CDispatcherManager stores entries under that key.
/// The ByteArray constructor reads four unsigned bytes as a dotted address, then a two-byte integer
/// as the port.
/// </summary>
public class CDispatcherAddr
{
    private string m_sKey = string.Empty;
    private string m_sIP = string.Empty;
    private int m_iPort = 9580;

    public string _sKey {
        get { return m_sKey; }
        set{m_sKey = value;}
    }
    
    public string _sIP {
        get { return m_sIP; }
        set
        {
            m_sIP = value;
            m_sKey = m_sIP + ":" + m_iPort.ToString();
        }
    }

    public int _iPort {
        get { return m_iPort; }
        set
        {
            m_iPort = value;
            m_sKey = m_sIP + ":" + m_iPort.ToString();
        }
    }

    public CDispatcherAddr(string ip, int port)
    {
        _sIP = ip;
        _iPort = port;
    }
    public CDispatcherAddr(ByteArray bt)
    {
        byte a1 = bt.readUnsignedByte();
        byte a2 = bt.readUnsignedByte();
        byte a3 = bt.readUnsignedByte();
        byte a4 = bt.readUnsignedByte();
        _sIP = a1.ToString() + "." + a2.ToString() + "." + a3.ToString() + "." + a4.ToString();
        _iPort = ByteArray.readInt(bt, 2);
    }
}
