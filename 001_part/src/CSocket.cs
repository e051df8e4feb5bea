/*
 * Runs one TCP connection whose frames carry a 3-byte length prefix in both directions. connect
 * starts an asynchronous connect, and OnConnect, on a callback thread, publishes the socket and
 * sets the connected flag; send and onSocketRev act only while that flag is set. Reading happens
 * only when onSocketRev is polled: each call moves available bytes into the frame being assembled
 * and queues the frame once complete. getQueue hands finished frames out in arrival order.
 * L_Socket serialises socket use and L_Queue guards the queue.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

public class CSocket
{
    private Socket m_socket;
    private bool m_bConnected;
    private ArrayList m_queue = new ArrayList();
    private int m_revCurrentSize;
    private object L_Queue = new object();
    private object L_Socket = new object();
    public DateTime lastRecvTime;
    private byte[] m_收集包;
    private int m_i已收長度;

    public CSocket()
    {
    }

    public void release()
    {
        closeSocket();
    }

    public void closeSocket()
    {
        lock (L_Socket)
        {
            // The flag drops before Close, so later send and onSocketRev calls do nothing.
            m_bConnected = false;
            try
            {
                if (m_socket != null)
                {
                    m_socket.Close();
                    m_socket = null;
                }
            }
            catch
            {
                Debug.LogError("Error:關閉Socket出錯!!");
            }
        }
    }

    public bool isConnected()
    {
        lock (L_Socket)
        {
            return m_bConnected;
        }
    }

    public IPEndPoint getIPEndPoint()
    {
        return (IPEndPoint)m_socket.RemoteEndPoint;
    }

    public void connect(CDispatcherAddr address)
    {
        lock (L_Socket)
        {
            try
            {
                Debug.Log("進行TCP/IP連線");
                Socket rSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                rSocket.ReceiveTimeout = 3000;
                rSocket.ReceiveBufferSize = 65536;
                IPEndPoint rEndPoint = new IPEndPoint(IPAddress.Parse(address._sIP), address._iPort);
                // Errors here, such as an unparsable address, are swallowed, so a failure shows
                // only as isConnected staying false.
                rSocket.BeginConnect(rEndPoint, new AsyncCallback(OnConnect), rSocket);
            }
            catch
            {
            }
        }
    }

    public void send(ByteArray data)
    {
        int dataLength = data.Count;
        ByteArray prefix = new ByteArray();
        prefix.writeBytes(ByteArray.writeInt(dataLength, 3));
        prefix.writeBytes(data);
        lock (L_Socket)
        {
            try
            {
                // While disconnected the data is dropped without error; a send exception marks the
                // connection as lost.
                if (m_bConnected == true)
                {
                    m_socket.BeginSend(prefix.ToArray(), 0, prefix.Count, SocketFlags.None, null, null);
                }
            }
            catch
            {
                Debug.Log("Socket Send Error");
                m_bConnected = false;
            }
        }
    }

    private void OnConnect(IAsyncResult ar)
    {
        try
        {
            lock (L_Socket)
            {
                Debug.Log("@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@TCP OnConnect");
                Socket rSocket = (Socket)ar.AsyncState;
                rSocket.EndConnect(ar);
                if (rSocket.Connected == true)
                {
                    m_socket = rSocket;
                    m_bConnected = true;
                }
            }
        }
        catch
        {
            m_bConnected = false;
        }
    }

    private void receive()
    {
        try
        {
            // Zero remaining means a new frame starts. Its header is read only once all three
            // bytes have arrived, so a partial header stays in the socket until a later call.
            if (m_revCurrentSize == 0)
            {
                if (m_socket.Available >= 3)
                {
                    //先拿封包長度
                    byte[] header = new byte[3];
                    m_socket.Receive(header, 0, 3, SocketFlags.None);
                    // Header bytes are big-endian: 0x00 0x01 0x2C gives 300. A header of zero
                    // leaves the size at zero, so the block below is skipped and no frame is
                    // queued.
                    m_revCurrentSize = (header[0] << 16) + (header[1] << 8) + header[2];
                    m_i已收長度 = 0;
                    m_收集包 = new byte[m_revCurrentSize];
                }
                else
                {
                    //不到三Byte繼續等待下次更新
                    return;
                }
            }

            if (m_revCurrentSize > 0 && m_socket.Available > 0)
            {
                //收取封包
                byte[] buffer;
                // Each call reads at most the bytes still missing, so bytes of the next frame stay
                // in the socket. A frame split over several calls is copied in at m_i已收長度 until it
                // is complete.
                if (m_socket.Available >= m_revCurrentSize)
                {
                    buffer = new byte[m_revCurrentSize];
                    int iReceived = m_socket.Receive(buffer, 0, m_revCurrentSize, SocketFlags.None);
                    Array.Copy(buffer, 0, m_收集包, m_i已收長度, iReceived);
                    m_revCurrentSize -= iReceived;
                    m_i已收長度 += iReceived;
                }
                else
                {
                    int iAvailable = m_socket.Available;
                    buffer = new byte[iAvailable];
                    int iReceived = m_socket.Receive(buffer, 0, iAvailable, SocketFlags.None);
                    Array.Copy(buffer, 0, m_收集包, m_i已收長度, iReceived);
                    m_revCurrentSize -= iReceived;
                    m_i已收長度 += iReceived;
                }

                // At most one frame is finished per call.
                if (m_revCurrentSize == 0)
                {
                    ByteArray packet = new ByteArray();
                    packet.AddRange(m_收集包);
                    addQueue(packet);
                    lastRecvTime = DateTime.Now;
                }
                else
                {
                    return;
                }
            }
        }
        catch
        {
            // Any error during the read marks the connection as lost.
            m_bConnected = false;
        }
    }

    public void onSocketRev()
    {
        lock (L_Socket)
        {
            if (m_bConnected)
            {
                receive();
            }
        }
    }

    private void addQueue(ByteArray bt)
    {
        lock (L_Queue)
        {
            m_queue.Add(bt);
        }
    }

    public ByteArray getQueue()
    {
        lock (L_Queue)
        {
            if (m_queue.Count <= 0)
            {
                return null;
            }
            ByteArray rtn = (ByteArray)m_queue[0];
            // Resets the read position so the caller parses from the frame's first byte.
            rtn.position = 0;
            m_queue.RemoveAt(0);
            return rtn;
        }
    }

    public void clearQueue()
    {
        lock (L_Queue)
        {
            m_queue.Clear();
        }
    }
}
