/*
 * Reports the result of a delivery request to the user from the single code in
 * ProcessParameters[0]. A positive value is the number of the delivered order and yields one
 * success toast. Zero or a negative value is looked up in a switch of known error codes, each of
 * which shows a localized toast and writes an English journal line tagged with the current
 * username and account ID. Codes not in the switch, including zero, produce no output. A missing
 * or non-numeric code throws while parsing and is passed to TrackError instead of leaving the
 * handler.
 */
using SyneTro.Responses;
using SyneTro.ViewModels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SyneTro.ServerMessages
{
    class HandleDeliveryOrder : ServerResult
    {
        /// <summary>
        /// Does no work and returns null; handling happens only in DoAction.
        /// </summary>
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            try
            {

                // For example, "1234" shows the DeliveryOrder text followed by #1234 and the
                // IsDeliver text, with the flag false. An empty or non-numeric value throws
                // FormatException here, and a value outside the long range throws
                // OverflowException; both reach the catch below.
                if (long.Parse(ProcessParameters[0]) > 0)
                {
                    App.ToastMSG(" " + Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.GetValue("DeliveryOrder") + " #" + ProcessParameters[0] + " " + Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.GetValue("IsDeliver"), false);

                }
                else
                {
                    // The same string is parsed again, but the first parse has already succeeded,
                    // so this one cannot fail. Every case below passes true to ToastMSG, unlike
                    // the success branch.
                    switch (long.Parse(ProcessParameters[0]))
                    {
                        // -5 means trading is closed; the toast uses the TradeIsClose key while
                        // the journal line is fixed English.
                        case -5:
                            #region TradeIsOn = false
                            App.ToastMSG(Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.GetValue("TradeIsClose"), true);
                            // Every journal line reads the username and account from the login
                            // view model, so that view model must hold user info before this runs.
                            App.SaveInJournal(String.Format("Trading Is Closed for {0}: {1}", VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID));
                            #endregion
                            break;
                        // Codes -2, -1, -11 and -10 cover account and position states: too little
                        // money for new trades, a deleted account, a pending position and a closed
                        // position.
                        case -2:
                            App.ToastMSG(Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.GetValue("NoEnoughMoney"), true);
                            App.SaveInJournal(String.Format("Not enough Money to take new trades for {0}: {1}", VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID));
                            break;
                        case -1:
                            App.ToastMSG(Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.GetValue("AccountIsDeleted"), true);
                            App.SaveInJournal(String.Format("Account is deleted for {0}: {1}", VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID));
                            break;
                        case -11:
                            App.ToastMSG(Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.GetValue("PossitionPending"), true);
                            App.SaveInJournal(String.Format("Position is Pended for {0}: {1}", VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID));
                            break;
                        case -10:
                            App.ToastMSG(Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.GetValue("PositionIsClosed"), true);
                            App.SaveInJournal(String.Format("Position is closed for {0}: {1}", VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID));
                            break;
                        // Codes -53 to -50 report limits and session conditions: maximum equity or
                        // holding quantity reached, a disconnect caused by a bad connection, and a
                        // violated market condition.
                        case -53:
                            #region maximum equity already reached
                            App.ToastMSG(Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.GetValue("EquityReached"), true);
                            App.SaveInJournal(String.Format("Maximum equity already reached for {0}: {1}", VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID));
                            #endregion
                            break;
                        case -52:
                            #region maximum holding quantity already reached
                            App.ToastMSG(Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.GetValue("QuantityReached"), true);
                            App.SaveInJournal(String.Format("Maximum holding quantity already reached for {0}: {1}", VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID));
                            #endregion
                            break;
                        case -51:
                            #region disconnected due to bad connection
                            App.ToastMSG(Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.GetValue("BadConnection"), true);
                            App.SaveInJournal(String.Format("Disconnected due to bad connection for {0}: {1}", VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID));
                            #endregion
                            break;
                        case -50:
                            #region bad market condition session
                            App.ToastMSG(Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.GetValue("MarketConditionViolated"), true);
                            App.SaveInJournal(String.Format("Cannot place order, market Condition Violated for {0}: {1}", VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID));
                            #endregion
                            break;
                        // Codes -32, -33 and -31 report rejected input. Their order in the switch
                        // does not matter, because each case ends in break and values are matched
                        // exactly.
                        case -32:
                            #region invalid data
                            App.ToastMSG(Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.GetValue("InvalidData"), true);
                            App.SaveInJournal(String.Format("Invalid Data for {0}: {1}", VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID));
                            #endregion
                            break;
                        case -33:
                            #region invalid amount
                            App.ToastMSG(Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.GetValue("InvalidAmount"), true);
                            App.SaveInJournal(String.Format("Cannot place order, invalid Amount for {0}: {1}", VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID));
                            #endregion
                            break;
                        case -31:
                            #region invalid item
                            App.ToastMSG(Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.GetValue("InvalidItem"), true);
                            App.SaveInJournal(String.Format("Cannot make delivery, Invalid Item for {0}: {1}", VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID));
                            #endregion
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Parse errors and any exception from the toast or journal calls end here, so they
                // do not propagate to the caller.
                VertexAppManager.Instance.TrackError(ex);
            }
        }
    }
}
