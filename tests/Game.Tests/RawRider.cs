using System;
using System.Net.Sockets;

/// <summary>A second rider beside the game: a bare client that speaks the game's frames with its own
/// CService and message classes, as another copy of the game does.</summary>
public sealed class RawRider : IDisposable
{
    readonly TcpClient m_tcp;
    readonly CService m_service = new CService(Main.LALA_GAME_SERVICE);

    public RawRider(int port, string key, string name)
    {
        m_tcp = new TcpClient("127.0.0.1", port);
        Send(new NetProtocol.C2S_Login { zSession = key });
        Send(new NetProtocol.C2S_CreateChar { zCharName = name });
    }

    public void Send(MsgBase msg)
    {
        byte[] data = Frame(m_service, msg);
        m_tcp.GetStream().Write(data, 0, data.Length);
    }

    /// <summary>The message as the wire carries it: its CService packet behind a 3-byte length.</summary>
    public static byte[] Frame(CService service, MsgBase msg)
    {
        ByteArray payload = new ByteArray();
        msg.Write(payload);
        ByteArray frame = service.addPacket(payload);
        ByteArray data = ByteArray.writeInt(frame.Count, 3);
        data.writeBytes(frame);
        return data.ToArray();
    }

    public void Dispose() { m_tcp.Close(); }
}
