// Stand-in for the broker's trading server (state and trading rules): prices on a random walk, minute bars,
// positions, pending and SL/TP orders that fill on price, profit and loss into balance and history, alerts.
using System.Globalization;
using System.Text.Json;

namespace TradingServer
{
    public static class Market
    {
        public static readonly object Sync = new object();
        public static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        public static Data Store;
        private static long nextId = 10001;
        private static readonly Random rnd = new Random();

        public static long NextId() => nextId++;
        public static DateTime Now => DateTime.UtcNow;
        public static string P(Symbol s, decimal v) => v.ToString("F" + s.Digits, Inv);
        public static string N(decimal v) => v.ToString("0.##########", Inv);
        public static string M(decimal v) => Math.Round(v, 2).ToString("0.00", Inv);
        public static string T(DateTime t) => t.ToString("dd/MM/yyyy HH:mm:ss", Inv);
        public static string TM(DateTime t) => t.ToString("dd/MM/yyyy HH:mm", Inv);
        public static decimal Dec(string s) => decimal.TryParse(s, NumberStyles.Float, Inv, out var v) ? v : 0;
        public static IEnumerable<Account> Accounts => Store.Users.SelectMany(u => u.Accounts);
        public static IEnumerable<Symbol> Instruments => Store.Symbols.Where(s => s.Type == 1 && s.Id != 1);

        public static void Load(string path)
        {
            Store = JsonSerializer.Deserialize<Data>(File.ReadAllText(path), new JsonSerializerOptions { IncludeFields = true, PropertyNameCaseInsensitive = true, ReadCommentHandling = JsonCommentHandling.Skip });
            var now = Now;
            foreach (var u in Store.Users)
                foreach (var a in u.Accounts)
                {
                    a.Owner = u;
                    a.History.Add(new Deal { Ticket = NextId(), Time = now.AddDays(-30), Type = "DP", Cash = a.Balance, Note = "Initial deposit" });
                }
            foreach (var n in Store.News)
                n.Time = now.AddMinutes(-n.MinutesAgo);
            foreach (var m in Store.Mails.ToList())
                Deliver(FindUser(m.From), m.To, m.Subject, m.Body, now);
            Store.Mails.RemoveAll(m => m.FromName == null);
            foreach (var s in Store.Symbols)
            {
                s.Bid = s.Price;
                s.High = s.Low = s.PrevClose = s.Price;
                s.QuoteTime = now;
                if (s.Type == 1 && s.Id != 1)
                    Seed(s, now);
            }
        }

        // Twenty days of minute bars from the same random walk, ending at the symbol's starting price.
        private static void Seed(Symbol s, DateTime now)
        {
            var start = Minute(now).AddDays(-20);
            decimal x = s.Price;
            for (var t = start; t < Minute(now); t = t.AddMinutes(1))
            {
                var b = new Bar { T = t, O = x, H = x, L = x, V = 1 };
                for (int i = 0; i < 6; i++)
                {
                    x += Step(s) * 2;
                    b.H = Math.Max(b.H, x);
                    b.L = Math.Min(b.L, x);
                    b.V++;
                }
                b.C = x;
                s.Bars.Add(b);
            }
            decimal shift = s.Price - x, tick = (decimal)Math.Pow(10, -s.Digits);
            foreach (var b in s.Bars)
            {
                b.O = Math.Max(tick, b.O + shift);
                b.H = Math.Max(tick, b.H + shift);
                b.L = Math.Max(tick, b.L + shift);
                b.C = Math.Max(tick, b.C + shift);
            }
            s.Bars.Add(new Bar { T = Minute(now), O = s.Price, H = s.Price, L = s.Price, C = s.Price });
            var today = s.Bars.Where(b => b.T >= now.Date).ToList();
            s.High = today.Max(b => b.H);
            s.Low = today.Min(b => b.L);
            s.PrevClose = s.Bars.LastOrDefault(b => b.T < now.Date)?.C ?? s.Price;
        }

        private static decimal Step(Symbol s)
        {
            double g = rnd.NextDouble() + rnd.NextDouble() + rnd.NextDouble() - 1.5;
            return Math.Round((decimal)g * s.Volatility, s.Digits);
        }

        private static DateTime Minute(DateTime t) => new DateTime(t.Ticks - t.Ticks % TimeSpan.TicksPerMinute, DateTimeKind.Utc);

