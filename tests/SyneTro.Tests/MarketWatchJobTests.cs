using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace SyneTro.Tests
{
    /// <summary>The flyout menu, the market watch (lists, search, groups, favourites, customizing), symbol details and one-click trading.</summary>
    [Collection("app")]
    public class MarketWatchJobTests
    {
        readonly AppFixture app;

        public MarketWatchJobTests(AppFixture app)
        {
            this.app = app;
        }

        Phone.PhoneProcess Phone => app.Phone;

        [Fact]
        public void EachMenuItemOpensItsPage()
        {
            var items = new (string Item, string Shows)[]
            {
                ("Accounts", "== Accounts =="), ("Net trade", "[Net trade]*"), ("Chart", "[Chart]*"), ("Statement report", "== StatementPage =="),
                ("Analytics", "== VertexAnalytics =="), ("Journal", "== JournalPage =="), ("Deposit", "-- prompt: Deposit"), ("Mails", "== Mails =="), ("News", "News"),
                ("Alerts", "== AlertsPage =="), ("Open demo account", "== Open demo account =="), ("Open live account", "== CreateAccountPage =="),
                ("Settings", "== Settings =="), ("About", "== AboutPage =="), ("companyName", "== AboutPage =="), ("Manage users", "== Manage users =="),
                ("Logout", "Are you sure you want to log out?"), ("Quotes", "[Quotes]*")
            };
            foreach (var (item, shows) in items)
            {
                Home();
                // "[Quotes]*" already shows on the main page, so the test first moves to the Chart
                // tab; otherwise tapping Quotes would prove nothing.
                if (item == "Quotes")
                    Phone.Execute("tap Chart");
                Phone.Execute("menu");
                Assert.Contains("(menu open)", Phone.Screen());
                Phone.Execute("tap " + item);
                // Logout raises a confirmation while the menu may still count as open, so only the
                // other items must close the menu. "No" keeps the session for the next items.
                Assert.True(Until(s => s.Contains(shows) && (item == "Logout" || !s.Contains("(menu open)")), 10), item + ":\n" + Phone.Screen());
                if (item == "Logout")
                    Phone.Execute("answer No");
            }
            Home();
        }

        [Fact]
        public void TheMailItemOfTheMenuCountsANewUnreadMail()
        {
            Home();
            int before = MailBadge();
            Phone.Execute("menu");
            Phone.Execute("tap Mails");
            Assert.True(Phone.WaitFor("== Mails ==", 10), Phone.Screen());
            Phone.Execute("tap #1");
            Assert.True(Phone.WaitFor("replyButton", 10), Phone.Screen());
            Phone.Execute("tap replyButton");
            Assert.True(Phone.WaitFor("messageEditor", 10), Phone.Screen());
            Phone.Execute("type recievers demo");
            Phone.Execute("type messageEditor badge check");
            // Taken before sending, so the notification for this reply counts as new even if
            // earlier ones are still listed.
            int received = Phone.ShownLines.Count(l => l.Contains("New mail received"));
            Phone.Execute("tap Send mail");
            Assert.True(SpinWait.SpinUntil(() => Phone.ShownLines.Count(l => l.Contains("New mail received")) > received, 10000), Phone.Screen());
            Home();
            Assert.True(MailBadge() > before, Phone.Screen());
        }

        /// <summary>The number beside the menu's mail item, 0 when there is none.</summary>
        int MailBadge()
        {
            Phone.Execute("menu");
            // The screen is read while the menu is open, and Home closes the menu before the lines
            // are searched.
            var lines = Phone.Screen().Split('\n').Select(l => l.Trim()).ToList();
            Home();
            int at = lines.IndexOf("\"Mails\"");
            Assert.True(at >= 0);
            // The badge is the line right after "Mails". When that line is not a number, or there
            // is no such line, the count is 0.
            return at + 1 < lines.Count && int.TryParse(lines[at + 1].Trim('"'), out int count) ? count : 0;
        }

        [Fact]
        public void TheMarketWatchShowsLiveQuotesInEachOfItsFourLists()
        {
            Home();
            // The modes in force before the test are restored in the finally block, since the
            // phone is shared.
            bool oneClick = IsOneClick(), advanced = IsAdvanced();
            try
            {
                // All four mode combinations are checked. Each mode has its own marks, e.g. only
                // Advanced shows "Spread:12".
                foreach (var (click, adv, marks) in new[]
                {
                    (true, true, new[] { "oneClickTradingQuoteList:", "[BUY]" }),
                    (true, false, new[] { "oneClickTradingQuoteList:", "label: \"BUY\"" }),
                    (false, false, new[] { "quoteList:", "\"BID\"" }),
                    (false, true, new[] { "quoteList:", "\"Spread:12\"", "\"High" })
                })
                {
                    SetMode(click, adv);
                    // The absence checks keep a stale screen from the previous mode from passing,
                    // e.g. a leftover BUY label after one-click is turned off.
                    Assert.True(Until(s => marks.All(s.Contains) && (click || !s.Contains("label: \"BUY\"")) && (adv || !s.Contains("\"Spread:")), 10), Phone.Screen());
                    var first = QuoteOf("EUR/USD");
                    Assert.NotNull(first);
                    Assert.True(Until(s => QuoteOf("EUR/USD") != first, 10), "no tick: " + first);
                    Assert.DoesNotContain("\"No data\"", Phone.Screen());
                }
            }
            finally
            {
                Home();
                SetMode(oneClick, advanced);
            }
        }

        [Fact]
        public void SearchGroupsAndFavouritesNarrowTheMarketWatch()
        {
            Home();
            Phone.Execute("type searchBar xau");
            Assert.True(Until(s => s.Contains("\"XAU/USD\"") && !s.Contains("\"EUR/USD\""), 10), Phone.Screen());
            // With no text, the command clears the search, so both symbols must show again.
            Phone.Execute("type searchBar");
            Assert.True(Until(s => s.Contains("\"XAU/USD\"") && s.Contains("\"EUR/USD\""), 10), Phone.Screen());

            Phone.Execute("tap GroupingButton");
            try
            {
                Assert.True(Until(s => s.Contains("headerWatchALLView:") && s.Contains("\"Metals\"") && s.Contains("\"Forex\""), 10), Phone.Screen());
                Phone.Execute("tap Metals");
                Assert.True(Until(s => s.Contains("\"XAU/USD\"") && !s.Contains("\"EUR/USD\"") && !s.Contains("\"BTC/USD\""), 10), Phone.Screen());
                Phone.Execute("tap Forex");
                Assert.True(Until(s => s.Contains("\"EUR/USD\"") && s.Contains("\"GBP/USD\"") && !s.Contains("\"XAU/USD\""), 10), Phone.Screen());
            }
            finally
            {
                // A second tap on the grouping button turns grouping off even if an assertion
                // failed.
                Phone.Execute("tap GroupingButton");
            }
            Assert.True(Until(s => !s.Contains("headerWatchALLView:") && s.Contains("\"XAU/USD\"") && s.Contains("\"EUR/USD\""), 10), Phone.Screen());

            OpenDrawer("EUR/USD");
            // Marking a favourite adds the Watchlist and All tabs; the second tap in the finally
            // block unmarks it.
            Phone.Execute("tap DrawerFavoriteButton");
            try
            {
                Assert.True(Until(s => s.Contains("\"Watchlist\"") && s.Contains("\"All\"") && s.Contains("\"EUR/USD\"") && !s.Contains("\"XAU/USD\""), 10), Phone.Screen());
                Phone.Execute("tap All");
                Assert.True(Until(s => s.Contains("\"EUR/USD\"") && s.Contains("\"XAU/USD\""), 10), Phone.Screen());
                Phone.Execute("tap Watchlist");
                Assert.True(Until(s => s.Contains("\"EUR/USD\"") && !s.Contains("\"XAU/USD\""), 10), Phone.Screen());
            }
            finally
            {
                OpenDrawer("EUR/USD");
                Phone.Execute("tap DrawerFavoriteButton");
            }
            Assert.True(Until(s => !s.Contains("\"Watchlist\"") && s.Contains("\"XAU/USD\"") && s.Contains("\"EUR/USD\""), 10), Phone.Screen());
        }

        [Fact]
        public void HiddenAndReorderedSymbolsStaySoAfterLoggingInAgain()
        {
            // On a fresh install (a phone of its own on a new data folder) no symbol has a stored row yet.
            var fresh = new Phone.PhoneProcess(Path.Combine(Path.GetTempPath(), "synetro-phone-" + Guid.NewGuid().ToString("N")));
            fresh.Start();
            try
            {
                LogIn(fresh);
                var shown = Symbols(fresh.Screen());
                // Dragging the last row onto the first moves it to the top and shifts the others
                // down one place.
                fresh.Execute($"drag {ItemOf(shown.Last(), fresh.Screen())} {ItemOf(shown.First(), fresh.Screen())}");
                Assert.True(SpinWait.SpinUntil(() => Symbols(fresh.Screen()).FirstOrDefault() == shown.Last(), 10000), fresh.Screen());
                fresh.Execute("menu");
                fresh.Execute("tap Logout");
                fresh.Execute("answer Yes");
                LogIn(fresh);
                // The order survives logging out and back in on this phone's own data folder.
                Assert.Equal(new[] { shown.Last() }.Concat(shown.Take(shown.Count - 1)), Symbols(fresh.Screen()));
            }
            finally
            {
                fresh.Stop();
            }

            Home();
            // GBP/USD is hidden before the order is read, so the order and the drag both leave it
            // out.
            ToggleShown("GBP/USD");
            var order = Symbols();
            string first = order.First(), last = order.Last();
            try
            {
                Assert.DoesNotContain("GBP/USD", order);
                Assert.Contains("EUR/USD", order);
                Phone.Execute($"drag {ItemOf(last)} {ItemOf(first)}");
                Assert.True(Until(s => Symbols().FirstOrDefault() == last, 10), Phone.Screen());
                // Logging out makes Home log in again, which tests that the order persists.
                app.LogOutIfNeeded();
                Home();
                Assert.True(Until(s => s.Contains("\"EUR/USD\""), 10), Phone.Screen());
                Assert.Equal(new[] { last }.Concat(order.Take(order.Count - 1)), Symbols());
            }
            finally
            {
                Home();
                // Drags the moved symbol back to the end, then shows GBP/USD again only if it is
                // still hidden, so a half-run test still restores both.
                if (Symbols().First() == last)
                    Phone.Execute($"drag {ItemOf(last)} {ItemOf(Symbols().Last())}");
                if (!Phone.Screen().Contains("\"GBP/USD\""))
                    ToggleShown("GBP/USD");
            }
            Assert.True(Until(s => s.Contains("\"GBP/USD\"") && Symbols().LastOrDefault() == last, 10), Phone.Screen());
        }

        [Fact]
        public void SymbolDetailsShowTheSpecificationOfTheSymbol()
        {
            Home();
            OpenDrawer("EUR/USD");
            Phone.Execute("tap DrawerDetailsButton");
            Assert.True(Phone.WaitFor("== EUR/USD ==", 10), Phone.Screen());
            var screen = Phone.Screen();
            Assert.Contains("\"Euro vs US Dollar\"", screen);
            Assert.Equal("\"12\"", After(screen, "\"Spread\""));
            Assert.Equal("\"0.01 Lot\"", After(screen, "\"Min amount\""));
            Assert.Equal("\"100000\"", After(screen, "\"Contract size\""));
            // The bid must have five decimals after "1.0", e.g. "1.08342".
            Assert.Matches("^\"1\\.0[0-9]{4}\"$", After(screen, "\"Bid\""));
            Home();
        }

        [Fact]
        public void OneClickTradingTakesTheDisclaimerThenBuysAndSellsTheSetAmountAtOnce()
        {
            Home();
            bool oneClick = IsOneClick();
            string amount = Amount();
            try
            {
                SetAmount("0.07");
                Search("EUR");
                int executed = Executed();
                // If one-click is already on, the first tap is a BUY. Otherwise the first tap
                // turns one-click on.
                bool buying = IsOneClick();
                Phone.Execute(buying ? "tap BUY" : "tap OneClickButton");
                // Without an accepted disclaimer, either tap brings up the disclaimer instead of
                // placing an order.
                if (Phone.WaitFor(Disclaimer, 3))
                {
                    // Not accepted yet: the disclaimer comes instead of an order; Cancel leaves one-click off.
                    Phone.Execute("tap Cancel");
                    Assert.True(Until(s => s.Contains("quoteList:") && !s.Contains("oneClickTradingQuoteList:"), 10), Phone.Screen());
                    Assert.Equal(executed, Executed());
                    Phone.Execute("tap OneClickButton");
                    Assert.True(Phone.WaitFor(Disclaimer, 10), Phone.Screen());
                    Phone.Execute("toggle checkBox");
                    Phone.Execute("tap OK");
                    // The first tap only raised the disclaimer, so BUY still has to be tapped.
                    buying = false;
                }
                Assert.True(Until(s => s.Contains("oneClickTradingQuoteList:") && s.Contains("[BUY]"), 10), Phone.Screen());
                if (!buying)
                    Phone.Execute("tap BUY");
                // Executed() counts every "was executed" line shown so far, so each new order adds
                // exactly one.
                Assert.True(SpinWait.SpinUntil(() => Executed() == executed + 1, 10000), string.Join("\n", Phone.ShownLines.TakeLast(5)));
                Phone.Execute("tap SELL");
                Assert.True(SpinWait.SpinUntil(() => Executed() == executed + 2, 10000), string.Join("\n", Phone.ShownLines.TakeLast(5)));
                Search("");
                Phone.Execute("tap Trades");
                Phone.Execute("tap Trade");
                // The buy and the sell each leave a trade row of 0.07.
                Assert.True(Until(s => s.Split('\n').Count(l => l.Trim() == "\"0.07\"") >= 2, 10), Phone.Screen());
            }
            finally
            {
                Home();
                Search("");
                SetAmount(amount);
                // The current Simple/Advanced mode is kept; only one-click goes back to what it
                // was.
                SetMode(oneClick, IsAdvanced());
            }
        }

        [Fact]
        public void OneClickOrdersOutsideTheSymbolsAmountRulesAreRefused()
        {
            Home();
            bool oneClick = IsOneClick();
            string amount = Amount();
            try
            {
                SetMode(true, IsAdvanced());
                Search("BTC");
                foreach (var wrong in new[] { "20", "0.015" })
                {
                    SetAmount(wrong);
                    // SetAmount passes through Settings and Home, so the search is typed again
                    // before each order.
                    Search("BTC");
                    int refused = Phone.ShownLines.Count(l => l.Contains("Invalid amount")), executed = Executed();
                    Phone.Execute("tap BUY");
                    // If the disclaimer comes, it is accepted and BUY is tapped again, because the
                    // first tap placed no order.
                    if (Phone.WaitFor(Disclaimer, 1))
                    {
                        Phone.Execute("toggle checkBox");
                        Phone.Execute("tap OK");
                        Assert.True(Phone.WaitFor("oneClickTradingQuoteList:", 10), Phone.Screen());
                        Phone.Execute("tap BUY");
                    }
                    // Each refused amount must add exactly one "Invalid amount" line and no
                    // executed order.
                    Assert.True(SpinWait.SpinUntil(() => Phone.ShownLines.Count(l => l.Contains("Invalid amount")) == refused + 1, 5000), wrong);
                    Assert.Equal(executed, Executed());
                }
            }
            finally
            {
                Home();
                Search("");
                SetAmount(amount);
                SetMode(oneClick, IsAdvanced());
            }
        }

        [Fact]
        public void SymbolsShowClosedOutsideTheirSessionsAndTicksColourThePricesUpOrDown()
        {
            Home();
            bool oneClick = IsOneClick(), advanced = IsAdvanced();
            // Forex trades Monday 00:00 to Friday 23:59 (UTC), AUD/USD with a daily break 21:00-22:00; metals have no sessions.
            var now = DateTime.UtcNow;
            // (target − today + 7) % 7 gives the days until the next such weekday, 0 when it is
            // today. On a Thursday (4) that is (6 − 4 + 7) % 7 = 2 days to Saturday and (3 − 4 +
            // 7) % 7 = 6 days to Wednesday.
            var saturday = now.Date.AddDays((DayOfWeek.Saturday - now.DayOfWeek + 7) % 7).AddHours(12);
            var wednesday = now.Date.AddDays((DayOfWeek.Wednesday - now.DayOfWeek + 7) % 7).AddHours(12);
            try
            {
                SetMode(false, false);
                // Shifts the server's clock. The finally block resets it to zero so other tests
                // see the real time.
                TradingServer.Program.ClockOffset = saturday - now;
                Assert.True(Until(s => Closed("EUR/USD") && Closed("AUD/USD") && !Closed("XAU/USD"), 10), Phone.Screen());
                TradingServer.Program.ClockOffset = wednesday - now;
                Assert.True(Until(s => !Closed("EUR/USD") && !Closed("AUD/USD"), 10), Phone.Screen());
                // Wednesday 12:00 plus 9.5 hours is 21:30, inside AUD/USD's 21:00–22:00 break.
                TradingServer.Program.ClockOffset = wednesday.AddHours(9.5) - now;
                Assert.True(Until(s => Closed("AUD/USD") && !Closed("EUR/USD"), 10), Phone.Screen());

                // Each tick colours the bid and the ask green (up) or red (down): both show within a few ticks.
                string up = "(colour #66A659)", down = "(colour #C4453E)";
                var seen = new HashSet<string>();
                Assert.True(Until(s =>
                {
                    // Colours are gathered across readings, because a single reading shows only
                    // the latest tick's direction.
                    seen.UnionWith(Row("EUR/USD"));
                    return seen.Contains(up) && seen.Contains(down);
                }, 15), string.Join("\n", seen));
                // Exactly two colour marks: one on the bid and one on the ask.
                Assert.Equal(2, Row("EUR/USD").Count(l => l == up || l == down));
            }
            finally
            {
                TradingServer.Program.ClockOffset = TimeSpan.Zero;
                Home();
                SetMode(oneClick, advanced);
            }
        }

        // ---- helpers ----

        /// <summary>Back to the main page first: the fixture's Home logs in again unless the tabs show.</summary>
        void Home()
        {
            // Goes back at most 6 times, or answers Cancel on an alert, until the main page or the
            // login page shows; then the fixture takes over.
            for (int i = 0; i < 6 && !Phone.Screen().Contains("tabs: [Quotes]") && !Phone.Screen().Contains("LoginButton"); i++)
                Phone.Execute(Phone.Screen().Contains("-- alert") ? "answer Cancel" : "back");
            app.Home();
        }

        bool Until(Func<string, bool> seen, int seconds)
        {
            return SpinWait.SpinUntil(() => seen(Phone.Screen()), seconds * 1000);
        }

        bool IsOneClick() => Phone.Screen().Contains("oneClickTradingQuoteList:");

        bool IsAdvanced() => Phone.Screen().Contains("[[Advanced]]");

        int Executed() => Phone.ShownLines.Count(l => l.Contains("was executed"));

        const string Disclaimer = "I accept the terms and conditions";

        /// <summary>Sets the one-click and Simple/Advanced modes of the market watch, accepting the one-click disclaimer if it comes.</summary>
        void SetMode(bool oneClick, bool advanced)
        {
            if (IsAdvanced() != advanced)
                Phone.Execute("tap " + (advanced ? "Advanced" : "Simple"));
            Assert.True(Until(s => s.Contains(advanced ? "[[Advanced]]" : "[[Simple]]"), 10), Phone.Screen());
            if (IsOneClick() != oneClick)
            {
                Phone.Execute("tap OneClickButton");
                if (oneClick && Phone.WaitFor(Disclaimer, 2))
                {
                    Phone.Execute("toggle checkBox");
                    Phone.Execute("tap OK");
                }
            }
            Assert.True(Until(s => s.Contains(oneClick ? "oneClickTradingQuoteList:" : "  quoteList:"), 10), Phone.Screen());
        }

        void Search(string text)
        {
            // Trim drops the trailing space, so an empty text sends the bare command that clears
            // the search.
            Phone.Execute(("type searchBar " + text).Trim());
            // For a non-empty search, XAU/USD must have dropped out; an empty search must bring
            // the full list back.
            Assert.True(Until(s => s.Contains("searchBar: search \"" + text + "\"") && (text == "" ? s.Contains("\"EUR/USD\"") && s.Contains("\"XAU/USD\"") : !s.Contains("\"XAU/USD\"")), 10), Phone.Screen());
        }

        string Amount()
        {
            Phone.Execute("menu");
            Phone.Execute("tap Settings");
            Assert.True(Phone.WaitFor("== Settings ==", 10), Phone.Screen());
            // The entry line after the label carries an "entry: entry" prefix and quotes, which
            // are stripped to leave the bare amount.
            var amount = After(Phone.Screen(), "\"One-click amount\"").Trim().Replace("entry: entry ", "").Trim('"');
            Home();
            return amount;
        }

        void SetAmount(string amount)
        {
            Phone.Execute("menu");
            Phone.Execute("tap Settings");
            Assert.True(Phone.WaitFor("== Settings ==", 10), Phone.Screen());
            Phone.Execute("type numericUpDown " + amount);
            Home();
        }

        void OpenDrawer(string symbol)
        {
            Phone.Execute("tap " + symbol);
            Assert.True(Phone.WaitFor("DrawerDetailsButton", 10), Phone.Screen());
        }

        /// <summary>Ticks or unticks a symbol on the customize page and saves.</summary>
        void ToggleShown(string symbol)
        {
            Phone.Execute("tap CustomizeButton");
            Assert.True(Phone.WaitFor("\"Show/hide symbols\"", 10), Phone.Screen());
            Assert.Contains("\"Forex\"", Phone.Screen());
            Phone.Execute("tap " + symbol);
            Phone.Execute("tap Save");
            Assert.True(Phone.WaitFor("tabs: [Quotes]*", 10), Phone.Screen());
        }

        /// <summary>The symbols of the market watch list, in the order shown.</summary>
        List<string> Symbols(string screen = null)
        {
            // Only lines that are exactly a quoted XXX/YYY name count, so other text on the screen
            // is skipped.
            return (screen ?? Phone.Screen()).Split('\n').Select(l => l.Trim()).Where(l => System.Text.RegularExpressions.Regex.IsMatch(l, "^\"[A-Z]{3}/[A-Z]{3}\"$")).Select(l => l.Trim('"')).ToList();
        }

        /// <summary>The list item number (#n) of a symbol's row.</summary>
        string ItemOf(string symbol, string screen = null)
        {
            var lines = (screen ?? Phone.Screen()).Split('\n').Select(l => l.Trim()).ToList();
            int at = lines.IndexOf("\"" + symbol + "\"");
            Assert.True(at >= 0, symbol);
            // The nearest "#n" line above the symbol's name starts its item; the first word is the
            // item number.
            return lines.Take(at).Last(l => l.StartsWith("#")).Split(' ')[0];
        }

        /// <summary>The lines of the market watch item that shows the symbol.</summary>
        List<string> Row(string symbol)
        {
            var lines = Phone.Screen().Split('\n').Select(l => l.Trim()).ToList();
            int at = lines.IndexOf("\"" + symbol + "\"");
            if (at < 0)
                return new List<string>();
            // The row runs from the symbol's "#n" line to the next bare "#n" line.
            int start = lines.FindLastIndex(at, l => l.StartsWith("#"));
            return lines.Skip(start + 1).TakeWhile(l => !System.Text.RegularExpressions.Regex.IsMatch(l, "^#[0-9]+$")).ToList();
        }

        /// <summary>
        /// A moon icon in the row marks the symbol as closed.
        /// </summary>
        bool Closed(string symbol) => Row(symbol).Any(l => l.StartsWith("(ic_moon"));

        string QuoteOf(string symbol)
        {
            var lines = Phone.Screen().Split('\n');
            int at = Array.FindIndex(lines, l => l.Trim() == "\"" + symbol + "\"");
            // Joins up to four lines after the name. Returns null when fewer than two follow.
            return at < 0 || at + 2 >= lines.Length ? null : string.Join("|", lines.Skip(at + 1).Take(4));
        }

        /// <summary>Logs the demo user in on another phone, up to its market watch.</summary>
        static void LogIn(Phone.PhoneProcess phone)
        {
            foreach (var command in new[] { "tap ServerButton", "tap SyneTro Local", "type UsernameEntry demo", "type PasswordEntry demo123", "tap LoginButton" })
                phone.Execute(command);
            // Either the "Not now" prompt or the XPT/USD row may come first; the wait allows 30
            // seconds.
            Assert.True(SpinWait.SpinUntil(() => phone.Screen() is var s && (s.Contains("[Not now]") || s.Contains("\"XPT/USD\"")), 30000), phone.Screen());
            phone.Execute("answer Not now");
            Assert.True(phone.WaitFor("\"XPT/USD\""), phone.Screen());
        }

        static string After(string screen, string line)
        {
            var lines = screen.Split('\n').Select(l => l.Trim()).ToList();
            int at = lines.IndexOf(line);
            // Returns null when the line is missing or is the last line.
            return at < 0 || at + 1 >= lines.Count ? null : lines[at + 1];
        }
    }
}
