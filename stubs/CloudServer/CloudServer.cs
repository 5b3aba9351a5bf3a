// Stand-in for the game's own server at the URL in CloudRequest.cs (http://games.example/cloudrequest.aspx), listening on 127.0.0.1 only: the HTTP part, reached as an HTTP proxy.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace CloudServerStandIn
{
    /// <summary>Point HttpClient.DefaultProxy at http://127.0.0.1:Port after Start. CONNECT (https) is refused.</summary>
    public sealed class CloudServer : IDisposable
    {
        public const string Host = "games.example";
        const string Path = "/cloudrequest.aspx";

        readonly TcpListener listener;
        readonly CloudStore store;

        public CloudServer(string dataFile, int port = 0)
        {
            store = new CloudStore(dataFile);
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        /// <summary>The port listened on (known after Start).</summary>
        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        public void Start()
        {
            listener.Start();
            Task.Run(AcceptLoop);
        }

        public void Dispose() => listener.Stop();

        async Task AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try { client = await listener.AcceptTcpClientAsync(); }
                catch (Exception) { return; } // stopped
                _ = Task.Run(() => Serve(client));
            }
        }

        void Serve(TcpClient client)
        {
            try
            {
                using (client)
                {
                    client.ReceiveTimeout = 10000;
                    NetworkStream net = client.GetStream();
                    Answer(new BufferedStream(net), net);
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("CloudServer: " + e.Message);
            }
        }

        void Answer(Stream input, Stream output)
        {
            string[] request = (ReadLine(input) ?? "").Split(' ');
            if (request.Length < 3) { Reply(output, 400, "text/plain", "Bad request"); return; }
            var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (string line; !string.IsNullOrEmpty(line = ReadLine(input));)
            {
                int colon = line.IndexOf(':');
                if (colon > 0) headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
            }
            string method = request[0].ToUpperInvariant(), target = request[1];
            if (method == "CONNECT") { Reply(output, 502, "text/plain", "No tunnels"); return; }

            Uri uri;
            if (target.StartsWith("http://", StringComparison.OrdinalIgnoreCase)) uri = new Uri(target);
            else if (target.StartsWith("/") && headers.TryGetValue("Host", out string host)) uri = new Uri("http://" + host + target);
            else { Reply(output, 400, "text/plain", "Bad request"); return; }
            if (!string.Equals(uri.Host, Host, StringComparison.OrdinalIgnoreCase) || uri.Port != 80
                || !string.Equals(uri.AbsolutePath, Path, StringComparison.OrdinalIgnoreCase))
            {
                Reply(output, 404, "text/plain", "Not found"); return;
            }
            string body = Encoding.UTF8.GetString(ReadBody(input, headers));
            Reply(output, 200, "application/json; charset=utf-8", store.Handle(ParseForm(body)));
        }

        static byte[] ReadBody(Stream s, Dictionary<string, string> headers)
        {
            var body = new MemoryStream();
            // Only a body announced by Content-Length is read, so a request sent with chunked
            // transfer encoding reaches the store as an empty form here, while every HTTP/1.1
            // server must be able to decode chunked request bodies.
            if (headers.TryGetValue("Content-Length", out string len)) Copy(s, body, int.Parse(len));
            return body.ToArray();
        }

        static void Copy(Stream s, Stream to, int n)
        {
            var buffer = new byte[8192];
            while (n > 0)
            {
                int got = s.Read(buffer, 0, Math.Min(n, buffer.Length));
                if (got <= 0) throw new EndOfStreamException();
                to.Write(buffer, 0, got);
                n -= got;
            }
        }

        static List<KeyValuePair<string, string>> ParseForm(string body)
        {
            var form = new List<KeyValuePair<string, string>>();
            foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string key = eq < 0 ? pair : pair.Substring(0, eq), value = eq < 0 ? "" : pair.Substring(eq + 1);
                form.Add(new KeyValuePair<string, string>(Decode(key), Decode(value)));
            }
            return form;
        }

        static string Decode(string s) => Uri.UnescapeDataString(s.Replace('+', ' '));

        static string ReadLine(Stream s)
        {
            var sb = new StringBuilder();
            int b;
            while ((b = s.ReadByte()) != -1 && b != '\n')
            {
                if (b != '\r') sb.Append((char)b);
            }
            return b == -1 && sb.Length == 0 ? null : sb.ToString();
        }

        static void Reply(Stream s, int status, string type, string body)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            string reason = status switch { 200 => "OK", 400 => "Bad Request", 404 => "Not Found", _ => "Bad Gateway" };
            Send(s, $"HTTP/1.1 {status} {reason}\r\nContent-Type: {type}\r\nContent-Length: {bytes.Length}\r\nConnection: close\r\n\r\n");
            s.Write(bytes, 0, bytes.Length);
        }

        static void Send(Stream s, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            s.Write(bytes, 0, bytes.Length);
            s.Flush();
        }
    }
}
