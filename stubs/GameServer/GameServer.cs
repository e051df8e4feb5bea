// Stand-in for the game server. It listens on 127.0.0.1, reads and writes the client's frames with the
// game's own CService, MsgBase and NetProtocol classes, and answers what the client waits for: login and
// character creation, entering a game and the match room (a simulated rival for a rider left alone),
// the start, the race messages passed on to the others in the room, and the result at the end time.
// Riders are kept in memory only.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;

public class GameServer
{
    public class Rider
    {
        public MsgBase.Long6 ID;
        public string Name = string.Empty;
        public uint TotalPlay, WinPlay;
        public ushort HighScore;
    }

    class Client
    {
        public TcpClient Tcp;
        public List<byte> Buffer = new List<byte>();
        public Dictionary<int, CService> Services = new Dictionary<int, CService>();
        public int LastService;
        public string Key;
        public Rider Rider;
        public Room Room;
        public int Score;
        public bool Loaded;
    }

    class Room
    {
        public eGameType Type;
        public List<Client> Members = new List<Client>();
        public DateTime Opened;
        public bool Matched, Started;
        public int EndTime;
        public Rider Fake;
        public int FakeScore;
        public int Finished;
    }

    public const int RoomSize = 4;
    public static readonly MsgBase.Long6 FakeID = 999;
    readonly TcpListener m_listener;
    readonly List<Client> m_clients = new List<Client>();
    readonly List<Room> m_rooms = new List<Room>();
    readonly Dictionary<string, Rider> m_riders = new Dictionary<string, Rider>();
    readonly Dictionary<short, Type> m_messageTypes = new Dictionary<short, Type>();
    readonly DateTime m_start = DateTime.UtcNow;
    long m_nextID = 1001;
    ushort m_nextBarrier = 1;

    /// <summary>Seconds a rider waits in the room for others before the match starts.</summary>
    public double MatchWait = 5;
    /// <summary>Seconds from the start signal to the race's start, and the race's length.</summary>
    public int Countdown = 5, RaceLength = 60;
    public int Port { get { return ((IPEndPoint)m_listener.LocalEndpoint).Port; } }

    public GameServer(int port)
    {
        foreach (FieldInfo f in typeof(NetProtocol).GetFields(BindingFlags.Public | BindingFlags.Static))
            if (typeof(MsgBase).IsAssignableFrom(f.FieldType))
                m_messageTypes[((MsgBase)Activator.CreateInstance(f.FieldType)).m_sType] = f.FieldType;
        m_listener = new TcpListener(IPAddress.Loopback, port);
        m_listener.Start();
    }

    /// <summary>Seconds on the server's clock; always above 0.</summary>
    int Now { get { return 1000 + (int)(DateTime.UtcNow - m_start).TotalSeconds; } }

    public void Stop() { m_listener.Stop(); foreach (Client c in m_clients) c.Tcp.Close(); }

    /// <summary>Accepts, reads and answers whatever is waiting, and runs the room timers.</summary>
    public void Poll()
    {
        while (m_listener.Pending()) m_clients.Add(new Client { Tcp = m_listener.AcceptTcpClient() });
        foreach (Client c in m_clients.ToList())
        {
            if (!Read(c)) { Drop(c); continue; }
            while (c.Buffer.Count >= 3)
            {
                int len = (c.Buffer[0] << 16) | (c.Buffer[1] << 8) | c.Buffer[2];
                if (c.Buffer.Count < 3 + len) break;
                ByteArray frame = new ByteArray();
                frame.AddRange(c.Buffer.GetRange(3, len));
                c.Buffer.RemoveRange(0, 3 + len);
                Handle(c, frame);
            }
        }
        foreach (Room r in m_rooms.ToList()) Tick(r);
    }

    bool Read(Client c)
    {
        try
        {
            Socket s = c.Tcp.Client;
            if (s.Poll(0, SelectMode.SelectRead) && s.Available == 0) return false;
            while (s.Available > 0)
            {
                byte[] b = new byte[s.Available];
                int n = s.Receive(b);
                c.Buffer.AddRange(b.Take(n));
            }
            return true;
        }
        catch (SocketException) { return false; }
        catch (ObjectDisposedException) { return false; }
    }

    void Drop(Client c)
    {
        Leave(c);
        m_clients.Remove(c);
        c.Tcp.Close();
    }

    void Send(Client c, MsgBase msg)
    {
        ByteArray payload = new ByteArray();
        msg.Write(payload);
        if (!c.Services.ContainsKey(c.LastService)) c.Services[c.LastService] = new CService(c.LastService);
        ByteArray frame = c.Services[c.LastService].addPacket(payload);
        ByteArray data = ByteArray.writeInt(frame.Count, 3);
        data.writeBytes(frame);
        try { c.Tcp.GetStream().Write(data.ToArray(), 0, data.Count); }
        catch (Exception e) when (e is System.IO.IOException || e is InvalidOperationException) { }
    }

