using System.Linq;
using Xunit;

namespace SyneTro.Tests
{
    /// <summary>Start, broker choice, login checks, fingerprint, disclaimer, OTP and demo accounts.</summary>
    [Collection("app")]
    public class StartLoginJobTests
    {
        readonly AppFixture app;

        public StartLoginJobTests(AppFixture app)
        {
            this.app = app;
        }

        Phone.PhoneProcess Phone => app.Phone;

        [Fact]
        public void RestartingWithASavedAutoLoginAsksForTheFingerprintAndOpensTheQuotes()
        {
            SaveAutoLoginWithFingerprintAndDisconnect();
            // WaitShown looks only at lines shown after this count.
            int shown = Phone.ShownLines.Count;
            Phone.Execute("restart");
            // The tabs appear before the finger is answered; the quotes are waited for only after
            // it.
            Assert.True(Phone.WaitFor("tabs: [Quotes]*"), Phone.Screen());
            Assert.True(WaitShown(shown, "Fingerprint:"), string.Join("\n", Phone.ShownLines));
            Phone.Execute("finger ok");
            Assert.True(Phone.WaitFor("EUR/USD"), Phone.Screen());
            Phone.Execute("menu");
            Assert.True(Phone.WaitFor("Demo Trader"), Phone.Screen());
            Phone.Execute("menu");
            // Left on, the fingerprint would guard the login button in later tests.
            TurnFingerprintOff();

            // The phone's network outlives the app: reopened offline, the app does not log in but shows the login page.
            Phone.Execute("offline");
            shown = Phone.ShownLines.Count;
            // The finally puts the phone back online even if an assertion fails, so other tests
            // are not left offline.
            try
            {
                Phone.Execute("restart");
                Assert.True(Phone.WaitFor("LoginButton"), Phone.Screen());
                Assert.True(WaitShown(shown, "Toast: Please check your Internet connection"), string.Join("\n", Phone.ShownLines));
            }
            finally
            {
                Phone.Execute("online");
            }
            // The offline restart left the login page, so the session is reopened for later tests.
            LogInAndWaitForQuotes();
        }

        [Fact]
        public void AFailedFingerprintFallsBackToTheLoginPageAndGuardsItsLoginButton()
        {
            SaveAutoLoginWithFingerprintAndDisconnect();
            int shown = Phone.ShownLines.Count;
            Phone.Execute("restart");
            Assert.True(WaitShown(shown, "Fingerprint:"), string.Join("\n", Phone.ShownLines));
            Phone.Execute("finger fail");
            Assert.True(Phone.WaitFor("LoginButton"), Phone.Screen());
            Assert.True(WaitShown(shown, "Toast: Cannot authenticate"), string.Join("\n", Phone.ShownLines));
            // With auto-login on and fingerprint enabled, the login button asks for the finger first.
            if (Phone.Screen().Contains("AutoLoginSwitch: switch off"))
                Phone.Execute("toggle AutoLoginSwitch");
            shown = Phone.ShownLines.Count;
            Phone.Execute("tap LoginButton");
            Assert.True(WaitShown(shown, "Fingerprint:"), string.Join("\n", Phone.ShownLines));
            // While the fingerprint is pending, the login page is still shown.
            Assert.Contains("LoginButton", Phone.Screen());
            Phone.Execute("finger ok");
            Assert.True(Phone.WaitFor("EUR/USD"), Phone.Screen());
            TurnFingerprintOff();
        }

