/*
 * UI tests that drive a running phone app through text commands (tap, type, answer, pick, back)
 * and read its screen dump and its log of shown lines, against a trading server whose market store
 * the tests can change directly. Most tests open positions through OpenPosition, reach a row's
 * action sheet through OpenActions, then check the reply with Shown and the Trades lists with
 * WaitForItem, Gone, Item and Count. All list checks rest on Items, which splits the screen text
 * into numbered rows. Before any action whose message is checked, the count of shown lines is
 * read, so only lines shown after that action can match.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace SyneTro.Tests
{
    /// <summary>
    /// What the user does with open positions: close (whole, partly, many, by hedge), inverse and
    /// double, the Trades and Net trade tabs, and delivery of a holding or a fixing order. Each test
    /// trades amounts of its own and closes what it opens.
    /// </summary>
    [Collection("app")]
    public class PositionJobTests
    {
        /// <summary>
        /// Shared by every test in the "app" collection; it supplies the phone process and the
        /// Home, LogIn and LogOutIfNeeded steps, so state left by one test is seen by the next.
        /// </summary>
        readonly AppFixture app;

        public PositionJobTests(AppFixture app)
        {
            this.app = app;
        }

        /// <summary>
        /// Shorthand for the fixture's phone process, used by every step and helper below.
        /// </summary>
        Phone.PhoneProcess Phone => app.Phone;

        [Fact]
        public void ClosingAPositionPartlyChecksTheAmountAndReducesItThenTheRestClosesIt()
        {
            app.Home();
            // The ticket is taken from the "was executed" message, and the close page and the
            // close message below must name it.
            string id = OpenPosition("EUR/USD", "0.07", "BUY");
            OpenActions("Trade", "0.07", "EUR/USD", "0.07", "BUY");
            Phone.Execute("answer Close position");
            Assert.True(Phone.WaitFor("Close position #" + id, 5), Phone.Screen());
            // The close page offers the whole amount before anything is typed.
            Assert.Contains("[Close 0.07 With", Phone.Screen());

            Phone.Execute("type txtAmount 0.025");
            // 0.025 is not a whole number of 0.01 steps, so the page shows the error at once.
            Assert.Contains("Amount must be a multiple of 0.01", Phone.Screen());
            // Counted before the tap so that only lines shown after it are searched.
            int shown = Phone.ShownLines.Count;
            Phone.Execute("tap CloseBtn");
            // A short 2-second wait that must pass with no close message, since the invalid amount
            // must not close anything.
            Assert.False(Shown(shown, "Position closed", 2));

            Phone.Execute("type txtAmount 0.03");
            Assert.Contains("[Close 0.03 With", Phone.Screen());
            shown = Phone.ShownLines.Count;
            Phone.Execute("tap CloseBtn");
            Assert.True(Shown(shown, "Position closed #" + id), Phone.Screen());
            // 0.07 minus the 0.03 closed leaves a 0.04 BUY under the same row shape.
            Assert.True(WaitForItem("Trade", "EUR/USD", "0.04", "BUY") > 0, Phone.Screen());

            ClosePosition("EUR/USD", "0.04", "BUY");
        }

        [Fact]
        public void CloseSelectedClosesEveryTickedPosition()
        {
            app.Home();
            OpenPosition("BTC/USD", "0.03", "BUY");
            app.Home();
            OpenPosition("AUD/USD", "0.04", "SELL");
            // Makes sure both new positions are listed before Select all is tapped.
            WaitForItem("Trade", "BTC/USD", "0.03", "BUY");
            // Select all toggles a flag of its own, so a tap can untick what a former tap ticked.
            for (int round = 0; round < 2 && Item(Phone.Screen(), "AUD/USD", "0.04", "SELL") > 0; round++)
            {
                Phone.Execute("tap SelectAllButton");
                int shown = Phone.ShownLines.Count;
                Phone.Execute("tap CloseSelectedButton");
                // The result of this wait and of Gone inside the loop is ignored; they only pace
                // the rounds, and the loop runs at most twice while the AUD/USD row remains. Only
                // the asserts after it decide the test.
                Shown(shown, "Position closed|freezed|No selected");
                Gone("Trade", "AUD/USD", "0.04", "SELL");
            }
            Assert.True(Gone("Trade", "AUD/USD", "0.04", "SELL"), Phone.Screen());
            Assert.True(Gone("Trade", "BTC/USD", "0.03", "BUY"), Phone.Screen());
        }

        [Fact]
        public void CloseByHedgeClosesAPairAndCloseAllByHedgeNetsTheSymbol()
        {
            app.Home();
            // Both tickets are kept: the sell ticket is picked as the pair and is named in the
            // close message.
            string buy = OpenPosition("BTC/USD", "0.02", "BUY");
            app.Home();
            string sell = OpenPosition("BTC/USD", "0.02", "SELL");
            OpenActions("Trade", "0.02", "BTC/USD", "0.02", "BUY");
            Phone.Execute("answer Close by hedge");
            Assert.True(Phone.WaitFor("Close by hedge position #" + buy, 5), Phone.Screen());
            Phone.Execute("pick PosPicker " + sell);
            int shown = Phone.ShownLines.Count;
            Phone.Execute("tap CloseBtn");
            // The message names the picked sell ticket, and both 0.02 rows must then be gone.
            Assert.True(Shown(shown, "Position closed #" + sell), Phone.Screen());
            Assert.True(Gone("Trade", "BTC/USD", "0.02", "BUY"), Phone.Screen());
            Assert.True(Gone("Trade", "BTC/USD", "0.02", "SELL"), Phone.Screen());

            app.Home();
            OpenPosition("BTC/USD", "0.05", "BUY");
            app.Home();
            OpenPosition("BTC/USD", "0.01", "SELL");
            // 0.05 BUY against 0.01 SELL: closing by hedge nets 0.01 away, leaving a 0.04 BUY and
            // no SELL.
            OpenActions("Trade", "0.05", "BTC/USD", "0.05", "BUY");
            shown = Phone.ShownLines.Count;
            Phone.Execute("answer Close all by hedge (BTC/USD)");
            Assert.True(Shown(shown, "Position closed"), Phone.Screen());
            Assert.True(WaitForItem("Trade", "BTC/USD", "0.04", "BUY") > 0, Phone.Screen());
            Assert.True(Gone("Trade", "BTC/USD", "0.01", "SELL"), Phone.Screen());

            // Nothing left on the other side: no pair to close against.
            OpenActions("Trade", "0.04", "BTC/USD", "0.04", "BUY");
            // Only the 0.04 BUY remains for BTC/USD, so no pair exists.
            shown = Phone.ShownLines.Count;
            Phone.Execute("answer Close by hedge");
            Assert.True(Shown(shown, "No pairs found"), Phone.Screen());
            ClosePosition("BTC/USD", "0.04", "BUY");
        }

        [Fact]
        public void DoubleOpensASecondPositionAndInverseTurnsOneIntoTheOppositeSide()
        {
            app.Home();
            OpenPosition("AUD/USD", "0.03", "BUY");
            OpenActions("Trade", "0.03", "AUD/USD", "0.03", "BUY");
            int shown = Phone.ShownLines.Count;
            Phone.Execute("answer Double position");
            Assert.True(Shown(shown, "was executed"), Phone.Screen());
            // Two identical 0.03 BUY rows must exist after the double, so Count is used instead of
            // Item.
            Assert.True(SpinWait.SpinUntil(() => Count(Phone.Screen(), "AUD/USD", "0.03", "BUY") == 2, 5000), Phone.Screen());

            OpenActions("Trade", "0.03", "AUD/USD", "0.03", "BUY");
            shown = Phone.ShownLines.Count;
            Phone.Execute("answer Inverse position");
            Assert.True(Shown(shown, "Position closed"), Phone.Screen());
            Assert.True(WaitForItem("Trade", "AUD/USD", "0.03", "SELL") > 0, Phone.Screen());
            // Inverse acts on one of the two BUY rows: one becomes a 0.03 SELL and one BUY stays.
            Assert.Equal(1, Count(Phone.Screen(), "AUD/USD", "0.03", "BUY"));

            ClosePosition("AUD/USD", "0.03", "SELL");
            ClosePosition("AUD/USD", "0.03", "BUY");
        }

        [Fact]
        public void TradesTabShowsEachPositionWithItsLivePriceAndProfit()
        {
            app.Home();
            OpenPosition("AUD/USD", "0.01", "BUY");
            app.Home();
            string id = OpenPosition("GBP/USD", "0.04", "SELL");
            // "-->" also requires the row's price pair, so k is a row whose live prices are
            // already shown.
            int k = WaitForItem("Trade", "GBP/USD", "0.04", "SELL", "-->");
            try
            {
                // The search keeps the rows whose symbol or ticket holds the text.
                Phone.Execute("type tradeSearchBar " + id);
                // Typing the ticket must leave exactly one row.
                Assert.True(SpinWait.SpinUntil(() => Items(Phone.Screen()).Count == 1, 5000), Phone.Screen());
                Phone.Execute("type tradeSearchBar aud");
                // Lowercase "aud" must still keep only AUD/USD rows, including the 0.01 BUY, so
                // the filter ignores case.
                Assert.True(SpinWait.SpinUntil(() => Items(Phone.Screen()).Values.All(l => Shows(l, new[] { "AUD/USD" })) && Item(Phone.Screen(), "AUD/USD", "0.01", "BUY") > 0, 5000), Phone.Screen());
            }
            finally
            {
                // Typing no text clears the search; it runs in finally so later steps and tests
                // see the full list even if an assert fails.
                Phone.Execute("type tradeSearchBar");
            }
            // The row is found again, since its number may change once the search is cleared.
            Assert.True(SpinWait.SpinUntil(() => (k = Item(Phone.Screen(), "GBP/USD", "0.04", "SELL")) > 0, 5000), Phone.Screen());
            Assert.True(k > 0, Phone.Screen());
            var first = Lines(Phone.Screen(), k);
            // Below the side comes the profit badge.
            int side = first.FindIndex(l => l.Trim() == "\"SELL\"");
            // The badge must be a quoted amount with an optional minus, digits with commas and
            // exactly two decimals.
            Assert.Matches("^\"-?[\\d,]+\\.\\d\\d\"$", first.ElementAtOrDefault(side + 1)?.Trim() ?? "");
            // The current price and the profit follow the server's ticks; the profit is that of the price
            // shown: (open - current) x 0.04 lots of 100000.
            var seen = new HashSet<string>();
            // Waits up to 15 seconds for four different price and profit texts, checking each
            // sample. Example: open 1.2700 and current 1.2650 give 0.0050 × 4000 = 20.00, where
            // 4000 is 0.04 × 100000. A failed assert inside the lambda throws at once instead of
            // retrying.
            Assert.True(SpinWait.SpinUntil(() =>
            {
                var screen = Phone.Screen();
                var card = Lines(screen, Item(screen, "GBP/USD", "0.04", "SELL"));
                var prices = Regex.Match(string.Join("\n", card), "\"([0-9.]+)-->([0-9.]+)\"\\s+\"SELL\"\\s+\"(-?[0-9.,]+)\"");
                Assert.True(prices.Success, string.Join("\n", card));
                Assert.Equal((decimal.Parse(prices.Groups[1].Value) - decimal.Parse(prices.Groups[2].Value)) * 4000, decimal.Parse(prices.Groups[3].Value));
                seen.Add(prices.Value);
                return seen.Count >= 4;
            }, 15000), string.Join("\n", seen));
            ClosePosition("GBP/USD", "0.04", "SELL");
            ClosePosition("AUD/USD", "0.01", "BUY");
        }

        [Fact]
        public void NetTradeTabNetsASymbolHedgesTheRestAndClosesEachSide()
        {
            app.Home();
            OpenPosition("XAU/USD", "0.02", "SELL");
            app.Home();
            OpenPosition("XAU/USD", "0.04", "SELL");
            Phone.Execute("tap Net trade");
            int k = 0;
            // The two sells, 0.02 and 0.04, are netted into one row showing -0.06.
            Assert.True(SpinWait.SpinUntil(() => (k = Item(Phone.Screen(), "XAU/USD", "SELL", "-0.06")) > 0, 5000), Phone.Screen());
            // "#k/text" taps the given text inside row k.
            Phone.Execute($"tap #{k}/XAU/USD");
            Assert.True(Phone.WaitFor("-- choose: SELL 0.06 XAU/USD", 5), Phone.Screen());
            Phone.Execute("answer Hedge net positions");
            // The hedge prompt carries the net amount, 0.06.
            Assert.True(Phone.WaitFor("Hedge remaining net positions [Amount: 0.06]", 5), Phone.Screen());
            int shown = Phone.ShownLines.Count;
            Phone.Execute("answer Yes");
            Assert.True(Shown(shown, "was executed"), Phone.Screen());
            // After the hedge a BUY row exists and the -0.06 SELL row is gone.
            Assert.True(SpinWait.SpinUntil(() => Item(Phone.Screen(), "XAU/USD", "BUY") > 0 && Item(Phone.Screen(), "XAU/USD", "SELL", "-0.06") == 0, 5000), Phone.Screen());

            // A buy row of a delivery symbol delivers from the symbol's holding.
            k = Item(Phone.Screen(), "XAU/USD", "BUY");
            Phone.Execute($"tap #{k}/BUY");
            Assert.True(Phone.WaitFor("-- choose: BUY 0.06 XAU/USD", 5), Phone.Screen());
            Phone.Execute("answer Delivery");
            Assert.True(Phone.WaitFor("== Cart ==", 5), Phone.Screen());
            Phone.Execute("tap Add to cart");
            Phone.Execute("pick pickerDepartment London branch");
            shown = Phone.ShownLines.Count;
            Phone.Execute("tap SubmitButton");
            Assert.True(Shown(shown, "Delivered"), Phone.Screen());
            // The hedge opened a 0.06 BUY, and after the delivery it is listed as 0.05.
            Assert.True(WaitForItem("Trade", "XAU/USD", "0.05", "BUY") > 0, Phone.Screen());
            Phone.Execute("tap Net trade");

            // Each side is closed from the Net trade tab, the sells first, then the hedge buy;
            // each must vanish before the next side is tapped.
            foreach (var side in new[] { "SELL", "BUY" })
            {
                Assert.True(SpinWait.SpinUntil(() => (k = Item(Phone.Screen(), "XAU/USD", side)) > 0, 5000), Phone.Screen());
                Phone.Execute($"tap #{k}/{side}");
                Assert.True(Phone.WaitFor("-- choose: " + side, 5), Phone.Screen());
                Phone.Execute("answer Close selected");
                Assert.True(Phone.WaitFor("-- alert", 5), Phone.Screen());
                shown = Phone.ShownLines.Count;
                Phone.Execute("answer Yes");
                Assert.True(Shown(shown, "Position closed"), Phone.Screen());
                Assert.True(SpinWait.SpinUntil(() => Item(Phone.Screen(), "XAU/USD", side) == 0, 5000), Phone.Screen());
            }
        }

        [Fact]
        public void DeliveryFromTheCartChecksItAndReducesTheHolding()
        {
            app.Home();
            OpenPosition("XAU/USD", "0.03", "BUY");
            OpenActions("Trade", "0.03", "XAU/USD", "0.03", "BUY");
            Phone.Execute("answer Delivery");
            Assert.True(Phone.WaitFor("== Cart ==", 5), Phone.Screen());
            // The cart shows the position's full amount as the holding.
            Assert.Contains("\"Holdings 0.03\"", Phone.Screen());

            int shown = Phone.ShownLines.Count;
            Phone.Execute("tap SubmitButton");
            // Submitting with nothing added is refused.
            Assert.True(Shown(shown, "The cart is empty"), Phone.Screen());
            Phone.Execute("tap Add to cart");
            // Left with an item, the cart of this position opens again from the quotes' cart button.
            Phone.Execute("back");
            Phone.Execute("tap Quotes");
            Phone.Execute("tap CartButton");
            Assert.True(Phone.WaitFor("== Cart ==", 5), Phone.Screen());
            // Reopening from the quotes' cart button must show the same position's holding.
            Assert.Contains("\"Holdings 0.03\"", Phone.Screen());
            // Its items come back only where the symbol has a stored row (a customized market watch).
            if (!Phone.Screen().Contains("\"Delivery 0.01\""))
                Phone.Execute("tap Add to cart");
            Assert.Contains("\"Delivery 0.01\"", Phone.Screen());
            shown = Phone.ShownLines.Count;
            Phone.Execute("tap SubmitButton");
            // With an item in the cart, the department still has to be picked before submitting.
            Assert.True(Shown(shown, "Select dept"), Phone.Screen());

            Phone.Execute("pick pickerDepartment London branch");
            shown = Phone.ShownLines.Count;
            Phone.Execute("tap SubmitButton");
            Assert.True(Shown(shown, "Delivered"), Phone.Screen());
            // 0.03 less the 0.01 delivered leaves 0.02.
            Assert.True(WaitForItem("Trade", "XAU/USD", "0.02", "BUY") > 0, Phone.Screen());
            ClosePosition("XAU/USD", "0.02", "BUY");
        }

        [Fact]
        public void FixingOrderIsListedUnderFixingAndDeliveredThroughTheCart()
        {
            // This test uses another account; the finally block returns home and logs out so the
            // next tests start logged out.
            app.LogOutIfNeeded();
            try
            {
                app.LogIn("SyneTro Local Delivery");
                // XPT/USD must appear in this account's quotes before trading it.
                Assert.True(Phone.WaitFor("XPT/USD"), Phone.Screen());

                OpenTrade("XPT/USD");
                Phone.Execute("type numericUpDown4 0.01");
                int shown = Phone.ShownLines.Count;
                Phone.Execute("tap Buy fixing");
                // The pattern is a regex, so \d+ matches any ticket.
                Assert.True(Shown(shown, "Fixing order #\\d+ was executed"), Phone.Screen());
                int k = WaitForItem("Fixing", "XPT/USD", "0.01");
                Assert.True(k > 0, Phone.Screen());

                // With no item to deliver (NOP 0) the cart stays shut and the loading ends.
                var bar = TradingServer.Market.Store.Items.First(i => i.Id == 1003);
                lock (TradingServer.Market.Sync)
                    bar.Nop = 0;
                try
                {
                    Phone.Execute($"tap #{k}/XPT/USD");
                    Assert.True(Phone.WaitFor("-- choose: XPT/USD", 5), Phone.Screen());
                    shown = Phone.ShownLines.Count;
                    Phone.Execute("answer Delivery");
                    Assert.True(Shown(shown, "Nothing delivered"), Phone.Screen());
                    // The "Loading: done" line is looked for among the lines shown after the
                    // delivery tap; the assert message lists only those lines.
                    Assert.True(Shown(shown, "Loading: done"), string.Join("\n", Phone.ShownLines.Skip(shown)));
                }
                finally
                {
                    // Set back to 5 in finally, even if the checks fail, so the delivery below can
                    // offer an item.
                    lock (TradingServer.Market.Sync)
                        bar.Nop = 5;
                }

                Phone.Execute($"tap #{k}/XPT/USD");
                Assert.True(Phone.WaitFor("-- choose: XPT/USD", 5), Phone.Screen());
                Phone.Execute("answer Delivery");
                // With the value restored, the same delivery now opens the cart.
                Assert.True(Phone.WaitFor("== Cart ==", 5), Phone.Screen());

                Phone.Execute("tap Add to cart");
                Phone.Execute("pick pickerDepartment London branch");
                shown = Phone.ShownLines.Count;
                Phone.Execute("tap SubmitButton");
                Assert.True(Shown(shown, "Delivered"), Phone.Screen());
                // A full delivery removes the fixing order and its 0.01 trade.
                Assert.True(Gone("Fixing", "XPT/USD", "0.01"), Phone.Screen());
                Assert.True(Gone("Trade", "XPT/USD", "0.01", "BUY"), Phone.Screen());

                // A cart of two items, the heavier added first, comes back whole from the cart button
                // (the cart is kept on the symbol's stored row, which a favourite set and cleared makes).
                app.Home();
                // Two taps on the favourite button set it and clear it again.
                for (int i = 0; i < 2; i++)
                {
                    Phone.Execute("tap XAU/USD");
                    Assert.True(Phone.WaitFor("DrawerFavoriteButton", 5), Phone.Screen());
                    Phone.Execute("tap DrawerFavoriteButton");
                }
                // The new position's amount is what the cart's Delivery total must reach below.
                OpenPosition("XAU/USD", "0.11", "BUY");
                OpenActions("Trade", "0.11", "XAU/USD", "0.11", "BUY");
                Phone.Execute("answer Delivery");
                Assert.True(Phone.WaitFor("== Cart ==", 5), Phone.Screen());
                // Taking out the only item leaves an empty cart for the next visit.
                Phone.Execute($"tap #{Item(Phone.Screen(), "Gold bar 10 oz")}/Add to cart");
                // Takes the bar back out again, leaving the cart empty.
                Phone.Execute($"tap #{Item(Phone.Screen(), "Gold bar 10 oz")}/▼");
                Phone.Execute("back");
                OpenActions("Trade", "0.11", "XAU/USD", "0.11", "BUY");
                Phone.Execute("answer Delivery");
                Assert.True(Phone.WaitFor("== Cart ==", 5), Phone.Screen());
                // The cart is reopened empty, showing a zero delivery.
                Assert.Contains("\"Delivery 0.00\"", Phone.Screen());
                foreach (var name in new[] { "Gold bar 10 oz", "Gold bar 1 oz" })
                    Phone.Execute($"tap #{Item(Phone.Screen(), name)}/Add to cart");
                // The two items together reach the position's 0.11.
                Assert.Contains("\"Delivery 0.11\"", Phone.Screen());
                Phone.Execute("back");
                Phone.Execute("tap Quotes");
                Phone.Execute("tap CartButton");
                Assert.True(Phone.WaitFor("== Cart ==", 5), Phone.Screen());
                // The cart button shows the same two-item cart.
                Assert.Contains("\"Delivery 0.11\"", Phone.Screen());
                Phone.Execute("back");
                ClosePosition("XAU/USD", "0.11", "BUY");
            }
            finally
            {
                app.Home();
                app.LogOutIfNeeded();
            }
        }

        /// <summary>From the Quotes tab: the symbol's drawer, then its Trade button.</summary>
        void OpenTrade(string symbol)
        {
            Phone.Execute("tap " + symbol);
            Assert.True(Phone.WaitFor("DrawerTradeButton", 5), Phone.Screen());
            Phone.Execute("tap DrawerTradeButton");
            Assert.True(Phone.WaitFor("SymbolsCombo: [" + symbol + "]", 5), Phone.Screen());
        }

        /// <summary>A market order from the trade page; returns the new position's ticket.</summary>
        string OpenPosition(string symbol, string amount, string side)
        {
            OpenTrade(symbol);
            Phone.Execute("type numericUpDown4 " + amount);
            int shown = Phone.ShownLines.Count;
            Phone.Execute("tap " + side);
            Assert.True(Shown(shown, "was executed"), Phone.Screen());
            // The ticket is the first "#digits" in the first line after the tap that holds "was
            // executed".
            return Regex.Match(Phone.ShownLines.Skip(shown).First(l => l.Contains("was executed")), "#(\\d+)").Groups[1].Value;
        }

        /// <summary>Taps a text of the row showing the texts, which opens the row's action sheet.</summary>
        void OpenActions(string list, string tap, params string[] texts)
        {
            // WaitForItem returns 0 when no row appears within 10 seconds, and the assert then
            // fails with the screen.
            int k = WaitForItem(list, texts);
            Assert.True(k > 0, Phone.Screen());
            Phone.Execute($"tap #{k}/{tap}");
            // Every action sheet starts with this heading, whatever its choices.
            Assert.True(Phone.WaitFor("-- choose: ", 5), Phone.Screen());
        }

        /// <summary>Closes the whole position through its close page.</summary>
        void ClosePosition(string symbol, string amount, string side)
        {
            OpenActions("Trade", amount, symbol, amount, side);
            Phone.Execute("answer Close position");
            Assert.True(Phone.WaitFor("CloseBtn", 5), Phone.Screen());
            int shown = Phone.ShownLines.Count;
            Phone.Execute("tap CloseBtn");
            Assert.True(Shown(shown, "Position closed"), Phone.Screen());
            Assert.True(Gone("Trade", symbol, amount, side), Phone.Screen());
        }

        /// <summary>Whether a line shown since the given count matches the pattern.</summary>
        bool Shown(int from, string pattern, int seconds = 10)
        {
            // Skip(from) ignores lines shown before the action. The pattern is a regex, so "|"
            // alternatives and \d work, and the default wait is 10 seconds.
            return SpinWait.SpinUntil(() => Phone.ShownLines.Skip(from).Any(l => Regex.IsMatch(l, pattern)), seconds * 1000);
        }

        /// <summary>Opens the Trades tab on the given list (Trade, Orders or Fixing) and waits for a row showing all texts.</summary>
        int WaitForItem(string list, params string[] texts)
        {
            ShowList(list);
            int k = 0;
            // The timeout result is ignored; k stays 0 when no row appears, and callers check for
            // that.
            SpinWait.SpinUntil(() => (k = Item(Phone.Screen(), texts)) > 0, 10000);
            return k;
        }

        /// <summary>Opens the Trades tab on the given list and waits until no row shows all texts.</summary>
        bool Gone(string list, params string[] texts)
        {
            ShowList(list);
            return SpinWait.SpinUntil(() => Item(Phone.Screen(), texts) == 0, 5000);
        }

        void ShowList(string list)
        {
            // The Trades tab is tapped only when the screen lacks "[Trades]*"; the list tab is
            // then always tapped.
            if (!Phone.Screen().Contains("[Trades]*"))
                Phone.Execute("tap Trades");
            Phone.Execute("tap " + list);
        }

        /// <summary>
        /// A line holding only "#N" starts row N, and the lines after it belong to that row until
        /// the next such line. Lines before the first row are dropped. For example, "#3",
        /// "\"EUR/USD\"", "#4" gives row 3 with one line and row 4 with none.
        /// </summary>
        static Dictionary<int, List<string>> Items(string screen)
        {
            var items = new Dictionary<int, List<string>>();
            int at = 0;
            foreach (var line in screen.Split('\n'))
            {
                var m = Regex.Match(line, @"^\s*#(\d+)\s*$");
                if (m.Success)
                    items[at = int.Parse(m.Groups[1].Value)] = new List<string>();
                else if (at > 0)
                    items[at].Add(line.TrimEnd());
            }
            return items;
        }

        static bool Shows(List<string> lines, string[] texts)
        {
            // Each text must appear quoted in full, so "0.04" does not match "0.045". "-->" is
            // matched bare, since it sits inside a price pair.
            return texts.All(t => lines.Any(l => l.Contains(t == "-->" ? t : "\"" + t + "\"")));
        }

        /// <summary>The number of the first list item whose lines show every text ("-->" matches a price pair).</summary>
        static int Item(string screen, params string[] texts)
        {
            // A missing row gives the default key 0, which every caller treats as absent.
            return Items(screen).FirstOrDefault(i => Shows(i.Value, texts)).Key;
        }

        static int Count(string screen, params string[] texts)
        {
            // Counts every row that shows all the texts, which the Double test needs to see two
            // identical rows.
            return Items(screen).Count(i => Shows(i.Value, texts));
        }

        static List<string> Lines(string screen, int item)
        {
            // An unknown row, including 0, yields an empty list rather than throwing.
            return Items(screen).TryGetValue(item, out var lines) ? lines : new List<string>();
        }
    }
}
