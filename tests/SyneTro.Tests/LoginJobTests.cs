using System;
using System.IO;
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
            // A new phone offers the built-in broker, which is not in the server list: its login stops before
            // connecting, and a login on a listed broker then goes on.
            var fresh = new Phone.PhoneProcess(Path.Combine(Path.GetTempPath(), "synetro-phone-" + Guid.NewGuid().ToString("N")));
            fresh.Start();
            try
            {
                Assert.True(fresh.WaitFor("ServerButton: [Sample Brokers DEMO]"), fresh.Screen());
                fresh.Execute("type UsernameEntry demo");
                fresh.Execute("type PasswordEntry demo123");
                fresh.Execute("tap LoginButton");
                // The "Later" prompt does not always come, so it gets up to 5 seconds; only after
                // it is answered can the login go on to the server lookup.
                if (fresh.WaitFor("[Later]", 5))
                    fresh.Execute("answer Later");
                Assert.True(SpinWait.SpinUntil(() => fresh.ShownLines.Any(l => l.StartsWith("Toast: Unable to find server")), 10000), fresh.Screen());
                fresh.Execute("tap ServerButton");
                // The login saved on the built-in broker is not offered on another broker.
                fresh.Execute("tap SyneTro Local");
                // An empty username entry shows that the saved demo login stayed with the built-in
                // broker.
                Assert.True(fresh.WaitFor("UsernameEntry: entry \"\""), fresh.Screen());

                fresh.Execute("type UsernameEntry demo");
                fresh.Execute("type PasswordEntry demo123");

                fresh.Execute("tap LoginButton");
                Assert.True(fresh.WaitFor("tabs: [Quotes]*"), fresh.Screen());
            }
            finally
            {
                fresh.Stop();
            }

            var phone = app.Phone;
            // The shared phone may still be logged in from another test, so it is logged out to
            // reach the login page.
            app.LogOutIfNeeded();
            Assert.True(phone.WaitFor("LoginButton"), phone.Screen());
            phone.Execute("tap ServerButton");
            Assert.Contains("ServerButton: [SyneTro Local]", phone.Execute("tap SyneTro Local"));
            phone.Execute("type UsernameEntry demo");
            phone.Execute("type PasswordEntry demo123");
            phone.Execute("tap LoginButton");
            Assert.True(phone.WaitFor("tabs: [Quotes]*"), phone.Screen());
            // The "Not now" prompt is optional and gets 5 seconds.
            if (phone.WaitFor("[Not now]", 5))
                phone.Execute("answer Not now");
            Assert.True(phone.WaitFor("EUR/USD"), phone.Screen());
            Assert.Contains("BalanceValue: \"", phone.Screen());
            // The server's price ticks reach the market watch: EUR/USD's quote line changes.
            var first = QuoteOf(phone.Screen(), "EUR/USD");
            // Ticks arrive within 10 seconds, so the quote lines must differ from the first
            // reading by then.
            Assert.True(SpinWait.SpinUntil(() => QuoteOf(phone.Screen(), "EUR/USD") != first, 10000), first);
        }

        static string QuoteOf(string screen, string symbol)
        {
            var lines = screen.Split('\n');
            int at = System.Array.FindIndex(lines, l => l.Contains("\"" + symbol + "\""));
            // The two lines under the symbol's quoted name hold its quote. Returns null when the
            // symbol is not shown.
            return at < 0 ? null : lines[at + 1] + lines[at + 2];
        }
    }
}