        [Fact]
        public void SearchingPicksABrokerThatThenHeadsTheRecentBrokers()
        {
            app.LogOutIfNeeded();
            Phone.Execute("tap ServerButton");
            Assert.True(Phone.WaitFor("searchBar"), Phone.Screen());
            Phone.Execute("type searchBar nowhere");
            Assert.True(Phone.WaitFor("No broker found", 5), Phone.Screen());
            Phone.Execute("type searchBar delivery");
            Assert.True(Phone.WaitFor("\"SyneTro Local Delivery\"", 5), Phone.Screen());
            // The quotes make this an exact name match, so "SyneTro Local" must be filtered out
            // while "SyneTro Local Delivery" is shown.
            Assert.DoesNotContain("\"SyneTro Local\"", Phone.Screen());
            Assert.Contains("ServerButton: [SyneTro Local Delivery]", Phone.Execute("tap SyneTro Local Delivery"));
            // Trimmed lines are compared whole, which makes the heading lookup exact.
            var lines = Phone.Execute("tap ServerButton").Split('\n').Select(l => l.Trim()).ToList();
            int chosen = lines.IndexOf("\"SyneTro Local Delivery\"");
            // A positive index means at least one line, and so possibly a heading, lies above the
            // broker.
            Assert.True(chosen > 0, string.Join("\n", lines));
            // The closest heading above the chosen broker must be "Recent brokers", not "Results".
            // In "Recent brokers", "SyneTro Local Delivery", "Results", ... it is.
            Assert.Equal("\"Recent brokers\"", lines.Take(chosen).Last(l => l == "\"Recent brokers\"" || l == "\"Results\""));
            // Chooses SyneTro Local again, the broker the other tests expect.
            Assert.Contains("ServerButton: [SyneTro Local]", Phone.Execute("tap SyneTro Local"));
        }

        [Fact]
        public void LoginRefusesEmptyFieldsAWrongPasswordAndOfflineAndRemembersTheLogin()
        {
            app.LogOutIfNeeded();
            Phone.Execute("tap ServerButton");
            Phone.Execute("tap SyneTro Local");
            Phone.Execute("type UsernameEntry demo");
            // No text after the field name leaves the password empty.
            Phone.Execute("type PasswordEntry");
            ExpectToast("tap LoginButton", "Please enter username and password");

            Phone.Execute("type PasswordEntry wrong");
            ExpectToast("tap LoginButton", "Invalid username or password");
            Assert.True(Phone.WaitFor("LoginButton"), Phone.Screen());
            // The rejected login is taken off the saved logins.
            Assert.DoesNotContain("[demo]", Phone.Screen());

            Phone.Execute("type PasswordEntry demo123");
            // Auto-login is switched on so the later check proves that logging out ends it.
            if (Phone.Screen().Contains("AutoLoginSwitch: switch off"))
                Phone.Execute("toggle AutoLoginSwitch");
            LogInAndWaitForQuotes();
            app.LogOutIfNeeded();
            var screen = Phone.Screen();
            Assert.Contains("UsernameEntry: entry \"demo\"", screen);
            // Logging out ends the auto-login: the password is asked again.
            Assert.Contains("PasswordEntry: entry \"\"", screen);
            Assert.Contains("[demo]", screen);

            Phone.Execute("type PasswordEntry demo123");
            Phone.Execute("offline");
            // The finally restores the network even if the toast never shows.
            try
            {
                ExpectToast("tap LoginButton", "Please check your Internet connection");
                Assert.Contains("LoginButton", Phone.Screen());
            }
            finally
            {
                Phone.Execute("online");
            }
        }

        [Fact]
        public void AFirstLoginShowsTheRiskDisclaimerUntilItIsAccepted()
        {
            app.LogOutIfNeeded();
            Phone.Execute("tap ServerButton");
            Phone.Execute("tap SyneTro Local");
            Phone.Execute("type UsernameEntry newbie");
            Phone.Execute("type PasswordEntry newbie123");
            Phone.Execute("tap LoginButton");
            // The 10 s wait separates a first login, which shows the disclaimer, from a later one
            // in the same run.
            if (!Phone.WaitFor("[Decline]", 10))
            {
                // The terms were accepted earlier in this run: the login goes straight on.
                Assert.True(Phone.WaitFor("BalanceValue"), Phone.Screen());
                app.LogOutIfNeeded();
                return;
            }
            Assert.Contains("high level of risk", Phone.Screen());
            // Sent to the background on the disclaimer and opened again, the app goes back to the login page.
            Phone.Execute("home");
            Phone.Execute("open");
            Assert.True(Phone.WaitFor("LoginButton"), Phone.Screen());
            Phone.Execute("type PasswordEntry newbie123");
            Phone.Execute("tap LoginButton");
            Assert.True(Phone.WaitFor("[Decline]"), Phone.Screen());
            Phone.Execute("tap Decline");
            Assert.True(Phone.WaitFor("LoginButton"), Phone.Screen());

            Phone.Execute("type PasswordEntry newbie123");
            Phone.Execute("tap LoginButton");
            Assert.True(Phone.WaitFor("[Accept]"), Phone.Screen());
            Phone.Execute("tap Accept");
            WaitForQuotesOf("New Client : 5004");
            app.LogOutIfNeeded();

            // The server recorded the acceptance: the next login does not ask again.
            Phone.Execute("type PasswordEntry newbie123");
            LogInAndWaitForQuotes();
            Assert.DoesNotContain("[Accept]", Phone.Screen());
            app.LogOutIfNeeded();
        }