    void Handle(Client c, ByteArray frame)
    {
        frame.readUnsignedByte();
        c.LastService = ByteArray.readInt(frame, 2);
        ByteArray.readInt(frame, 2);
        short type = (short)ByteArray.readInt(frame, 2);
        if (!m_messageTypes.TryGetValue(type, out Type t)) return;
        MsgBase msg = (MsgBase)Activator.CreateInstance(t);
        msg.Read(frame);
        Console.WriteLine("[game server] " + (c.Rider == null ? c.Key ?? "?" : c.Rider.Name) + ": " + (eNetProtocolType)type);
        if (c.Rider == null && !(msg is NetProtocol.C2S_Login || msg is NetProtocol.C2S_CreateChar)) return;
        switch (msg)
        {
            case NetProtocol.C2S_Login m: Login(c, m.zSession); break;
            case NetProtocol.C2S_CreateChar m: CreateChar(c, m.zCharName); break;
            case NetProtocol.Req_Quit _: Leave(c); c.Rider = null; break;
            case NetProtocol.C2G_ReqEnterGame m: Enter(c, (eGameType)m.btLevelType); break;
            case NetProtocol.C2G_EnterRoom _: Leave(c); break;
            case NetProtocol.C2G_LoadSucc _: Loaded(c); break;
            case NetProtocol.C2G_CharSpeed m: ToOthers(c, new NetProtocol.G2C_CharSpeed { btSpeed = m.btSpeed, uiID = c.Rider.ID }); break;
            case NetProtocol.C2G_CharCommend m: ToOthers(c, new NetProtocol.G2C_CharCommend { btCmd = m.btCmd, uiID = c.Rider.ID }); break;
            case NetProtocol.C2G_CharPosi m:
                if (c.Room != null && c.Room.Type != eGameType.ROPE_GOLD) c.Score = m.iX;
                ToOthers(c, new NetProtocol.G2C_CharPosi { iX = m.iX, btRope = m.btRope, uiID = c.Rider.ID });
                break;
            case NetProtocol.C2G_UseSkill m: ToRoom(c, new NetProtocol.G2C_ApplySkill { btSkill = m.btSkill, TargetID = m.uiTargetID, uiSourceID = c.Rider.ID }); break;
            case NetProtocol.C2G_ReqActiveTrigger m: ToRoom(c, new NetProtocol.G2C_ResActiveTrigger { usID = m.usID, iTime = Now }); break;
            case NetProtocol.C2G_ReqHitSlideBarrier m: ToRoom(c, new NetProtocol.G2C_ResHitSlideBarrier { usID = m.usID, uiPlayerID = c.Rider.ID }); break;
            case NetProtocol.C2G_ReqAddSlideBarrier m: ToRoom(c, new NetProtocol.G2C_ResAddSlideBarrier { usID = m_nextBarrier++, iTime = Now, btRope = m.btRope, usY = m.usY }); break;
            case NetProtocol.C2G_ReqGetItem _: if (c.Room != null && c.Room.Type == eGameType.ROPE_GOLD) c.Score++; break;
            case NetProtocol.C2G_ResultFake m: if (c.Room != null) c.Room.FakeScore = m.iScore; break;
            case NetProtocol.C2G_ResFinish _: if (c.Room != null) ToRoom(c, new NetProtocol.G2C_ReqFinish { btRank = (byte)c.Room.Finished++, uiID = c.Rider.ID }); break;
        }
    }

    void Login(Client c, string key)
    {
        c.Key = key;
        if (key.Length > 0 && m_riders.TryGetValue(key, out Rider r)) { c.Rider = r; SendLogin(c); }
        else Send(c, new NetProtocol.ResAccState { btState = (byte)eLoginState.eNoChar });
    }

    void CreateChar(Client c, string name)
    {
        if (string.IsNullOrWhiteSpace(name) || string.IsNullOrEmpty(c.Key))
        {
            Send(c, new NetProtocol.Res_ErrCode { sErrorId = (short)eErrCode.CreateFail });
            return;
        }
        c.Rider = m_riders[c.Key] = new Rider { ID = m_nextID++, Name = name.Trim() };
        SendLogin(c);
    }

    void SendLogin(Client c)
    {
        Send(c, new NetProtocol.G2C_Login { uiID = c.Rider.ID, szName = c.Rider.Name, uiSysTime = (uint)Now });
    }

