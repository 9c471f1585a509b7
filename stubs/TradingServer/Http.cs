// Stand-in for the broker's trading server (entry point and web side): starts the TCP server and the timers,
// and answers over HTTP the server list (ServerDetailsV2.xml) and the demo-account web service, also as a proxy.
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using static TradingServer.Market;

namespace TradingServer
{
    public static class Program
    {
        public static int TcpPort = 7000;
        public static int HttpPort = 7080;
        private static TimeSpan clockOffset;
        private static bool tellTime;

        // Added to the time that the TIME push tells the clients, which close and open symbols by it;
        // setting it tells the time at the next tick instead of within the minute.
        public static TimeSpan ClockOffset
        {
            get { return clockOffset; }
            set
            {
                lock (Sync)
                {
                    clockOffset = value;
                    tellTime = true;
                }
            }
        }

        public static void Main(string[] args)
        {
            if (args.Length > 0)
                TcpPort = int.Parse(args[0]);
            if (args.Length > 1)
                HttpPort = int.Parse(args[1]);
            Load(Path.Combine(AppContext.BaseDirectory, "data.json"));
            Hub.Listen(TcpPort);
            var http = new TcpListener(IPAddress.Loopback, HttpPort);
            http.Start();
            new Thread(() =>
            {
                while (true)
                {
                    var c = http.AcceptTcpClient();
                    ThreadPool.QueueUserWorkItem(_ => Serve(c));
                }
            }) { IsBackground = true }.Start();
            Console.WriteLine($"trading server on 127.0.0.1:{TcpPort}, server list on http://127.0.0.1:{HttpPort}/webtrader/ServerDetailsV2.xml");
            int n = 0;
            while (true)
            {
                Thread.Sleep(500);
                n++;
                lock (Sync)
                {
                    Tick();
                    bool tell = n % 120 == 0 || tellTime;
                    tellTime = false;
                    foreach (var s in Hub.All())
                    {
                        if (n % 10 == 0)
                            s.Push(Tokens.CONNECT_HANDCHAKE, "1");
                        if (s.Started && tell)
                            s.Push(Tokens.TIME, T(Now + ClockOffset));
                    }
                }
            }
        }

        private static void Serve(TcpClient c)
        {
            using (c)
            {
                try
                {
                    c.ReceiveTimeout = 10000;
                    var stream = c.GetStream();
                    var head = new StringBuilder();
                    while (!head.ToString().EndsWith("\r\n\r\n"))
                    {
                        int b = stream.ReadByte();
                        if (b < 0)
                            return;
                        head.Append((char)b);
                    }
                    var lines = head.ToString().Split("\r\n");
                    var first = lines[0].Split(' ');
                    int length = lines.Where(l => l.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)).Select(l => int.Parse(l.Substring(15).Trim())).FirstOrDefault();
                    var body = new byte[length];
                    for (int read = 0; read < length;)
                        read += Math.Max(1, stream.Read(body, read, length - read));
                    string target = first.Length > 1 ? first[1] : "/";
                    var uri = new Uri(target.StartsWith("/") ? "http://127.0.0.1" + target : target.Contains("://") ? target : "http://" + target);
                    var (status, type, text) = Answer(first[0], uri, Encoding.UTF8.GetString(body));
                    var bytes = Encoding.UTF8.GetBytes(text);
                    var reply = $"HTTP/1.1 {status}\r\nContent-Type: {type}\r\nContent-Length: {bytes.Length}\r\nConnection: close\r\n\r\n";
                    stream.Write(Encoding.ASCII.GetBytes(reply));
                    stream.Write(bytes);
                }
                catch (Exception e)
                {
                    Console.WriteLine("http: " + e.Message);
                }
            }
        }

        private static (string, string, string) Answer(string method, Uri uri, string body)
        {
            string path = uri.AbsolutePath;
            if (method == "GET" && path.EndsWith("/ServerDetailsV2.xml", StringComparison.OrdinalIgnoreCase))
                return ("200 OK", "text/xml; charset=utf-8", ServerList());
            var q = System.Web.HttpUtility.ParseQueryString(uri.Query);
            if (method == "GET" && path.EndsWith("/CreateDemoAccount", StringComparison.OrdinalIgnoreCase))
                return ("200 OK", "application/json", JsonSerializer.Serialize(new { d = DemoJson(Handlers.CreateDemo(q["fname"], q["tel"], q["email"], q["deposit"])) }));
            if (method == "POST" && path.EndsWith("/api/DemoAccounts/Create", StringComparison.OrdinalIgnoreCase))
            {
                var j = JsonDocument.Parse(body == "" ? "{}" : body).RootElement;
                string F(string k) => j.TryGetProperty(k, out var v) ? v.ToString() : "";
                return ("200 OK", "application/json", DemoJson(Handlers.CreateDemo(F("fname"), F("tel"), F("email"), F("deposit"))));
            }
            if (method == "GET" && path.EndsWith("/pay", StringComparison.OrdinalIgnoreCase) && BackOffice.Pay(q["order"]))
                return ("200 OK", "text/html", "<html><body>Paid</body></html>");
            if (method == "GET" && path.EndsWith("/backoffice", StringComparison.OrdinalIgnoreCase) && BackOffice.Apply(q) is string sent)
                return ("200 OK", "text/plain", sent);
            return ("404 Not Found", "text/plain", "not found");
        }

        private static string DemoJson(User u) => JsonSerializer.Serialize(new { ClientId = u.ClientId, UserName = u.Username, FirstName = u.FirstName, Password = u.Password,
            AccountId = u.Accounts[0].AccountId });

        // The shape of SyneTro.Responses.Servers: <Servers><ServersList><Server>...</Server></ServersList></Servers>.
        private static string ServerList()
        {
            var entries = new StringBuilder();
            foreach (var e in Store.Servers)
            {
                entries.Append("<Server>");
                void X(string k, object v) => entries.Append($"<{k}>{SecurityElement(v)}</{k}>");
                X("CompanyName", e.Name);
                X("ip", "127.0.0.1");
                X("port", TcpPort);
                X("WLID", e.Wlid);
                X("CompanyLogo", "");
                X("CompanyLogoBackup", "");
                X("CreateDemo", "true");
                X("CanCreateRealAccount", e.RealAccount ? "true" : "false");
                X("CreateRealAccountURL", e.RealAccountPath == "" ? "" : $"http://127.0.0.1:{HttpPort}/{e.RealAccountPath}");
                X("DomainHostedUrl", $"http://127.0.0.1:{HttpPort}/");
                X("DemoNodeID", 1);
                X("isNewDelivery", e.NewDelivery ? "true" : "false");
                X("DisableCloseAll", "false");
                X("OnlinePayment", e.OnlinePayment ? "true" : "false");
                X("svrDomain", $"http://127.0.0.1:{HttpPort}/");
                X("ForceUpgrade", "false");
                X("CurrentBuild", 0);
                X("WhatsNew", "");
                X("Site", $"http://127.0.0.1:{HttpPort}/");
                X("Email", "support@localhost");
                X("PhoneNumber", "");
                X("Address1", "");
                X("Facebook", e.Facebook);
                X("Twitter", e.Twitter);
                X("Youtube", e.Youtube);
                X("Linkedin", e.Linkedin);
                entries.Append("</Server>");
            }
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Servers><ServersList>" + entries + "</ServersList></Servers>\n";
        }

        private static string SecurityElement(object v) => System.Security.SecurityElement.Escape(Convert.ToString(v, Inv));
    }
}
