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

        static string QuoteOf(string screen, string symbol)
        {
            var lines = screen.Split('\n');
            int at = System.Array.FindIndex(lines, l => l.Contains("\"" + symbol + "\""));
            return at < 0 ? null : lines[at + 1] + lines[at + 2];
        }
    }
}
