using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace SyneTro.Tests
{
    /// <summary>
    /// Trading from the trade page: market orders (with a dealer requote), entry orders, SL/TP on a
    /// position, modifying and cancelling orders. Each test trades an amount of its own so that it finds
    /// its own rows among what other tests leave.
    /// </summary>
    [Collection("app")]
    public class OrderJobTests
    {
        readonly AppFixture app;

        public OrderJobTests(AppFixture app)
        {
            this.app = app;
        }

        Phone.PhoneProcess Phone => app.Phone;

        [Fact]
        public void MarketOrderFromTheTradePageChecksTheAmountAndOpensAPosition()
        {
            app.Home();
            OpenTrade("EUR/USD");
            Phone.Execute("type numericUpDown4 0");
            // Shown only looks at lines after this count, so an earlier message of the same kind
            // cannot satisfy the check.
            int shown = Phone.ShownLines.Count;
            Phone.Execute("tap BUY");
            // A zero amount is refused and the page stays on New Order.
            Assert.True(Shown(shown, "Invalid amount"), Phone.Screen());
            Assert.Contains("== New Order ==", Phone.Screen());

            Phone.Execute("type numericUpDown4 0.07");
            shown = Phone.ShownLines.Count;
            Phone.Execute("tap SELL");
            Assert.True(Shown(shown, "was executed"), Phone.Screen());
            // Each test trades an amount of its own, here 0.07, so this row can't be one left by
            // another test.
            Assert.True(WaitForItem("Trade", "EUR/USD", "0.07", "SELL") > 0, Phone.Screen());
        }

        [Fact]
        public void RequotedMarketOrderOpensAtTheNewPriceWhenAcceptedAndIsDroppedWhenRejected()
        {
            app.Home();
            OpenTrade("GBP/USD");
            Phone.Execute("type numericUpDown4 2");
            Phone.Execute("tap BUY");
            // This symbol and amount are expected to draw the dealer's requote alert rather than
            // an execution.
            Assert.True(Phone.WaitFor("-- alert: The price has changed", 10), Phone.Screen());
            // Group 1 is the old price and group 2 the new one. An unmatched alert leaves both
            // groups empty, so the next assert fails as well.
            var quote = Regex.Match(Phone.Screen(), @"From (\S+) To (\S+):");
            Assert.NotEqual(quote.Groups[1].Value, quote.Groups[2].Value);
            int shown = Phone.ShownLines.Count;
            Phone.Execute("answer Accept");
            Assert.True(Shown(shown, "Accepted"), Phone.Screen());
            // A text ending in "-->" matches the open price at the start of a pair, so this checks
            // the position opened at the requoted price.
            Assert.True(WaitForItem("Trade", "GBP/USD", "2.00", "BUY", quote.Groups[2].Value + "-->") > 0, Phone.Screen());

            app.Home();
            OpenTrade("GBP/USD");
            Phone.Execute("type numericUpDown4 2");
            Phone.Execute("tap SELL");
            Assert.True(Phone.WaitFor("-- alert: The price has changed", 10), Phone.Screen());
            Phone.Execute("answer Reject");
            // A rejected requote must leave neither a pending market order nor a position.
            Assert.True(Gone("Orders", "GBP/USD", "2.00", "SELL", "Market"), Phone.Screen());
            Assert.True(Gone("Trade", "GBP/USD", "2.00", "SELL"), Phone.Screen());
        }

        [Fact]
        public void EntryOrderKeepsItsPriceBeyondTheMarketAndIsListedUnderOrders()
        {
            app.Home();
            OpenTrade("EUR/USD");
            Phone.Execute("tap Entry");
            Phone.Execute("type txtAmount 0.06");
            Phone.Execute("pick orderType Buy limit");
            Phone.Execute("type txtAtPrice 1.2");
            int shown = Phone.ShownLines.Count;
            Phone.Execute("tap OrderBtn");
            // The buy limit at 1.2 is expected to be refused, so no line naming an entry order may
            // appear. Two seconds bounds the wait for a line that should never come.
            Assert.False(Shown(shown, "entry order", 2));
            Assert.Contains("== New Order ==", Phone.Screen());

            // PlaceEntry(1.07) also types SL 1.06 and TP 1.08.
            PlaceEntry(1.07m);
            // A text starting with "-->" matches the end of a pair, with the price shown to five
            // decimals.
            Assert.True(WaitForItem("Orders", "EUR/USD", "0.06", "BUY", "-->1.07000") > 0, Phone.Screen());

            // A buy stop (side 2) is a buy too.
            app.Home();
            OpenTrade("EUR/USD");
            Phone.Execute("tap Entry");
            Phone.Execute("type txtAmount 0.06");
            Phone.Execute("pick orderType Buy stop");
            PlaceEntry(1.2m);
            Assert.True(WaitForItem("Orders", "EUR/USD", "0.06", "BUY", "-->1.20000") > 0, Phone.Screen());
        }

        [Fact]
        public void StopLossOnAnOpenPositionIsPlacedAndLeavesThePositionOpen()
        {
            app.Home();
            OpenPosition("AUD/USD", "0.08");
            int k = WaitForItem("Trade", "AUD/USD", "0.08", "BUY");
            // Taps the "0.08" text inside item k.
            Phone.Execute($"tap #{k}/0.08");
            Assert.True(Phone.WaitFor("-- choose: BUY 0.08 AUD/USD", 5), Phone.Screen());
            Phone.Execute("answer Manage position");
            Assert.True(Phone.WaitFor("== Manage #", 5), Phone.Screen());
            Phone.Execute("type txtAmount 0.03");
            Phone.Execute("type txtSL 0.5");
            int shown = Phone.ShownLines.Count;
            Phone.Execute("tap Manage");
            Assert.True(Shown(shown, "has been placed"), Phone.Screen());
            // The stop loss of a buy is a sell order for the managed 0.03.
            Assert.True(WaitForItem("Orders", "AUD/USD", "0.03", "SELL") > 0, Phone.Screen());

            // The managed part is no longer offered; once the rest is managed too, the app refuses.
            k = WaitForItem("Trade", "AUD/USD", "0.08", "BUY");
            Phone.Execute($"tap #{k}/0.08");
            Phone.Execute("answer Manage position");
            // What is left to manage: 0.08 - 0.03 = 0.05.
            Assert.True(Phone.WaitFor("Max: 0.05 Lot", 5), Phone.Screen());
            Phone.Execute("type txtSL 0.5");
            shown = Phone.ShownLines.Count;
            Phone.Execute("tap Manage");
            Assert.True(Shown(shown, "has been placed"), Phone.Screen());
            k = WaitForItem("Trade", "AUD/USD", "0.08", "BUY");
            Phone.Execute($"tap #{k}/0.08");
            shown = Phone.ShownLines.Count;
            Phone.Execute("answer Manage position");
            Assert.True(Shown(shown, "whole amount is already managed"), Phone.Screen());
            Assert.DoesNotContain("== Manage #", Phone.Screen());
            // No take profit was given: the position must not be closed by one.
            Thread.Sleep(1500);
            Assert.True(WaitForItem("Trade", "AUD/USD", "0.08", "BUY") > 0, Phone.Screen());
        }

        [Fact]
        public void ModifyingALimitOrderChecksTheAmountAndUpdatesPriceAndAmount()
        {
            app.Home();
            OpenTrade("EUR/USD");
            Phone.Execute("tap Entry");
            Phone.Execute("type txtAmount 0.05");
            Phone.Execute("pick orderType Buy limit");
            PlaceEntry(1.07m);
            int k = WaitForItem("Orders", "EUR/USD", "0.05", "BUY");
            // The order's amount opens its actions as its other fields do.
            Phone.Execute($"tap #{k}/0.05");
            // "LO" is part of the choose line for this order.
            Assert.True(Phone.WaitFor("-- choose: BUY 0.05 EUR/USD LO", 5), Phone.Screen());
            Phone.Execute("answer Modify order");

            Assert.True(Phone.WaitFor("ModifyButton", 5), Phone.Screen());

            // A zero amount must be refused and leave the order as it was.
            Phone.Execute("type txtAmount 0");
            int shown = Phone.ShownLines.Count;
            Phone.Execute("tap ModifyButton");
            Assert.True(Shown(shown, "Invalid amount"), Phone.Screen());

            // 1.065 is listed as "-->1.06500".
            Phone.Execute("type txtAtPrice 1.065");
            Phone.Execute("type txtAmount 0.04");
            shown = Phone.ShownLines.Count;
            Phone.Execute("tap ModifyButton");
            Assert.True(Shown(shown, "has been updated"), Phone.Screen());
            Assert.True(WaitForItem("Orders", "EUR/USD", "0.04", "BUY", "-->1.06500") > 0, Phone.Screen());
        }

        [Fact]
        public void ModifyingAnSLTPOrderChangesItsAmount()
        {
            app.Home();
            OpenPosition("AUD/USD", "0.09");
            int k = WaitForItem("Trade", "AUD/USD", "0.09", "BUY");
            Phone.Execute($"tap #{k}/0.09");
            Phone.Execute("answer Manage position");
            Assert.True(Phone.WaitFor("== Manage #", 5), Phone.Screen());
            Phone.Execute("type txtSL 0.5");
            Phone.Execute("tap Manage");
            k = WaitForItem("Orders", "AUD/USD", "0.09", "SELL");
            Assert.True(k > 0, Phone.Screen());

            // Taps the side text of the SL/TP order row.
            Phone.Execute($"tap #{k}/SELL");
            Assert.True(Phone.WaitFor("-- choose: SELL 0.09 AUD/USD ST", 5), Phone.Screen());
            Phone.Execute("answer Modify order");
            Assert.True(Phone.WaitFor("== ModifyManagePage ==", 5), Phone.Screen());
            // The amount is capped at what the position leaves to this order.
            Phone.Execute("type txtAmount 0.12");
            // After typing 0.12 the entry still shows "0.09", the cap.
            Assert.Contains("entry: entry \"0.09\"", Phone.Screen());
            Phone.Execute("type txtAmount 0.04");
            Phone.Execute("type txtTP 0.9");
            int shown = Phone.ShownLines.Count;
            // This page's button is "MANAGE", unlike "Manage" on the manage page.
            Phone.Execute("tap MANAGE");
            Assert.True(Shown(shown, "has been updated"), Phone.Screen());
            Assert.True(WaitForItem("Orders", "AUD/USD", "0.04", "SELL") > 0, Phone.Screen());
        }

        [Fact]
        public void OrdersAreCancelledOneAtATimeOrSelectedAndGoToMarketOpensAPosition()
        {
            app.Home();
            // Two orders with distinct amounts, so each one can be found by its amount.
            foreach (var amount in new[] { "0.03", "0.02" })
            {
                app.Home();
                OpenTrade("EUR/USD");
                Phone.Execute("tap Entry");
                Phone.Execute("type txtAmount " + amount);
                Phone.Execute("pick orderType Buy limit");
                PlaceEntry(1.07m);
            }
            int k = WaitForItem("Orders", "EUR/USD", "0.03", "BUY");
            Phone.Execute($"tap #{k}/BUY");
            int shown = Phone.ShownLines.Count;
            Phone.Execute("answer Cancel order");
            Assert.True(Shown(shown, "has been deleted"), Phone.Screen());
            Assert.True(Gone("Orders", "EUR/USD", "0.03", "BUY"), Phone.Screen());

            k = WaitForItem("Orders", "EUR/USD", "0.02", "BUY");
            Phone.Execute($"tap #{k}/BUY");
            shown = Phone.ShownLines.Count;
            // Go to market turns the pending order into a position and removes it from Orders.
            Phone.Execute("answer Go to market");
            Assert.True(Shown(shown, "was executed"), Phone.Screen());
            Assert.True(WaitForItem("Trade", "EUR/USD", "0.02", "BUY") > 0, Phone.Screen());
            Assert.True(Gone("Orders", "EUR/USD", "0.02", "BUY"), Phone.Screen());

            // Cancel selected: Select all toggles, so a second round follows a tap that unticked them.
            app.Home();
            OpenTrade("EUR/USD");
            Phone.Execute("tap Entry");
            Phone.Execute("type txtAmount 0.01");
            Phone.Execute("pick orderType Buy limit");
            PlaceEntry(1.07m);
            Assert.True(WaitForItem("Orders", "EUR/USD", "0.01", "BUY") > 0, Phone.Screen());
            // At most two rounds. The loop stops once the row is gone, so a first tap that ticked
            // it is enough.
            for (int round = 0; round < 2 && Item(Phone.Screen(), "EUR/USD", "0.01", "BUY") > 0; round++)
            {
                Phone.Execute("tap SelectAllButton");
                shown = Phone.ShownLines.Count;
                Phone.Execute("tap CancelSelectedButton");
                // Either outcome is accepted, since the tap may have unticked everything.
                Assert.True(Shown(shown, "has been deleted|No selected orders"), Phone.Screen());
                // The result is not checked here. The loop condition and the assert after it
                // decide.
                Gone("Orders", "EUR/USD", "0.01", "BUY");
            }
            Assert.True(Gone("Orders", "EUR/USD", "0.01", "BUY"), Phone.Screen());
            shown = Phone.ShownLines.Count;
            Phone.Execute("tap CancelSelectedButton");
            // With the order gone, Cancel selected has nothing to cancel.
            Assert.True(Shown(shown, "No selected orders"), Phone.Screen());
        }

        /// <summary>From the Quotes tab: the symbol's drawer, then its Trade button.</summary>
        void OpenTrade(string symbol)
        {
            Phone.Execute("tap " + symbol);
            Assert.True(Phone.WaitFor("DrawerTradeButton", 5), Phone.Screen());
            Phone.Execute("tap DrawerTradeButton");
            // The combo naming the symbol shows the trade page is open on it.
            Assert.True(Phone.WaitFor("SymbolsCombo: [" + symbol + "]", 5), Phone.Screen());
        }

        void OpenPosition(string symbol, string amount)
        {
            OpenTrade(symbol);
            Phone.Execute("type numericUpDown4 " + amount);
            int shown = Phone.ShownLines.Count;
            Phone.Execute("tap BUY");
            Assert.True(Shown(shown, "was executed"), Phone.Screen());
        }

        /// <summary>On the Entry tab: a price below the market, with SL and TP around it.</summary>
        void PlaceEntry(decimal price)
        {
            // Invariant culture keeps "." as the decimal point whatever the machine's culture.
            Phone.Execute("type txtAtPrice " + price.ToString(CultureInfo.InvariantCulture));
            // SL and TP sit 0.01 either side of the price. For 1.07 they are 1.06 and 1.08.
            Phone.Execute("type txtSL " + (price - 0.01m).ToString(CultureInfo.InvariantCulture));
            Phone.Execute("type txtTP " + (price + 0.01m).ToString(CultureInfo.InvariantCulture));
            int shown = Phone.ShownLines.Count;
            Phone.Execute("tap OrderBtn");
            Assert.True(Shown(shown, "was placed"), Phone.Screen());
        }

        /// <summary>Whether a line shown since the given count matches the pattern.</summary>
        bool Shown(int from, string pattern, int seconds = 10)
        {
            // The pattern is a regex, so callers may use "|" for alternatives. Returns false after
            // the timeout.
            return SpinWait.SpinUntil(() => Phone.ShownLines.Skip(from).Any(l => Regex.IsMatch(l, pattern)), seconds * 1000);
        }

        /// <summary>Opens the Trades tab on the given list (Trade or Orders) and waits for a row showing all texts.</summary>
        int WaitForItem(string list, params string[] texts)
        {
            ShowList(list);
            int k = 0;
            // k stays 0 when no row appears within 10 seconds. This method does not fail on its
            // own, so callers assert k > 0.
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
            if (!Phone.Screen().Contains("[Trades]*"))
                Phone.Execute("tap Trades");
            Phone.Execute("tap " + list);
        }

        /// <summary>The number of the first list item whose lines show every text ("x-->" matches a price pair).</summary>
        static int Item(string screen, params string[] texts)
        {
            var items = new Dictionary<int, List<string>>();
            int at = 0;
            foreach (var line in screen.Split('\n'))
            {
                // An item starts at a line holding only "#n". Lines before the first marker are
                // dropped, and later lines belong to the latest marker.
                var m = Regex.Match(line, @"^\s*#(\d+)\s*$");
                if (m.Success)
                    items[at = int.Parse(m.Groups[1].Value)] = new List<string>();
                else if (at > 0)
                    items[at].Add(line);
            }
            // No match yields the default pair, so 0 means "no row". Texts are matched in quotes,
            // so "0.07" can't match inside "0.075". "1.07-->" is matched as "\"1.07-->" and
            // "-->1.07" as "-->1.07\"".
            return items.FirstOrDefault(i => texts.All(t => i.Value.Any(l => l.Contains((t.StartsWith("-->") ? "" : "\"") + t + (t.EndsWith("-->") ? "" : "\""))))).Key;
        }
    }
}
