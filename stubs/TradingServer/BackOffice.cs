// Stand-in for the broker's back office: a manager's change to a client, made through
// GET http://127.0.0.1:<http port>/backoffice?user=<name>&notice=<what>[&text=..&subject=..&readonly=1&position=..
// &symbol=..&desc=..&justclose=1&first=..&last=..&email=..], is applied to the user and pushed to the user's sessions
// (a symbol's factors to every session), as the real back office does.
// Online payments: the app's request gets a payment order whose page, GET /pay?order=<id>, books the
// deposit when it is opened (the user has paid) and pushes the result to the user's sessions.
using System.Web;
using static TradingServer.Market;

namespace TradingServer
{
    public static class BackOffice
    {
        const string UPDATE_ACCOUNT = "1aM6+\\./#04LZaI=aEJ1e7.X4j";
        const string ACCOUNT_LIQUIDATED = ")KH+R>FoFK(mrvk)twcb)S3uu^";
        const string TRANSFER_CLIENT = "Kf^aDW]7agh*E$Lw6_;KwX1'W)";
        const string DELETE_CLIENT = "sBvD]SBLb\\O!Zo>IpOI1R5Nb%Q";
        const string DISCONNECT = "I@?`9P1Eonfmpr]Cxq-ro!i>RT";
        const string MESSAGE = "a+R4O.<bmW[Sq.AiC+78xEIg,O";
        const string CLIENT_PARAMETERS = "un7.$R\\]=;o$INYk0;`Le$'xm9";
        const string FREEZE_POSITION = "7'hg>realPesasdasdKmp!?567sfms";
        const string CHANGE_SYMBOL_FACTORS = "Zb+wY>s&%K_?X[SadXnL^B-D2L";
        const string UPDATE_CLIENT_INFO = "4>9Ku[jJ=mU>Q#nHR/1U'xsolt";
        const string UPDATE_OTHER_CLIENT = "iL\\K1,e<I3)vtWN&nI787W8slI";
        const string ROUT_SERVER = "/eC*J5)u1N7itLb8$-8S`L4kfw";
        public const string ONLINE_PAYMENT_TRANS = "a]l(1s%W((40vcnn!Wbnne1#=";
        static readonly Dictionary<long, (User U, Account A, decimal Amount)> orders = new();