        // Period codes of the chart page: 1=1m 2=5m 3=15m 4=30m 5=1h 6=4h 7=1D 8=1W 9=1M.
        public static DateTime Bucket(DateTime t, int period)
        {
            int[] minutes = { 1, 1, 5, 15, 30, 60, 240, 1440 };
            if (period == 8)
                return t.Date.AddDays(-(int)t.DayOfWeek);
            if (period == 9)
                return new DateTime(t.Year, t.Month, 1);
            long m = minutes[Math.Clamp(period, 1, 7)] * TimeSpan.TicksPerMinute;
            return new DateTime(t.Ticks - t.Ticks % m, DateTimeKind.Utc);
        }

        public static List<Bar> Candles(Symbol s, int period, DateTime from, DateTime to)
        {
            var list = new List<Bar>();
            foreach (var b in s.Bars)
            {
                var t = Bucket(b.T, period);
                if (t < Bucket(from, period) || b.T > to)
                    continue;
                var last = list.Count > 0 ? list[^1] : null;
                if (last != null && last.T == t)
                {
                    last.H = Math.Max(last.H, b.H);
                    last.L = Math.Min(last.L, b.L);
                    last.C = b.C;
                    last.V += b.V;
                }
                else
                    list.Add(new Bar { T = t, O = b.O, H = b.H, L = b.L, C = b.C, V = b.V });
            }
            return list;
        }

        public static string Candle(Symbol s, Bar b) => $"{TM(b.T)},{P(s, b.O)},{P(s, b.H)},{P(s, b.L)},{P(s, b.C)},{b.V}";

        public static User FindUser(string name) => Store.Users.FirstOrDefault(u => string.Equals(u.Username, name?.Trim(), StringComparison.OrdinalIgnoreCase));

        public static Symbol Sym(string id) => Store.Symbols.FirstOrDefault(s => s.Id.ToString() == id?.Trim());

        public static decimal ClosePx(Position p) => p.Side > 0 ? p.Sym.Bid : p.Sym.Ask;

        public static decimal Pl(Position p, decimal amount, decimal price) => (price - p.OpenPrice) * p.Side * amount * p.Sym.ContractSize;

        public static decimal Floating(Account a) => a.Positions.Sum(p => Pl(p, p.Amount, ClosePx(p)));

        public static decimal Used(Account a) => a.Positions.Sum(p => p.Amount * p.Sym.Margin);

        public static decimal Equity(Account a) => a.Balance + a.Credit + Floating(a);

        public static string[] Summary(Account a)
        {
            decimal fl = Floating(a), eq = a.Balance + a.Credit + fl, used = Used(a);
            decimal net = a.History.Where(d => d.Type == "L").Sum(d => d.PL - d.Commission);
            return new[] { a.Owner.ClientId.ToString(), a.AccountId.ToString(), M(a.Balance), M(a.Credit), M(used), M(eq - used), M(eq), M(net), M(fl) };
        }

        public static void PushSummary(Account a) => Hub.ToAccount(a, Tokens.SUMMARIES_CHANGED, Summary(a));

        public static string Row(params object[] f) => string.Join(Tokens.RowSep, f.Select(x => Convert.ToString(x, Inv)));

        public static string PositionRow(Account a, Position p) => Row(a.Owner.ClientId, a.AccountId, p.Id, T(p.OpenTime), p.Side > 0 ? "Buy" : "Sell",
            N(p.Amount), p.Sym.Id, P(p.Sym, p.OpenPrice), "", "", "", M(p.Amount * p.Sym.Margin), "", "0", "", p.Note, p.Frozen ? "1" : "0");

        public static string OrderRow(Order o) => Row(o.Id, T(o.Time), o.Side, N(o.Amount), o.Sym.Id, o.Type == "ST" ? "" : P(o.Sym, o.Price), o.Type,
            o.Type == "ST" ? o.PositionId.ToString() : "", o.SL, o.TP, "", o.Note);

        // The 21-field history layout of GET_ACCOUNT_HISTORY, the close push and the statements.
        public static string DealRow(Deal d)
        {
            bool deal = d.Type == "L", cash = d.Sym == null;
            string sym = cash ? "" : d.Sym.Id.ToString(), name = cash ? "" : d.Sym.Name;
            string p14 = deal ? M(d.PL) : cash ? d.Note : "5";
            string open = d.OpenTicket == 0 ? "" : d.OpenTicket.ToString();
            return Row(d.Ticket, T(d.Time), d.Type, sym, N(d.Amount), d.Side, cash ? "" : T(d.OpenTime), cash ? "0" : P(d.Sym, d.OpenPrice),
                cash ? "0" : P(d.Sym, d.ClosePrice), M(d.Cash), M(d.Commission), "0", M(d.PL - d.Commission), open, p14, name, "", d.Note, "", "", open);
        }

