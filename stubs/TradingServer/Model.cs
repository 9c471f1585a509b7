// Stand-in for the broker's trading server (data side): the records of data.json and the state kept in memory.
using System.Text.Json.Serialization;

namespace TradingServer
{
    public class Data
    {
        public string Company = "SyneTro Local";
        public List<User> Users = new List<User>();
        public List<Symbol> Symbols = new List<Symbol>();
        public List<Unit> Units = new List<Unit>();
        public List<Department> Departments = new List<Department>();
        public List<NewsItem> News = new List<NewsItem>();
        public List<Provider> Providers = new List<Provider>();
        public List<DeliveryItem> Items = new List<DeliveryItem>();
        public List<Mail> Mails = new List<Mail>();
        public List<ServerEntry> Servers = new List<ServerEntry>();
    }

    public class ServerEntry
    {
        public string Name;
        public string Wlid = "1";
        public bool NewDelivery;
        public bool RealAccount;
        public string RealAccountPath = "";
        public bool OnlinePayment;
        public bool News;
        // Social links of the broker's card (About); empty where the broker has none.
        public string Facebook = "", Twitter = "", Youtube = "", Linkedin = "";
    }

    public class User
    {
        public long ClientId;
        public string Username;
        public string Password;
        public string FirstName = "";
        public string LastName = "";
        public string Email = "";
        public bool ReadOnly;
        public bool TermsAccepted = true;
        public string Otp = "";
        public List<Account> Accounts = new List<Account>();
        public string FullName => (FirstName + " " + LastName).Trim();
    }

    public class Account
    {
        public long AccountId;
        public decimal Balance;
        public decimal Credit;
        public bool MarginAccount = true;
        public bool EnableHedging = true;
        public bool IsDemo = true;
        public bool Locked;
        [JsonIgnore] public User Owner;
        [JsonIgnore] public List<Position> Positions = new List<Position>();
        [JsonIgnore] public List<Order> Orders = new List<Order>();
        [JsonIgnore] public List<Deal> History = new List<Deal>();
        [JsonIgnore] public List<Alert> Alerts = new List<Alert>();
        [JsonIgnore] public List<FixedOrder> Fixed = new List<FixedOrder>();
    }

    public class Symbol
    {
        public long Id;
        public string Name;
        public int Type = 1;
        public int Digits = 5;
        public long Parent;
        public decimal Price;
        public decimal Spread;
        public decimal ContractSize = 1;
        public decimal MinLots = 0.01m;
        public decimal MaxLots = 100;
        public decimal Margin;
        public decimal Commission;
        public decimal Volatility;
        public long Unit = 1;
        public string Desc = "";
        public bool Delivery;
        public bool JustClose;
        public int TradingType;
        public decimal RequoteLots;
        // Sessions in UTC: weekly open and close day ("0" Sunday to "6" Saturday) and time, equal meaning
        // always open, and up to three daily breaks as close/open time pairs.
        public string OpenDay = "0", OpenTime = "00:00", CloseDay = "0", CloseTime = "00:00";
        public string[] Breaks = new string[0];
        [JsonIgnore] public decimal Bid;
        [JsonIgnore] public decimal Ask => Bid + Spread;
        [JsonIgnore] public decimal High;
        [JsonIgnore] public decimal Low;
        [JsonIgnore] public decimal PrevClose;
        [JsonIgnore] public DateTime QuoteTime;
        [JsonIgnore] public List<Bar> Bars = new List<Bar>();
    }

    public class Bar
    {
        public DateTime T;
        public decimal O, H, L, C;
        public long V;
    }

    public class Unit
    {
        public long Id;
        public string Desc;
        public decimal Factor = 1;
    }

    public class Department
    {
        public long Id;
        public string Name;
        public bool IsBranch;
        public List<string> Members = new List<string>();
    }

    public class NewsItem
    {
        public long Id;
        public string Title;
        public string Body;
        public int MinutesAgo;
        [JsonIgnore] public DateTime Time;
    }

    public class Provider
    {
        public long Id;
        public string Name;
        public string Desc = "";
        public string Email = "";
        public string Mobile = "";
        public string Address = "";
    }

    public class DeliveryItem
    {
        public long Id;
        public long SymbolId;
        public long ProviderId;
        public string Name;
        public string Desc = "";
        public string Image = "";
        public decimal Weight = 1;
        public long Nop = 1;
        public decimal Markup;
    }

    public class Mail
    {
        public string From;
        public string To;
        public string Subject;
        public string Body;
        [JsonIgnore] public long Id;
        [JsonIgnore] public DateTime Time;
        [JsonIgnore] public bool Read;
        [JsonIgnore] public string FromName;
    }

    public class Position
    {
        public long Id;
        public Symbol Sym;
        public int Side;
        public decimal Amount;
        public decimal OpenPrice;
        public DateTime OpenTime;
        public string Note = "";
        public bool Frozen;
    }

    public class Order
    {
        public long Id;
        public Symbol Sym;
        public int Side;
        public decimal Amount;
        public decimal Price;
        public string Type;
        public long PositionId;
        public string SL = "";
        public string TP = "";
        public string Note = "";
        public DateTime Time;
        public bool Up;
    }

    public class Deal
    {
        public long Ticket;
        public DateTime Time;
        public string Type;
        public Symbol Sym;
        public decimal Amount;
        public int Side;
        public DateTime OpenTime;
        public decimal OpenPrice;
        public decimal ClosePrice;
        public decimal Cash;
        public decimal Commission;
        public decimal PL;
        public long OpenTicket;
        public string Note = "";
    }

    public class Alert
    {
        public long Id;
        public Symbol Sym;
        public int Cond;
        public decimal Value;
        public string Type = "1";
        public bool Enabled = true;
        public string HitTime = "";
        public string HitPrice = "";
    }

    public class FixedOrder
    {
        public long Id;
        public DateTime Time;
        public decimal Amount;
        public decimal Delivered;
        public decimal Price;
        public Symbol Sym;
        public string Note = "";
        public long MainTicket;
    }
}
