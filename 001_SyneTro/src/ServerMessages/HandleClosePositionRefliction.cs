using System.Collections.Generic;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Xamarin.CommunityToolkit.Helpers;

namespace SyneTro.ServerMessages
{
    /// <summary>
    /// The reply to closing positions: 0 the results, 1 the position ids, both comma separated and
    /// matched by index. A result above 0 is the closing ticket; a negative one tells why that
    /// position was not closed. The positions themselves leave through the close push.
    /// </summary>
    class HandleClosePositionRefliction : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            UserDialogs.Instance.HideLoading();
            if (ProcessParameters.Count > 1)
            {
                string[] Results = ProcessParameters[0].Split(',');
                string[] Positions = ProcessParameters[1].Split(',');
                for (int i = 0; i < Results.Length && i < Positions.Length; i++)
                {
                    long Result = long.Parse(Results[i]);
                    if (Result > 0)
                    {
                        App.ToastMSG(LocalizationResourceManager.Current.GetValue("PositionClosed") + " #" + Positions[i], false, false);
                        App.SaveInJournal(string.Format("Position #{0} has been closed for {1}: {2}", Positions[i], VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID));
                    }
                    else
                    {
                        string Reason = ClientService.getError(Result);
                        // A refused close is no inverse: the position's id leaves InversePositions.
                        VertexAppManager.Instance.DataBuffer.InversePositions.Remove(long.Parse(Positions[i]));
                        App.ToastMSG(LocalizationResourceManager.Current.GetValue("ClosePosition") + " #" + Positions[i] + " ," + Reason, true, false);
                        App.SaveInJournal(string.Format("Cannot close position #{0} ({1}) for {2}: {3}", Positions[i], Result, VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID));
                    }
                }
            }
            if (VertexAppManager.Instance.TradeViewModel != null)
            {
                VertexAppManager.Instance.TradeViewModel.TicketIDs = "";
                VertexAppManager.Instance.TradeViewModel.BusyIndicatorVisible = false;
            }
        }
    }
}