        // Opens a position at the current price; the result is the position id or an error code of the client's list.
        public static long Open(Account a, Symbol s, int side, decimal amount, string note, out Position pos, decimal price = 0)
        {
            pos = null;
            if (s == null || s.Type != 1 || s.Id == 1)
                return -32;
            if (a.Locked || a.Owner.ReadOnly)
                return -1;
            if (s.JustClose)
                return -5;
            if (amount <= 0 || amount < s.MinLots || amount > s.MaxLots || amount % s.MinLots != 0)
                return -33;
            if (!a.EnableHedging && a.Positions.Any(p => p.Sym == s && p.Side != side))
                return -4;
            if (Equity(a) - Used(a) < amount * s.Margin)
                return -2;
            pos = new Position { Id = NextId(), Sym = s, Side = side, Amount = amount, OpenPrice = price > 0 ? price : side > 0 ? s.Ask : s.Bid, OpenTime = Now, Note = note ?? "" };
            a.Positions.Add(pos);
            Hub.ToAccount(a, Tokens.NEW_OPEN_POSITION, a.AccountId.ToString(), PositionRow(a, pos));
            PushSummary(a);
            return pos.Id;
        }

        // Closes all or part of a position at the given price (the market price unless a hedge fixes it).
        public static Deal Close(Account a, Position p, decimal amount, decimal price, string note)
        {
            var d = new Deal { Ticket = NextId(), Time = Now, Type = "L", Sym = p.Sym, Amount = amount, Side = p.Side, OpenTime = p.OpenTime,
                OpenPrice = p.OpenPrice, ClosePrice = price, Commission = amount * p.Sym.Commission, PL = Pl(p, amount, price), OpenTicket = p.Id, Note = note ?? "" };
            a.Balance += d.PL - d.Commission;
            a.History.Add(d);
            p.Amount -= amount;
            if (p.Amount <= 0)
                a.Positions.Remove(p);
            foreach (var o in a.Orders.Where(o => o.Type == "ST" && o.PositionId == p.Id).ToList())
            {
                if (p.Amount <= 0)
                    Cancel(a, o);
                else if (o.Amount > p.Amount)
                {
                    o.Amount = p.Amount;
                    Hub.ToAccount(a, Tokens.NEW_PENDING_ORDER, a.Owner.ClientId.ToString(), a.AccountId.ToString(), OrderRow(o));
                }
            }
            Hub.ToAccount(a, Tokens.CLOSE_OPEN_POSITION, a.Owner.ClientId.ToString(), a.AccountId.ToString(), "", p.Id.ToString(), "", "", DealRow(d), "", "0");
            PushSummary(a);
            return d;
        }

        public static void Cancel(Account a, Order o)
        {
            a.Orders.Remove(o);
            Hub.ToAccount(a, Tokens.DELETE_PENDING_ORDER, a.Owner.ClientId.ToString(), a.AccountId.ToString(), o.Id.ToString());
        }

        public static void Deliver(User from, string to, string subject, string body, DateTime time)
        {
            var u = FindUser(to);
            if (from == null || u == null)
                return;
            var m = new Mail { Id = NextId(), From = from.Username, FromName = from.FullName, To = u.Username, Subject = subject, Body = body, Time = time };
            Store.Mails.Add(m);
            Hub.ToUser(u, Tokens.NEW_MAIL, u.ClientId.ToString(), "", m.Id.ToString(), m.FromName, m.Subject, T(m.Time), m.From, "2");
        }

        public static void Tick()
        {
            var now = Now;
            var moved = new List<Symbol>();
            var hilo = new List<Symbol>();
            foreach (var s in Instruments)
            {
                if (s.Volatility > 0 && rnd.NextDouble() < 0.7)
                {
                    var step = Step(s);
                    if (step != 0 && s.Bid + step > 0)
                    {
                        s.Bid += step;
                        moved.Add(s);
                    }
                }
                if (now.Date != s.QuoteTime.Date)
                {
                    s.PrevClose = s.Bid;
                    s.High = s.Low = s.Bid;
                    hilo.Add(s);
                }
                else if (s.Bid > s.High || s.Bid < s.Low)
                {
                    s.High = Math.Max(s.High, s.Bid);
                    s.Low = Math.Min(s.Low, s.Bid);
                    hilo.Add(s);
                }
                s.QuoteTime = now;
                AddToBar(s, now);
            }
            var started = Hub.All().Where(x => x.Started).ToList();
            if (moved.Count > 0)
            {
                string md = T(now) + "," + string.Join(",", moved.Select(s => $"{s.Id},{P(s, s.Bid)},{P(s, s.Ask)}"));
                foreach (var x in started)
                    x.Push(Tokens.MARKET_DATA, md);
            }
            if (hilo.Count > 0)
            {
                string hl = string.Join(",", hilo.Select(s => $"{s.Id},{P(s, s.High)},{P(s, s.Low)}"));
                foreach (var x in started)
                    x.Push(Tokens.NEW_HIGH_LOW, hl);
            }
            foreach (var a in Accounts.ToList())
            {
                CheckOrders(a);
                CheckAlerts(a);
            }
        }

