/*
 * Records one framed packet with its sequence number and the time it was built.
 */
using System;

public class CPacket
{
    public int packetNo;
    public ByteArray buffer;
    public DateTime sendTime;

    public CPacket()
    {
    }

    public CPacket(int no, ByteArray buff)
    {
        packetNo = no;
        buffer = buff;
        sendTime = DateTime.Now;
    }
}