    static NetProtocol.G2C_PlyEnter EnterOf(Rider r)
    {
        return new NetProtocol.G2C_PlyEnter { uiPlayerID = r.ID, szName = r.Name, uiTotalPlay = r.TotalPlay, uiWinPlay = r.WinPlay, usHighScore = r.HighScore };
    }

    void Enter(Client c, eGameType type)
    {
        if (c.Rider == null) return;
        Leave(c);
        Room room = m_rooms.FirstOrDefault(r => r.Type == type && !r.Matched && r.Members.Count < RoomSize);
        if (room == null) m_rooms.Add(room = new Room { Type = type, Opened = DateTime.UtcNow });
        Send(c, new NetProtocol.G2C_ResEnterGame { usMapID = (ushort)type, uiTotalPlay = c.Rider.TotalPlay, uiWinPlay = c.Rider.WinPlay, usHighScore = c.Rider.HighScore });
        foreach (Client m in room.Members)
        {
            Send(c, EnterOf(m.Rider));
            Send(m, EnterOf(c.Rider));
        }
        room.Members.Add(c);
        c.Room = room; c.Score = 0; c.Loaded = false;
        if (room.Members.Count == RoomSize) Match(room);
    }

    void Leave(Client c)
    {
        Room room = c.Room;
        if (room == null) return;
        room.Members.Remove(c);
        c.Room = null;
        foreach (Client m in room.Members) Send(m, new NetProtocol.G2C_PlyLeave { uiPlayerID = c.Rider.ID });
        if (room.Members.Count == 0) m_rooms.Remove(room);
        else if (room.Matched && !room.Started && room.Members.All(m => m.Loaded)) Start(room);
    }

    void Match(Room room)
    {
        room.Matched = true;
        foreach (Client m in room.Members) Send(m, new NetProtocol.G2C_MatchSucc { iCurrentTime = Now, iSpd = 30 });
    }

    void Loaded(Client c)
    {
        c.Loaded = true;
        if (c.Room != null && c.Room.Matched && !c.Room.Started && c.Room.Members.All(m => m.Loaded)) Start(c.Room);
    }

    void Start(Room room)
    {
        room.Started = true;
        int start = Now + Countdown;
        room.EndTime = start + RaceLength;
        foreach (Client m in room.Members) Send(m, new NetProtocol.G2C_StartGame { iStartTime = start, iEndTime = room.EndTime });
    }

    void Tick(Room room)
    {
        if (!room.Matched && (DateTime.UtcNow - room.Opened).TotalSeconds >= MatchWait)
        {
            if (room.Members.Count == 1)
            {
                room.Fake = new Rider { ID = FakeID, Name = "Rival" };
                Rider r = room.Fake;
                Send(room.Members[0], new NetProtocol.G2C_PlyEnterFake { uiPlayerID = r.ID, szName = r.Name });
            }
            Match(room);
        }
        if (room.Started && Now >= room.EndTime) Finish(room);
    }

    /// <summary>The result: the riders' scores (heights in tenths, or gold counts) and ids in the room's
    /// order, in RoomSize slots each followed by a comma, empty slots 0. A simulated rival's slot stays 0:
    /// the client puts in the score it reported.</summary>
    void Finish(Room room)
    {
        m_rooms.Remove(room);
        string scores = string.Empty, ids = string.Empty;
        for (int i = 0; i < RoomSize; i++)
        {
            scores += (i < room.Members.Count ? room.Members[i].Score : 0) + ",";
            ids += (i < room.Members.Count ? room.Members[i].Rider.ID : (MsgBase.Long6)0) + ",";
        }
        NetProtocol.G2C_Result result = new NetProtocol.G2C_Result { szScoreList = scores, szIDList = ids };
        int best = room.Members.Max(m => m.Score);
        foreach (Client m in room.Members)
        {
            m.Rider.TotalPlay++;
            if (m.Score == best && (room.Fake == null || m.Score > room.FakeScore)) m.Rider.WinPlay++;
            m.Rider.HighScore = (ushort)Math.Max(m.Rider.HighScore, m.Score);
            m.Room = null;
            Send(m, result);
        }
    }

    void ToOthers(Client c, MsgBase msg)
    {
        if (c.Room != null) foreach (Client m in c.Room.Members) if (m != c) Send(m, msg);
    }

    void ToRoom(Client c, MsgBase msg)
    {
        if (c.Room != null) foreach (Client m in c.Room.Members) Send(m, msg);
    }

    public static void Main(string[] args)
    {
        GameServer server = new GameServer(args.Length > 0 ? int.Parse(args[0]) : 9580);
        Console.WriteLine("[game server] listening on 127.0.0.1:" + server.Port);
        while (true)
        {
            server.Poll();
            System.Threading.Thread.Sleep(10);
        }
    }
}