        public static string Apply(System.Collections.Specialized.NameValueCollection q)
        {
            var u = FindUser(q["user"]);
            if (u == null)
                return null;
            var a = u.Accounts[0];
            var sessions = Hub.All().Where(s => s.User == u).ToList();
            bool close = false;
            string id = u.ClientId.ToString();
            lock (Sync)
            {
                switch (q["notice"])
                {
                    case "lock":
                    case "unlock":
                        a.Locked = q["notice"] == "lock";
                        Send(sessions, UPDATE_ACCOUNT, id, a.AccountId.ToString(), "1", a.IsDemo ? "1" : "0", a.Locked ? "1" : "0", "0", "0", "0", a.MarginAccount ? "1" : "0");
                        PushSummary(a);
                        break;
                    case "liquidate":
                        Send(sessions, ACCOUNT_LIQUIDATED, id, a.AccountId.ToString());
                        PushSummary(a);
                        break;
                    case "transfer":
                        Send(sessions, TRANSFER_CLIENT, id, "1");
                        close = true;
                        break;
                    case "delete":
                        Send(sessions, DELETE_CLIENT, id, "1");
                        close = true;
                        break;
                    case "disconnect":
                        Send(sessions, DISCONNECT, "2");
                        close = true;
                        break;
                    case "message":
                        Send(sessions, MESSAGE, id, "0", NextId().ToString(), q["text"] ?? "", q["subject"] ?? "", Now.ToString("dd/MM/yyyy HH:mm", Inv), "Dealer", "0");
                        break;
                    case "params":
                        u.ReadOnly = q["readonly"] == "1";
                        Send(sessions, CLIENT_PARAMETERS, id, u.ReadOnly ? "1" : "0", a.EnableHedging ? "1" : "0", "0", "0");
                        break;
                    case "freeze":
                    case "unfreeze":
                        // The given position, else the newest one.
                        var pos = a.Positions.FirstOrDefault(x => x.Id.ToString() == q["position"]) ?? a.Positions.LastOrDefault();
                        if (pos == null)
                            return null;
                        pos.Frozen = q["notice"] == "freeze";
                        Send(sessions, FREEZE_POSITION, "1", a.AccountId.ToString(), pos.Id.ToString(), pos.Frozen ? "1" : "0");
                        break;
                    case "factors":
                        var sym = Store.Symbols.FirstOrDefault(x => x.Name == q["symbol"]);
                        if (sym == null)
                            return null;
                        sym.Desc = q["desc"] ?? sym.Desc;
                        sym.JustClose = q["justclose"] == null ? sym.JustClose : q["justclose"] == "1";
                        // "#*#" leaves a field as it is.
                        var factors = Enumerable.Repeat("#*#", 54).ToArray();
                        factors[0] = sym.Id.ToString();
                        factors[45] = sym.Desc;
                        factors[47] = sym.JustClose ? "1" : "0";
                        sessions = Hub.All();
                        Send(sessions, CHANGE_SYMBOL_FACTORS, factors);
                        break;
                    case "client":
                        u.FirstName = q["first"] ?? u.FirstName;
                        u.LastName = q["last"] ?? u.LastName;
                        u.Email = q["email"] ?? u.Email;
                        var info = Enumerable.Repeat("", 18).ToArray();
                        info[0] = id;
                        info[1] = u.FirstName;
                        info[4] = u.LastName;
                        info[5] = u.Username;
                        info[12] = u.Email;
                        info[15] = u.ReadOnly ? "1" : "0";
                        Send(sessions, UPDATE_CLIENT_INFO, info);
                        break;
                    case "other":
                        u.ReadOnly = q["readonly"] == "1";
                        Send(sessions, UPDATE_OTHER_CLIENT, id, "", "", u.ReadOnly ? "1" : "0");
                        break;
                    case "route":
                        // Re-routes the sessions to this server's own address.
                        Send(sessions, ROUT_SERVER, "127.0.0.1", Program.TcpPort.ToString());
                        break;
                    default:
                        return null;
                }
            }
            if (close)
                sessions.ForEach(s => s.Close());
            return sessions.Count.ToString();
        }

        public static void Order(Session s, Account a, decimal amount)
        {
            if (amount <= 0)
            {
                s.Result(s.User.ClientId.ToString(), a.AccountId.ToString(), N(amount), "-226", "");
                return;
            }
            long id = NextId();
            orders[id] = (s.User, a, amount);
            var order = System.Text.Json.JsonSerializer.Serialize(new { Links = new { Payment = new { Href = $"http://127.0.0.1:{Program.HttpPort}/pay?order={id}" } } });
            s.Result(s.User.ClientId.ToString(), a.AccountId.ToString(), N(amount), "0", order);
        }

        public static bool Pay(string order)
        {
            lock (Sync)
            {
                if (!long.TryParse(order, out long id) || !orders.Remove(id, out var o))
                    return false;
                var deal = new Deal { Ticket = NextId(), Time = Now, Type = "DP", Cash = o.Amount, Note = "Online payment" };
                o.A.Balance += o.Amount;
                o.A.History.Add(deal);
                PushSummary(o.A);
                Send(Hub.All().Where(s => s.User == o.U).ToList(), ONLINE_PAYMENT_TRANS, o.U.ClientId.ToString(), o.A.AccountId.ToString(), N(o.Amount), "1", deal.Ticket.ToString());
                return true;
            }
        }

        static void Send(List<Session> sessions, string key, params string[] ps)
        {
            sessions.ForEach(s => s.Push(key, ps));
        }
    }
}
