using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace SyneTro.Tests
{
    /// <summary>Trade history, analytics, statement PDF, price alerts, mail and news.</summary>
    [Collection("app")]
    public class RecordsJobTests : IDisposable
    {
        /// <summary>
        /// Static, so it outlives the per-test instances xUnit creates: only the first test to call
        /// CloseADeal in a run trades, and the rest reuse that closed deal.
        /// </summary>
        static bool dealClosed;
        readonly AppFixture app;

        public RecordsJobTests(AppFixture app)
        {
            this.app = app;
        }

        [Fact]
        public void TradeHistoryListsTheClosedDealByRangeFilterAndCustomReport()
        {
            var phone = app.Phone;
            app.Home();
            CloseADeal();
            phone.Execute("tap Trade history");
            phone.Execute("tap Week");
            Assert.True(phone.WaitFor("\"L BUY\"", 10), phone.Screen());
            phone.Execute("tap FilterButton");
            phone.Execute("answer Money transaction");
            // The filtered list refreshes after the answer, so the row's disappearance is polled
            // for up to 5 s rather than checked once.
            Assert.True(SpinWait.SpinUntil(() => !phone.Screen().Contains("\"L BUY\""), 5000), phone.Screen());
            phone.Execute("tap FilterButton");
            phone.Execute("answer All");
            Assert.True(phone.WaitFor("\"L BUY\"", 5), phone.Screen());
            // Custom opens the pickers at yesterday 00:00 to today 00:00, which leaves out today's deal.
            phone.Execute("tap Custom");
            Assert.True(phone.WaitFor("ReportButton", 5), phone.Screen());
            Assert.DoesNotContain("\"L BUY\"", phone.Screen());
            phone.Execute("pick endTimePicker 23:59:00");
            phone.Execute("tap ReportButton");
            Assert.True(phone.WaitFor("\"L BUY\"", 10), phone.Screen());
            phone.Execute("tap Day");
        }

        [Fact]
        public void AnalyticsShowsProfitBySymbolAndDrillsDownToItsDeals()
        {
            var phone = app.Phone;
            app.Home();
            CloseADeal();
            OpenMenu("Analytics");
            phone.Execute("pick pkrFilter All history");
            Assert.True(phone.WaitFor("\"AUD/USD: ", 10), phone.Screen());
            // Taps the exact label shown for the symbol, whatever profit figure follows "AUD/USD:
            // ".
            var point = Regex.Match(phone.Screen(), "\"(AUD/USD: [^\"]*)\"").Groups[1].Value;
            phone.Execute("tap " + point);
            Assert.True(phone.WaitFor("TitleTex: \"AUD/USD\"", 5), phone.Screen());
            Assert.True(phone.WaitFor("\"L BUY\"", 5), phone.Screen());
            phone.Execute("back");
            // The first back leaves the symbol's deals, the second the Analytics page.
            phone.Execute("back");
        }

        [Fact]
        public void StatementReportIsWrittenAsAPdfAndOpened()
        {
            var phone = app.Phone;
            app.Home();
            CloseADeal();
            // An open position uses margin, which the statement's free margin takes off the equity.
            int opened = phone.ShownLines.Count;
            phone.Execute("tap Quotes");
            phone.Execute("tap BUY");
            Assert.True(SpinWait.SpinUntil(() => phone.ShownLines.Skip(opened).Any(l => l.Contains("was executed")), 10000), phone.Screen());
            OpenMenu("Statement report");
            Assert.True(phone.WaitFor("ToTimePicker", 5), phone.Screen());
            phone.Execute("pick ToTimePicker 23:59:00");
            // Runs one report and returns the text of all its pages. It fails if no "Document:"
            // line naming Statement_Report.pdf appears within 15 s.
            string Report()
            {
                int before = phone.ShownLines.Count;
                phone.Execute("tap Report");
                string shown = null;
                Assert.True(SpinWait.SpinUntil(() => (shown = phone.ShownLines.Skip(before).FirstOrDefault(l => l.StartsWith("Document: ") && l.Contains("Statement_Report.pdf"))) != null, 15000),
                    string.Join("\n", phone.ShownLines.Skip(before)));
                // The path is the text between "Document: " and the first " (". A path that itself
                // contains " (" would be cut short there.
                var path = shown.Substring("Document: ".Length).Split(" (")[0];
                // Every PDF file starts with the "%PDF" header bytes.
                Assert.Equal("%PDF", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(path), 0, 4));
                Assert.True(phone.WaitFor("== StatementPage ==", 5), phone.Screen());
                using var pdf = UglyToad.PdfPig.PdfDocument.Open(path);
                // Page texts are joined with no separator. That is why the row and figure patterns
                // below expect no spaces between parts.
                return string.Concat(pdf.GetPages().Select(p => p.Text));
            }
            // A second report in the same session lists each transaction once (rows start with their date and time).
            string first = Report(), second = Report();
            // A date runs straight into its time, e.g. "01/02/202412:30:45".
            var rows = new Regex(@"\d\d/\d\d/\d{4}\d\d:\d\d:\d\d");
            Assert.NotEmpty(rows.Matches(second));
            // Both reports must list the same row stamps in the same order; a row repeated by the
            // second report makes its sequence longer and fails this check.
            Assert.Equal(rows.Matches(first).Select(m => m.Value), rows.Matches(second).Select(m => m.Value));
            // Parses e.g. "Free Margin:1,234.50" as 1234.50; the invariant culture reads the comma
            // as a group separator. A figure missing from the text leaves an empty group, and
            // Parse then throws.
            decimal Figure(string name) => decimal.Parse(Regex.Match(second, name + @":(-?[\d,]+\.\d\d)").Groups[1].Value, CultureInfo.InvariantCulture);
            Assert.NotEqual(0, Figure("Used Margin"));
            // Exact equality holds because each figure is printed to two decimals.
            Assert.Equal(Figure("Equity") - Figure("Used Margin"), Figure("Free Margin"));
            // Closes the extra position so later tests start with no open AUD/USD trade.
            phone.Execute("back");
            phone.Execute("tap Trades");
            phone.Execute("tap SelectAllButton");
            phone.Execute("tap CloseSelectedButton");
            Assert.True(SpinWait.SpinUntil(() => !phone.Screen().Contains("\"AUD/USD\""), 10000), phone.Screen());
            phone.Execute("tap Quotes");
        }

        [Fact]
        public void PriceAlertIsCreatedFiresAndIsEditedAndDeleted()
        {
            var phone = app.Phone;
            app.Home();
            int before = phone.ShownLines.Count;
            // BTC/USD at the default price, 20 pips over the bid; then the market jumps over it.
            CreateAlert("BTC/USD", null);
            // The bid is changed under Market.Sync so the write is not interleaved with other
            // users of that lock.
            lock (TradingServer.Market.Sync)
                TradingServer.Market.Store.Symbols.First(x => x.Name == "BTC/USD").Bid += 500;
            Assert.True(SpinWait.SpinUntil(() => phone.ShownLines.Skip(before).Any(l => l.Contains("BTC/USD Bid greater than")), 15000),
                string.Join("\n", phone.ShownLines.Skip(before)));
            CreateAlert("EUR/USD", "2");
            OpenMenu("Alerts");
            Assert.True(phone.WaitFor("\"Bid greater than 2.00000\"", 5), phone.Screen());
            Assert.Contains("\"BTC/USD\"", phone.Screen());
            phone.Execute("tap EUR/USD");
            phone.Execute("answer Edit");
            Assert.True(phone.WaitFor("Update alert", 5), phone.Screen());
            // ▲ steps the price by one unit in the last shown decimal: 2.00000 becomes 2.00001.
            phone.Execute("tap ▲");
            phone.Execute("tap Update alert");
            Assert.True(phone.WaitFor("\"Bid greater than 2.00001\"", 5), phone.Screen());
            // Both alerts are removed so later runs find no leftover alerts for these symbols.
            foreach (var symbol in new[] { "EUR/USD", "BTC/USD" })
            {
                phone.Execute("tap " + symbol);
                phone.Execute("answer Delete");
                Assert.True(SpinWait.SpinUntil(() => !phone.Screen().Contains("\"" + symbol + "\""), 5000), phone.Screen());
            }
        }

        [Fact]
        public void AlertPriceOnTheWrongSideOfTheMarketCannotBeCreated()
        {
            var phone = app.Phone;
            app.Home();
            int before = phone.ShownLines.Count;
            phone.Execute("tap AlertButton");
            Assert.True(phone.WaitFor("SymbolPicker", 5), phone.Screen());
            phone.Execute("type AlertValue 0.01");
            // The range check shows while typing, before Create Alert is tapped.
            Assert.True(phone.WaitFor("\"Price must be greater than ", 5), phone.Screen());
            phone.Execute("tap Create Alert");
            // There is no line to wait for when creation is refused, so a fixed pause gives a
            // wrongly created alert time to be reported.
            Thread.Sleep(500);
            Assert.DoesNotContain(phone.ShownLines.Skip(before), l => l.Contains("Alert created"));
            phone.Execute("back");
        }

        [Fact]
        public void MailIsReadRepliedCountedAsUnreadAndDeleted()
        {
            var phone = app.Phone;
            app.Home();
            OpenMenu("Mails");
            Assert.True(phone.WaitFor("\"Welcome\"", 5), phone.Screen());
            phone.Execute("tap Welcome");
            Assert.True(phone.WaitFor("Welcome to the local trading server", 5), phone.Screen());
            phone.Execute("tap Reply");
            Assert.True(phone.WaitFor("subjectEntry: entry \"RE: Welcome\"", 5), phone.Screen());
            // Sent to oneself, the reply comes back as a new, unread mail.
            phone.Execute("type recievers demo");
            phone.Execute("type messageEditor Thanks for the welcome");
            int before = phone.ShownLines.Count;
            phone.Execute("tap Send mail");
            Assert.True(SpinWait.SpinUntil(() => phone.ShownLines.Skip(before).Any(l => l.Contains("New mail received demo")), 10000),
                string.Join("\n", phone.ShownLines.Skip(before)));
            Assert.Contains(phone.ShownLines.Skip(before), l => l.Contains("Email sent"));
            Assert.True(phone.WaitFor("== Mails ==", 5), phone.Screen());
            phone.Execute("back");
            // The menu shows the unread count after the "Mails" entry; \s+ allows any whitespace
            // between them.
            Assert.Matches("\"Mails\"\\s+\"1\"", phone.Execute("menu"));
            phone.Execute("tap Mails");
            phone.Execute("tap RE: Welcome");
            Assert.True(phone.WaitFor("Thanks for the welcome", 5), phone.Screen());
            phone.Execute("tap Delete");
            Assert.True(phone.WaitFor("== Mails ==", 5), phone.Screen());
            Assert.True(SpinWait.SpinUntil(() => !phone.Screen().Contains("\"RE: Welcome\""), 5000), phone.Screen());
            phone.Execute("back");
            // Reading it counted it off the unread badge.
            Assert.DoesNotMatch("\"Mails\"\\s+\"1\"", phone.Execute("menu"));
        }

        [Fact]
        public void MailGoesToADepartmentAndAnEmptyMessageIsRefused()
        {
            var phone = app.Phone;
            app.Home();
            OpenMenu("Mails");
            phone.Execute("tap NewMailButton");
            Assert.True(phone.WaitFor("== SendMailPage ==", 5), phone.Screen());
            phone.Execute("tap Client(s)");
            phone.Execute("answer Departments");
            Assert.True(phone.WaitFor("\"Dealing\"", 5), phone.Screen());
            phone.Execute("toggle #1");
            phone.Execute("tap OK");
            Assert.True(phone.WaitFor("recievers: entry \"Dealing\"", 5), phone.Screen());
            phone.Execute("type subjectEntry Statement question");
            int before = phone.ShownLines.Count;
            phone.Execute("tap Send mail");
            // The empty message is refused before anything is sent.
            Assert.True(SpinWait.SpinUntil(() => phone.ShownLines.Skip(before).Any(l => l.Contains("Please enter a message")), 5000), phone.Screen());
            phone.Execute("type messageEditor Please send last month's statement");
            phone.Execute("tap Send mail");
            Assert.True(SpinWait.SpinUntil(() => phone.ShownLines.Skip(before).Any(l => l.Contains("Email sent")), 5000), phone.Screen());
            Assert.True(SpinWait.SpinUntil(() => !phone.Screen().Contains("== SendMailPage =="), 5000), phone.Screen());
        }

        [Fact]
        public void RssNewsShowsItsDisclaimerAndAnEmptyListWhenTheFeedCannotBeReached()
        {
            var phone = app.Phone;
            app.Home();
            OpenMenu("News");
            // The disclaimer appears only until it is accepted; after accepting, RTT News is
            // picked from the sources.
            if (phone.WaitFor("-- popup DesclaimerPopup --", 3))
            {
                phone.Execute("tap Accept");
                Assert.True(phone.WaitFor("\"RTT News\"", 5), phone.Screen());
                phone.Execute("tap RTT News");
            }
            Assert.True(phone.WaitFor("SymbolsCombo", 5), phone.Screen());
            // The feed is out of reach: the list is left empty, saying so, without a spinner.
            Assert.True(SpinWait.SpinUntil(() => phone.Screen().Contains("\"No data\"") && !phone.Screen().Contains("(busy)"), 25000), phone.Screen());
            phone.Execute("back");
        }

        [Fact]
        public void BrokerNewsListsTheNewestHeadlineFirstAndOpensItsStory()
        {
            var phone = app.Phone;
            app.LogOutIfNeeded();
            try
            {
                // The Delivery entry's broker gives its own news (EnableNews at login).
                app.LogIn("SyneTro Local Delivery");
                OpenMenu("News");
                Assert.True(phone.WaitFor("\"Bitcoin volatility picks up\"", 5), phone.Screen());
                var screen = phone.Screen();
                Assert.True(screen.IndexOf("Bitcoin volatility") < screen.IndexOf("Euro steady"), screen);
                phone.Execute("tap Gold edges higher on softer dollar");
                Assert.True(phone.WaitFor("\"XAU/USD gains as the dollar eases across the board.\"", 5), phone.Screen());
            }
            finally
            {
                app.Home();
                app.LogOutIfNeeded();
            }
        }

        /// <summary>Back to the main page (pages pushed over it hide its tabs), even after a failed step.</summary>
        public void Dispose()
        {
            // At most six steps, so a screen that never returns to the tabs cannot hang teardown;
            // open dialogs are cancelled, pages are popped with back.
            for (int i = 0; i < 6 && !app.Phone.Screen().Contains("tabs: [Quotes]"); i++)
                app.Phone.Execute(Regex.IsMatch(app.Phone.Screen(), "-- (alert|choose|prompt)") ? "answer Cancel" : "back");
        }

        void CreateAlert(string symbol, string price)
        {
            var phone = app.Phone;
            int before = phone.ShownLines.Count;
            phone.Execute("tap AlertButton");
            Assert.True(phone.WaitFor("SymbolPicker", 5), phone.Screen());
            // The default price is a little over the bid when the symbol is picked; a price that has
            // moved past it in the meantime is refused, so the symbol is picked again (after another one,
            // as picking the shown symbol changes nothing) for a fresh one.
            for (int attempt = 0; attempt < 6 && !phone.ShownLines.Skip(before).Any(l => l.Contains("Alert created successfully")); attempt++)
            {
                if (attempt > 0)
                    phone.Execute("pick SymbolPicker " + (symbol == "AUD/USD" ? "EUR/USD" : "AUD/USD"));
                phone.Execute("pick SymbolPicker " + symbol);
                if (price != null)
                    phone.Execute("type AlertValue " + price);
                phone.Execute("tap Create Alert");
                // The result is not checked here: the loop condition and the assertion below read
                // the same lines.
                SpinWait.SpinUntil(() => phone.ShownLines.Skip(before).Any(l => l.Contains("Alert created successfully")), 5000);
            }
            Assert.True(phone.ShownLines.Skip(before).Any(l => l.Contains("Alert created successfully")), phone.Screen());
            // A created alert returns to the main tabs.
            Assert.True(phone.WaitFor("tabs: [Quotes]*", 5), phone.Screen());
        }

        void OpenMenu(string item)
        {
            app.Phone.Execute("menu");
            app.Phone.Execute("tap " + item);
            Assert.True(SpinWait.SpinUntil(() => !app.Phone.Screen().Contains("(menu open)"), 5000), app.Phone.Screen());
        }

        /// <summary>Opens an AUD/USD position with one-click BUY and closes it from the Trades tab, once per run.</summary>
        void CloseADeal()
        {
            var phone = app.Phone;
            if (dealClosed)
                return;
            int before = phone.ShownLines.Count;
            phone.Execute("tap BUY");
            // The first one-click trade shows a disclaimer instead of trading. Once it is
            // accepted, BUY is tapped again.
            if (phone.WaitFor("== Disclaimer ==", 2))
            {
                phone.Execute("toggle checkBox");
                phone.Execute("tap OK");
                Assert.True(phone.WaitFor("tabs: [Quotes]*", 5), phone.Screen());
                phone.Execute("tap BUY");
            }
            Assert.True(SpinWait.SpinUntil(() => phone.ShownLines.Skip(before).Any(l => l.Contains("was executed")), 10000),
                string.Join("\n", phone.ShownLines.Skip(before)));
            phone.Execute("tap Trades");
            Assert.True(phone.WaitFor("\"AUD/USD\"", 5), phone.Screen());
            phone.Execute("tap SelectAllButton");
            phone.Execute("tap CloseSelectedButton");
            Assert.True(SpinWait.SpinUntil(() => !phone.Screen().Contains("\"AUD/USD\""), 10000), phone.Screen());
            // Set only once the position is gone from Trades, so after a failure the next caller
            // tries again.
            dealClosed = true;
        }
    }
}
