// Stands in for the game's TCP server and the HTTP host of its asset bundles (the real ones are not part of the project).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace StandIn
{
    public static class Program
    {
        public const int DefaultPort = 9700;
        public const int DefaultHttpPort = 80;

        // dotnet run --project stubs/GameServer [-- <port> [<httpPort>]]   (httpPort 0 = none)
        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : DefaultPort;
            int httpPort = args.Length > 1 ? int.Parse(args[1]) : DefaultHttpPort;
            Server server = new Server(port, httpPort);
            server.Start();
            Console.WriteLine("[GameServer] tcp 127.0.0.1:" + server.Port + ", http on the same port"
                + (server.HttpPort > 0 ? " and 127.0.0.1:" + server.HttpPort : string.Empty) + ", assets from " + server.Resources);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }

    // Listens for the game's clients, frames their packets and serves asset files over HTTP.
    public class Server
    {
        public int Port;
        public int HttpPort;
        public string Resources;
        public World World = new World();

        TcpListener mListener;
        TcpListener mHttpListener;

        public Server(int port, int httpPort)
        {
            Port = port;
            HttpPort = httpPort;
            Resources = Path.Combine(findRoot(), "001_Assets", "src", "Assets", "Resources");
        }

        static string findRoot()
        {
            foreach (string start in new string[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    if (File.Exists(Path.Combine(d.FullName, "Assembly-CSharp.csproj"))) return d.FullName;
                }
            }
            return Directory.GetCurrentDirectory();
        }

        public void Start()
        {
            World.LoadShop(Path.Combine(Path.GetDirectoryName(Resources), "StreamingAssets", "Props.xml"));
            mListener = new TcpListener(IPAddress.Loopback, Port);
            mListener.Start();
            Port = ((IPEndPoint)mListener.LocalEndpoint).Port;
            startThread(() => acceptLoop(mListener, false));
            if (HttpPort > 0)
            {
                try
                {
                    mHttpListener = new TcpListener(IPAddress.Loopback, HttpPort);
                    mHttpListener.Start();
                    HttpPort = ((IPEndPoint)mHttpListener.LocalEndpoint).Port;
                    startThread(() => acceptLoop(mHttpListener, true));
                }
                catch (SocketException e)
                {
                    Console.WriteLine("[GameServer] http port " + HttpPort + " not available: " + e.Message);
                    HttpPort = 0;
                }
            }
            startThread(tickLoop);
        }

        public void Stop()
        {
            mListener.Stop();
            if (mHttpListener != null) mHttpListener.Stop();
            lock (World) World.Stopped = true;
        }

        static void startThread(ThreadStart f)
        {
            Thread t = new Thread(f);
            t.IsBackground = true;
            t.Start();
        }

        void tickLoop()
        {
            while (true)
            {
                Thread.Sleep(100);
                lock (World)
                {
                    if (World.Stopped) return;
                    World.Tick(DateTime.UtcNow);
                }
            }
        }

        void acceptLoop(TcpListener l, bool httpOnly)
        {
            while (true)
            {
                TcpClient c;
                try { c = l.AcceptTcpClient(); }
                catch (Exception) { return; }
                c.NoDelay = true;
                startThread(() => serve(c, httpOnly));
            }
        }

        static bool readFully(Stream s, byte[] buf, int off, int count)
        {
            while (count > 0)
            {
                int n = s.Read(buf, off, count);
                if (n <= 0) return false;
                off += n;
                count -= n;
            }
            return true;
        }

        void serve(TcpClient c, bool httpOnly)
        {
            NetworkStream s = c.GetStream();
            Session session = null;
            try
            {
                byte[] head = new byte[4];
                if (!readFully(s, head, 0, 4)) return;
                if (httpOnly || Encoding.ASCII.GetString(head) == "GET ")
                {
                    serveHttp(s, head);
                    return;
                }
                session = new Session(c, s);
                lock (World) World.Connected(session);
                while (true)
                {
                    int length = BitConverter.ToInt32(head, 0);
                    if (length < 8) break;
                    byte[] frame = new byte[length];
                    Array.Copy(head, frame, 4);
                    if (!readFully(s, frame, 4, length - 4)) break;
                    Packet pkt = new Packet(frame);
                    pkt.readInt32(); // length
                    int cmd = pkt.readInt32();
                    lock (World) World.Handle(session, cmd, pkt);
                    if (!readFully(s, head, 0, 4)) break;
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            finally
            {
                if (session != null) lock (World) World.Disconnected(session);
                c.Close();
            }
        }

        // GET /<path>: the file Resources/<path>, or the prefab text file Resources/<path without extension>.txt.
        void serveHttp(NetworkStream s, byte[] head)
        {
            StringBuilder req = new StringBuilder(Encoding.ASCII.GetString(head));
            int b;
            while (!req.ToString().Contains("\r\n\r\n") && (b = s.ReadByte()) >= 0) req.Append((char)b);
            string line = req.ToString().Split('\n')[0].Trim();
            string[] parts = line.Split(' ');
            string path = parts.Length > 1 ? Uri.UnescapeDataString(parts[1].Split('?')[0]).TrimStart('/') : string.Empty;
            string file = findAsset(path);
            byte[] body;
            string status;
            if (file != null) { body = File.ReadAllBytes(file); status = "200 OK"; }
            else { body = Encoding.ASCII.GetBytes("not found: " + path); status = "404 Not Found"; }
            Console.WriteLine("[GameServer] http GET /" + path + " -> " + status);
            byte[] h = Encoding.ASCII.GetBytes("HTTP/1.0 " + status + "\r\nContent-Length: " + body.Length
                + "\r\nContent-Type: application/octet-stream\r\nConnection: close\r\n\r\n");
            s.Write(h, 0, h.Length);
            if (!parts[0].Equals("HEAD")) s.Write(body, 0, body.Length);
            s.Flush();
        }

        string findAsset(string path)
        {
            if (path.Length == 0 || path.Contains("..")) return null;
            string full = Path.Combine(Resources, path);
            if (File.Exists(full)) return full;
            string noExt = Path.Combine(Path.GetDirectoryName(full), Path.GetFileNameWithoutExtension(full));
            if (File.Exists(noExt + ".txt")) return noExt + ".txt";
            if (File.Exists(full + ".txt")) return full + ".txt";
            return null;
        }
    }

    // One client connection; Send frames a reply the way the game's reader takes it.
    public class Session
    {
        public TcpClient Client;
        public Stream Stream;
        public Account Account;
        public bool Open = true;

        public Session(TcpClient c, Stream s)
        {
            Client = c;
            Stream = s;
        }

        // [int32 length][int32 cmd][int32 err] + payload; length counts the whole frame.
        public static Packet Begin(NetCode.CMD_RECV cmd, NetCode.CMD_ERR err)
        {
            Packet p = new Packet();
            p.writeInt32(0);
            p.writeInt32((int)cmd);
            p.writeInt32((int)err);
            return p;
        }

        public void Send(Packet p)
        {
            if (!Open) return;
            int size = p.size();
            byte[] frame = new byte[size];
            Array.Copy(p.bytes(), frame, size);
            BitConverter.GetBytes(size).CopyTo(frame, 0);
            try
            {
                lock (this) Stream.Write(frame, 0, size);
            }
            catch (Exception)
            {
                Open = false;
            }
        }
    }
}
