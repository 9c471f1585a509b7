// Stand-in for the broker's trading server (requests): one handler per request key of the app's token table,
// each answering exactly once (RESULT, or a RESULT_COUNT table, or NO_ROWS) from the in-memory state.
using System.Globalization;
using static TradingServer.Market;

namespace TradingServer
{
    public static class Handlers
    {
        private static readonly Random rnd = new Random();
        private static readonly Dictionary<string, (Account A, Symbol S, int Side, decimal Lots, decimal Price, string Note)> requotes = new();
        private static readonly string[] dateFormats = { "dd/MM/yyyy HH:mm:ss", "dd/MM/yyyy HH:mm", "dd/MM/yyyy", "yyyy/MM/dd HH:mm:ss", "yyyy/MM/dd HH:mm", "yyyy/MM/dd", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd" };
        private static readonly Dictionary<string, Action<Session, List<string>>> map = new Dictionary<string, Action<Session, List<string>>>
        {
            [Tokens.GET_ACCOUNTS] = (s, p) => s.Table(s.User.Accounts.Select(a => Row(s.User.ClientId, a.AccountId, 1, B(a.IsDemo), B(a.Locked), 0, 0, 0, B(a.MarginAccount), 1,
                s.User.FirstName, "", "", s.User.LastName, s.User.Username, B(s.User.ReadOnly), s.User.Email, B(a.EnableHedging), 0, 0))),
            [Tokens.GET_ALL_SYMBOLS] = (s, p) => s.Table(Store.Symbols.Select(SymbolRow)),
            [Tokens.GET_ACCOUNT_COMPLEMENT_DATA] = Complement,
            [Tokens.GET_UNITS] = (s, p) => s.Table(Store.Units.Select(u => Row(u.Id, u.Desc, N(u.Factor)))),
            [Tokens.GET_SUMMARIES] = (s, p) => s.Result(Summary(Acc(s, p))),
            [Tokens.GETOPENPOS] = (s, p) => s.Table(Acc(s, p).Positions.Select(x => PositionRow(Acc(s, p), x))),
            [Tokens.GET_PENDING_ORDERS] = (s, p) => s.Table(Acc(s, p).Orders.Select(OrderRow)),
            [Tokens.GET_DEPARTMENTS] = (s, p) => s.Table(Store.Departments.Select(d => Row(d.Id, d.Name, B(d.IsBranch)))),
            [Tokens.GET_ALL_MAILS] = (s, p) => s.Table(Inbox(s).OrderByDescending(m => m.Time).Select(m => Row(m.Id, m.FromName, m.Subject,
                m.Time.ToString("yyyy/MM/dd HH:mm:ss", Inv), B(m.Read), m.From, 2))),
            [Tokens.GET_MAIL] = GetMail,
            [Tokens.DELETE_MAIL] = (s, p) =>
            {
                Store.Mails.RemoveAll(m => m.Id.ToString() == At(p, 2) && Inbox(s).Contains(m));
                s.Result(At(p, 0), At(p, 1), At(p, 2));
            },
            [Tokens.SEND_MAIL_TO_UN] = (s, p) => SendMail(s, At(p, 3).Split(','), At(p, 4), At(p, 5)),
            [Tokens.SEND_MAIL_TO_DEP] = (s, p) => SendMail(s, At(p, 2).Split(',').SelectMany(id => Store.Departments.Where(d => d.Id.ToString() == id.Trim()).SelectMany(d => d.Members)),
                At(p, 3), At(p, 4)),
            [Tokens.GET_ALL_ALERTS] = (s, p) => s.Table(Acc(s, p).Alerts.Select(a => Row(a.Id, a.Sym.Id, a.Cond, P(a.Sym, a.Value), a.Type, B(a.Enabled), a.HitTime, a.HitPrice))),
            [Tokens.NEW_ALERT] = NewAlert,
            [Tokens.UPDATE_ALERT] = UpdateAlert,
            [Tokens.DELETE_ALERT] = (s, p) =>
            {
                Acc(s, p).Alerts.RemoveAll(a => a.Id.ToString() == At(p, 2));
                s.Result(p.ToArray());
            },
            [Tokens.START_MARKET] = (s, p) =>
            {
                s.Started = true;
                s.Result("1");
                // The time at once, by which the app opens and closes the symbols, then with the others each minute.
                s.Push(Tokens.TIME, T(Now + Program.ClockOffset));
            },
            [Tokens.NEW_ORDER] = NewOrder,
            [Tokens.CLOSE_POS_ORDER] = ClosePositions,
            [Tokens.CLOSE_HEDGE] = CloseHedge,
            [Tokens.NEW_LIMIT_ORDER] = NewLimit,
            [Tokens.UPDATE_LIMIT_ORDER] = UpdateLimit,
            [Tokens.DELETE_LIMIT_ORDER] = (s, p) => DeleteOrders(s, p, "LO", "-217"),
            [Tokens.NEW_SL_TP] = NewManage,
            [Tokens.UPDATE_SL_TP_ORDER] = UpdateManage,
            [Tokens.DELETE_SL_TP_ORDER] = (s, p) => DeleteOrders(s, p, "ST", "-4"),
            [Tokens.ACCEPT_ORDER] = AcceptRequote,
            [Tokens.REJECT_ORDER] = (s, p) =>
            {
                requotes.Remove(At(p, 2));
                s.Result(At(p, 2));
            },
            [Tokens.GET_ACCOUNT_HISTORY] = History,
            [Tokens.GET_STMT_ACCOUNTS] = Statement,
            [Tokens.GET_STMT_ACC_TRANS] = (s, p) => s.Table(Acc(s, p).History.Where(d => d.Time >= Date(At(p, 2), DateTime.MinValue) && d.Time <= Date(At(p, 3), DateTime.MaxValue)).Select(DealRow)),
            [Tokens.GET_STMT_ACC_POS] = (s, p) => s.Table(Acc(s, p).Positions.Where(x => x.OpenTime <= Date(At(p, 3), DateTime.MaxValue))
                .Select(x => Row(x.Id, T(x.OpenTime), N(x.Amount), P(x.Sym, x.OpenPrice), x.Sym.Id, x.Sym.Name, 0, x.Side, P(x.Sym, ClosePx(x)), 0))),
            [Tokens.GET_CHART_DATA] = Chart,
            [Tokens.GET_SYMBOL_HALF_TICK] = HalfTick,
            [Tokens.GET_NEWS_HEADLINES] = (s, p) => s.Table(Store.News.OrderByDescending(n => n.Time).Select(n => Row(n.Id, n.Time.ToString("yyyy/MM/dd HH:mm", Inv), n.Title))),
            [Tokens.GET_NEWS_BODY] = (s, p) => s.Result(At(p, 0), Store.News.FirstOrDefault(n => n.Id.ToString() == At(p, 0))?.Body ?? ""),
            [Tokens.ACCEPT_TERMS] = (s, p) =>
            {
                s.User.TermsAccepted = true;
                s.Result("1");
            },
            [Tokens.CHANGE_PASSWORD] = ChangePassword,
            [BackOffice.ONLINE_PAYMENT_TRANS] = (s, p) => BackOffice.Order(s, Acc(s, p), Dec(At(p, 2))),
            [Tokens.SUBMIT_OTP] = (s, p) =>
            {
                bool ok = At(p, 0).Trim() == s.User.Otp;
                s.OtpPending &= !ok;
                s.Result(LoginReply(s, ok ? "1" : "0"));
            },
            [Tokens.SEND_OTP] = (s, p) =>
            {
                Console.WriteLine($"OTP for {s.User.Username}: {s.User.Otp}");
                s.Result("1");
            },
            [Tokens.GET_DELIVERY_ITEMS] = (s, p) => s.Table(Store.Items.Where(i => i.SymbolId.ToString() == At(p, 0)).Select(i => Row(i.SymbolId, i.Id, i.Image, i.Name, i.Desc, N(i.Weight), 1))),
            [Tokens.GET_ALL_DELIVERY_ITEM] = (s, p) => s.Table(Store.Items.Select(i => Row(i.SymbolId, i.Id, i.Name, i.Desc, i.ProviderId, i.Image, i.Nop, 1, N(i.Markup)))),
            [Tokens.GET_SYM_DEL_ITEM] = (s, p) => s.Table(Store.Items.Where(i => i.SymbolId.ToString() == At(p, 0)).Select(i => Row(i.Id, i.SymbolId, i.Name, i.Id, N(i.Weight), 1, i.ProviderId, i.Nop))),
            [Tokens.GET_ALL_PROVIDER] = (s, p) => s.Table(Store.Providers.Select(v => Row("", v.Id, v.Name, v.Desc, v.Email, v.Mobile, v.Address, 1))),
            [Tokens.GET_FIXED_ORDER] = (s, p) => s.Table(Acc(s, p).Fixed.Select(f => Row(f.Id, "", T(f.Time), N(f.Amount), N(f.Delivered), P(f.Sym, f.Price), f.Sym.Id, f.Note, "", f.MainTicket))),
            [Tokens.NEW_FIXED_ORDER] = NewFixed,
            [Tokens.SENT_DELIVERY] = (s, p) => s.Result(Delivery(Acc(s, p), Sym(At(p, 2)), Dec(At(p, 4)), At(p, 13), At(p, 12), At(p, 17) == "1", At(p, 18)).ToString()),
        };

        public static void Handle(Session s, string key, List<string> p)
        {
            if (key == Tokens.LOGIN)
            {
                Login(s, p);
                return;
            }
            if (!s.LoggedIn || (s.OtpPending && key != Tokens.SUBMIT_OTP && key != Tokens.SEND_OTP))
                return;
            if (map.TryGetValue(key, out var h))
                h(s, p);
        }

        private static string At(List<string> p, int i) => i < p.Count ? p[i] ?? "" : "";

        private static int B(bool b) => b ? 1 : 0;

        private static Account Acc(Session s, List<string> p) => s.User.Accounts.FirstOrDefault(a => a.AccountId.ToString() == At(p, 1)) ?? s.User.Accounts.First();

        private static IEnumerable<Mail> Inbox(Session s) => Store.Mails.Where(m => string.Equals(m.To, s.User.Username, StringComparison.OrdinalIgnoreCase)).ToList();

        private static DateTime Date(string v, DateTime fallback) =>
            DateTime.TryParseExact(v?.Trim(), dateFormats, Inv, DateTimeStyles.None, out var d) ? d : fallback;

        private static void Login(Session s, List<string> p)
        {
            var u = FindUser(At(p, 0));
            var wl = Store.Servers.FirstOrDefault(x => x.Wlid == At(p, 3)) ?? new ServerEntry();
            if (u == null || u.Password != At(p, 1))
            {
                s.Result(LoginReply(null, "0"));
                return;
            }
            s.User = u;
            s.Sid = rnd.Next(1000, 999999);
            s.NewDelivery = wl.NewDelivery;
            s.News = wl.News;
            s.OtpPending = u.Otp != "" && wl.NewDelivery;
            s.LoggedIn = true;
            if (s.OtpPending)
                Console.WriteLine($"OTP for {u.Username}: {u.Otp}");
            s.Result(LoginReply(s, s.OtpPending ? "1" : "0"));
        }

        private static string[] LoginReply(Session s, string otp)
        {
            var r = Enumerable.Repeat("", 37).ToArray();
            var u = s?.User;
            r[0] = u == null ? "-207" : u.ClientId.ToString();
            r[1] = s == null ? "0" : s.Sid.ToString();
            r[3] = "0,0,10,2";
            r[14] = "0";
            r[15] = "0";
            r[16] = u != null && u.ReadOnly ? "1" : "0";
            r[18] = s != null && s.News ? "1" : "0";
            r[20] = T(Now);
            r[27] = "3";
            r[30] = u == null || u.TermsAccepted ? "1" : "0";
            r[36] = otp;
            return r;
        }

        private static string SymbolRow(Symbol s)
        {
            var f = Enumerable.Repeat("", 52).ToArray();
            var minis = s.Type == 1 && s.Id != 1 ? Candles(s, 4, Now.AddHours(-12), Now).Select(b => N(b.C)) : new string[0];
            string[] head = { s.Id.ToString(), s.Name, s.Type.ToString(), (-s.Digits).ToString(), "1", "1", P(s, s.Ask), P(s, s.Bid), T(s.QuoteTime), P(s, s.High), P(s, s.Low),
                N(s.ContractSize), "1", "1", "1", "", "", "0", "0", "", s.Unit.ToString(), s.Parent.ToString(), "0", "", "", s.Desc, "1", "1", B(s.JustClose).ToString(),
                s.TradingType.ToString(), "", "", P(s, s.PrevClose), "", B(s.Delivery).ToString() };
            head.CopyTo(f, 0);
            f[38] = "False";
            f[39] = "0";
            s.Breaks.Take(6).ToArray().CopyTo(f, 40);
            f[46] = s.OpenTime;
            f[47] = s.CloseTime;
            f[48] = s.OpenDay;
            f[49] = s.CloseDay;
            f[50] = string.Join(",", minis);
            f[51] = "1";
            return string.Join(Tokens.RowSep, f);
        }

        private static void Complement(Session s, List<string> p)
        {
            var a = Acc(s, p);
            var recs = Store.Symbols.Where(x => x.Type == 1).Select(x => string.Join(",", x.Id, "", 0, 0, 0, N(x.Commission), N(x.MaxLots), N(x.MinLots), 0, "", "", N(x.Margin), 1, "", 1));
            s.Result(s.User.ClientId.ToString(), a.AccountId.ToString(), "", M(Used(a)), "", "", "0", string.Join(",", recs) + ",", B(a.EnableHedging).ToString(),
                B(a.MarginAccount).ToString(), "0", "15");
        }

        private static void GetMail(Session s, List<string> p)
        {
            var m = Inbox(s).FirstOrDefault(x => x.Id.ToString() == At(p, 2));
            if (m != null)
                m.Read = true;
            s.Result(At(p, 0), At(p, 2), m?.Body ?? "");
        }

        private static void SendMail(Session s, IEnumerable<string> to, string subject, string body)
        {
            var users = to.Select(FindUser).Where(u => u != null).Distinct().ToList();
            foreach (var u in users)
                Deliver(s.User, u.Username, subject, body, Now);
            s.Result(users.Count > 0 ? "1" : "-222");
        }

        private static void NewAlert(Session s, List<string> p)
        {
            var a = Acc(s, p);
            var sym = Sym(At(p, 2));
            int.TryParse(At(p, 3), out int cond);
            if (sym == null || cond < 1 || cond > 4)
            {
                s.Result("-1");
                return;
            }
            var al = new Alert { Id = NextId(), Sym = sym, Cond = cond, Value = Dec(At(p, 4)), Type = At(p, 5) == "" ? "1" : At(p, 5) };
            a.Alerts.Add(al);
            s.Result(al.Id.ToString());
            Hub.ToAccount(a, Tokens.NEW_ALERT, s.User.ClientId.ToString(), a.AccountId.ToString(), al.Id.ToString(), sym.Id.ToString(), cond.ToString(), P(sym, al.Value));
        }

        private static void UpdateAlert(Session s, List<string> p)
        {
            var al = Acc(s, p).Alerts.FirstOrDefault(x => x.Id.ToString() == At(p, 2));
            var sym = Sym(At(p, 3));
            if (al != null && sym != null && int.TryParse(At(p, 4), out int cond) && cond >= 1 && cond <= 4)
            {
                al.Sym = sym;
                al.Cond = cond;
                al.Value = Dec(At(p, 5));
                al.Enabled = true;
                al.HitTime = al.HitPrice = "";
            }
            s.Result(Enumerable.Range(0, 8).Select(i => At(p, i)).ToArray());
        }

        private static void NewOrder(Session s, List<string> p)
        {
            var a = Acc(s, p);
            var sym = Sym(At(p, 2));
            int side = At(p, 3) == "-1" ? -1 : 1;
            decimal lots = Dec(At(p, 4));
            string tag = At(p, 10);
            long id;
            decimal price = sym == null ? 0 : side > 0 ? sym.Ask : sym.Bid;
            if (tag == "" && sym != null && sym.RequoteLots > 0 && lots >= sym.RequoteLots)
            {
                Requote(s, a, sym, side, lots, Dec(At(p, 5)), At(p, 11));
                return;
            }
            if (tag == "DeliveryFromMobileLite")
                id = Delivery(a, sym, lots, At(p, 13), At(p, 12), false, "");
            else
                id = Open(a, sym, side, lots, At(p, 11), out _);
            s.Result(id.ToString(), id > 0 ? "1" : "0", T(Now), N(id > 0 ? lots : 0), side.ToString(), sym == null ? "0" : P(sym, price), At(p, 2), tag);
        }

        // The dealer takes market orders of RequoteLots or more as pending and requotes them one spread wider; the client accepts or rejects.
        private static void Requote(Session s, Account a, Symbol sym, int side, decimal lots, decimal asked, string note)
        {
            string id = NextId().ToString();
            decimal price = side > 0 ? sym.Ask + sym.Spread : sym.Bid - sym.Spread;
            requotes[id] = (a, sym, side, lots, price, note);
            s.Result(id, "2", T(Now), N(lots), side.ToString(), P(sym, asked), sym.Id.ToString(), "");
            string oldPx = P(sym, asked), newPx = P(sym, price);
            s.Push(Tokens.ORDER_AUDIT, Row(id, s.User.ClientId, s.Sid, id, "30", "", "", "", side > 0 ? newPx : "", side > 0 ? "" : newPx, "0", "",
                side > 0 ? oldPx : "", side > 0 ? "" : oldPx, side, T(Now)));
        }

        private static void AcceptRequote(Session s, List<string> p)
        {
            if (!requotes.Remove(At(p, 2), out var q))
            {
                s.Result(At(p, 2), "-7");
                return;
            }
            long id = Open(q.A, q.S, q.Side, q.Lots, q.Note, out _, q.Price);
            s.Result(At(p, 2), id > 0 ? id.ToString() : "0");
        }

        private static long Delivery(Account a, Symbol sym, decimal lots, string ticket, string items, bool isFixed, string mainTicket)
        {
            if (sym == null || !sym.Delivery)
                return -31;
            if (lots <= 0 || lots % sym.MinLots != 0)
                return -33;
            FixedOrder f = null;
            if (isFixed)
            {
                f = a.Fixed.FirstOrDefault(x => x.Id.ToString() == ticket || x.Id.ToString() == mainTicket || x.MainTicket.ToString() == mainTicket);
                if (f == null)
                    return -31;
                if (lots > f.Amount - f.Delivered)
                    return -33;
                ticket = f.MainTicket.ToString();
            }
            var pos = a.Positions.FirstOrDefault(x => x.Id.ToString() == ticket);
            if (pos == null && !isFixed && ticket == "0")
            {
                // Ticket 0 is a net-trade row: the symbol's buys deliver together, oldest first.
                var held = a.Positions.Where(x => x.Sym == sym && x.Side > 0).ToList();
                if (held.Sum(x => x.Amount) < lots)
                    return -33;
                foreach (var h in held.TakeWhile(h => lots > 0))
                {
                    decimal part = Math.Min(h.Amount, lots);
                    Close(a, h, part, ClosePx(h), "Delivery " + items);
                    lots -= part;
                }
                return NextId();
            }
            if (pos == null && !isFixed)
                return -10;
            if (pos != null && lots > pos.Amount)
                return -33;
            if (pos != null)
                Close(a, pos, lots, ClosePx(pos), "Delivery " + items);
            if (f != null)
            {
                f.Delivered += lots;
                PushFixed(a, f, f.Delivered >= f.Amount ? "3" : "2");
            }
            return NextId();
        }

        private static void PushFixed(Account a, FixedOrder f, string action) => Hub.ToAccount(a, Tokens.NEW_FIXED, action, f.Id.ToString(), a.Owner.ClientId.ToString(),
            a.AccountId.ToString(), T(f.Time), N(f.Amount), N(f.Delivered), P(f.Sym, f.Price), f.Sym.Id.ToString(), f.Note, f.MainTicket.ToString());

        private static void NewFixed(Session s, List<string> p)
        {
            var a = Acc(s, p);
            var sym = Sym(At(p, 2));
            decimal lots = Dec(At(p, 3));
            long id = Open(a, sym, 1, lots, "Fixed " + At(p, 9), out var pos);
            if (id < 0)
            {
                s.Result(id.ToString(), "0", T(Now), N(lots), "1", "0", At(p, 2), "", "", "0");
                return;
            }
            var f = new FixedOrder { Id = NextId(), Time = Now, Amount = lots, Price = pos.OpenPrice, Sym = sym, Note = At(p, 9), MainTicket = pos.Id };
            a.Fixed.Add(f);
            s.Result(f.Id.ToString(), "1", T(f.Time), N(lots), "1", P(sym, f.Price), sym.Id.ToString(), "", "", f.Id.ToString());
            PushFixed(a, f, "1");
        }

        private static void ClosePositions(Session s, List<string> p)
        {
            var a = Acc(s, p);
            var ids = At(p, 2).Split(',');
            var lots = At(p, 6).Split(',');
            var codes = new List<string>();
            for (int i = 0; i < ids.Length; i++)
            {
                var pos = a.Positions.FirstOrDefault(x => x.Id.ToString() == ids[i].Trim());
                decimal amount = i < lots.Length && Dec(lots[i]) > 0 ? Dec(lots[i]) : pos?.Amount ?? 0;
                if (pos == null)
                    codes.Add("-10");
                else if (s.User.ReadOnly)
                    codes.Add("-219");
                else if (a.Locked)
                    codes.Add("-220");
                else if (pos.Frozen)
                    codes.Add("-206");
                else if (amount <= 0 || amount > pos.Amount || amount % pos.Sym.MinLots != 0)
                    codes.Add("-205");
                else
                    codes.Add(Close(a, pos, amount, ClosePx(pos), At(p, 12)).Ticket.ToString());
            }
            s.Result(string.Join(",", codes), At(p, 2));
        }

        // Closes a buy against a sell of the same symbol: the buy closes at the sell's open price, the sell at its own.
        private static void CloseHedge(Session s, List<string> p)
        {
            var a = Acc(s, p);
            var buys = At(p, 2).Split(',');
            var sells = At(p, 3).Split(',');
            var lots = At(p, 4).Split(',');
            var codes = new List<string>();
            var ids = new List<string>();
            for (int i = 0; i < Math.Min(buys.Length, sells.Length); i++)
            {
                var b = a.Positions.FirstOrDefault(x => x.Id.ToString() == buys[i].Trim());
                var sl = a.Positions.FirstOrDefault(x => x.Id.ToString() == sells[i].Trim());
                ids.Add(buys[i]);
                ids.Add(sells[i]);
                decimal amount = i < lots.Length && Dec(lots[i]) > 0 ? Dec(lots[i]) : Math.Min(b?.Amount ?? 0, sl?.Amount ?? 0);
                string code = b == null || sl == null ? "-10" : b.Sym != sl.Sym || b.Side == sl.Side || b.Frozen || sl.Frozen ? "-206" : amount <= 0 || amount > b.Amount || amount > sl.Amount ? "-205" : null;
                if (code != null)
                {
                    codes.Add(code);
                    codes.Add(code);
                    continue;
                }
                decimal price = sl.Side < 0 ? sl.OpenPrice : b.OpenPrice;
                var buy = b.Side > 0 ? b : sl;
                var sell = b.Side > 0 ? sl : b;
                codes.Add(Close(a, buy, amount, sell.OpenPrice, "Close by hedge").Ticket.ToString());
                codes.Add(Close(a, sell, amount, sell.OpenPrice, "Close by hedge").Ticket.ToString());
            }
            s.Result(string.Join(",", codes), string.Join(",", ids));
        }

        private static long CheckPending(Account a, Symbol sym, decimal lots, decimal price)
        {
            if (sym == null || sym.Type != 1 || sym.Id == 1)
                return -1;
            if (a.Locked || a.Owner.ReadOnly || sym.JustClose)
                return -5;
            if (lots <= 0 || lots < sym.MinLots || lots > sym.MaxLots || lots % sym.MinLots != 0 || price <= 0)
                return -1;
            return 0;
        }

        private static void NewLimit(Session s, List<string> p)
        {
            var a = Acc(s, p);
            var sym = Sym(At(p, 2));
            decimal lots = Dec(At(p, 3)), price = Dec(At(p, 4));
            int.TryParse(At(p, 5), out int side);
            long code = CheckPending(a, sym, lots, price);
            if (code == 0 && (side == 0 || Math.Abs(side) > 2))
                code = -1;
            if (code < 0)
            {
                s.Result(code.ToString());
                return;
            }
            var o = new Order { Id = NextId(), Sym = sym, Side = side, Amount = lots, Price = price, Type = "LO", SL = Level(At(p, 6)), TP = Level(At(p, 7)), Note = At(p, 14), Time = Now };
            o.Up = price > (side > 0 ? sym.Ask : sym.Bid);
            a.Orders.Add(o);
            s.Result(o.Id.ToString());
            Hub.ToAccount(a, Tokens.NEW_PENDING_ORDER, s.User.ClientId.ToString(), a.AccountId.ToString(), OrderRow(o));
        }

        private static void UpdateLimit(Session s, List<string> p)
        {
            var a = Acc(s, p);
            var o = a.Orders.FirstOrDefault(x => x.Type == "LO" && x.Id.ToString() == At(p, 2));
            decimal price = Dec(At(p, 4)), lots = Dec(At(p, 10));
            long code = o == null ? -1 : CheckPending(a, o.Sym, lots > 0 ? lots : o.Amount, price);
            if (code < 0)
            {
                s.Result(code.ToString(), "");
                return;
            }
            o.Price = price;
            o.Amount = lots > 0 ? lots : o.Amount;
            o.SL = Level(At(p, 6));
            o.TP = Level(At(p, 7));
            o.Note = At(p, 14);
            o.Up = price > (o.Side > 0 ? o.Sym.Ask : o.Sym.Bid);
            s.Result(o.Id.ToString(), "");
            Hub.ToAccount(a, Tokens.NEW_PENDING_ORDER, s.User.ClientId.ToString(), a.AccountId.ToString(), OrderRow(o));
        }

        private static void DeleteOrders(Session s, List<string> p, string type, string missing)
        {
            var a = Acc(s, p);
            var codes = new List<string>();
            foreach (var id in At(p, 2).Split(','))
            {
                var o = a.Orders.FirstOrDefault(x => x.Type == type && x.Id.ToString() == id.Trim());
                if (o != null)
                    Cancel(a, o);
                codes.Add(o != null ? o.Id.ToString() : missing);
            }
            s.Result(string.Join(",", codes), At(p, 2));
        }

        private static void NewManage(Session s, List<string> p)
        {
            var a = Acc(s, p);
            var pos = a.Positions.FirstOrDefault(x => x.Id.ToString() == At(p, 2));
            decimal lots = Dec(At(p, 4));
            decimal managed = pos == null ? 0 : a.Orders.Where(o => o.Type == "ST" && o.PositionId == pos.Id).Sum(o => o.Amount);
            string code = pos == null ? "-2" : pos.Frozen ? "-3" : managed >= pos.Amount ? "-4" : lots <= 0 || managed + lots > pos.Amount || (Level(At(p, 5)) == "" && Level(At(p, 6)) == "") ? "-3" : null;
            if (code != null)
            {
                s.Result(code, "0");
                return;
            }
            var o = AddManage(a, pos, lots, At(p, 5), At(p, 6));
            s.Result(o.Id.ToString(), "1");
        }

        private static void UpdateManage(Session s, List<string> p)
        {
            var a = Acc(s, p);
            var o = a.Orders.FirstOrDefault(x => x.Type == "ST" && x.Id.ToString() == At(p, 2));
            var pos = o == null ? null : a.Positions.FirstOrDefault(x => x.Id == o.PositionId);
            decimal lots = Dec(At(p, 4));
            string code = o == null ? "-1" : pos == null ? "-4" : pos.Frozen ? "-2" : lots <= 0 || lots > pos.Amount ? "-2" : null;
            if (code != null)
            {
                s.Result(code, "0");
                return;
            }
            o.Amount = lots;
            o.SL = Level(At(p, 6));
            o.TP = Level(At(p, 7));
            s.Result(o.Id.ToString(), "1");
            Hub.ToAccount(a, Tokens.NEW_PENDING_ORDER, s.User.ClientId.ToString(), a.AccountId.ToString(), OrderRow(o));
        }

        private static void History(Session s, List<string> p)
        {
            var a = Acc(s, p);
            int.TryParse(At(p, 3), out int days);
            DateTime from = days > 0 ? Now.AddDays(-days) : Date(At(p, 4), DateTime.MinValue), to = days > 0 ? DateTime.MaxValue : Date(At(p, 5), DateTime.MaxValue);
            s.Table(a.History.Where(d => d.Time >= from && d.Time <= to).Select(DealRow));
        }

        private static void Statement(Session s, List<string> p)
        {
            var a = Acc(s, p);
            DateTime from = Date(At(p, 2), DateTime.MinValue), to = Date(At(p, 3), DateTime.MaxValue);
            var before = a.History.Where(d => d.Time < from);
            var range = a.History.Where(d => d.Time >= from && d.Time <= to).ToList();
            decimal prev = before.Sum(d => d.Cash + d.PL - d.Commission);
            decimal cash = range.Sum(d => d.Cash), pl = range.Sum(d => d.PL), comm = range.Sum(d => d.Commission);
            s.Table(new[] { Row(s.User.ClientId, a.AccountId, M(prev), M(cash), M(pl), M(comm), "0", M(-Used(a)), M(a.Credit), M(prev + cash + pl - comm), M(Equity(a)),
                M(Floating(a)), M(Equity(a) - Used(a)), B(a.MarginAccount)) });
        }

        private static void Chart(Session s, List<string> p)
        {
            var sym = Sym(At(p, 0));
            int.TryParse(At(p, 1), out int period);
            if (sym == null || sym.Bars.Count == 0)
            {
                s.Result(At(p, 0) + "-" + At(p, 1), "", "");
                return;
            }
            DateTime d1 = Date(At(p, 2), DateTime.MinValue), d2 = Date(At(p, 3), DateTime.MinValue);
            int count = 1000;
            if (d1 == DateTime.MinValue && d2 == DateTime.MinValue)
                d2 = DateTime.MaxValue;
            else if (d1 == DateTime.MinValue || d2 == DateTime.MinValue)
            {
                int.TryParse(d1 == DateTime.MinValue ? At(p, 2) : At(p, 3), out int n);
                count = n > 0 ? Math.Min(n, 1000) : count;
                d2 = d1 == DateTime.MinValue ? d2 : d1;
                d1 = DateTime.MinValue;
            }
            DateTime from = d1 < d2 ? d1 : d2, to = d1 < d2 ? d2 : d1;
            var candles = Candles(sym, period, from == DateTime.MinValue ? sym.Bars[0].T : from, to);
            var list = new List<string> { sym.Id + "-" + period, "", "" };
            list.AddRange(candles.Skip(Math.Max(0, candles.Count - count)).Reverse().Select(b => Candle(sym, b)));
            s.Result(list.ToArray());
        }

        private static void HalfTick(Session s, List<string> p)
        {
            var sym = Sym(At(p, 0));
            int.TryParse(At(p, 1), out int period);
            var c = sym == null || sym.Bars.Count == 0 ? null : Candles(sym, period, Bucket(Now, period), Now).LastOrDefault();
            s.Result(At(p, 0) + "-" + At(p, 1), c == null ? "NO" : Candle(sym, c));
        }

        private static void ChangePassword(Session s, List<string> p)
        {
            string old = At(p, 2), pw = At(p, 3);
            string code = old != s.User.Password ? "-239" : pw.Length < 4 || pw.Contains(Tokens.ParamSep) ? "-238" : pw == old ? "-237" : "1";
            if (code == "1")
                s.User.Password = pw;
            s.Result(code);
        }

        // The demo-account web service: a new user with one demo account, password = the phone number given (or "demo" + id).
        public static User CreateDemo(string name, string tel, string email, string deposit)
        {
            lock (Sync)
            {
                long id = Store.Users.Max(u => u.ClientId) + 1;
                long aid = Accounts.Max(a => a.AccountId) + 1;
                var u = new User { ClientId = id, Username = "DEMO" + id, Password = string.IsNullOrWhiteSpace(tel) ? "demo" + id : tel.Trim(), FirstName = name ?? "", Email = email ?? "" };
                var a = new Account { AccountId = aid, Balance = Dec(deposit) > 0 ? Dec(deposit) : 10000, Owner = u };
                a.History.Add(new Deal { Ticket = NextId(), Time = Now, Type = "DP", Cash = a.Balance, Note = "Demo deposit" });
                u.Accounts.Add(a);
                Store.Users.Add(u);
                Console.WriteLine($"demo user {u.Username} / {u.Password}, account {aid}");
                return u;
            }
        }
    }
}