        private static void AddToBar(Symbol s, DateTime now)
        {
            var last = s.Bars[^1];
            var m = Minute(now);
            if (last.T == m)
            {
                last.H = Math.Max(last.H, s.Bid);
                last.L = Math.Min(last.L, s.Bid);
                last.C = s.Bid;
                last.V++;
                return;
            }
            s.Bars.Add(new Bar { T = m, O = s.Bid, H = s.Bid, L = s.Bid, C = s.Bid, V = 1 });
            var started = Hub.All().Where(x => x.Started).ToList();
            for (int p = 1; p <= 9; p++)
            {
                var closed = Bucket(last.T, p);
                if (closed == Bucket(m, p))
                    continue;
                var c = Candles(s, p, closed, last.T).LastOrDefault();
                if (c == null)
                    continue;
                foreach (var x in started)
                    x.Push(Tokens.NEW_SERVER_TICK, s.Id.ToString(), p.ToString(), TM(c.T), P(s, c.O), P(s, c.H), P(s, c.L), P(s, c.C), c.V.ToString(),
                        TM(Bucket(m, p)), P(s, s.Bid), "1");
            }
        }

        private static void CheckOrders(Account a)
        {
            foreach (var o in a.Orders.ToList())
            {
                if (!a.Orders.Contains(o))
                    continue;
                var s = o.Sym;
                if (o.Type == "LO")
                {
                    decimal px = o.Side > 0 ? s.Ask : s.Bid;
                    if (o.Up ? px < o.Price : px > o.Price)
                        continue;
                    Cancel(a, o);
                    int side = Math.Sign(o.Side);
                    long id = Open(a, s, side, o.Amount, o.Note, out var pos);
                    a.History.Add(new Deal { Ticket = NextId(), Time = Now, Type = (side > 0 ? "B" : "S") + (Math.Abs(o.Side) == 2 ? "S" : "L"), Sym = s,
                        Amount = o.Amount, Side = side, OpenTime = o.Time, OpenPrice = o.Price, ClosePrice = px, OpenTicket = id > 0 ? id : 0, Note = "Order #" + o.Id });
                    if (pos != null && (o.SL != "" || o.TP != ""))
                        AddManage(a, pos, pos.Amount, o.SL, o.TP);
                }
                else
                {
                    var p = a.Positions.FirstOrDefault(x => x.Id == o.PositionId);
                    if (p == null)
                    {
                        Cancel(a, o);
                        continue;
                    }
                    decimal px = ClosePx(p);
                    bool sl = o.SL != "" && (p.Side > 0 ? px <= Dec(o.SL) : px >= Dec(o.SL));
                    bool tp = o.TP != "" && (p.Side > 0 ? px >= Dec(o.TP) : px <= Dec(o.TP));
                    if (!sl && !tp)
                        continue;
                    Cancel(a, o);
                    Close(a, p, Math.Min(o.Amount, p.Amount), px, sl ? "SL" : "TP");
                }
            }
        }

        // An SL or TP of 0 (or none) is no level.
        public static string Level(string v) => Dec(v) == 0 ? "" : v.Trim();

        public static Order AddManage(Account a, Position p, decimal amount, string sl, string tp)
        {
            var o = new Order { Id = NextId(), Sym = p.Sym, Side = -p.Side, Amount = amount, Type = "ST", PositionId = p.Id, SL = Level(sl), TP = Level(tp), Time = Now };
            a.Orders.Add(o);
            Hub.ToAccount(a, Tokens.NEW_PENDING_ORDER, a.Owner.ClientId.ToString(), a.AccountId.ToString(), OrderRow(o));
            return o;
        }

        private static void CheckAlerts(Account a)
        {
            foreach (var al in a.Alerts.Where(x => x.Enabled))
            {
                decimal v = al.Cond <= 2 ? al.Sym.Bid : al.Sym.Ask;
                if (al.Cond % 2 == 1 ? v <= al.Value : v >= al.Value)
                    continue;
                al.Enabled = false;
                al.HitTime = T(Now);
                al.HitPrice = P(al.Sym, v);
                Hub.ToAccount(a, Tokens.ALERT_HIT, a.Owner.ClientId.ToString(), a.AccountId.ToString(), al.Id.ToString(), al.Sym.Id.ToString(), al.Cond.ToString(),
                    P(al.Sym, al.Value), al.HitTime, al.HitPrice);
            }
        }
    }
}