        [Fact]
        public void ALoginThatAsksForAOneTimeCodeGoesOnOnlyWithTheRightCode()
        {
            app.LogOutIfNeeded();
            Phone.Execute("tap ServerButton");
            Phone.Execute("tap SyneTro Local Delivery");
            Phone.Execute("type UsernameEntry newbie");
            Phone.Execute("type PasswordEntry newbie123");
            Phone.Execute("tap LoginButton");
            Assert.True(Phone.WaitFor("[Submit]"), Phone.Screen());
            // The code timer must read between 02:00 and 03:59.
            Assert.Matches("\"0[23]:\\d\\d\"", Phone.Screen());
            Phone.Execute("type code 000000");
            // A wrong code keeps the code page open.
            ExpectToast("tap Submit", "Invalid code");
            Assert.Contains("[Submit]", Phone.Screen());
            Phone.Execute("type code 123456");
            Phone.Execute("tap Submit");
            WaitForQuotesOf("New Client : 5004");
            app.LogOutIfNeeded();
        }

        [Fact]
        public void ADemoAccountOpenedFromTheLoginPageCanLogInAndOneCanBeOpenedFromTheMenu()
        {
            app.LogOutIfNeeded();
            Phone.Execute("tap ServerButton");
            Phone.Execute("tap SyneTro Local");
            Phone.Execute("tap Open demo account");
            Assert.True(Phone.WaitFor("CreateButton"), Phone.Screen());
            // The broker picked inside the form reaches the form.
            Phone.Execute("tap txtbroker");
            Assert.Contains("txtbroker: entry \"SyneTro Local Delivery\"", Phone.Execute("tap SyneTro Local Delivery"));
            // Each refusal below comes from one field being left out or wrong while the others are
            // valid.
            ExpectToast("tap CreateButton", "Please enter your full name");
            FillDemoForm("Jane Doe", "Jordan", "jane@example.com", "123");
            ExpectToast("tap CreateButton", "Invalid phone number");
            Phone.Execute("type txtemail jane@");
            Phone.Execute("type txtphone 12345678");
            ExpectToast("tap CreateButton", "Invalid email");
            Phone.Execute("type txtemail jane@example.com");
            ExpectToast("tap CreateButton", "Demo account created");

            // Back on the login page with the new login filled in; its password is the phone number.
            Assert.True(Phone.WaitFor("LoginButton"), Phone.Screen());
            var screen = Phone.Screen();
            var user = screen.Split('\n').First(l => l.StartsWith("UsernameEntry:"));
            // The generated login is "DEMO" followed by digits.
            Assert.Matches("entry \"DEMO\\d+\"", user);
            Phone.Execute("type PasswordEntry 12345678");
            LogInAndWaitForQuotes();
            Assert.True(Phone.WaitFor("BalanceValue: \"50,000.00\""), Phone.Screen());
            Phone.Execute("menu");
            Assert.True(Phone.WaitFor("Jane Doe"), Phone.Screen());

            Phone.Execute("tap Open demo account");
            Assert.True(Phone.WaitFor("CreateButton"), Phone.Screen());
            FillDemoForm("John Roe", "Oman", "john@example.com", "87654321");
            ExpectToast("tap CreateButton", "Demo account created");
            // Once the account is created, the form closes back onto the tabs.
            Assert.True(System.Threading.SpinWait.SpinUntil(() => !Phone.Screen().Contains("CreateButton"), 10000), Phone.Screen());
            Assert.Contains("tabs: [Quotes]", Phone.Screen());
            app.LogOutIfNeeded();
        }

