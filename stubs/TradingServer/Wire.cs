// Stand-in for the broker's trading server (transport side): the app's token keys, the message framing
// of ClientSession/ClientRequest, one Session per TCP connection and the push fan-out.
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace TradingServer
{
    public static class Tokens
    {
        public const string TKN_END = "s?<";
        public const string SID_END = "&h,";
        public const string ParamSep = "G)_";
        public const string m_SROWEND = "+3!";
        public const string RowSep = "R,@";
        public const string LOGIN = "&&fBI++0%_OR4JbcDpb(X_.FD9";
        public const string NEW_ORDER = "S?OFS%Q3usxjEgx70^Z>]**:DR";
        public const string NEW_LIMIT_ORDER = "9E?vNTI#B-Z.2B)W^GF>^3$n$I";
        public const string NEW_SL_TP = ".YVlA%M%AH;v^ZWO#`<w:A=@5U";
        public const string RESULT = "m\\(;OX^:;E?YZCJ<csR,7nZ?C?";
        public const string NO_ROWS = "DaCGK3.kCB33ts':!0eAa@!F2v";
        public const string SUMMARIES_CHANGED = "Kf^ADW]7Dgh*ECLw6_;K4X1'v)";
        public const string GET_ACCOUNTS = "Zp5tkGLdjB2=E.W)3]M1xJ!F:c";
        public const string GET_ALL_SYMBOLS = ".su6s+wXUps6l'2c6BCO8T3'o*";
        public const string RESULT_COUNT = "LYa6T>1wvWP.At0T@HUj9m(Bjn";
        public const string GETOPENPOS = "wg^Ea9@GtxY?*A'GuPLv4=C9M-";
        public const string CLOSE_POS_ORDER = "$Zp>+Fd@EbG`M09(w9W;l=f0;'";
        public const string NEW_OPEN_POSITION = "$P#)r2=SZrbek(4caQ1sEi6E;E";
        public const string START_MARKET = "ClTrN>m770?!bj9^DhbG'E>_<g";
        public const string MARKET_DATA = "G7;Rh@QGU'C/pot[&X?r3_mA([";
        public const string GET_CLIENTS = "I\\],%L_m\\?57omJLVUe:=HO=L:";
        public const string GET_ACCOUNT_COMPLEMENT_DATA = ".YVlA%M%AH;vAZWO#`<w:A=@5U";
        public const string GET_PENDING_ORDERS = "DSdTZhEg`^a1e'6ti415r77_[e";
        public const string GET_ACCOUNT_HISTORY = "FUB&*--c8-$]kNgwO&X=9]DB3n";
        public const string NEW_PENDING_ORDER = "Q_g_\\0*teVf50p_9e,6=s#^dMh";
        public const string GET_SUMMARIES = "Ei0*!.B1wmTa-7#ief>H3gR23A";
        public const string GET_UNITS = "'!!wS'4::Uq_b:uLrKC>5;vc^v";
        public const string DELETE_PENDING_ORDER = "+Cgi15@/D,@F)mqRI[%n]j?o2k";
        public const string UPDATE_SL_TP_ORDER = "AJ'5#8aOi&^]2JejoH7?dl0E<@";
        public const string ACCEPT_ORDER = "wcTV8Mfl)PE'H^LDtwUOW(19).";
        public const string REJECT_ORDER = "EQRe$D&<VNU>qdSFa/&6ct?]f$";
        public const string ORDER_AUDIT = "':tMoMR)&Cr72IN9p4r9Lw-)s4";
        public const string UPDATE_LIMIT_ORDER = "aci3JmiEI?shPPX(77&9u=Y@A=";
        public const string DELETE_LIMIT_ORDER = "23FW6]TV'$.6DT:jpOC!7/Yw<6";
        public const string DELETE_SL_TP_ORDER = "&E+-<xV9EJ&IGt90M?NC7&YAQn";
        public const string GET_DELIVERY_ITEMS = "![r)e$ux(]00v^n,.1#=p6^f(F";
        public const string GET_ALL_DELIVERY_ITEM = "DVSYg$5aRawaBnmVneiHrRAC^8";
        public const string CLOSE_OPEN_POSITION = "e7)2_Un['JWYn/L>a9h^7jOXF^";
        public const string NEW_ACCOUNT_HISTORY = "T!XO-:&QAu4g_x4b8B/r3MsF7e";
        public const string CLOSE_HEDGE = "dr%i59%pw8P?32,VTl(2XI:j<v";
        public const string GET_ALL_MAILS = "D2VsJcu,L50eq)GZNipXbpWk8-";
        public const string GET_MAIL = "XT&LfToh]S&+WP5a[wBzheP79)";
        public const string DELETE_MAIL = "[g&ctIfZ1.gXMdJA?>ccWD)@3]";
        public const string SEND_MAIL_TO_UN = "Z!cNlr\\t18lub&>6#)c\\q,q[e6";
        public const string SEND_MAIL_TO_DEP = "DfQWc1KWc4Z#@1ADcgB^7Y";
        public const string NEW_MAIL = "*q7n9_1Fr1ej>:d9'+C;S2[3tw";
        public const string GET_CHART_DATA = "34MWV)sEURr7Q$hJQB-a4399=";
        public const string GET_SYMBOL_HALF_TICK = "Fb+GiSd:'WM]@X/pAh/L#bj:FN";
        public const string GET_NEWS_HEADLINES = "e[qjeeJaR/<JomBuMwHe<'nSlh";
        public const string GET_NEWS_BODY = "pcY\\]^Tyhggf#wdbbmnED/";
        public const string GET_DEPARTMENTS = "DIQWcsKWc45#@1ADcVB^7Y";
        public const string ACCEPT_TERMS = "3'aq<Qz%Ax<.qAfQ?uC;4eo*Qx";
        public const string CHANGE_PASSWORD = "WEqjeeJaR-<JomBuMwHe<'nSlh";
        public const string NEW_HIGH_LOW = "uepcZ$@u_22_jq!X6@lhct$_%B";
        public const string NEW_SERVER_TICK = "5$!C)>g7vS`h[\\*fQiKK9Bgga#";
        public const string TIME = "rk/HS2KU(b6!%lcT6^2QXx:YM(";
        public const string NEW_ALERT = "e&E,+?9%[sx]]x@ZkvZtE:(_J2";
        public const string GET_ALL_ALERTS = "oi0*!.B1wmTa-7#ief>HQgR23A";
        public const string UPDATE_ALERT = "05er:4(KK<19Tl+lLqcmiOCiZ5";
        public const string DELETE_ALERT = "v>[hY6EBbmwOuIEthcJa?vYK$k";
        public const string ALERT_HIT = "a2r^qw2w4d4d5d4rew./mP=$bl";
        public const string GET_SYM_DEL_ITEM = "LNHHg$9aRaBmBnmVneirHRAC^8";
        public const string GET_FIXED_ORDER = "b3s&8ye{FKhlIoeoel./mP=$bl";
        public const string NEW_FIXED_ORDER = "3<tdrSwaZacFLBznei!grRAC<5";
        public const string NEW_FIXED = "6?fgyrwiDeSFLBznei!grRAC<5";
        public const string SENT_DELIVERY = "FRWvb$orZtilmizerd!duOAC*9";
        public const string GET_ALL_PROVIDER = "BFSYH$5aZacdklznei!HrRAC^8";
        public const string GET_STMT_ACCOUNTS = ".DVQa+=!er;4t1E@=wSO,p#f`6";
        public const string GET_STMT_ACC_TRANS = "sJ`C5VQIZd&.)%Qu4?oK5k',uj";
        public const string GET_STMT_ACC_POS = "ix2[XvF%n/6VaOq&udfcSH%$@E";
        public const string SUBMIT_OTP = "gnYJfHagnmtfFbiser.hdr6ACe1";
        public const string SEND_OTP = "HRJ9Hagnmtilmi$er.oduOAC*0";
        public const string CONNECT_HANDCHAKE = "ZQ+wY<s&%K_?x[SadXnL^B-D2L";
    }

    public class Session
    {
        private readonly Socket socket;
        private readonly object sendLock = new object();
        public long Sid;
        public User User;
        public bool LoggedIn;
        public bool OtpPending;
        public bool Started;
        public bool Replied;
        public bool NewDelivery;
        public bool News;
        private List<string> deferred;

        public Session(Socket socket)
        {
            this.socket = socket;
            socket.NoDelay = true;
            socket.SendTimeout = 5000;
        }

        public static string Build(string key, long sid, IEnumerable<string> ps)
        {
            var sb = new StringBuilder(key).Append(Tokens.TKN_END).Append(sid).Append(Tokens.SID_END);
            foreach (var p in ps)
                sb.Append(Tokens.ParamSep).Append(p);
            return sb.Append(Tokens.m_SROWEND).ToString();
        }

        public void SendRaw(string text)
        {
            lock (sendLock)
            {
                try
                {
                    socket.Send(Encoding.UTF8.GetBytes(text));
                }
                catch (Exception)
                {
                    Close();
                }
            }
        }

        // Pushes raised while a request is handled go out after its reply.
        public void Push(string key, params string[] ps)
        {
            if (deferred != null)
                deferred.Add(Build(key, Sid, ps));
            else
                SendRaw(Build(key, Sid, ps));
        }

        // One reply per request: a single RESULT.
        public void Result(params string[] ps)
        {
            Replied = true;
            SendRaw(Build(Tokens.RESULT, Sid, ps));
        }

        // A list reply: NO_ROWS when empty, else RESULT_COUNT and one RESULT per row, written in one go.
        public void Table(IEnumerable<string> rows)
        {
            Replied = true;
            var list = rows.ToList();
            if (list.Count == 0)
            {
                SendRaw(Build(Tokens.NO_ROWS, Sid, new string[0]));
                return;
            }
            var sb = new StringBuilder(Build(Tokens.RESULT_COUNT, Sid, new[] { list.Count.ToString() }));
            for (int i = 0; i < list.Count; i++)
                sb.Append(Build(Tokens.RESULT, Sid, new[] { (i + 1).ToString(), list[i] }));
            SendRaw(sb.ToString());
        }

        public void Close()
        {
            // Shut down first: closing while Run is still receiving would reset the connection.
            try
            {
                socket.Shutdown(SocketShutdown.Both);
            }
            catch (Exception)
            {
            }
            try
            {
                socket.Close();
            }
            catch (Exception)
            {
            }
        }

        public void Run()
        {
            var buffer = new byte[65536];
            var chars = new char[65536];
            var decoder = Encoding.UTF8.GetDecoder();
            var pending = new StringBuilder();
            try
            {
                while (true)
                {
                    int n = socket.Receive(buffer);
                    if (n <= 0)
                        break;
                    int c = decoder.GetChars(buffer, 0, n, chars, 0);
                    pending.Append(chars, 0, c);
                    string text = pending.ToString();
                    int end;
                    while ((end = text.IndexOf(Tokens.m_SROWEND, StringComparison.Ordinal)) >= 0)
                    {
                        string piece = text.Substring(0, end);
                        text = text.Substring(end + Tokens.m_SROWEND.Length);
                        Handle(piece);
                    }
                    pending.Clear().Append(text);
                }
            }
            catch (Exception)
            {
            }
            Hub.Remove(this);
            Close();
        }

        private void Handle(string piece)
        {
            int k = piece.IndexOf(Tokens.TKN_END, StringComparison.Ordinal);
            if (k < 0)
                return;
            string key = piece.Substring(0, k);
            string rest = piece.Substring(k + Tokens.TKN_END.Length);
            int s = rest.IndexOf(Tokens.SID_END, StringComparison.Ordinal);
            rest = s < 0 ? "" : rest.Substring(s + Tokens.SID_END.Length);
            var ps = new List<string>(rest.Split(Tokens.ParamSep));
            ps.RemoveAt(0);
            Replied = false;
            lock (Market.Sync)
            {
                deferred = new List<string>();
                try
                {
                    Handlers.Handle(this, key, ps);
                }
                catch (Exception e)
                {
                    Console.WriteLine("request failed: " + e.Message);
                    if (!Replied)
                        Result("-227");
                }
                if (!Replied)
                    Table(new string[0]);
                var later = deferred;
                deferred = null;
                if (later.Count > 0)
                    SendRaw(string.Concat(later));
            }
        }
    }

    public static class Hub
    {
        private static readonly List<Session> sessions = new List<Session>();

        public static void Add(Session s)
        {
            lock (sessions)
                sessions.Add(s);
        }

        public static void Remove(Session s)
        {
            lock (sessions)
                sessions.Remove(s);
        }

        public static List<Session> All()
        {
            lock (sessions)
                return sessions.Where(x => x.LoggedIn && !x.OtpPending).ToList();
        }

        // Pushes to every logged-in session of the user that owns the account (the client filters by its selected account).
        public static void ToAccount(Account a, string key, params string[] ps)
        {
            foreach (var s in All().Where(x => x.User.Accounts.Contains(a)))
                s.Push(key, ps);
        }

        public static void ToUser(User u, string key, params string[] ps)
        {
            foreach (var s in All().Where(x => x.User == u))
                s.Push(key, ps);
        }

        public static void Listen(int port)
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    var s = new Session(listener.AcceptSocket());
                    Add(s);
                    new Thread(s.Run) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }
    }
}
