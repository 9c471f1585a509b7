using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace SyneTro.Tests
{
    /// <summary>
    /// Accounts and sessions: live account, accounts tree, saved logins, the summary box, log out and
    /// staying connected.
    /// </summary>
    [Collection("app")]
    public class AccountJobTests
    {
        /// <summary>
        /// The journal line whose count tells whether a new login took place.
        /// </summary>
        const string Connected = "Client demo is Connected Under SyneTro Local Server.";
        readonly AppFixture app;

        public AccountJobTests(AppFixture app)
        {
            this.app = app;
        }

        [Fact]
        public void OpeningALiveAccountShowsTheBrokersSignUpSite()
        {
            var phone = app.Phone;
            app.Home();
            phone.Execute("menu");
            phone.Execute("tap Open live account");
            Assert.True(phone.WaitFor($"web http://127.0.0.1:{app.HttpPort}/webtrader/CreateReal", 5), phone.Screen());
            phone.Execute("back");
            Assert.True(phone.WaitFor("tabs: [Quotes]*", 5), phone.Screen());
        }

        [Fact]
        public void ABrokerWithoutASignUpSiteShowsItsContactsForALiveAccount()
        {
            var phone = app.Phone;
            app.LogOutIfNeeded();
            phone.Execute("tap ServerButton");
            phone.Execute("tap SyneTro Local Delivery");
            phone.Execute("tap Open live account");
            Assert.True(phone.WaitFor("To open a live account, contact your broker.", 5), phone.Screen());
            Assert.Contains("[Email support@localhost]", phone.Screen());
            phone.Execute("back");
            Assert.True(phone.WaitFor("LoginButton", 5), phone.Screen());
            app.Home();
        }

        [Fact]
        public void PickingAnotherAccountInTheTreeReloadsItsData()
        {
            var phone = app.Phone;
            app.Home();
            Assert.Contains("Demo Trader : 5001", Menu("Quotes"));
            Menu("Accounts");
            Assert.True(phone.WaitFor("5002: Demo Trader", 5), phone.Screen());
            phone.Execute("tap 5002: Demo Trader (Demo)");
            Assert.True(phone.WaitFor("tabs: [Quotes]*", 5), phone.Screen());
            // The account shows in the menu's title. Menu("Quotes") reopens the flyout on each
            // try, so a reloaded title is seen without a reload of the screen.
            Assert.True(SpinWait.SpinUntil(() => Menu("Quotes").Contains("Demo Trader : 5002"), 10000), phone.Screen());
            Assert.True(phone.WaitFor("BalanceValue: \"5,", 10), phone.Screen());
            // The next switch starts only once this account's data has loaded and its prices flow.
            WaitForTicks();
            Menu("Accounts");
            Assert.True(phone.WaitFor("5001: Demo Trader", 5), phone.Screen());
            phone.Execute("tap 5001: Demo Trader (Demo)");
            Assert.True(SpinWait.SpinUntil(() => Menu("Quotes").Contains("Demo Trader : 5001"), 10000), phone.Screen());
        }

        [Fact]
        public void ManageUsersSwitchesToAnotherSavedLoginAndForgetsOne()
        {
            var phone = app.Phone;
            // trader2 is saved by logging in as trader2 on the login page.
            app.Home();
            app.LogOutIfNeeded();
            phone.Execute("tap ServerButton");
            phone.Execute("tap SyneTro Local Delivery");
            phone.Execute("type UsernameEntry trader2");
            phone.Execute("type PasswordEntry trader123");
            phone.Execute("tap LoginButton");
            Assert.True(phone.WaitFor("tabs: [Quotes]*"), phone.Screen());
            // A prompt may follow a login by hand; it is answered only if it shows within 2
            // seconds.
            if (phone.WaitFor("[Not now]", 2))
                phone.Execute("answer Not now");
            Assert.True(SpinWait.SpinUntil(() => Menu("Quotes").Contains("Second Trader : 5003"), 10000), phone.Screen());
            // The menu follows the broker: Deposit only where the broker takes online payment.
            Assert.DoesNotContain("\"Deposit\"", Menu("Quotes"));
            WaitForTicks();
            Menu("Manage users");
            Assert.True(phone.WaitFor("\"trader2\"", 5), phone.Screen());
            // The demo login saved for SyneTro Local: the item whose "demo" line comes right after
            // that server's line.
            int demo = ItemOf(phone.Screen(), "\"demo\"", "\"SyneTro Local\"");
            phone.Execute("tap #" + demo);
            Assert.True(phone.WaitFor("tabs: [Quotes]*", 15), phone.Screen());
            Assert.True(SpinWait.SpinUntil(() => Menu("Quotes").Contains("Demo Trader : 5001"), 10000), phone.Screen());
            Assert.Contains("\"Deposit\"", Menu("Quotes"));
            Menu("Manage users");
            Assert.True(phone.WaitFor("\"trader2\"", 5), phone.Screen());
            // "/X" taps the item's remove button.
            phone.Execute("tap #" + ItemOf(phone.Screen(), "\"trader2\"") + "/X");
            Assert.DoesNotContain("\"trader2\"", phone.Screen());
            Assert.Contains("\"demo\"", phone.Screen());
            phone.Execute("back");
            app.Home();
        }

        [Fact]
        public void AddingASavedLoginLogsInAsThatUser()
        {
            var phone = app.Phone;
            app.Home();
            Menu("Manage users");
            phone.Execute("tap AddUserButton");
            Assert.Contains("ServerName: entry \"SyneTro Local\"", phone.Screen());
            phone.Execute("type txtUN trader2");
            phone.Execute("type txtPW trader123");
            phone.Execute("tap SignInButton");
            Assert.True(phone.WaitFor("tabs: [Quotes]*", 15), phone.Screen());
            Assert.True(SpinWait.SpinUntil(() => Menu("Quotes").Contains("Second Trader : 5003"), 10000), phone.Screen());
            Assert.True(phone.WaitFor("BalanceValue: \"20,", 10), phone.Screen());
            WaitForTicks();
            // Back to demo, and trader2 forgotten again.
            Menu("Manage users");
            phone.Execute("tap #" + ItemOf(phone.Screen(), "\"demo\""));
            Assert.True(SpinWait.SpinUntil(() => Menu("Quotes").Contains("Demo Trader : 5001"), 15000), phone.Screen());
            Menu("Manage users");
            phone.Execute("tap #" + ItemOf(phone.Screen(), "\"trader2\"") + "/X");
            phone.Execute("back");
            app.Home();
        }

        [Fact]
        public void AddingALoginThatIsAlreadySavedIsRefused()
        {
            var phone = app.Phone;
            app.Home();
            Menu("Manage users");
            phone.Execute("tap AddUserButton");
            // Only lines shown after this count, so an older message of the same text cannot pass
            // the check.
            int shown = phone.ShownLines.Count;
            phone.Execute("type txtUN demo");
            phone.Execute("type txtPW demo123");
            phone.Execute("tap SignInButton");
            Assert.Contains(phone.ShownLines.Skip(shown), l => l.Contains("Client already exists"));
            Assert.Contains("== AddClientPage ==", phone.Screen());
            // Two backs: out of AddClientPage, then out of Manage users.
            phone.Execute("back");
            phone.Execute("back");
            app.Home();
            Assert.Contains("Demo Trader : 5001", Menu("Quotes"));
        }

        [Fact]
        public void TheSummaryBoxFollowsTheAccountsChanges()
        {
            var phone = app.Phone;
            app.Home();
            phone.Execute("tap BalanceValue");
            Assert.True(phone.WaitFor("\"Required margin\"", 5), phone.Screen());
            string margin = Value(phone.Screen(), "\"Required margin\"");
            phone.Execute("tap BUY");
            // The first BUY may stop on a dialog with a check box; it is ticked and confirmed,
            // then BUY is tapped again.
            if (phone.WaitFor("checkBox: check off", 2))
            {
                phone.Execute("toggle checkBox");
                phone.Execute("tap OK");
                phone.Execute("tap BUY");
            }
            // The required margin changes once the position is open.
            Assert.True(SpinWait.SpinUntil(() => Value(phone.Screen(), "\"Required margin\"") != margin, 10000), phone.Screen());
            // The server sends no summary on ticks: with the box expanded the app follows a price move itself.
            decimal equity = Money(phone.Screen(), "\"Equity\"");
            // The market is changed under its lock so the server never reads a half-made change.
            lock (TradingServer.Market.Sync)
                TradingServer.Market.Store.Symbols.First(x => x.Name == "AUD/USD").Bid += 0.01m;
            Assert.True(SpinWait.SpinUntil(() => Money(phone.Screen(), "\"Equity\"") > equity + 500, 10000), phone.Screen());
            // Closing the position books its result: the balance follows, and the equity is the balance.
            phone.Execute("tap Trades");
            string balance = Value(phone.Screen(), "\"Balance\"");
            phone.Execute("tap SelectAllButton");
            phone.Execute("tap CloseSelectedButton");
            Assert.True(SpinWait.SpinUntil(() => Value(phone.Screen(), "\"Balance\"") != balance, 10000), phone.Screen());
            // With no position left open, equity and balance must match.
            Assert.True(SpinWait.SpinUntil(() => Money(phone.Screen(), "\"Equity\"") == Money(phone.Screen(), "\"Balance\""), 5000), phone.Screen());
            phone.Execute("tap Quotes");
            // A second tap collapses the box again, leaving the page as the test found it.
            phone.Execute("tap BalanceValue");
        }

        [Fact]
        public void LoggingOutReturnsToTheLoginPageAndTheNextLoginStartsAfresh()
        {
            var phone = app.Phone;
            app.LogOutIfNeeded();
            // Auto-login is switched on first, so the test can see the logout switch it off.
            if (phone.Screen().Contains("AutoLoginSwitch: switch off"))
                phone.Execute("toggle AutoLoginSwitch");
            app.LogIn();
            phone.Execute("menu");
            phone.Execute("tap Logout");
            Assert.True(phone.WaitFor("-- alert", 5), phone.Screen());
            Assert.Contains("Are you sure you want to log out?", phone.Screen());
            // "No" keeps the session: the tabs stay.
            phone.Execute("answer No");
            Assert.Contains("tabs: [Quotes]", phone.Screen());
            phone.Execute("menu");
            phone.Execute("tap Logout");
            Assert.True(phone.WaitFor("-- alert", 5), phone.Screen());
            phone.Execute("answer Yes");
            Assert.True(phone.WaitFor("LoginButton", 5), phone.Screen());
            Assert.DoesNotContain("tabs:", phone.Screen());
            Assert.Contains("AutoLoginSwitch: switch off", phone.Screen());
            // The logout ended the auto-login: the app opens on the login page again.
            phone.Execute("restart");
            Assert.True(phone.WaitFor("LoginButton", 10), phone.Screen());
            // A login by hand after the restart reaches the main page, and its pages are pushed on its own navigation.
            app.Home();
            Menu("Manage users");
            Assert.True(phone.WaitFor("AddUserButton", 5), phone.Screen());
            phone.Execute("back");
            Assert.True(phone.WaitFor("tabs: [Quotes]*", 5), phone.Screen());
        }

        [Fact]
        public void GoingOfflineAndOnlineLogsInAgainSilentlyOnTheSamePage()
        {
            var phone = app.Phone;
            app.Home();
            int before = JournalCount(Connected);
            phone.Execute("tap Trades");
            phone.Execute("offline");
            // Offline, the session has dropped: a deposit shows the offline toast and nothing reaches the server.
            Assert.True(SpinWait.SpinUntil(() => !TradingServer.Hub.All().Any(s => s.User.Username == "demo"), 5000));
            int shown = phone.ShownLines.Count;
            Menu("Deposit");
            Assert.True(phone.WaitFor("-- prompt: Deposit", 5), phone.Screen());
            phone.Execute("answer 100");
            Assert.True(SpinWait.SpinUntil(() => phone.ShownLines.Skip(shown).Any(l => l.Contains("You are currently offline")), 5000), phone.Screen());
            // The deposit opened no new session on the server.
            Assert.DoesNotContain(TradingServer.Hub.All(), s => s.User.Username == "demo");
            phone.Execute("online");
            Assert.True(SpinWait.SpinUntil(() => JournalCount(Connected) > before, 15000), phone.Screen());
            // After the silent login the Trades tab is still the selected one.
            Assert.Contains("tabs: [Quotes] [Chart] [Trades]*", phone.Screen());
            Assert.DoesNotContain("LoginButton", phone.Screen());
            phone.Execute("tap Quotes");
            WaitForTicks();
        }

        [Fact]
        public void ADroppedConnectionIsNoticedByTheHandshakeWatcherAndLogsInAgain()
        {
            var phone = app.Phone;
            app.Home();
            int before = JournalCount(Connected);
            // The watcher starts once the session has loaded everything.
            WaitForTicks();
            // Sessions are closed on the server only; the phone is not told.
            foreach (var session in TradingServer.Hub.All())
                session.Close();
            // No handshake for 20 seconds: the watcher logs in again, and prices move again.
            Thread.Sleep(1000);
            // After a second for the drop to settle, the quotes must stay the same for two more
            // seconds: ticks have stopped.
            string frozen = Quotes(phone.Screen());
            Thread.Sleep(2000);
            Assert.Equal(frozen, Quotes(phone.Screen()));
            // 40 seconds cover the 20 seconds without a handshake plus the login that follows.
            Assert.True(SpinWait.SpinUntil(() => Quotes(phone.Screen()) != frozen, 40000), phone.Screen());
            Assert.Contains("tabs: [Quotes]*", phone.Screen());
            Assert.True(JournalCount(Connected) > before, phone.Screen());
        }

        /// <summary>Opens a flyout item and returns the menu as it was shown.</summary>
        string Menu(string item)
        {
            // The menu is read before the tap, since the tap closes the flyout.
            var menu = app.Phone.Execute("menu");
            app.Phone.Execute("tap " + item);
            return menu;
        }

        /// <summary>Waits until the quotes move: the session has loaded everything and prices flow.</summary>
        void WaitForTicks()
        {
            string first = Quotes(app.Phone.Screen());
            Assert.True(SpinWait.SpinUntil(() => Quotes(app.Phone.Screen()) != first, 10000), app.Phone.Screen());
        }

        /// <summary>How many journal lines of today say the text; leaves the app on the Quotes tab.</summary>
        int JournalCount(string text)
        {
            Menu("Journal");
            Assert.True(app.Phone.WaitFor("datePicker", 5), app.Phone.Screen());
            // Counts every place the text shows on the journal's screen, not lines.
            int count = Regex.Matches(app.Phone.Screen(), Regex.Escape(text)).Count;
            app.Phone.Execute("back");
            Assert.True(app.Phone.WaitFor("tabs: [Quotes]", 5), app.Phone.Screen());
            return count;
        }

        /// <summary>The list item index (#n) whose lines show the text (right after the line above, if given).</summary>
        static int ItemOf(string screen, string text, string above = null)
        {
            // Stays 0 while no "#n" header has been seen, so text found before the first header
            // gives item 0.
            int item = 0;
            string last = null;
            foreach (var line in screen.Split('\n'))
            {
                var m = Regex.Match(line, @"^\s*#(\d+)");
                // A "#n" line starts item n; the lines below it belong to that item until the next
                // header.
                if (m.Success)
                    item = int.Parse(m.Groups[1].Value);
                else if (line.Contains(text) && (above == null || last == above))
                    return item;
                // Trimmed, so "above" is matched without indentation.
                last = line.Trim();
            }
            throw new InvalidOperationException(text + " is in no list item:\n" + screen);
        }

        /// <summary>The value line that follows a caption line.</summary>
        static string Value(string screen, string caption)
        {
            var lines = screen.Split('\n');
            int at = Array.FindIndex(lines, l => l.Trim() == caption);
            return at < 0 || at + 1 >= lines.Length ? null : lines[at + 1].Trim();
        }

        /// <summary>
        /// The value line holds the amount in quotes, e.g. "\"1,234.50\"" gives 1234.50; thousands
        /// commas are allowed by decimal.Parse's default style.
        /// </summary>
        static decimal Money(string screen, string caption) => decimal.Parse(Value(screen, caption).Split('"')[1], CultureInfo.InvariantCulture);

        static string Quotes(string screen)
        {
            // Only lines that are just a quoted number, e.g. "\"1.10523\"", are kept; joined, any
            // price change makes the result differ.
            return string.Join("\n", screen.Split('\n').Where(l => Regex.IsMatch(l.Trim(), "^\"[0-9.]+\"$")));
        }
    }
}
