/*
 * Sends and receives length-prefixed UDP datagrams on a socket bound to a system-chosen local
 * port. A background thread started in the constructor polls receive, which checks each datagram's
 * 4-byte length and queues the payload together with the sender's endpoint. getQueue hands these
 * pairs out in arrival order under L_Queue.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

public class CSocket_udp
{
    private Socket m_socket;
    private Thread m_revThread;
    private ArrayList m_queue = new ArrayList();
    private object L_Queue = new object();
    private byte[] udp_接收bt = new byte[65536];
    private int udp_已接收位元組;
    private int udp_長度;

    public CSocket_udp()
    {
        m_socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
        m_socket.ReceiveBufferSize = 65536;
        try
        {
            // Port 0 lets the system pick a free port. A bind failure is ignored and the thread
            // starts anyway.
            m_socket.Bind(new IPEndPoint(IPAddress.Any, 0));
        }
        catch
        {
        }
        m_revThread = new Thread(new ThreadStart(onSocketRev));
        m_revThread.Start();
    }

    public void release()
    {
        closeSocket();
        // Closing the socket sets m_socket to null, which also ends the polling loop, before the
        // thread is aborted.
        m_revThread.Abort();
    }

    public void closeSocket()
    {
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
        }
    }

    public void send(ByteArray data, string ip, int port)
    {
        IPEndPoint rIP = new IPEndPoint(IPAddress.Parse(ip), port);
        send(data, rIP);
    }

    public void send(ByteArray data, IPEndPoint ipEndPoint)
    {
        int dataLength = data.Count;
        ByteArray prefix = new ByteArray();
        // This matches receive: a 4-byte length, then the payload. Send errors are swallowed.
        prefix.writeBytes(ByteArray.writeInt(dataLength, 4));
        prefix.writeBytes(data);

        try
        {
            m_socket.SendTo(prefix.ToArray(), ipEndPoint);
        }
        catch
        {
        }
    }

    private void receive()
    {
        try
        {
            if (m_socket.Available > 0)
            {
                //收取封包
                IPEndPoint rIP = new IPEndPoint(IPAddress.Any, 0);
                EndPoint senderRemote = (EndPoint)rIP;
                udp_已接收位元組 = m_socket.ReceiveFrom(udp_接收bt, 0, 65536, SocketFlags.None, ref senderRemote);
                // A datagram of four bytes or fewer carries no payload and is dropped silently.
                if (udp_已接收位元組 > 4)
                {
                    udp_長度 = (udp_接收bt[0] << 24) + (udp_接收bt[1] << 16) + (udp_接收bt[2] << 8) + udp_接收bt[3];
                    // The length must be at least 1 and fit in the bytes after the header; extra
                    // trailing bytes are ignored. With 10 bytes received, a header of 5 copies
                    // bytes 4-8, while a header of 7 is rejected since only 6 bytes follow.
                    if (udp_長度 < 1 || udp_長度 > (udp_已接收位元組 - 4))
                    {
                        Debug.Log(((IPEndPoint)senderRemote).Address.ToString() + " 收包長度不對");
                        return;
                    }
                    ByteArray rtn = new ByteArray();
                    rtn.writeBytes(udp_接收bt, 4, udp_長度);

                    // Each queue item is a two-element list: the payload ByteArray, then the
                    // sender EndPoint.
                    ArrayList ary = new ArrayList();
                    ary.Add(rtn);
                    ary.Add(senderRemote);
                    addQueue(ary);
                }
            }
        }
        catch
        {
        }
    }

    // The receiving thread polls until the socket is closed.
    public void onSocketRev()
    {
        while (m_socket != null)
        {
            receive();
            Thread.Sleep(1);
        }
    }

    private void addQueue(ArrayList ary)
    {
        lock (L_Queue)
        {
            m_queue.Add(ary);
        }
    }

    public ArrayList getQueue()
    {
        lock (L_Queue)
        {
            if (m_queue.Count <= 0)
            {
                return null;
            }
            ArrayList rtnary = (ArrayList)m_queue[0];
            m_queue.RemoveAt(0);
            return rtnary;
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
