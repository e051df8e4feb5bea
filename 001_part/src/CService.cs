/*
 * Numbers outgoing packets for one service and keeps recent ones for resending. addPacket frames
 * and records each packet, and getSendHistory returns the packets from a given number onward. Both
 * work under L_Packet.
 */
using System;
using System.Collections;

public class CService
{
    public int serviceID;
    public ByteArray serviceIDBytes;

    public Hashtable c群組_編號 = new Hashtable();
    public Hashtable c群組_名稱 = new Hashtable();
    public object L_群組Sync = new object();

    private int m_iSendNum;
    public int recvNum;
    private ArrayList sendHistory;
    private int packetKeepTime = 60000;
    private object L_Packet = new object();

    public CService(int num)
    {
        serviceID = num;
        serviceIDBytes = ByteArray.writeInt(serviceID, 2);
        sendHistory = new ArrayList();
        m_iSendNum = 0;
        recvNum = 1;
    }

    public int getNewSendNumber()
    {
        m_iSendNum++;
        // Numbers run from 1 to 60000; after 60000 the next call returns 1.
        if (m_iSendNum > 60000)
        {
            m_iSendNum = 1;
        }
        return m_iSendNum;
    }

    public ByteArray addPacket(ByteArray data)
    {
        lock (L_Packet)
        {
            DateTime ctime = DateTime.Now;
            // History is appended in send order, so entries older than 60 seconds sit at the front
            // and pruning stops at the first younger one.
            while (sendHistory.Count > 0)
            {
                TimeSpan timeDiff = ctime - ((CPacket)sendHistory[0]).sendTime;
                if (timeDiff.TotalMilliseconds > packetKeepTime)
                {
                    sendHistory.RemoveAt(0);
                }
                else
                {
                    break;
                }
            }

            int sendNum = getNewSendNumber();
            ByteArray rtn = new ByteArray();
            // Frame layout: byte 30, a two-byte service id, a two-byte sequence number, then the
            // payload.
            rtn.writeByte(30);
            rtn.writeBytes(serviceIDBytes);
            rtn.writeBytes(ByteArray.writeInt(sendNum, 2));
            rtn.writeBytes(data);
            CPacket cp = new CPacket(sendNum, rtn);
            sendHistory.Add(cp);
            return rtn;
        }
    }

    public ArrayList getSendHistory(int serverRecvNum)
    {
        lock (L_Packet)
        {
            // Entries before serverRecvNum are dropped, and the matching packet is kept and
            // returned first. If none matches, the whole history is cleared and an empty list is
            // returned.
            while (sendHistory.Count > 0)
            {
                if (((CPacket)sendHistory[0]).packetNo != serverRecvNum)
                {
                    sendHistory.RemoveAt(0);
                }
                else
                {
                    break;
                }
            }

            ArrayList tmpArray = new ArrayList();
            for (int i = 0; i < sendHistory.Count; i++)
            {
                tmpArray.Add(sendHistory[i]);
            }
            return tmpArray;
        }
    }
}
