/*
 * Describes one remote player: an id and two endpoints parsed from one ByteArray, an optional TCP
 * CSocket, and the flags and times kept alongside them.
 */
using System;
using System.Collections;
using System.Net;

public class CFarPlayer
{
    public DateTime 告知時間 = DateTime.Now;
    public DateTime 建立時間 = DateTime.Now;
    public int 發送旗標 = 1;
    public int 接收旗標 = 1;
    public DateTime SendTime = DateTime.Now.AddSeconds(-100);
    public bool 打洞完成;
    public IPEndPoint IP;
    public IPEndPoint 分流udpIP;
    public int 總編號;
    public byte[] 總編號bt;
    public CSocket Tcp;
    public bool Tcp不準釋放;
    public bool Tcp已進多緒;
    public ArrayList c發送紀錄 = new ArrayList();
    public object L_發送紀錄 = new object();

    public CFarPlayer(ByteArray s)
    {
        總編號 = ByteArray.readInt(s, 4);
        ByteArray t = new ByteArray(s, 0, 4);
        總編號bt = t.ToArray();
        // Bytes 4-7 form the dotted address and bytes 8-9 a big-endian port plus one, so 0x25 0x80
        // gives 9601. The second endpoint uses bytes 10-15 with no offset.
        分流udpIP = new IPEndPoint(IPAddress.Parse(s[4] + "." + s[5] + "." + s[6] + "." + s[7]), s[8] * 256 + s[9] + 1);
        IP = new IPEndPoint(IPAddress.Parse(s[10] + "." + s[11] + "." + s[12] + "." + s[13]), s[14] * 256 + s[15]);
    }

    public void 重連完成(ByteArray s)
    {
        if (Tcp != null)
        {
            Tcp不準釋放 = false;
            Tcp已進多緒 = false;
            Tcp.closeSocket();
            Tcp = null;
        }
        // The id is kept; the creation time, the flag and both endpoints are refreshed from bytes
        // 4-15 as in the constructor.
        建立時間 = DateTime.Now;
        打洞完成 = false;
        分流udpIP = new IPEndPoint(IPAddress.Parse(s[4] + "." + s[5] + "." + s[6] + "." + s[7]), s[8] * 256 + s[9] + 1);
        IP = new IPEndPoint(IPAddress.Parse(s[10] + "." + s[11] + "." + s[12] + "." + s[13]), s[14] * 256 + s[15]);
    }

    public virtual void OnDestroy()
    {
        if (Tcp != null)
        {
            // A Tcp carrying this flag is left open here, and any close error is ignored.
            if (Tcp不準釋放 == false)
            {
                try
                {
                    Tcp.closeSocket();
                }
                catch
                {
                }
            }
        }
    }
}
