// Stand-in for the web servers the game asks: the version server (check_version.aspx answers the version
// number this was started with) and the music download server (the files of the music folder it is given,
// under /egg/android/musicBundles/). Plain HTTP/1.0 GET on 127.0.0.1 only.
//   WebServer [--version N] [--music DIR] [--port P]
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public class WebServer
{
    const string MusicPath = "/egg/android/musicBundles/";
    readonly TcpListener m_listener;
    readonly string m_version;
    readonly string m_musicDir;

    public int Port { get { return ((IPEndPoint)m_listener.LocalEndpoint).Port; } }

    public WebServer(int port, int version, string musicDir)
    {
        m_version = version.ToString();
        m_musicDir = musicDir;
        m_listener = new TcpListener(IPAddress.Loopback, port);
        m_listener.Start();
    }

    public void Stop() { m_listener.Stop(); }

    public async Task Serve()
    {
        while (true)
        {
            TcpClient client;
            try { client = await m_listener.AcceptTcpClientAsync(); }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException) { return; }
            _ = Task.Run(() => Answer(client));
        }
    }

    void Answer(TcpClient client)
    {
        using (client)
        using (NetworkStream stream = client.GetStream())
        {
            StreamReader reader = new StreamReader(stream, Encoding.ASCII);
            string[] request = (reader.ReadLine() ?? string.Empty).Split(' ');
            while (!string.IsNullOrEmpty(reader.ReadLine())) { }
            string path = request.Length > 1 ? Uri.UnescapeDataString(request[1].Split('?')[0]) : "/";
            byte[] body = null;
            if (path.EndsWith("/check_version.aspx")) body = Encoding.ASCII.GetBytes(m_version);
            else if (path.StartsWith(MusicPath) && m_musicDir != null)
            {
                string file = Path.Combine(m_musicDir, Path.GetFileName(path));
                if (File.Exists(file)) body = File.ReadAllBytes(file);
            }
            Console.WriteLine("[web server] GET " + path + (body == null ? " 404" : " 200"));
            string head = body == null ? "HTTP/1.0 404 Not Found\r\nContent-Length: 0\r\n\r\n"
                : "HTTP/1.0 200 OK\r\nContent-Type: application/octet-stream\r\nContent-Length: " + body.Length + "\r\n\r\n";
            stream.Write(Encoding.ASCII.GetBytes(head));
            if (body != null) stream.Write(body);
        }
    }

    public static void Main(string[] args)
    {
        int version = 14, port = 15890;
        string music = null;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--version") version = int.Parse(args[i + 1]);
            else if (args[i] == "--music") music = args[i + 1];
            else if (args[i] == "--port") port = int.Parse(args[i + 1]);
        }
        WebServer server = new WebServer(port, version, music);
        Console.WriteLine("[web server] listening on 127.0.0.1:" + server.Port + ", version " + version + ", music from " + (music ?? "nowhere"));
        server.Serve().Wait();
    }
}
