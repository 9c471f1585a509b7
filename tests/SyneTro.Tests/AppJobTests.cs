using System;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace SyneTro.Tests
{
    /// <summary>Chart, chart trading, journal, settings, language, theme, password, about pages, push and back-office notices.</summary>
    [Collection("app")]
    public class AppJobTests
    {
        /// <summary>
        /// The instance xUnit hands to every class in the "app" collection; the screen one test
        /// leaves is where the next one starts.
        /// </summary>
        readonly AppFixture app;

        public AppJobTests(AppFixture app)
        {
            this.app = app;
        }

        /// <summary>
        /// Returns the phone's reply to the command, which some tests search in place of a fresh
        /// Screen() call.
        /// </summary>
        string Do(string command)
        {
            return app.Phone.Execute(command);
        }

        // The chart script waits for the app's answer, so a call that never returns fails instead of hanging.
        string Js(string args)
        {
            // Task.Run lets the wait be bounded: after 20 s the test fails with the command named
            // in the message.
            var call = Task.Run(() => app.Phone.Execute("js " + args));
            Assert.True(call.Wait(20000), "no answer to js " + args);
            return call.Result;
        }

        /// <summary>
        /// Takes the first "name":number pair in the JSON text and returns the number as written,
        /// or "" if there is none; e.g. Part("{\"time\":60,\"close\":1.1}", "close") gives "1.1".
        /// Callers compare these as strings.
        /// </summary>
        static string Part(string json, string name)
        {
            return Regex.Match(json, "\"" + name + "\":([0-9.]+)").Groups[1].Value;
        }

        static string History(string symbol, int from)
        {
            // Builds a history call from the symbol, now, an hour earlier and from; with now =
            // 7200 and from = 1 it gives "2 EUR/USD#*#7200#*#3600#*#1 1".
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            return $"2 {symbol}#*#{now}#*#{now - 3600}#*#{from} 1";
        }

        // Back to the main page: Home() starts from a screen that shows the tabs.
        void ToMain()
        {
            // At most four backs, each waiting up to 3 s for the tab bar; Home then finishes from
            // whatever screen is left.
            for (int i = 0; i < 4 && !app.Phone.Screen().Contains("tabs: ["); i++)
            {
                Do("back");
                app.Phone.WaitFor("tabs: [", 3);
            }
            app.Home();
        }

        void OpenSettings()
        {
            ToMain();
            Do("menu");
            Do("tap Settings");
            // The chart trading switch is the marker that the settings page is up.
            Assert.True(app.Phone.WaitFor("ChartTradingSwitch", 5), app.Phone.Screen());
        }

        void SetChartTrading(bool on)
        {
            OpenSettings();
            // Toggles only when the switch shows the opposite state, so asking for the current
            // state changes nothing; leaving Settings afterwards is when the settings test sees
            // the choice take effect.
            if (app.Phone.Screen().Contains("ChartTradingSwitch: switch " + (on ? "off" : "on")))
                Do("toggle ChartTradingSwitch");
            ToMain();
        }

        bool Shown(string text, int after, int seconds = 10)
        {
            // Skipping the first after lines means only lines shown after the caller's count can
            // match; it polls until one does or seconds (10 by default) pass.
            return SpinWait.SpinUntil(() => app.Phone.ShownLines.Skip(after).Any(l => l.Contains(text)), seconds * 1000);
        }

        void Alert(string text)
        {
            // Leaves the alert open, so the caller answers it.
            Assert.True(app.Phone.WaitFor("-- alert", 5), app.Phone.Screen());
            Assert.Contains(text, app.Phone.Screen());
        }

        string BackOffice(string query)
        {
            return Get($"http://127.0.0.1:{app.HttpPort}/backoffice?user=demo&{query}");
        }

        /// <summary>Buys 0.01 XAU/USD from its drawer's trade page; returns the new position's id.</summary>
        string BuyGold()
        {
            Do("tap XAU/USD");
            Do("tap DrawerTradeButton");
            // The trade page opens with the symbol preselected in the combo; numericUpDown4 takes
            // the volume.
            Assert.True(app.Phone.WaitFor("SymbolsCombo: [XAU/USD]", 5), app.Phone.Screen());
            Do("type numericUpDown4 0.01");
            int shown = app.Phone.ShownLines.Count;
            Do("tap BUY");
            Assert.True(Shown("was executed", shown), app.Phone.Screen());
            // The id is the digits after the first "#" in the first "was executed" line shown
            // after the tap.
            return Regex.Match(app.Phone.ShownLines.Skip(shown).First(l => l.Contains("was executed")), "#(\\d+)").Groups[1].Value;
        }


        static string Get(string url)
        {
            // UseProxy = false keeps the test's own request off the http_proxy that AppFixture
            // sets for the process; .Result blocks until the body arrives.
            using (var http = new HttpClient(new HttpClientHandler { UseProxy = false }))
                return http.GetStringAsync(url).Result;
        }

        [Fact]
        public void ChartScriptGetsHistoryLiveBarsAndSymbolChangesFromTheApp()
        {
            app.Home();
            Do("tap Chart");
            Assert.True(app.Phone.WaitFor("hybridWebView", 5), app.Phone.Screen());
            Assert.Contains("returned: 100000", Js("1 EUR/USD x"));
            // History with from = 1 answers with bars carrying open values; "4" answers with the
            // live bar and its close.
            Assert.Contains("\"open\":", Js(History("EUR/USD", 1)));
            Assert.Contains("\"close\":", Js("4 x x"));
            // Ticks move the live bar's close within the bar (a new bar is compared from its first reading).
            string bar = Js("4 x x"), now = bar;
            // Up to 15 s of readings; the failure message is the last one read.
            Assert.True(SpinWait.SpinUntil(() =>
            {
                now = Js("4 x x");
                if (Part(now, "time") != Part(bar, "time"))
                    bar = now;
                return Part(now, "close") != Part(bar, "close");
            }, 15000), now);
            // Only "GBP" is sent, yet the reply names GBP/USD.
            Assert.Contains("\"symbol\":\"GBP/USD\"", Js("3 GBP x"));
            // The script's last history call of a load ("0") saves the chart, which the app tells the page.
            Assert.Contains("evaluated: setChartData(7, {\"action\":4", Js(History("EUR/USD", 0)));
            // Call "11" with GBP/USD and 5 reaches the page as setChartData(7, "GBP/USD").
            Assert.Contains("evaluated: setChartData(7, \"GBP/USD\")", Js("11 GBP/USD 5"));
            // Leaves the chart so the next test starts from the Quotes tab.
            Do("tap Quotes");
        }

        [Fact]
        public void ChartTradingPlacesMovesCancelsAndClosesFromTheChart()
        {
            // Chart trading is switched on here and off in finally, since the settings test
            // expects the chart without its Sell button.
            SetChartTrading(true);
            try
            {
                Do("tap Chart");
                Assert.True(app.Phone.WaitFor("SellButton", 5), app.Phone.Screen());
                Js(History("EUR/USD", 1));
                int shown = app.Phone.ShownLines.Count;
                Do("tap BUY");
                Assert.True(Shown("was executed", shown), string.Join("\n", app.Phone.ShownLines.Skip(shown)));
                // The ticket number comes from the execution message and must then appear as a
                // ticketId in the "6" list.
                var ticket = Regex.Match(app.Phone.ShownLines.Skip(shown).First(l => l.Contains("was executed")), @"#(\d+)").Groups[1].Value;
                Assert.Contains("\"ticketId\":\"" + ticket + "\"", Js("6 x x"));

                // [^}]* keeps the match inside one object, so the price is the one listed with
                // this ticket; e.g. an open of 1.08500 makes the "10" call send 1.09500.
                decimal open = decimal.Parse(Regex.Match(Js("6 x x"), "\"price\":([0-9.]+),[^}]*\"ticketId\":\"" + ticket + "\"").Groups[1].Value);
                Js($"10 {ticket} {open + 0.0100m:0.00000}");
                Alert("#" + ticket);
                shown = app.Phone.ShownLines.Count;
                Do("answer Yes");
                Assert.True(Shown("has been placed", shown), string.Join("\n", app.Phone.ShownLines.Skip(shown)));
                // The new order shows as ticketId "TP-<digits>"; a failed match gives "", which
                // the next line rejects.
                var manage = Regex.Match(Js("6 x x"), "\"ticketId\":\"(TP-\\d+)\"").Groups[1].Value;
                Assert.NotEqual("", manage);

                Js($"7 {manage} {open + 0.0200m:0.00000}");
                Alert("Update");
                shown = app.Phone.ShownLines.Count;
                Do("answer Yes");
                Assert.True(Shown("has been updated", shown), string.Join("\n", app.Phone.ShownLines.Skip(shown)));
                // The price is written with five decimals, as in the move call, so the text
                // matches exactly.
                Assert.Contains($"\"price\":{open + 0.0200m:0.00000}", Js("6 x x"));

                Js($"8 {manage} x");
                Alert("Cancel");
                shown = app.Phone.ShownLines.Count;
                Do("answer Yes");
                Assert.True(Shown("deleted", shown), string.Join("\n", app.Phone.ShownLines.Skip(shown)));

                Js($"9 {ticket} x");
                Alert("Close");
                shown = app.Phone.ShownLines.Count;
                Do("answer Yes");
                Assert.True(Shown("Position closed #" + ticket, shown), string.Join("\n", app.Phone.ShownLines.Skip(shown)));
                // After closing, the ticket is gone from the "6" list.
                Assert.DoesNotContain("\"ticketId\":\"" + ticket + "\"", Js("6 x x"));
            }
            finally
            {
                SetChartTrading(false);
            }
        }

        [Fact]
        public void JournalListsTheSessionsEntries()
        {
            app.Home();
            Do("menu");
            Do("tap Journal");
            // The journal's connection line and today's local date in yyyy-MM-dd form must both be
            // listed.
            Assert.True(app.Phone.WaitFor("is Connected Under SyneTro Local Server", 5), app.Phone.Screen());
            Assert.Contains("date " + DateTime.Now.ToString("yyyy-MM-dd"), app.Phone.Screen());
            ToMain();
        }

        [Fact]
        public void SettingsAreSavedAndAppliedOnLeavingAndOpenTheirPages()
        {
            SetChartTrading(true);
            try
            {
                Do("tap Chart");
                Assert.True(app.Phone.WaitFor("SellButton", 5), app.Phone.Screen());
                OpenSettings();
                Assert.Contains("ChartTradingSwitch: switch on", app.Phone.Screen());
                // Each pair is a settings row and a text its page shows; back must return to
                // Settings each time.
                foreach (var (row, page) in new[] { ("ThemeRow", "Dark theme on"), ("ChangePasswordRow", "Old password"), ("HelpRow", "web http"), ("PrivacyRow", "web http") })
                {
                    Do("tap " + row);
                    Assert.True(app.Phone.WaitFor(page, 5), app.Phone.Screen());
                    Do("back");
                    Assert.True(app.Phone.WaitFor("ChartTradingSwitch", 5), app.Phone.Screen());
                }
            }
            finally
            {
                SetChartTrading(false);
            }
            // With chart trading turned off on leaving Settings, the chart shows no Sell button.
            Do("tap Chart");
            Assert.True(app.Phone.WaitFor("hybridWebView", 5), app.Phone.Screen());
            Assert.DoesNotContain("SellButton", app.Phone.Screen());
            Do("tap Quotes");
        }

        [Fact]
        public void ArabicTranslatesTheAppRightToLeftAndEnglishRestoresIt()
        {
            OpenSettings();
            try
            {
                Do("tap LanguageRow");
                // The language row opens a choice dialog; the answer is the option's text as
                // shown.
                Assert.True(app.Phone.WaitFor("-- choose", 5), app.Phone.Screen());
                Do("answer Arabic(العربية)");
                Assert.True(app.Phone.WaitFor("== إعدادات ==", 5), app.Phone.Screen());
                Assert.Contains("(right to left)", app.Phone.Screen());
                Do("back");
                // The tabs now carry Arabic titles; the starred one is the selected tab, as in
                // "tabs: [Quotes]*".
                Assert.True(app.Phone.WaitFor("[الاقتباسات]*", 5), app.Phone.Screen());
                Assert.Contains("(right to left)", app.Phone.Screen());
            }
            finally
            {
                // Home() reads English tab titles, so the way back to Settings goes through the menu.
                if (!app.Phone.Screen().Contains("LanguageRow"))
                {
                    Do("menu");
                    Do("tap Settings");
                }
                Do("tap LanguageRow");
                // Runs whatever happened above, so that ToMain can read English tab titles again.
                Do("answer English");
                ToMain();
            }
            Assert.True(app.Phone.WaitFor("tabs: [Quotes]*", 5), app.Phone.Screen());
            Assert.DoesNotContain("(right to left)", app.Phone.Screen());
        }

        [Fact]
        public void ThemeChoiceRecoloursTheStatusBar()
        {
            OpenSettings();
            Do("tap ThemeRow");
            try
            {
                Do("tap Dark theme on");
                Assert.True(app.Phone.WaitFor("status bar: #000000", 5), app.Phone.Screen());
                Do("tap Dark theme off");
                Assert.True(app.Phone.WaitFor("status bar: #FFFFFF", 5), app.Phone.Screen());
            }
            finally
            {
                // System settings hands the theme back to the phone's own before leaving.
                Do("tap System settings");
                ToMain();
            }
        }

        void ChangePassword(string old, string next, string confirm)
        {
            OpenSettings();
            Do("tap ChangePasswordRow");
            Assert.True(app.Phone.WaitFor("Old password", 5), app.Phone.Screen());
            // The caller reads the outcome from the shown lines or the screen.
            Do("type pwLayout " + old);
            Do("type Newpw " + next);
            Do("type ConfirmNewpw " + confirm);
            Do("tap Confirm");
        }

        void LogInAs(string password)
        {
            // Unlike AppFixture.LogIn, no server is chosen, so the login page's current one is
            // used.
            app.LogOutIfNeeded();
            Do("type UsernameEntry demo");
            Do("type PasswordEntry " + password);
            Do("tap LoginButton");
            Assert.True(app.Phone.WaitFor("tabs: [Quotes]*"), app.Phone.Screen());
            // The "Not now" prompt may follow a login; it is dismissed if it shows within 3 s.
            if (app.Phone.WaitFor("[Not now]", 3))
                Do("answer Not now");
        }

        [Fact]
        public void ChangedPasswordIsTheOneTheNextLoginTakes()
        {
            int shown = app.Phone.ShownLines.Count;
            ChangePassword("demo123", "demo456", "demo456");
            try
            {
                Assert.True(Shown("Modified successfully", shown), string.Join("\n", app.Phone.ShownLines.Skip(shown)));
                Assert.True(app.Phone.WaitFor("ChartTradingSwitch", 5), app.Phone.Screen());
                ToMain();
                // Logging in with demo456 proves the server took the new password.
                LogInAs("demo456");
            }
            finally
            {
                shown = app.Phone.ShownLines.Count;
                // Set back to demo123 even on failure, since AppFixture.LogIn types demo123.
                ChangePassword("demo456", "demo123", "demo123");
                Assert.True(Shown("Modified successfully", shown), string.Join("\n", app.Phone.ShownLines.Skip(shown)));
                Assert.True(app.Phone.WaitFor("ChartTradingSwitch", 5), app.Phone.Screen());
                ToMain();
            }
            // The restored password must log in again.
            LogInAs("demo123");
        }

        [Fact]
        public void WrongOldPasswordOrMismatchedConfirmationChangesNothing()
        {
            int shown = app.Phone.ShownLines.Count;
            // A wrong old password is refused with a shown message and the page stays open.
            ChangePassword("nope", "demo789", "demo789");
            Assert.True(Shown("Invalid old password", shown), string.Join("\n", app.Phone.ShownLines.Skip(shown)));
            Assert.Contains("Old password", app.Phone.Screen());
            // The correct old password now, but the confirmation differs from the demo789 still in
            // Newpw; the mismatch shows as soon as it is typed.
            Do("type pwLayout demo123");
            Do("type ConfirmNewpw demo788");
            Assert.Contains("Passwords do not match", app.Phone.Screen());
            shown = app.Phone.ShownLines.Count;
            Do("tap Confirm");
            // A fixed second for any message to arrive; no "Modified" line may follow the tap.
            Thread.Sleep(1000);
            Assert.DoesNotContain(app.Phone.ShownLines.Skip(shown), l => l.Contains("Modified"));
            ToMain();
        }

        [Fact]
        public void AboutShowsTheBrokersCard()
        {
            app.Home();
            Do("menu");
            Do("tap About");
            // The broker's name shows in quotes on the card.
            Assert.True(app.Phone.WaitFor("\"SyneTro Local\"", 5), app.Phone.Screen());
            Assert.Contains("Version", app.Phone.Screen());
            // The broker gives Facebook and YouTube links, no Twitter: its button is not there to tap.
            int shown = app.Phone.ShownLines.Count;
            Do("tap FB");
            Assert.True(Shown("open https://www.facebook.com/synetro.local", shown), string.Join("\n", app.Phone.ShownLines.Skip(shown)));
            Assert.Contains("TW is hidden", Do("tap TW"));
            ToMain();
        }

        [Fact]
        public void PushNotificationIsShownAndTheTrayCleared()
        {
            app.Home();
            int shown = app.Phone.ShownLines.Count;
            Do("push Alert EUR/USD above 1.1");
            // Both lines must come after the count taken before the push.
            Assert.True(Shown("Notification: Alert: EUR/USD above 1.1", shown), string.Join("\n", app.Phone.ShownLines.Skip(shown)));
            Assert.True(Shown("Notifications: cleared", shown));
        }

        decimal Balance()
        {
            // The balance is shown with grouping commas; "10,250.00" is read as 10250.00.
            var value = Regex.Match(app.Phone.Screen(), "BalanceValue: \"([0-9,.]+)\"").Groups[1].Value;
            return decimal.Parse(value.Replace(",", ""), System.Globalization.CultureInfo.InvariantCulture);
        }

        [Fact]
        public void DepositOpensThePaymentPageAndThePaidOrderCreditsTheAccount()
        {
            app.Home();
            Assert.True(app.Phone.WaitFor("BalanceValue", 5), app.Phone.Screen());
            decimal before = Balance();
            int shown = app.Phone.ShownLines.Count;
            // Zero comes first and is refused; 250 goes through to the payment page.
            foreach (var amount in new[] { "0", "250" })
            {
                Do("menu");
                Do("tap Deposit");
                Assert.True(app.Phone.WaitFor("-- prompt: Deposit", 5), app.Phone.Screen());
                Do("answer " + amount);
            }
            Assert.True(Shown("Invalid deposit amount", shown), string.Join("\n", app.Phone.ShownLines.Skip(shown)));
            Assert.True(app.Phone.WaitFor("== Charge Account 5001 ==", 5), app.Phone.Screen());
            // The payment page's address follows "web " on the screen; fetching it answers "Paid",
            // after which the app credits 250.
            var link = Regex.Match(app.Phone.Screen(), @"web (\S+)").Groups[1].Value;
            Assert.Contains("Paid", Get(link));
            Assert.True(Shown("Deposit 250 #", shown), string.Join("\n", app.Phone.ShownLines.Skip(shown)));
            // Waits up to 10 s for the payment page to close and the balance to be exactly 250
            // higher.
            Assert.True(SpinWait.SpinUntil(() => !app.Phone.Screen().Contains("Charge Account") && Balance() == before + 250, 10000), app.Phone.Screen());
        }

        [Fact]
        public void BackOfficeNoticesReachTheirHandlers()
        {
            app.Home();
            // A message notice answers "1" and shows as an alert "subject: text".
            Assert.Equal("1", BackOffice("notice=message&subject=Dealer%20note&text=Markets%20close%20early"));
            Alert("Dealer note: Markets close early");
            Do("answer OK");

            int shown = app.Phone.ShownLines.Count;
            BackOffice("notice=liquidate");
            Assert.True(Shown("Account #5001 has been liquidated", shown), string.Join("\n", app.Phone.ShownLines.Skip(shown)));

            // A frozen position cannot be turned over; unfrozen, it closes.
            string id = BuyGold();
            // The first gold position is frozen by its id.
            Assert.Equal("1", BackOffice("notice=freeze&position=" + id));
            Do("tap Trades");
            // The search bar filters the trades list by position id.
            Do("type tradeSearchBar " + id);
            Assert.True(app.Phone.WaitFor("\"XAU/USD\"", 5), app.Phone.Screen());
            shown = app.Phone.ShownLines.Count;
            Do("tap XAU/USD");
            Do("answer Inverse position");
            Assert.True(Shown("Position is frozen", shown), string.Join("\n", app.Phone.ShownLines.Skip(shown)));
            // Close selected leaves the ticked frozen position out and closes the other one.
            app.Home();
            string other = BuyGold();
            Do("tap Trades");
            // "type tradeSearchBar" with no text clears the filter; Select All is tapped at most
            // twice until the reply shows a ticked box.
            for (int i = 0; i < 2 && !Do("type tradeSearchBar").Contains("ic_box_checked:"); i++)
                Do("tap SelectAllButton");
            shown = app.Phone.ShownLines.Count;
            Do("tap CloseSelectedButton");
            Assert.True(Shown("Position closed #" + other, shown), string.Join("\n", app.Phone.ShownLines.Skip(shown)));
            // The frozen position's id must not appear in any line shown after the tap.
            Assert.DoesNotContain(app.Phone.ShownLines.Skip(shown), l => l.Contains(id));
            Do("type tradeSearchBar " + id);
            Assert.True(app.Phone.WaitFor("\"XAU/USD\"", 5), app.Phone.Screen());
            // Unfrozen, the same position closes through its action menu and close button.
            BackOffice("notice=unfreeze&position=" + id);

            Do("tap XAU/USD");
            Do("answer Close position");
            shown = app.Phone.ShownLines.Count;
            Do("tap CloseBtn");
            Assert.True(Shown("Position closed", shown), string.Join("\n", app.Phone.ShownLines.Skip(shown)));
            // Clears the filter so the trades list is whole for later tests.
            Do("type tradeSearchBar");
            ToMain();

            // The symbol's changed factors show at once.
            BackOffice("notice=factors&symbol=EUR/USD&desc=Euro%20area%20vs%20US%20Dollar");
            // A tap while the list is still being rebuilt reaches no row: tap until the drawer opens.
            Assert.True(SpinWait.SpinUntil(() => Do("tap EUR/USD").Contains("DrawerCloseButton"), 10000), app.Phone.Screen());
            Assert.True(app.Phone.WaitFor("\"Euro area vs US Dollar\"", 5), app.Phone.Screen());
            // Puts the description back for later tests.
            BackOffice("notice=factors&symbol=EUR/USD&desc=Euro%20vs%20US%20Dollar");
            Do("tap DrawerCloseButton");

            shown = app.Phone.ShownLines.Count;
            BackOffice("notice=disconnect");
            Assert.True(Shown("Your session was disconnected", shown), string.Join("\n", app.Phone.ShownLines.Skip(shown)));
            // A disconnect returns to the login page; Home logs in again.
            Assert.True(app.Phone.WaitFor("LoginButton", 10), app.Phone.Screen());
            app.Home();

            // A deleted client's user is logged out once, with no account of that client picked first.
            shown = app.Phone.ShownLines.Count;
            BackOffice("notice=delete");
            Assert.True(Shown("Logging out, client deleted", shown), string.Join("\n", app.Phone.ShownLines.Skip(shown)));
            Assert.True(app.Phone.WaitFor("LoginButton", 10), app.Phone.Screen());
            // No account-deletion message may come before the logout.
            Assert.DoesNotContain(app.Phone.ShownLines.Skip(shown), l => l.Contains("Selected account deleted"));
            app.Home();
        }
    }
}
