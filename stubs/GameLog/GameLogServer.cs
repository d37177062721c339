// Stand-in for the game's remote game-log web script (gamelogDB*.php on the studio's server);
// not the real service. A loopback HTTP server reached as an HTTP proxy: it takes the POSTed forms,
// prints them, and keeps the last jsondata per userid.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace GameLog
{
    public class GameLogPost
    {
        public string Url;
        public List<KeyValuePair<string, string>> Fields = new List<KeyValuePair<string, string>>();

        /// <summary>The first value posted under this name, or null.</summary>
        public string Field(string name)
        {
            foreach (var f in Fields) if (f.Key == name) return f.Value;
            return null;
        }
    }

    public class GameLogServer : IDisposable
    {
        readonly object gate = new object();
        readonly Dictionary<string, string> kept = new Dictionary<string, string>();
        readonly List<GameLogPost> posts = new List<GameLogPost>();
        TcpListener listener;

        public TextWriter Output = Console.Out;
        public int Port { get; private set; }
        public string ProxyUrl => "http://127.0.0.1:" + Port;

        public List<GameLogPost> Posts
        {
            get { lock (gate) return new List<GameLogPost>(posts); }
        }

        public string KeptState(string userid)
        {
            lock (gate) return userid != null && kept.TryGetValue(userid, out string s) ? s : null;
        }

        public void Start()
        {
            listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            TcpListener l = listener;
            Task.Run(() => AcceptLoop(l));
        }

        public void Stop()
        {
            TcpListener l = listener;
            listener = null;
            if (l != null) l.Stop();
        }

        public void Dispose() => Stop();

        async Task AcceptLoop(TcpListener l)
        {
            while (true)
            {
                TcpClient c;
                try { c = await l.AcceptTcpClientAsync(); }
                catch (Exception) { return; } // stopped
                _ = Task.Run(() => Handle(c));
            }
        }

        void Handle(TcpClient c)
        {
            using (c)
            {
                try
                {
                    NetworkStream stream = c.GetStream();
                    string requestLine = ReadLine(stream);
                    if (string.IsNullOrEmpty(requestLine)) return;
                    string[] parts = requestLine.Split(' ');
                    string method = parts[0];
                    string target = parts.Length > 1 ? parts[1] : "/";
                    string host = null;
                    int length = 0;
                    string line;
                    while (!string.IsNullOrEmpty(line = ReadLine(stream)))
                    {
                        int colon = line.IndexOf(':');
                        if (colon < 0) continue;
                        string name = line.Substring(0, colon).Trim().ToLowerInvariant();
                        string value = line.Substring(colon + 1).Trim();
                        if (name == "content-length") length = int.Parse(value);
                        else if (name == "host") host = value;
                    }
                    byte[] body = new byte[length];
                    int read = 0;
                    while (read < length)
                    {
                        int n = stream.Read(body, read, length - read);
                        if (n == 0) break;
                        read += n;
                    }
                    // Through a proxy the target is an absolute URL; otherwise it is a path on Host.
                    string url = target.StartsWith("/") ? "http://" + (host ?? "127.0.0.1") + target : target;

                    int status = method == "POST" ? 200 : 405;
                    string reply = method == "POST" ? "ok" : "only POST is taken";
                    if (method == "POST")
                    {
                        var post = new GameLogPost { Url = url, Fields = ParseForm(Encoding.UTF8.GetString(body, 0, read)) };
                        lock (gate)
                        {
                            posts.Add(post);
                            string userid = post.Field("userid");
                            string json = post.Field("jsondata");
                            if (userid != null && json != null) kept[userid] = json;
                            var sb = new StringBuilder("game-log: POST " + url);
                            foreach (var f in post.Fields) sb.Append(' ').Append(f.Key).Append('=').Append(f.Value);
                            Output.WriteLine(sb.ToString());
                            Output.Flush();
                        }
                    }
                    string reason = status == 200 ? "OK" : "Method Not Allowed";
                    byte[] replyBytes = Encoding.UTF8.GetBytes(reply);
                    string head = "HTTP/1.1 " + status + " " + reason + "\r\nContent-Type: text/plain; charset=utf-8\r\n" +
                                  "Content-Length: " + replyBytes.Length + "\r\nConnection: close\r\n\r\n";
                    byte[] headBytes = Encoding.ASCII.GetBytes(head);
                    stream.Write(headBytes, 0, headBytes.Length);
                    stream.Write(replyBytes, 0, replyBytes.Length);
                    stream.Flush();
                }
                catch (Exception) { } // a broken connection only loses that request
            }
        }

        static string ReadLine(Stream s)
        {
            var bytes = new List<byte>();
            int b;
            while ((b = s.ReadByte()) >= 0 && b != '\n') if (b != '\r') bytes.Add((byte)b);
            return Encoding.UTF8.GetString(bytes.ToArray());
        }

        static List<KeyValuePair<string, string>> ParseForm(string body)
        {
            var fields = new List<KeyValuePair<string, string>>();
            foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string name = eq < 0 ? pair : pair.Substring(0, eq);
                string value = eq < 0 ? "" : pair.Substring(eq + 1);
                fields.Add(new KeyValuePair<string, string>(Decode(name), Decode(value)));
            }
            return fields;
        }

        static string Decode(string s) => Uri.UnescapeDataString(s.Replace('+', ' '));
    }
}
