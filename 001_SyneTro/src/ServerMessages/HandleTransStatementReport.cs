/*
 * Turns each raw statement record into an AccountHistory and then into a StatementHistory row,
 * which is appended to StatementTransBuffer on the main thread. Each record is split on "R,@" into
 * positional fields. The type code in field 2 decides which fields fill the open ticket, the
 * profit/loss and the status text. Money movements (dp, wd, co, ci, aj) get a short row built
 * around the deposit/withdraw/adjust amount; every other type gets the full trade row. Nothing is
 * caught here, so a malformed record ends DoAction, keeping rows already queued and skipping the
 * records after it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SyneTro;
using SyneTro.Responses;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Essentials;

namespace SyneTro.ServerMessages
{
    class HandleTransStatementReport : ServerResult, IServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            List<AccountHistory> orders = new List<AccountHistory>();

            foreach (var OrdersData in ProcessParameters)
            {

                // Field 14 is read for every record, so each record needs at least 15 fields.
                // Fields 12, 13 and 15 are read only for certain types.
                var splittedString = OrdersData.Split(new string[] { "R,@" }, StringSplitOptions.None);

                AccountHistory h = new AccountHistory();

                h.HasPL = true;
                // The ticket uses long.Parse and throws on bad text. The other numeric fields use
                // TryParse, so unreadable values become 0.
                h.Ticket = long.Parse(splittedString[0]);
                h.DateTime1 = splittedString[1];
                decimal.TryParse(splittedString[7], out decimal op);

                h.Type = splittedString[2];
                long.TryParse(splittedString[3], out long symbolId);
                h.SymbolId = symbolId;
                h.OpenSl = op;              
                decimal.TryParse(splittedString[4], out decimal a);
                h.Amount = a;
                h.BuySell = splittedString[5];
                // "1" means buy; any other value, empty included, is treated as sell.
                if (splittedString[5] == "1")
                    h.BS = "B";
                else
                    h.BS = "S";

                decimal.TryParse(splittedString[8], out decimal ct);
                h.CloseTp = ct;


                decimal.TryParse(splittedString[9], out decimal dpj);
                h.DpWdAj = dpj;

                decimal.TryParse(splittedString[10], out decimal c);
                // The commission is forced negative, so both 5 and -5 are stored as -5.
                c = Math.Abs(c) * (-1);
                h.Commission = c.ToString();
                // The close commission is taken from field 15 only for "L" rows, and only when
                // ComplementStep is 20.
                if (VertexAppManager.Instance.DataBuffer.ComplementStep == 20 && h.Type == "L")
                {
                    // close commission
                    h.CloseCommission = splittedString[15];// open commission is 10
                }
                h.Interest = splittedString[11];
                decimal.TryParse(splittedString[11], out decimal interest);
                if (h.Type == "L")
                {
                    h.OpenTicket = splittedString[13];
                    // For "L" rows the shown profit is field 12 plus the commission plus interest,
                    // for example 100 + (-5) + (-2) = 93. NetPL keeps the raw field 12.
                    // decimal.Parse throws if field 12 is not a number.
                    h.FormattedProfitLoss = (decimal.Parse(splittedString[12]) + c + interest).ToString();
                    h.NetPL = splittedString[12];

                }
                if (h.Type == "N")
                {
                    h.OpenTicket = "";
                    h.FormattedProfitLoss = "";
                    h.NetPL = "";

                }


                // For order rows, field 14 is a status code: "5" or "15" gives "Done-" plus the
                // open ticket, and "-3" or "-2" gives "Cancelled". Both of these clear HasPL.
                if (h.Type == "SL/TP" || h.Type == "SS" || h.Type == "BS" || h.Type == "BL" || h.Type == "SL")
                {
                    if (splittedString[14] == "5" || splittedString[14] == "15")
                    {
                        h.OpenTicket = splittedString[13];
                        h.FormattedProfitLoss = "Done-" + h.OpenTicket;
                        h.HasPL = false;
                    }
                    if (splittedString[14] == "-3" || splittedString[14] == "-2")
                    {
                        h.OpenTicket = "";
                        h.FormattedProfitLoss = "Cancelled";
                        h.HasPL = false;

                    }
                    h.OpenAndClosePrice = "";
                }
                else
                {


                    // For other types, field 14 holds an amount. On-close-commission accounts add
                    // commission and interest to it, for example 50 + (-5) + (-2) = 43. An empty
                    // field leaves ProfitLoss unset.
                    if (splittedString[14] != "")
                    {
                        decimal.TryParse(splittedString[14], out decimal ocprice);
                        if (VertexAppManager.Instance.DataBuffer.CurrentAccount.ComCalcType == Account.CommCalTypeEnum.ON_CLOSE_TYPE) // on close commission
                        {
                            h.ProfitLoss = ocprice;
                            h.ProfitLoss += c + interest;
                        }

                        else
                            h.ProfitLoss = ocprice;
                    }


                    if (h.symbol != null)
                        h.SymbolName = h.symbol.Name;
                }

                if (h.Type == "WD")
                {
                    h.FormattedProfitLoss = splittedString[12];
                }

                StatementHistory str = new StatementHistory();


                bool AmountExist = false;
                // The type is lower-cased, so money types match in any case.
                switch (h.Type.ToLower())
                {
                    case "dp":
                        AmountExist = true;
                        break;
                    case "wd":
                        AmountExist = true;
                        break;
                    case "co":
                        AmountExist = true;
                        break;
                    case "ci":
                        AmountExist = true;
                        break;
                    case "aj":
                        AmountExist = true;
                        break;
                }

                // Money rows show DpWdAj formatted "#,##0.00" (1234.5 becomes "1,234.50"). Profit
                // columns are blank.
                if (AmountExist)
                {
                    str.DateTime1 = h.DateTime1;
                    str.Type = h.SymbolName;
                    str.Ticket = h.Ticket.ToString();
                    str.SymbolName = "";
                    str.Amount = h.DpWdAj.ToString("#,##0.00");
                    str.DpWdAj = str.Amount;
                    str.BS = h.BS;
                    str.CloseTp = h.FormattedCloseTp;
                    str.Commission = h.Commission;
                    str.Interest = h.Interest;
                    str.NetPL = "";
                    str.FormattedProfitLoss = "";
                }
                else
                {
                    str.DateTime1 = h.DateTime1;
                    str.Type = h.FormattedType;
                    str.Ticket = h.Ticket.ToString();
                    str.SymbolName = h.SymbolName;
                    str.Amount = h.Amount.ToString("#,##0.00");
                    str.BS = h.BuySellDesc;
                    str.CloseTp = h.FormattedCloseTp;
                    str.Commission = h.Commission;
                    str.Interest = h.Interest;
                    str.NetPL = h.NetPL;
                    str.FormattedProfitLoss = h.FormattedProfitLoss;
                    str.CloseCommission = h.CloseCommission;
                }



                // When cancelled orders are excluded, BS, SS, BL and SL rows whose OpenTicket is
                // still null are dropped. Every other row is queued.
                if (!VertexAppManager.Instance.DataBuffer.ReportWithCancelledOrders)
                {
                    if ((h.Type == "BS" || h.Type == "SS" || h.Type == "BL" || h.Type == "SL") && h.OpenTicket == null)
                    {

                    }
                    else
                    {
                        // The add is posted to the main thread, so rows reach the buffer after
                        // this call, in posting order.
                        MainThread.BeginInvokeOnMainThread(() =>
                           VertexAppManager.Instance.DataBuffer.StatementTransBuffer.Add(str));
                    }
                }
                else
                {
                    if ((h.Type == "BS" || h.Type == "SS" || h.Type == "BL" || h.Type == "SL") && h.OpenTicket == null)
                    {
                        h.SymbolName = splittedString[13];

                    }
                    MainThread.BeginInvokeOnMainThread(() =>
                       VertexAppManager.Instance.DataBuffer.StatementTransBuffer.Add(str)
                        );
                }

            }
        }
    }
}
