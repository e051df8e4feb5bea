/*
 * Checks the wire format: big-endian integers in ByteArray, the six-byte Long6 id, and NetBase
 * sending and receiving frames through a loopback socket that plays the server. Connected points
 * NetBase at a fresh listener through the GAME_SERVER variable, accepts the connection and polls
 * for about one second until the connect is done. Receive reads exactly the given byte count from
 * that peer and times out after five seconds.
 */
using Xunit;

public class NetworkTests
{
    [Fact]
    public void WriteIntAndReadIntAreBigEndianOverTwoThreeAndFourBytes()
    {
        // writeInt keeps the low n bytes, most significant first: 0x0102 in three bytes is 00 01
        // 02, and -2 in four bytes is FF FF FF FE.
        Assert.Equal(new byte[] { 0x01, 0x02 }, ByteArray.writeInt(0x0102, 2).ToArray());
        Assert.Equal(new byte[] { 0x00, 0x01, 0x02 }, ByteArray.writeInt(0x0102, 3).ToArray());
        Assert.Equal(new byte[] { 0xFF, 0xFF, 0xFF, 0xFE }, ByteArray.writeInt(-2, 4).ToArray());

        ByteArray ba = new ByteArray();
        // readInt reads on from the current position: the first two bytes give 0x1234, the next
        // three 0x010203, and the last four 0x80000001, which is negative as an int.
        ba.AddRange(new byte[] { 0x12, 0x34, 0x01, 0x02, 0x03, 0x80, 0x00, 0x00, 0x01 });
        Assert.Equal(0x1234, ByteArray.readInt(ba, 2));
        Assert.Equal(0x010203, ByteArray.readInt(ba, 3));
        Assert.Equal(unchecked((int)0x80000001), ByteArray.readInt(ba, 4));
        Assert.Equal(9, ba.position);
    }

    [Fact]
    public void Long6RoundTripsThroughTextAndComparesByValue()
    {
        // 123456789012 is below 2^48, so it fits in the six bytes.
        MsgBase.Long6 id = 123456789012L;
        Assert.True(MsgBase.Long6.TryParse(id.ToString(), out MsgBase.Long6 parsed));
        Assert.True(parsed == id);
        Assert.False(parsed != id);
        Assert.Equal(-1, (int)(MsgBase.Long6)(-1));
        Assert.False(MsgBase.Long6.TryParse("not a number", out parsed));
    }
}

public class NetBaseTests
{
    static NetBase Connected(out System.Net.Sockets.TcpListener listener, out System.Net.Sockets.Socket peer)
    {
        UnityEngine.Host.Reset();
        listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        listener.Start();
        // Port 0 lets the system pick a free port, and the variable is set before Connect reads
        // it.
        System.Environment.SetEnvironmentVariable("GAME_SERVER", "127.0.0.1:" + ((System.Net.IPEndPoint)listener.LocalEndpoint).Port);
        NetBase net = new UnityEngine.GameObject("net").AddComponent<NetBase>();
        net.Connect(Main.LALA_MAIN_SERVICE, Main.LALA_GAME_SERVICE);
        peer = listener.AcceptSocket();
        for (int i = 0; i < 200 && !net.IsConnected(); i++) System.Threading.Thread.Sleep(5);
        Assert.True(net.GetConnectManager().isConnected());
        return net;
    }

    static byte[] Receive(System.Net.Sockets.Socket peer, int count)
    {
        byte[] data = new byte[count];
        int got = 0;
        peer.ReceiveTimeout = 5000;
        while (got < count) got += peer.Receive(data, got, count - got, System.Net.Sockets.SocketFlags.None);
        return data;
    }

    [Fact]
    public void SentMessageArrivesFramedForTheGameServiceWithEveryField()
    {
        NetBase net = Connected(out var listener, out var peer);
        try
        {
            net.AddService(Main.LALA_GAME_SERVICE);
            NetProtocol.G2C_CharPosi msg = new NetProtocol.G2C_CharPosi { iX = -5, btRope = 2, uiID = 0x0102030405L };
            net.SendGameMessage(msg);
            // The frame is three length bytes, five of CService, then type, iX, btRope and six
            // bytes of uiID: 21 bytes in all, of which the length field counts the 18 after it.
            byte[] frame = Receive(peer, 3 + 5 + 2 + 4 + 1 + 6);
            Assert.Equal(new byte[] {
                0, 0, 18,                       // length
                0x1E, 0x3D, 0xE8, 0, 1,         // CService: 30, service 15848, packet 1
                0, 107,                         // m_sType
                0xFF, 0xFF, 0xFF, 0xFB,         // iX
                2,                              // btRope
                0, 1, 2, 3, 4, 5 }, frame);     // uiID in 6 bytes

            NetProtocol.C2S_Login login = new NetProtocol.C2S_Login { zSession = "é1" };
            net.SendGameMessage(login);
            // The second packet's counter is 2 and its type is 100; the string goes as a two-byte
            // length of 3 followed by the UTF-8 bytes of é1.
            Assert.Equal(new byte[] { 0, 0, 12, 0x1E, 0x3D, 0xE8, 0, 2, 0, 100, 0, 3, 0xC3, 0xA9, (byte)'1' }, Receive(peer, 15));
            peer.Close();
        }
        finally { listener.Stop(); UnityEngine.Host.Reset(); }
    }

    [Fact]
    public void ReceivedFrameComesOutAsTheRegisteredInstanceOnlyWhileResolving()
    {
        NetBase net = Connected(out var listener, out var peer);
        try
        {
            // Registering makes the shared kG2C_PlyEnter the instance that a received frame of its
            // type is read into.
            NetBase.RegisterClientMessage(NetProtocol.kG2C_PlyEnter);
            peer.Send(RawRider.Frame(new CService(Main.LALA_MAIN_SERVICE),
                new NetProtocol.G2C_PlyEnter { uiTotalPlay = 7, uiWinPlay = 3, usHighScore = 1234, uiPlayerID = 42, szName = "Bob" }));

            // With resolving off, the frame waits through twenty frames and no message comes out;
            // once it is turned on, one call reads the frame and the next finds nothing.
            net.EnableResolvePacket(false);
            for (int i = 0; i < 20; i++) { UnityEngine.Host.Frame(); System.Threading.Thread.Sleep(5); }
            Assert.Null(net.GetNCMessage());

            net.EnableResolvePacket(true);
            MsgBase msg = net.GetNCMessage();
            Assert.Same(NetProtocol.kG2C_PlyEnter, msg);
            Assert.Equal(7u, NetProtocol.kG2C_PlyEnter.uiTotalPlay);
            Assert.Equal(3u, NetProtocol.kG2C_PlyEnter.uiWinPlay);
            Assert.Equal((ushort)1234, NetProtocol.kG2C_PlyEnter.usHighScore);
            Assert.True(NetProtocol.kG2C_PlyEnter.uiPlayerID == 42);
            Assert.Equal("Bob", NetProtocol.kG2C_PlyEnter.szName);
            Assert.Null(net.GetNCMessage());
            peer.Close();
        }
        finally { listener.Stop(); UnityEngine.Host.Reset(); }
    }
}