        void FillDemoForm(string name, string country, string email, string phone)
        {
            Phone.Execute("type txtname " + name);
            Phone.Execute("type CountryPicker " + country);
            Phone.Execute("type txtaddress 1 Main Street");
            Phone.Execute("type txtemail " + email);
            Phone.Execute("type txtphone " + phone);
        }

        /// <summary>Logs demo in with auto-login on, turns the fingerprint on in Settings; the back office ends the session.</summary>
        void SaveAutoLoginWithFingerprintAndDisconnect()
        {
            app.LogOutIfNeeded();
            Phone.Execute("tap ServerButton");
            Phone.Execute("tap SyneTro Local");
            Phone.Execute("type UsernameEntry demo");
            Phone.Execute("type PasswordEntry demo123");
            if (Phone.Screen().Contains("AutoLoginSwitch: switch off"))
                Phone.Execute("toggle AutoLoginSwitch");
            int shown = Phone.ShownLines.Count;
            Phone.Execute("tap LoginButton");
            // Fingerprint left on by an earlier run of these tests guards the login button.
            if (WaitShown(shown, "Fingerprint:", 1))
                Phone.Execute("finger ok");
            // The login button was already tapped above.
            LogInAndWaitForQuotes(tap: false);
            Phone.Execute("menu");
            Phone.Execute("tap Settings");
            Assert.True(Phone.WaitFor("BiometricToggle"), Phone.Screen());
            if (Phone.Screen().Contains("BiometricToggle: switch off"))
                Phone.Execute("toggle BiometricToggle");
            Assert.Contains("BiometricToggle: switch on", Phone.Screen());
            Phone.Execute("back");
            // A logout would end the auto-login; a session ended by the broker keeps it.
            using (var http = new System.Net.Http.HttpClient(new System.Net.Http.HttpClientHandler { UseProxy = false }))
                http.GetStringAsync($"http://127.0.0.1:{app.HttpPort}/backoffice?user=demo&notice=disconnect").Wait();
            Assert.True(Phone.WaitFor("LoginButton"), Phone.Screen());
        }

        void TurnFingerprintOff()
        {
            app.Home();
            Phone.Execute("menu");
            Phone.Execute("tap Settings");
            Assert.True(Phone.WaitFor("BiometricToggle"), Phone.Screen());
            if (Phone.Screen().Contains("BiometricToggle: switch on"))
                Phone.Execute("toggle BiometricToggle");
            Assert.Contains("BiometricToggle: switch off", Phone.Screen());
            Phone.Execute("back");
        }

        void LogInAndWaitForQuotes(bool tap = true)
        {
            if (tap)
                Phone.Execute("tap LoginButton");
            // The first login of a run offers to enrol the fingerprint.
            System.Threading.SpinWait.SpinUntil(() => Phone.Screen() is var s && (s.Contains("EUR/USD") || s.Contains("[Not now]")), 20000);
            if (Phone.Screen().Contains("[Not now]"))
                Phone.Execute("answer Not now");
            Assert.True(Phone.WaitFor("EUR/USD"), Phone.Screen());
        }

        void WaitForQuotesOf(string user)
        {
            LogInAndWaitForQuotes(tap: false);
            Phone.Execute("menu");
            Assert.True(Phone.WaitFor(user), Phone.Screen());
            Phone.Execute("menu");
        }

        void ExpectToast(string command, string toast)
        {
            int shown = Phone.ShownLines.Count;
            Phone.Execute(command);
            // On failure, the message shows the lines since the command and the current screen.
            Assert.True(WaitShown(shown, "Toast: " + toast), string.Join("\n", Phone.ShownLines.Skip(shown)) + "\n" + Phone.Screen());
        }

        bool WaitShown(int from, string start, int seconds = 10)
        {
            // A line counts only if it starts with the text; the wait is given in seconds, so the
            // default is 10 000 ms.
            return System.Threading.SpinWait.SpinUntil(() => Phone.ShownLines.Skip(from).Any(l => l.StartsWith(start)), seconds * 1000);
        }
    }
}
