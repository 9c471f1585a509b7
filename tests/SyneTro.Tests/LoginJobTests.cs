using System.Linq;
using System.Threading;
using Xunit;

namespace SyneTro.Tests
{
    [Collection("app")]
    public class LoginJobTests
    {
        readonly AppFixture app;

        public LoginJobTests(AppFixture app)
        {
            this.app = app;
        }

        [Fact]
        public void ChoosingABrokerAndLoggingInReachesTheMainPageWithLiveQuotes()
        {
            var phone = app.Phone;
            app.LogOutIfNeeded();
            Assert.True(phone.WaitFor("LoginButton"), phone.Screen());
            phone.Execute("tap ServerButton");
            Assert.Contains("ServerButton: [SyneTro Local]", phone.Execute("tap SyneTro Local"));
            phone.Execute("type UsernameEntry demo");
            phone.Execute("type PasswordEntry demo123");
            phone.Execute("tap LoginButton");
            Assert.True(phone.WaitFor("tabs: [Quotes]*"), phone.Screen());
            if (phone.WaitFor("[Not now]", 5))
                phone.Execute("answer Not now");
            Assert.True(phone.WaitFor("EUR/USD"), phone.Screen());
            Assert.Contains("BalanceValue: \"", phone.Screen());
            // The server's price ticks reach the market watch: EUR/USD's quote line changes.
            var first = QuoteOf(phone.Screen(), "EUR/USD");
            Assert.True(SpinWait.SpinUntil(() => QuoteOf(phone.Screen(), "EUR/USD") != first, 10000), first);
        }

        [Fact]
        public void ALoginOnABrokerNoLongerListedLetsTheNextLoginGoOn()
        {
            var phone = app.Phone;
            app.Home();
            phone.Execute("menu");
            phone.Execute("tap Settings");
            if (phone.WaitFor("BiometricToggle: switch off", 5))
                phone.Execute("toggle BiometricToggle");
            app.LogOutIfNeeded();
            phone.Execute("tap ServerButton");
            phone.Execute("tap SyneTro Local Delivery");
            // The broker leaves the server list; a failed fingerprint then opens a fresh login page on it
            // (or, once forgotten, on the built-in broker), outside the app's list.
            var servers = TradingServer.Market.D.Servers;
            TradingServer.Market.D.Servers = servers.FindAll(s => s.Name != "SyneTro Local Delivery");
            try
            {
                phone.Execute("restart");
                Assert.True(phone.WaitFor("LoginButton"), phone.Screen());
            }
            finally
            {
                TradingServer.Market.D.Servers = servers;
            }
            phone.Execute("type UsernameEntry demo");
            phone.Execute("type PasswordEntry demo123");
            phone.Execute("toggle AutoLoginSwitch");
            int shown = phone.ShownLines.Count;
            phone.Execute("tap LoginButton");
            Assert.True(Shown(shown, "Fingerprint:"), phone.Screen());
            phone.Execute("finger fail");
            Assert.True(phone.WaitFor("AutoLoginSwitch: switch off"), phone.Screen());
            phone.Execute("type UsernameEntry demo");
            phone.Execute("type PasswordEntry demo123");
            shown = phone.ShownLines.Count;
            phone.Execute("tap LoginButton");
            if (phone.WaitFor("[Later]", 2))
                phone.Execute("answer Later");
            Assert.True(Shown(shown, "Toast: Unable to find server"), phone.Screen());
            // The built-in broker's saved login is dropped again.
            if (phone.Screen().Contains("ServerButton: [Sample Brokers DEMO]"))
                phone.Execute("tap X");
            phone.Execute("tap ServerButton");
            phone.Execute("tap SyneTro Local");
            phone.Execute("type UsernameEntry demo");
            phone.Execute("type PasswordEntry demo123");
            phone.Execute("tap LoginButton");
            Assert.True(phone.WaitFor("tabs: [Quotes]*"), phone.Screen());
            if (phone.WaitFor("[Not now]", 5))
                phone.Execute("answer Not now");
            // The server list has the broker again from the next start on.
            app.LogOutIfNeeded();
            phone.Execute("restart");
        }

        bool Shown(int from, string start)
        {
            return SpinWait.SpinUntil(() => app.Phone.ShownLines.Skip(from).Any(l => l.StartsWith(start)), 10000);
        }

        static string QuoteOf(string screen, string symbol)
        {
            var lines = screen.Split('\n');
            int at = System.Array.FindIndex(lines, l => l.Contains("\"" + symbol + "\""));
            return at < 0 ? null : lines[at + 1] + lines[at + 2];
        }
    }
}
